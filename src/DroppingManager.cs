using UnityEngine;

/// <summary>
/// What drops onto the board and when: coins every few placed cells, bombs (Survival) every few
/// placed pieces, help items every few cleared cells. MapManager's counters decide when; this
/// spawns the pooled prefabs through SpawnerManager.
/// </summary>
public class DroppingManager : InstanceManager<DroppingManager>
{
    [Header("Coins")]
    public GameObject coinPrefab;

    /// <summary>A coin drops once this many cells (random in x..y) have been placed. x must be above 0.</summary>
    public Vector2 moneyDropByBlockCount = new Vector2(15, 25);

    /// <summary>Gold a dropped coin pays, random in x..y (whole numbers).</summary>
    public Vector2 coinValueRange = new Vector2(1, 3);

    [Header("Bombs (Survival)")]
    public GameObject bombPrefab;

    /// <summary>A bomb drops after this many placed pieces. Must be above 0.</summary>
    public int bombDropByBlockCount = 8;

    /// <summary>Placements a new bomb allows before it explodes.</summary>
    public int bombTimer = 4;

    [Header("Help items")]
    /// <summary>One prefab per help (HelpItem.help HELPS1..HELPS4).</summary>
    public GameObject[] helpItemPrefabs;

    /// <summary>A help item drops once this many cells (random in x..y) were cleared. Zero turns it off.</summary>
    public Vector2 CurrentBlockNumberToDropHelp = new Vector2(60, 90);

    public int GetCoinValue()
    {
        return Random.Range((int)coinValueRange.x, (int)coinValueRange.y + 1);
    }

    /// <summary>The help item prefab for BlockType HELP1..HELP4 (HELPS1..HELPS4).</summary>
    public GameObject GetHelpItemPrefab(BlockType type)
    {
        HELPS help = (HELPS)(type - BlockType.HELP1 + (int)HELPS.HELPS1);
        foreach (GameObject prefab in helpItemPrefabs)
        {
            if (prefab && prefab.GetComponent<HelpItem>().help == help)
            {
                return prefab;
            }
        }
        return null;
    }

    public GameObject CreateRandomCoin()
    {
        return coinPrefab ? InstanceManager<SpawnerManager>.Instance.Instantiate(coinPrefab) : null;
    }

    /// <summary>A new bomb, its countdown label set to the full timer.</summary>
    public GameObject CreateRandomBomb()
    {
        if (!bombPrefab)
        {
            return null;
        }
        GameObject bomb = InstanceManager<SpawnerManager>.Instance.Instantiate(bombPrefab);
        bomb.GetComponent<Bomb>().BombTimer = bombTimer;
        return bomb;
    }

    public GameObject CreateRandomHelpItem()
    {
        if (helpItemPrefabs == null || helpItemPrefabs.Length == 0)
        {
            return null;
        }
        GameObject prefab = helpItemPrefabs[Random.Range(0, helpItemPrefabs.Length)];
        return prefab ? InstanceManager<SpawnerManager>.Instance.Instantiate(prefab) : null;
    }
}
