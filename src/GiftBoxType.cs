/// <summary>
/// Gift box states numbered from 1, so the default value 0 is no member.
/// </summary>
public enum GiftBoxType
{
    GIFT_BOX_FLY = 1,
    GIFT_BOX_OPEN = 2
}
