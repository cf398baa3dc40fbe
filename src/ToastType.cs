/*
 * Toast messages numbered 1 to 9; the GIFT_BOX entries reuse GiftBoxType names but take the values
 * 8 and 9.
 */
using UnityEngine;

public enum ToastType
{
    GAME_OVER = 1,
    GREAT = 2,
    WONDERFUL = 3,
    FANTASTIC = 4,
    EXCELLENT = 5,
    QUEST_CLEARED = 6,
    SURVIVAL_MODE = 7,
    GIFT_BOX_FLY= 8,
    GIFT_BOX_OPEN= 9
}
