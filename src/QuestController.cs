using System;
using Game2258;
using UnityEngine;

/// <summary>
/// Runs one quest at a time on the gameplay screen. The board's events (OnCheckGrid,
/// OnDestroyGrid) count its progress; when it is done the quest pays its reward as gold blocks
/// (quest coins) on the board, and collecting all of them starts the next quest. While quest
/// coins are on the board the panel shows the quest factory ("Collect all gold blocks to start a
/// new quest").
/// </summary>
public class QuestController : SingletonBehaviour<QuestController>
{
    /// <summary>Gold a quest pays, random in x..y (whole numbers).</summary>
    public Vector2 rewardRange = new Vector2(20, 50);

    QuestBase currentQuest;

    protected override void Start()
    {
        base.Start();
        EventManager.Instance.AddListener<OnCheckGrid>(OnCheckGrid);
        EventManager.Instance.AddListener<OnDestroyGrid>(OnDestroyGrid);
    }

    void OnDestroy()
    {
        EventManager.Instance.RemoveListener<OnCheckGrid>(OnCheckGrid);
        EventManager.Instance.RemoveListener<OnDestroyGrid>(OnDestroyGrid);
    }

    /// <summary>At round start: a new random quest, unless quest coins still wait on the board.</summary>
    public void RandomStartQuest()
    {
        if (RewardCoinsOnBoard() > 0)
        {
            currentQuest = null;
            InstanceManager<GamePlaySceenHandler>.Instance.ShowQuestPanel(false);
            return;
        }
        StartNewQuest();
    }

    /// <summary>On replay: the running quest is dropped; the new round starts another.</summary>
    public void RefeshQuest()
    {
        currentQuest = null;
    }

    /// <summary>Developer button (Test.NewQuest): a new quest at once.</summary>
    public void TestQuest()
    {
        StartNewQuest();
    }

    /// <summary>A restored quest coin reports its collection here, as a new one does.</summary>
    public void AddListenerOnCoinDestroy(ref Action onCoinDestroy)
    {
        onCoinDestroy += OnRewardCoinDestroy;
    }

    void StartNewQuest()
    {
        QuestType type = (QuestType)UnityEngine.Random.Range((int)QuestType.REMOVE_X_BLOCKS, (int)QuestType.REMOVE_CROSS_LINE_X_TIMES + 1);
        int subType = 0;
        int target;
        switch (type)
        {
            case QuestType.REMOVE_X_BLOCKS:
                target = UnityEngine.Random.Range(3, 7) * 10;
                break;
            case QuestType.GET_X_COMBOS:
                target = UnityEngine.Random.Range(3, 6);
                break;
            case QuestType.REMOVE_MULTI_LINE_X_TIMES:
                subType = UnityEngine.Random.Range(2, 4);
                target = subType == 2 ? UnityEngine.Random.Range(2, 5) : UnityEngine.Random.Range(1, 3);
                break;
            default:
                target = UnityEngine.Random.Range(1, 4);
                break;
        }
        int reward = UnityEngine.Random.Range((int)rewardRange.x, (int)rewardRange.y + 1);
        currentQuest = new QuestBase(type, subType, target, reward);

        GamePlaySceenHandler screen = InstanceManager<GamePlaySceenHandler>.Instance;
        screen.StartQuest(currentQuest.Infor);
        screen.UpdateQuestReward(reward);
    }

    void OnCheckGrid(OnCheckGrid eventParam)
    {
        if (currentQuest != null && currentQuest.OnCheckGrid(eventParam.isScored))
        {
            UpdateProgress();
        }
    }

    void OnDestroyGrid(OnDestroyGrid eventParam)
    {
        if (currentQuest != null && currentQuest.OnDestroyGrid(eventParam.rows.Count, eventParam.columns.Count, InstanceManager<Config>.Instance.gridSize))
        {
            UpdateProgress();
        }
    }

    void UpdateProgress()
    {
        InstanceManager<GamePlaySceenHandler>.Instance.UpdateQuestProgress(currentQuest.Infor);
        if (currentQuest.IsCompleted)
        {
            CompleteQuest();
        }
    }

    /// <summary>Quest cleared: toast, event, and the reward dropped as quest coins.</summary>
    void CompleteQuest()
    {
        QuestBase quest = currentQuest;
        currentQuest = null;

        InstanceManager<GamePlaySceenHandler>.Instance.CompletedQuest(quest.Infor);
        EventManager.Instance.TriggerEvent(new OnQuestCompleted());
        Toaster.Instance.Play(ToastType.QUEST_CLEARED);

        int coins;
        InstanceManager<MapManager>.Instance.CreateQuestRewardCoins(quest.Infor.reward, OnRewardCoinDestroy, out coins);
        if (coins == 0)
        {
            // No room for coins: the gold is paid at once and the next quest starts.
            InstanceManager<MoneyManager>.Instance.AddGolds(quest.Infor.reward, true);
            StartNewQuest();
            return;
        }
        InstanceManager<GamePlaySceenHandler>.Instance.ShowQuestPanel(false);
    }

    void OnRewardCoinDestroy()
    {
        if (RewardCoinsOnBoard() == 0)
        {
            // Next frame, so the clear that collected the last coin does not count for the new quest.
            Invoke("StartNewQuest", 0f);
        }
    }

    /// <summary>
    /// Quest coins on the board not yet collected.
    /// </summary>
    int RewardCoinsOnBoard()
    {
        Transform[,] grid = InstanceManager<MapManager>.Instance.GridTransforms;
        int count = 0;
        if (grid == null)
        {
            return count;
        }
        foreach (Transform cell in grid)
        {
            Coin coin = cell ? cell.GetComponentInChildren<Coin>() : null;
            if (coin && !coin.IsDestroy && coin.IsRewardOfQuest)
            {
                count++;
            }
        }
        return count;
    }
}
