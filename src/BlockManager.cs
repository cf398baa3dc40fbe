/*
 * Holds the square prefab and an inspector-serialized map from each block type to a list of 2D
 * points; nothing shown here reads them.
 */
using Game2258;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BlockData
{
    [SerializeField]
    public List<Vector2> data;
}

[System.Serializable]
public class BlockTypeDictionary : SerializableDictionary<BlockType, BlockData> { }

public class BlockManager : InstanceManager<BlockManager>
{
    public GameObject Square;

    [SerializeField]
    public BlockTypeDictionary BlockTypeDictionary;
}
