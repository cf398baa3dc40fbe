/// <summary>
/// Event raised once remote settings values have been read.
/// </summary>
public class RemoteConfigUpdatedEvent : IEventParameterBase
{
}
