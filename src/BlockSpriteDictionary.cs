/*
 * Inspector-serializable map from each sprite type to its set of block sprites.
 */
using UnityEngine;

[System.Serializable]
public class BlockSpriteDictionary : SerializableDictionary<BlockSpriteType, BlockSprites> { }
