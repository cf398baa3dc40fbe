/// <summary>
/// Event data with a length; Bomb counts down once per event and ignores it.
/// </summary>
public class BlockSetEvent : IEventParameterBase {
    public int length;
}
