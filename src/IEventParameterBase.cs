/// <summary>
/// Marks a class as an event that EventManager carries.
/// </summary>
public interface IEventParameterBase
{
}
