/*
 * Serializable pair of a block's active and disabled sprites.
 */
using UnityEngine;

[System.Serializable]
public class BlockSprites {
	[SerializeField] public Sprite activeSprite;
	[SerializeField] public Sprite disableSprite;
}
