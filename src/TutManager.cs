/*
 * Runs a three-step tutorial, one board at a time, before normal play. OnGameInit registers three
 * board builders and, at the same positions, the piece type each step teaches; the persistent
 * TutIndex picks the pair for the current step. ShowNextTut writes the built block states into the
 * GameState singleton and starts MapManager. Filler single blocks cover a region of cells except a
 * gap shaped like the tutorial piece, whose cells blink, and an animated hand loops from the
 * piece's spawn position to the gap's centre. GoNextTut advances TutIndex or, after the last step,
 * resets scores, starts play or shows the home screen, signs in to Play Games and destroys this
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game2258;
using UnityEngine;

public class TutManager : AbstractGameEventsHandler<TutManager>
{
    public GameObject handObj;
    /// <summary>
    /// Sprites cycled by BlockMarked on each target cell, at blockBlinkSpeed.
    /// </summary>
    public Sprite[] blockBgs;

    /// <summary>
    /// Set by GetBlockStates: start is the piece's spawn position, end is the average centre of the
    /// target cells.
    /// </summary>
    Vector3 handStartPos;
    Vector3 handEndPos;

    /// <summary>
    /// Parallel to blockTypeList: entry n builds the board for step n and receives
    /// blockTypeList[n], so both lists must keep the same order and length.
    /// </summary>
    List<CreateBlockStateListDelegate> createBlockStateListFuncList = new List<CreateBlockStateListDelegate>();
    List<BlockType> blockTypeList = new List<BlockType>();
    public delegate List<GameState.BlockState> CreateBlockStateListDelegate(BlockType blockType);

    public float blockBlinkSpeed = 0.5f;

    public override void OnGameInit()
    {
        base.OnGameInit();
        InstanceManager<MapManager>.Instance.OnGameInit();
        
        createBlockStateListFuncList.Add(GetBlockStateListTut1);
        createBlockStateListFuncList.Add(GetBlockStateListTut2);
        createBlockStateListFuncList.Add(GetBlockStateListTut3);

        blockTypeList.Add(BlockType.TypeThree);
        blockTypeList.Add(BlockType.TypeFour);
        blockTypeList.Add(BlockType.TypeTWENTY_TWO);

        HideDraggingHand();
    }

    public override void OnGameStart()
    {
        base.OnGameStart();
        StartCoroutine(_OnGameStart());
    }

    IEnumerator _OnGameStart() 
    {
        // The UI switches to gameplay first; the other managers start only after the end of that
        // frame.
        InstanceManager<Game2258.UIManager>.Instance.OnGameStart();
        yield return new WaitForEndOfFrame();

        InstanceManager<MoneyManager>.Instance.OnGameStart();
        InstanceManager<HelpsManager>.Instance.OnGameStart();

        InstanceManager<GamePlaySceenHandler>.Instance.OnGameStart();
        InstanceManager<MapManager>.Instance.SingleBlocksGetFromLastCoin = 0;
        InstanceManager<MapManager>.Instance.SingleBlocksSetFromLastCoin = 0;
        ShowNextTut();
        OneTracker.Instance.TriggerEvent("TUT_START");
    }

    void ShowNextTut() 
    {
        GameState gameState = GameState.GetInstance();

        // Clears the finish flag and scores so each step starts as a fresh game.
        gameState.gameIsFinish = false;
        gameState.soundIsOn = true;
        gameState.currentPoints = 0;
        gameState.recordPoints = 0;

        // Builder and block type both come from the same persistent TutIndex; for example, index 1
        // builds the cross-shaped board for BlockType.TypeFour.
        List<GameState.BlockState> blockStateList =
            createBlockStateListFuncList[InstanceManager<PersistentDataManager>.Instance.TutIndex].Invoke(blockTypeList[InstanceManager<PersistentDataManager>.Instance.TutIndex]);

        gameState.blockStates = blockStateList.ToArray();

        InstanceManager<MapManager>.Instance.OnGameStart();
        StartCoroutine(_ShowNextTut());
    }

    IEnumerator _ShowNextTut() 
    {
        Debug.Log("Show Next Tut");
        yield return new WaitForEndOfFrame();
        InstanceManager<MapManager>.Instance.CheckBlockAvailable();
        ShowDraggingHand();
    }

    /// <summary>
    /// Row i, column j. Columns outside gridSize/2-2 to gridSize/2 are listed in blockIndexList (x
    /// = i, y = j) for exclusion; inside that band every cell except the target gap gets a filler
    /// position. With gridSize 8 the band is columns 2 to 4.
    /// </summary>
    List<Vector2> GetBlockListTut1(List<Vector2> blockIndexList, List<Vector2> exceptIndexList) 
    {
        List<Vector2> blockPos = new List<Vector2>();

        int gridSize = InstanceManager<Config>.Instance.gridSize;

        for (int i = 0; i < gridSize; i++)
            for (int j = 0; j < gridSize; j++)
        {
                if (j < gridSize / 2 - 2 || j >= gridSize / 2 + 1)
                {
                    blockIndexList.Add(new Vector2(i, j));
                }
                else
                {
                    // exceptIndexList stores x as column and y as row, matching the
                    // IsInIndexList(i, j) comparison.
                    if (IsInIndexList(i, j, exceptIndexList))
                        continue;

                    Vector2 pos = InstanceManager<MapManager>.Instance.GridTransforms[i, j].position;
                    blockPos.Add(pos);
                }


            
        }

        return blockPos;
    }

    /// <summary>
    /// A cell is excluded only when both its row and column fall outside gridSize/2-1 to
    /// gridSize/2, so the kept cells form a cross two cells thick; with gridSize 8 that is rows 3-4
    /// plus columns 3-4.
    /// </summary>
    List<Vector2> GetBlockListTut2(List<Vector2> blockIndexList, List<Vector2> exceptIndexList)
    {
        List<Vector2> blockPos = new List<Vector2>();

        int gridSize = InstanceManager<Config>.Instance.gridSize;

        int rangeA = gridSize / 2 - 1;
        int indexRight = gridSize / 2 + 1;

        for (int i = 0; i < gridSize; i++)
            for (int j = 0; j < gridSize; j++)
            {
                if ((j < rangeA || j >= indexRight) && (i < rangeA || i >= indexRight))
                {
                    blockIndexList.Add(new Vector2(i, j));
                }
                else
                {
                    if (IsInIndexList(i, j, exceptIndexList))
                        continue;

                    Vector2 pos = InstanceManager<MapManager>.Instance.GridTransforms[i, j].position;
                    blockPos.Add(pos);
                }
            }

        return blockPos;
    }

    /// <summary>
    /// Excludes the given cells, marks the target cells, and returns filler singles followed by the
    /// tutorial piece as the last entry. exceptIndexList must not be empty, since handEndPos is
    /// divided by its count.
    /// </summary>
    List<GameState.BlockState> GetBlockStates(BlockType blockType, List<Vector2> blockIndexList, List<Vector2> exceptIndexList, List<Vector2> blockPosList) 
    {
        InstanceManager<MapManager>.Instance.ExcludeCells(blockIndexList);
        handEndPos = Vector2.zero;

        foreach (Vector2 index in exceptIndexList) 
        {
            // Each target cell's transform position plus half a cell right and half a cell down is
            // summed, then averaged below; cells centred at (1, 0) and (2, 0) give a hand target
            // of (1.5, 0).
            handEndPos += InstanceManager<MapManager>.Instance.GridTransforms[(int)index.y, (int)index.x].position + new Vector3(InstanceManager<Config>.Instance.cellSize.x / 2, -InstanceManager<Config>.Instance.cellSize.y / 2);

            SpriteRenderer spriteRenderer = InstanceManager<MapManager>.Instance.GridTransforms[(int)index.y, (int)index.x].GetComponent<SpriteRenderer>();

            var blockMarked = spriteRenderer.gameObject.AddComponent<BlockMarked>();
            blockMarked.Blink(spriteRenderer, blockBgs, blockBlinkSpeed);
        }

        handEndPos /= exceptIndexList.Count;

        List<GameState.BlockState> blockStateList = new List<GameState.BlockState>(blockPosList.Count);

        for (int i = 0; i < blockPosList.Count; i++)
        {
            // The int overload of Random.Range excludes its upper bound, so filler sprite indices
            // run from 1 to the dictionary count minus 1.
            GameState.BlockState blockState = new GameState.BlockState(BlockType.Single, blockPosList[i], Random.Range(1, InstanceManager<MapManager>.Instance.BlockSpriteDictionary.Count));
            blockStateList.Add(blockState);
        }

        var list = System.Enum.GetValues(typeof(BlockSpriteType));

        handStartPos = InstanceManager<MapManager>.Instance.NormalBlockPosition;
        // Same exclusive bound with Length - 1: indices 0 to Length - 2, so the last
        // BlockSpriteType is never picked.
        BlockSpriteType spriteType = (BlockSpriteType)list.GetValue(Random.Range(0, System.Enum.GetValues(typeof(BlockSpriteType)).Length - 1));
        GameState.BlockState state = new GameState.BlockState(blockType, InstanceManager<MapManager>.Instance.NormalBlockPosition, (int)spriteType);
        blockStateList.Add(state);

        return blockStateList;
    }

    List<GameState.BlockState> GetBlockStateListTut1(BlockType blockType) 
    {
        BlockController blockController = InstanceManager<MapManager>.Instance.GetBlockPrefab(blockType).GetComponent<BlockController>();

        var blockIndexList = new List<Vector2>();

        // Anchors the piece at row gridSize/2, column gridSize/2 - 1; step 3 reuses this layout
        // with its own block type.
        List<Vector2> exceptIndexList = GetExceptIndexesList(InstanceManager<Config>.Instance.gridSize / 2, InstanceManager<Config>.Instance.gridSize / 2 - 1, blockController);

        List<Vector2> blockPosList = GetBlockListTut1(blockIndexList, exceptIndexList);

        // Grids smaller than 4 yield null instead of a board.
        if (InstanceManager<Config>.Instance.gridSize < 4) 
        {
            Debug.LogWarning("Cannot start Tut because the map size too small!");
            return null;
        }

        List<GameState.BlockState> blockStateList = GetBlockStates(blockType, blockIndexList, exceptIndexList, blockPosList);

        return blockStateList;
    }

    List<GameState.BlockState> GetBlockStateListTut2(BlockType blockType)
    {
        BlockController blockController = InstanceManager<MapManager>.Instance.GetBlockPrefab(blockType).GetComponent<BlockController>();

        var blockIndexList = new List<Vector2>();

        // Anchored one row higher than step 1, at row and column gridSize/2 - 1, inside the cross
        // built by GetBlockListTut2.
        List<Vector2> exceptIndexList = GetExceptIndexesList(InstanceManager<Config>.Instance.gridSize / 2 - 1, InstanceManager<Config>.Instance.gridSize / 2 - 1, blockController);

        List<Vector2> blockPosList = GetBlockListTut2(blockIndexList, exceptIndexList);

        if (InstanceManager<Config>.Instance.gridSize < 4)
        {
            Debug.LogWarning("Cannot start Tut because the map size too small!");
            return null;
        }

        List<GameState.BlockState> blockStateList = GetBlockStates(blockType, blockIndexList, exceptIndexList, blockPosList);

        return blockStateList;
    }

    List<GameState.BlockState> GetBlockStateListTut3(BlockType blockType)
    {
        BlockController blockController = InstanceManager<MapManager>.Instance.GetBlockPrefab(blockType).GetComponent<BlockController>();

        var blockIndexList = new List<Vector2>();

        List<Vector2> exceptIndexList = GetExceptIndexesList(InstanceManager<Config>.Instance.gridSize / 2, InstanceManager<Config>.Instance.gridSize / 2 - 1, blockController);

        List<Vector2> blockPosList = GetBlockListTut1(blockIndexList, exceptIndexList);

        if (InstanceManager<Config>.Instance.gridSize < 4)
        {
            Debug.LogWarning("Cannot start Tut because the map size too small!");
            return null;
        }

        List<GameState.BlockState> blockStateList = GetBlockStates(blockType, blockIndexList, exceptIndexList, blockPosList);

        return blockStateList;
    }

    List<Vector2> GetExceptIndexesList(int iStart, int jStart, BlockController blockController)
    {
        // The copy keeps the prefab's own list unchanged, and Vector2 is a struct, so adding the
        // offset changes only this copy. Offsets (0,0) and (1,0) with iStart 4 and jStart 3 become
        // (3,4) and (4,4): row 4, columns 3-4.
        List<Vector2> exceptIndexList = new List<Vector2>(blockController.SinglieBlocksPositions);

        for (int i = 0; i < exceptIndexList.Count; i++)
        {
            exceptIndexList[i] += new Vector2(jStart, iStart);
        }

        return exceptIndexList;
    }

    bool IsInIndexList(int i, int j, List<Vector2> indexList) 
    {
        foreach (Vector2 cellIndex in indexList)
        {
            if (cellIndex.x == j && cellIndex.y == i) 
            {
                return true;
            }
        }

        return false;
    }

    public void GoNextTut()
    {
        StartCoroutine(_GoNextTut());
    }

    IEnumerator _GoNextTut() 
    {
        HideDraggingHand();

        yield return new WaitForSeconds(1f);

        SingletonBehaviour<Toaster>.Instance.Hide();

        // Read before any increment, so with three builders the step at index 2 completes the
        // tutorial.
        int tutIndex = InstanceManager<PersistentDataManager>.Instance.TutIndex;
        InstanceManager<MapManager>.Instance.ClearAllBlocks();
        InstanceManager<SpawnerManager>.Instance.RecycleAll();

        if (tutIndex + 1 >= createBlockStateListFuncList.Count)
        {
            InstanceManager<SoundManager>.Instance.PlayCompletedSound();
            StartCoroutine(OnTutCompleted(0.5f, 0.1f));
        }
        else 
        {
            InstanceManager<PersistentDataManager>.Instance.TutIndex++;
            InstanceManager<MapManager>.Instance.InitMap();
            ShowNextTut();
            // The event name uses the new index, so finishing the first step sends
            // PLAY_TUT_STEP_1.
            OneTracker.Instance.TriggerEvent(string.Format("PLAY_TUT_STEP_{0}", InstanceManager<PersistentDataManager>.Instance.TutIndex));
        }
    }

    IEnumerator OnTutCompleted(float delay, float delayStart) 
    {
        // Cancels the pending ShowDraggingHand re-invoke and the hand tween so the loop cannot
        // restart.
        CancelInvoke();
        handObj.transform.DOKill();
        HideDraggingHand();
        InstanceManager<MapManager>.Instance.InitMap();
        yield return new WaitForSeconds(delay);
        GameState.GetInstance().gameIsFinish = true;

        yield return new WaitForSeconds(delayStart);

        // Both persistent scores start from zero once the tutorial ends.
        InstanceManager<PersistentDataManager>.Instance.BestScore = 0;
        InstanceManager<PersistentDataManager>.Instance.CurrentScore = 0;

        // With skipMenuScreen the real board starts at once, with a random quest when quests are
        // enabled; otherwise the home screen is shown. Both paths start a Play Games sign-in.
        if (InstanceManager<Config>.Instance.skipMenuScreen)
        {
            InstanceManager<MapManager>.Instance.ClearAllBlocks();
            InstanceManager<MapManager>.Instance.OnGameStart();

            if (InstanceManager<Config>.Instance.enableQuestSystem) 
                SingletonBehaviour<QuestController>.Instance.RandomStartQuest();
            
            SingletonBehaviour<GooglePlayGame>.Instance.Login();
        }
        else 
        {
            InstanceManager<Game2258.UIManager>.Instance.ShowHome();
            SingletonBehaviour<GooglePlayGame>.Instance.Login();
        }

        StopAllCoroutines();
        OneTracker.Instance.TriggerEvent("TUT_COMPLETE");
        Destroy(gameObject);
    }

    public void ShowDraggingHand() 
    {
        if (!handObj.activeInHierarchy) 
        {
            handObj.SetActive(true);
        }

        handObj.transform.DOKill(); 
        handObj.transform.position = handStartPos;

        // Loops: each 1 s linear move hides the hand, which also cancels pending invokes, then
        // schedules ShowDraggingHand by name 0.1 s later, until HideDraggingHand cancels it;
        // renaming the method would break the string-based Invoke.
        handObj.transform.DOMove(handEndPos, 1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            HideDraggingHand();
            Invoke("ShowDraggingHand", 0.1f);
        });
    }

    public void HideDraggingHand() 
    {
        // CancelInvoke stops the next loop round before the tween is killed.
        CancelInvoke();
        handObj.transform.DOKill();
        if (handObj.activeInHierarchy)
        {
            handObj.SetActive(false);
        }
    }
}
