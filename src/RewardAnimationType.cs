/*
 * Reward animation kinds numbered 0 to 3, with SmallCoin as the default.
 */
using UnityEngine;

public enum RewardAnimationType
{
    SmallCoin = 0,
    BigCoin = 1,
    DoubleCoin = 2,
    RotateTurn = 3
}
