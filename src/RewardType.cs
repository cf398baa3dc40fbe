/*
 * Reward kinds numbered 0 to 2, with Coin as the default value.
 */
using UnityEngine.UI;
using DG.Tweening;

public enum RewardType
{
	Coin = 0,
	RotateTurn = 1,
	ItemDoubleCoin = 2
}
