/// <summary>
/// Requires a single parameterless Init method and nothing else.
/// </summary>
public interface IOrderable 
{
    void Init();
}
