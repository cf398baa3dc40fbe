/*
 * Runs a square board of cell transforms, the tray of draggable pieces under it, and the saved
 * game state. Awake reads the save file with LoadGameState. OnGameInit builds the cells with
 * InitMap. OnGameStart then either deals three new pieces or rebuilds the saved ones through
 * LoadOldGame. Each drop goes through CheckGrid, which takes the piece out of _currentBlocks,
 * refills the tray, finds full rows and columns and passes them to the AnimateBlocks coroutine;
 * that coroutine clears the cells, scores, saves and tests for game over. _gridTransforms and
 * _currentBlocks are read by the scanning, saving and spawning methods, so InitMap has to run
 * before any of them.
 */
using DG.Tweening;
using Game2258;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Overrides the OnGameInit, OnGameStart and OnGameOver hooks of its base class; the rest is public
/// API used by pieces, helps and dialogs.
/// </summary>
public class MapManager : AbstractGameEventsHandler<MapManager>
{
    [Header("Camera settings")]
    [SerializeField] private Camera _camera;
    /// <summary>
    /// Only the ratio x / y matters; OnGameInit compares it with the camera's pixel ratio to
    /// rescale the orthographic size.
    /// </summary>
    [SerializeField] private Vector2 _defaultResolution;

    [Header("Game settings")]
    [SerializeField] private GameObject _grid; // Board to place block to
    [SerializeField] private GameObject _singleBlock; // Single Block contains all sprite
    /// <summary>
    /// Order matters: GetListBlockByScore keeps only a prefix of this array at low scores, and
    /// ShuffleBlocks always puts entry 0 in the first tray slot.
    /// </summary>
    [SerializeField] private GameObject[] _blocks; // multify block prefabs

    //Block prefab
    public GameObject piecePrefab;

    /// <summary>
    /// Pieces dealt by GetHintBlocks, which stay outside _currentBlocks until CreateNewBlocks moves
    /// them into the tray; Revive and ClearAllBlocks destroy them.
    /// </summary>
    private List<GameObject> hintBlocks;
    // Store all transform of blocks which are placed inside grid
    private Transform[,] _gridTransforms;
    // Store all transform of blocks
    List<GameObject> _currentBlocks;

    [SerializeField]
    public BlockSpriteDictionary BlockSpriteDictionary;

    /// <summary>
    /// Set in InitMap to (-cellW*(n-1), cellH*(n-1)). Half of it is the local position of cell
    /// [0,0], which centres the board on _grid. Example: n = 8 and 1x1 cells give (-7, 7); cell
    /// [0,0] sits at (-3.5, 3.5) and cell [7,7] at (3.5, -3.5).
    /// </summary>
    private Vector3 gridOffset;
    /// <summary>
    /// Buffer that GetIndexesByPos fills and returns; Vector2 is a struct, so callers receive a
    /// copy.
    /// </summary>
    private Vector2 IndexesByPos;
    private const string strPrefix = "Piece";
    /// <summary>
    /// Stays 1 unless Awake finds a screen wider than 9:16; piece scales and the tray row height
    /// are multiplied by it.
    /// </summary>
    public float globalScale = 1;
    //adjust offset where block appear in board
    public Vector2 hintBlocksOffset = new Vector2(-3, -8.25f);
    /// <summary>
    /// x is the left tray slot, and each further slot is 3 units to the right; y is added to the
    /// grid's y and then scaled by globalScale (see GetNewBlockPosition).
    /// </summary>
    public Vector2 normalBlocksOffset = new Vector2(-3, -6.3f);


    /// <summary>
    /// Makes OnGameInit build the board and rescale the camera only once per instance, so the
    /// camera size is not compounded.
    /// </summary>
    bool isInitized = false;

    /// <summary>
    /// True while GetHintBlocks has dealt pieces that CreateNewBlocks has not yet taken into the
    /// tray.
    /// </summary>
    public bool HasHintBlocks
    {
        get
        {
            return hintBlocks != null && hintBlocks.Count > 0;
        }
    }

    /// <summary>
    /// Classic and survival modes each use their own file. The path is rebuilt on every access, so
    /// it follows the current ClassicMode.
    /// </summary>
    private string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, InstanceManager<Config>.Instance.ClassicMode ? "GameState_v2.data" : "GameStateSurvival_v2.data"); }
    }

    /// <summary>
    /// File in the OldGameState format. It is read only when SavePath is missing;
    /// LoadGameStateVersion1 converts it and then deletes it.
    /// </summary>
    private string OldSavePath
    {
        get { return Path.Combine(Application.persistentDataPath, InstanceManager<Config>.Instance.ClassicMode ? "GameState.data" : "GameStateSurvival.data"); }
    }

    public Transform[,] GridTransforms
    {
        get { return _gridTransforms; }
    }

    public Transform Grid
    {
        get { return _grid.transform;}
    }

    #region COIN_SYSTEM

    /// <summary>
    /// Counter for help-item drops. Callers assign through the property, and the setter runs the
    /// drop check.
    /// </summary>
    int _singleBlocksGetFromLastCoin = 0;

    /// <summary>
    /// Every assignment draws a new random threshold between set.x and set.y. When the counter
    /// reaches it, a help item is placed and the counter goes back to 0. Example: set = (10, 20)
    /// and a draw of 14.3; assigning 15 places an item and stores 0. With help disabled, or with
    /// Vector2.zero from DroppingManager, the value is only stored.
    /// </summary>
    public int SingleBlocksGetFromLastCoin
    {
        get
        {
            return _singleBlocksGetFromLastCoin;
        }
        set
        {
            _singleBlocksGetFromLastCoin = value;

            if (!InstanceManager<Config>.Instance.enableHelpSystem)
            {
                return;
            }
            Vector2 set = InstanceManager<DroppingManager>.Instance.CurrentBlockNumberToDropHelp;

            if (set == Vector2.zero)
            {
                return;
            }
            float dropHelpPercentage = UnityEngine.Random.Range(set.x, set.y);
            if (_singleBlocksGetFromLastCoin >= dropHelpPercentage)
            {
                CreateRandomHelpItem();
                _singleBlocksGetFromLastCoin = 0;
            }
        }
    }

    int _singleBlocksSetFromLastCoin = 0;

    /// <summary>
    /// Same pattern for coins. The range is moneyDropByBlockCount and is redrawn on each
    /// assignment, so a larger counter is more likely to clear it. The coin value comes from
    /// DroppingManager.GetCoinValue, and the counter resets after CreateCoin even when no cell was
    /// found for the coin.
    /// </summary>
    public int SingleBlocksSetFromLastCoin
    {
        get { return _singleBlocksSetFromLastCoin; }
        set
        {
            _singleBlocksSetFromLastCoin = value;

            if (!InstanceManager<Config>.Instance.enableCoinSystem)
            {
                return;
            }
            float dropCoin = UnityEngine.Random.Range(InstanceManager<DroppingManager>.Instance.moneyDropByBlockCount.x, InstanceManager<DroppingManager>.Instance.moneyDropByBlockCount.y);
            if (_singleBlocksSetFromLastCoin >= dropCoin)
            {
                CreateCoin(InstanceManager<DroppingManager>.Instance.GetCoinValue());
                _singleBlocksSetFromLastCoin = 0;
            }
        }
    }
    #endregion

    #region BOMB_SYSTEM
    int _blocksSetFromLastBomb = 0;

    /// <summary>
    /// Fixed threshold with no randomness. Once the counter reaches bombDropByBlockCount with bombs
    /// enabled, CreateRandomBomb runs and the counter resets to 0, even if that method found no
    /// cell to use.
    /// </summary>
    public int BlocksSetFromLastBomb
    {
        get { return _blocksSetFromLastBomb; }
        set
        {
            _blocksSetFromLastBomb = value;
            if (InstanceManager<Config>.Instance.enableBombSystem && _blocksSetFromLastBomb >= InstanceManager<DroppingManager>.Instance.bombDropByBlockCount)
            {
                CreateRandomBomb();
                _blocksSetFromLastBomb = 0;
            }
        }
    }

    #endregion

    /// <summary>
    /// World position of tray slot 1 (the middle one) at the normal tray offset.
    /// </summary>
    public Vector2 NormalBlockPosition
    {
        get {

            return GetNewBlockPosition(normalBlocksOffset, 1, 1);
        }
    }

    /// <summary>
    /// Spawn point and return point for the single replacement piece that CreateHoldBlock makes; it
    /// is set from outside this class.
    /// </summary>
    Vector2 lastBlockHolderPosition = new Vector2();

    public Vector2 LastBlockHolderPosition
    {
        get { return lastBlockHolderPosition; }
        set { lastBlockHolderPosition = value; }
    }

    #region UNITY_API
    /// <summary>
    /// A screen wider than 9:16 shrinks the board by standardW / w. Example: a 3:4 screen has w =
    /// 0.75, so globalScale = 0.5625 / 0.75 = 0.75, and the grid's scale and position are
    /// multiplied by 0.75. Narrower screens keep scale 1. LoadGameState runs here, so GameState is
    /// filled before OnGameStart reads gameIsFinish and blockStates.
    /// </summary>
    private void Awake()
    {
        //Scale game board to fit iphone x to iphone 8
        float w = (float)Screen.width / Screen.height;
        float standardW = 9f / 16f;
        if (w > standardW) {
            globalScale = standardW / w;
            Grid.localScale *= globalScale;
            Grid.position = Grid.position * globalScale;
        }
        LoadGameState();
    }

    #endregion

    #region EXTEND_FUNCTION
    /// <summary>
    /// Builds the board, then keeps the horizontal view of _defaultResolution on the real aspect by
    /// scaling orthographicSize by ratio / cameraRatio. Example: a default of 1080x1920 (0.5625) on
    /// a 1080x2340 camera (about 0.4615) multiplies the size by about 1.219, which gives a taller
    /// view with the same width.
    /// </summary>
    public override void OnGameInit()
    {
        if (isInitized)
        {
            return;
        }
        isInitized = true;
        InitMap();
        float ratio = _defaultResolution.x / _defaultResolution.y;
        Debug.Log(_camera.pixelWidth + " : " + _camera.pixelHeight);
        _camera.orthographicSize = _camera.orthographicSize * ratio / ((float)_camera.pixelWidth / _camera.pixelHeight);
    }

    #endregion

    #region BLOCK_TEMPLATE

    /// <summary>
    /// Allocates an n x n cell array from Config and destroys every old child of _grid except
    /// "Border". It then spawns one piece prefab per cell. Index i is the row and grows downward; j
    /// is the column and grows to the right. Destroy is deferred to the end of the frame, so the
    /// foreach over the children is not shifted by it.
    /// </summary>
    public void InitMap()
    {
        _currentBlocks = new List<GameObject>();
        _gridTransforms = new Transform[InstanceManager<Config>.Instance.gridSize, InstanceManager<Config>.Instance.gridSize];
        gridOffset = new Vector3(-InstanceManager<Config>.Instance.cellSize.x * (InstanceManager<Config>.Instance.gridSize - 1), InstanceManager<Config>.Instance.cellSize.y * (InstanceManager<Config>.Instance.gridSize - 1), 0);

        //Destroy all old Piece on grid
        if (_grid.transform.childCount > 0)
        {
            foreach (Transform item in _grid.transform)
            {
                if (item.name == "Border")
                {
                    continue;
                }
                Destroy(item.gameObject);
            }
        }
        //Instantiate new Grid
        for (int i = 0; i < InstanceManager<Config>.Instance.gridSize; i++)
        {
            for (int j = 0; j < InstanceManager<Config>.Instance.gridSize; j++)
            {
                // Offset from the top-left cell: j columns to the right by cellSize.x and i rows
                // down by cellSize.y; adding half of gridOffset centres the board.
                Vector3 firtPos = j * Vector2.right * InstanceManager<Config>.Instance.cellSize.x + i * Vector2.down * InstanceManager<Config>.Instance.cellSize.y;
                GameObject prefabPiece = InstanceManager<SpawnerManager>.Instance.Instantiate(piecePrefab);
                prefabPiece.transform.SetParent(_grid.transform);
                Vector3 localPosition = Vector3.zero;
                localPosition = firtPos + 0.5f * gridOffset;
                prefabPiece.transform.localPosition = localPosition;
                prefabPiece.transform.localScale = InstanceManager<Config>.Instance.cellSize;
                // The number in the name is j*n + i. Example: with n = 8, cell [1,2] is named
                // "Piece 17".
                prefabPiece.name = "Piece " + (j * InstanceManager<Config>.Instance.gridSize + i);
                // Stored as [row, column]. Elsewhere, piece offsets and drop coordinates map y to
                // the row and x to the column.
                _gridTransforms[i, j] = prefabPiece.GetComponent<Transform>();
            }
        }
    }
    #endregion

    #region GROUP_UTIL_METHOD
    /// <summary>
    /// For a finished game, the revive flag is reset and a new tray is dealt. Otherwise the saved
    /// pieces are rebuilt. While a TutManager exists, the method stops there. If no tray piece was
    /// restored, three are dealt; the board is then checked at once, because a restored board may
    /// already have no move.
    /// </summary>
    public override void OnGameStart()
    {
        _grid.SetActive(true);
        if (GameState.GetInstance().gameIsFinish)
        {
            PlayerPrefs.SetInt("isShowReviveDialog", 0);
            CreateNewBlocks();
        }
        else
        {
            // Check if load game is loaded, map would create block
            LoadOldGame();

            // Prevent create helpblock in DIY DIY level
            if (InstanceManager<TutManager>.Instance != null)
            {
                return;
            }

            if (_currentBlocks == null || _currentBlocks.Count == 0)
            {
                CreateNewBlocks();
            }

            //If Game is not finish, check if game is finish right now
            if (CheckIsFinishGame())
            {
                GameOver();
            }
        }
    }

    /// <summary>
    /// Returns a new list, so GetNewBlocks can remove the prefabs it picks without touching
    /// _blocks. A roll below 5 out of 0..99, or fewer than 10 prefabs, returns the full set.
    /// Otherwise the score keeps only the first 7, 11, 16, 19 or 21 prefabs, and scores above 5000
    /// keep all. Example: score 800 with 25 prefabs leaves the first 11.
    /// </summary>
    private List<GameObject> GetListBlockByScore()
    {
        List<GameObject> listBlock = new List<GameObject>(_blocks);

        int random = UnityEngine.Random.Range(0, 100);
        if (_blocks.Length < 10 || random < 5)
        {
            return listBlock;
        }
        if (InstanceManager<ScoreManager>.Instance.Score <= 300)
        {
            // This branch needs at least 10 prefabs, so index 7 is always in range. Example: 10
            // prefabs lose the last 3 and leave 7.
            listBlock.RemoveRange(7, _blocks.Length - 7);
        }
        else if (InstanceManager<ScoreManager>.Instance.Score <= 1000)
        {
            if (_blocks.Length > 11) listBlock.RemoveRange(11, _blocks.Length - 11);
        }
        else if (InstanceManager<ScoreManager>.Instance.Score <= 2000)
        {
            if (_blocks.Length > 16) listBlock.RemoveRange(16, _blocks.Length - 16);
        }
        else if (InstanceManager<ScoreManager>.Instance.Score <= 3000)
        {
            if (_blocks.Length > 19) listBlock.RemoveRange(19, _blocks.Length - 19);
        }
        else if (InstanceManager<ScoreManager>.Instance.Score <= 5000)
        {
            if (_blocks.Length > 21) listBlock.RemoveRange(21, _blocks.Length - 21);
        }

        return listBlock;

    }
    /// <summary>
    /// Called while player connects to "Charging this can be solved!" Dialog.
    /// </summary>
    public void GetHintBlocks()
    {
        var blocksByScore = GetListBlockByScore();
        var sprites = new List<BlockSprites>(BlockSpriteDictionary.Values);

        hintBlocks = GetNewBlocks(3, blocksByScore, sprites, false, hintBlocksOffset, 1, 0.3f, null, false);
    }
    /// <summary>
    /// Create 3 new blocks on when init/restart/new game.
    /// </summary>
    public void CreateNewBlocks()
    {
        var blocksByScore = GetListBlockByScore();
        var sprites = new List<BlockSprites>(BlockSpriteDictionary.Values);
        // Get new block as hintblocks
        if (hintBlocks != null && hintBlocks.Count > 0)
        {
            // Clearing only drops the references; any objects still in the list are not destroyed
            // here.
            _currentBlocks.Clear();

            for (int i = 0; i < hintBlocks.Count; i++)
            {
                hintBlocks[i].transform.position = GetNewBlockPosition(normalBlocksOffset, 1, i);
                // The colours here are drawn with replacement, so two promoted pieces can share
                // one; GetNewBlocks removes each colour it uses.
                int random = UnityEngine.Random.Range(0, sprites.Count);
                var controller = hintBlocks[i].GetComponent<BlockController>();
                controller.originPosition = hintBlocks[i].transform.position;
                controller.OriginSprite = sprites[random].activeSprite;
                controller.Sprite = sprites[random].activeSprite;
                controller.LocalScale = 0.6f * globalScale;
                controller.SetEnabledTouch(true);
                _currentBlocks.Add(hintBlocks[i]);
            }
            // Emptying the list makes HasHintBlocks false, so the next deal generates new pieces.
            hintBlocks.Clear();
            CheckBlockAvailable();
        }
        else
        {
            // Or create new blocks
            _currentBlocks = GetNewBlocks(3, blocksByScore, sprites, true, normalBlocksOffset, 1, 0.6f, null, true);
            CheckBlockAvailable();
        }
    }

    /// <summary>
    /// Deals a new tray whose slot 0 is always _blocks[0], with random pieces in slots 1 and 2.
    /// GetNewBlocks still draws and removes a random prefab for slot 0 before overriding it, so
    /// that prefab cannot appear in the other two slots.
    /// </summary>
    public void ShuffleBlocks()
    {
        var blocksByScore = GetListBlockByScore();
        var sprites = new List<BlockSprites>(BlockSpriteDictionary.Values);

        var blocksfixBlockIndex = new Dictionary<int, GameObject>()
        {
            { 0, _blocks[0] } // index 0 = dot block
        };

        _currentBlocks = GetNewBlocks(3, blocksByScore, sprites, true, normalBlocksOffset, 1, 0.6f, blocksfixBlockIndex, true);
        CheckBlockAvailable();
    }

    /// <summary>
    /// For each of n slots, picks a random prefab and colour and removes both from the lists passed
    /// in, so no prefab or colour repeats within one call. Both lists need at least n entries. Slot
    /// i is spawned at GetNewBlockPosition(offset, spacing, i), scaled to localScale * globalScale,
    /// and turned by a random angle out of four.
    /// </summary>
    private List<GameObject> GetNewBlocks(int n, List<GameObject> tempBlocks, List<BlockSprites> tempSprites, bool isActive, Vector2 gridOffset, float spacingMultiplier, float localScale, Dictionary<int, GameObject> fixBlockIndex, bool isEnabledTouch = true)
    {
        List<GameObject> tempCurrentBlocks = new List<GameObject>();

        for (int i = 0; i < n; i++)
        {
            int randomBlock = UnityEngine.Random.Range(0, tempBlocks.Count);
            GameObject blockToMatch = tempBlocks[randomBlock];
            // A fixed prefab for slot i replaces the random pick, but the random prefab is still
            // removed at the end of the loop.
            if (fixBlockIndex != null && fixBlockIndex.ContainsKey(i) && fixBlockIndex[i] != null)
            {
                blockToMatch = fixBlockIndex[i];
            }

            GameObject block = InstanceManager<SpawnerManager>.Instance.Instantiate(blockToMatch, GetNewBlockPosition(gridOffset, spacingMultiplier, i), Quaternion.identity);
            int randomSprite = UnityEngine.Random.Range(0, tempSprites.Count);
            var controller = block.GetComponent<BlockController>();
            controller.OriginSprite = tempSprites[randomSprite].activeSprite;
            // OriginSprite always keeps the active sprite, so GetSpriteType can map a greyed piece
            // back to its colour.
            controller.Sprite = isActive ? tempSprites[randomSprite].activeSprite : tempSprites[randomSprite].disableSprite;
            // Taken right after spawning at the slot, so it is the tray spot that the piece
            // returns to.
            controller.originPosition = controller.transform.position;
            controller.SetScaleAnimation(localScale * globalScale);
            controller.SetEnabledTouch(isEnabledTouch);

            int[] angles = new int[4] { 0, 90, -90, 180 };
            int randomAngle = UnityEngine.Random.Range(0, angles.Length);
            // Angle 0 leaves the prefab as it is; the other angles are cast directly to
            // BLOCK_ROTATE_ANGLE.
            if (angles[randomAngle] != 0)
            {
                controller.RotateBlock((BLOCK_ROTATE_ANGLE)angles[randomAngle]);
            }

            tempBlocks.RemoveAt(randomBlock);
            tempSprites.RemoveAt(randomSprite);
            tempCurrentBlocks.Add(block);
        }
        return tempCurrentBlocks;
    }

    /// <summary>
    /// Spawns one replacement piece at lastBlockHolderPosition with the same random prefab, colour
    /// and rotation rules, with touch always on. Entries already destroyed compare equal to null in
    /// Unity; they are removed by walking a copy of the list, so _currentBlocks is not changed
    /// while it is being iterated.
    /// </summary>
    private void CreateHoldBlock(List<GameObject> tempBlocks, List<BlockSprites> tempSprites, bool isActive, float localScale)
    {
        int random = UnityEngine.Random.Range(0, tempBlocks.Count);
        GameObject block = InstanceManager<SpawnerManager>.Instance.Instantiate(tempBlocks[random], lastBlockHolderPosition, Quaternion.identity);
        int randomSprite = UnityEngine.Random.Range(0, tempSprites.Count);
        var controller = block.GetComponent<BlockController>();
        controller.OriginSprite = tempSprites[randomSprite].activeSprite;
        controller.Sprite = isActive ? tempSprites[randomSprite].activeSprite : tempSprites[randomSprite].disableSprite;
        controller.SetScaleAnimation(localScale * globalScale);
        controller.originPosition = lastBlockHolderPosition;
        controller.SetEnabledTouch(true);

        int[] angles = new int[4] { 0, 90, -90, 180 };
        int randomAngle = UnityEngine.Random.Range(0, angles.Length);
        if (angles[randomAngle] != 0)
        {
            controller.RotateBlock((BLOCK_ROTATE_ANGLE)angles[randomAngle]);
        }

        tempBlocks.RemoveAt(random);
        tempSprites.RemoveAt(randomSprite);
        var tmpListBlock = new List<GameObject>(_currentBlocks);
        foreach (GameObject blockController in tmpListBlock)
        {
            if (blockController == null)
            {
                _currentBlocks.Remove(blockController);
            }
        }
        _currentBlocks.Add(block);
    }

    /// <summary>
    /// x = offset.x + 3*i*spacing and is not scaled; y = (grid y + offset.y) * globalScale; z = 0.
    /// Example: offset (-3, -6.3), spacing 1, slot 2, grid y 0 and scale 1 give (3, -6.3).
    /// </summary>
    public Vector3 GetNewBlockPosition(Vector2 gridOffset, float spacingMultiplier, int i)
    {
        return new Vector3(gridOffset.x + 3 * i * spacingMultiplier,
                                                    (Grid.position.y + gridOffset.y) * globalScale);
    }

    /// <summary>
    /// Method call when game load resume 'new game'. All blocks will ignore from being load.
    /// </summary>
    public void LoadOldGame()
    {
        if (GameState.GetInstance().blockStates.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < GameState.GetInstance().blockStates.Length; i++)
        {
            GameState.BlockState blockState = GameState.GetInstance().blockStates[i];

            if (blockState == null)
            {
                continue;
            }

            Vector3 blockPostion = new Vector3(blockState.positionX, blockState.positionY);

            switch ((BlockType)blockState.type)
            {
                case BlockType.COIN:
                    GameObject coinGB = InstanceManager<SpawnerManager>.Instance.Instantiate(InstanceManager<DroppingManager>.Instance.coinPrefab);
                    coinGB.transform.position = blockPostion;
                    coinGB.GetComponent<Coin>().SetNewPosition(GridTransforms);
                    coinGB.GetComponent<Coin>().CoinValue = blockState.extraIntValue;
                    coinGB.GetComponent<Coin>().IsRewardOfQuest = blockState.IsRewardOfQuest;

                    // A spriteType of 0, or one not in the dictionary, falls back to the COLOR_1
                    // sprite.
                    if (blockState.spriteType > 0 && BlockSpriteDictionary.ContainsKey((BlockSpriteType)blockState.spriteType))
                    {
                        coinGB.GetComponent<Coin>().OriginSprite = BlockSpriteDictionary[(BlockSpriteType)blockState.spriteType].activeSprite;
                    }
                    else
                    {
                        coinGB.GetComponent<Coin>().OriginSprite = BlockSpriteDictionary[BlockSpriteType.COLOR_1].activeSprite;
                    }

                    // Quest reward coins subscribe to QuestController again, so the quest still
                    // counts them after a reload.
                    if (blockState.IsRewardOfQuest)
                    {
                        QuestController.Instance.AddListenerOnCoinDestroy(ref coinGB.GetComponent<Coin>().OnCoinDestroy);
                    }

                    break;
                case BlockType.BOMB:
                    GameObject bombGB = InstanceManager<SpawnerManager>.Instance.Instantiate(InstanceManager<DroppingManager>.Instance.bombPrefab);
                    bombGB.transform.position = blockPostion;
                    bombGB.GetComponent<Bomb>().SetNewPosition(GridTransforms);
                    bombGB.GetComponent<Bomb>().BombTimer = blockState.extraIntValue;
                    break;
                case BlockType.HELP1:
                case BlockType.HELP2:
                case BlockType.HELP3:
                case BlockType.HELP4:
                    GameObject helpItemGB = InstanceManager<SpawnerManager>.Instance.Instantiate(InstanceManager<DroppingManager>.Instance.GetHelpItemPrefab((BlockType)blockState.type));
                    helpItemGB.transform.position = blockPostion;
                    helpItemGB.GetComponent<HelpItem>().SetNewPosition(GridTransforms);
                    break;
                case BlockType.Single:
                    GameObject singleBlockGB = Instantiate(this._singleBlock, blockPostion, Quaternion.identity);
                    SingleBlockController singleController = singleBlockGB.GetComponent<SingleBlockController>();

                    // For an unknown sprite type, the prefab's own sprite is kept.
                    if (BlockSpriteDictionary.ContainsKey((BlockSpriteType)blockState.spriteType))
                    {
                        singleController.Sprite = BlockSpriteDictionary[(BlockSpriteType)blockState.spriteType].activeSprite;
                        singleController.OriginSprite = BlockSpriteDictionary[(BlockSpriteType)blockState.spriteType].activeSprite;
                    }
                    singleController.SetNewPosition(GridTransforms);
                    break;

                // Tray piece: only x comes from the save. y is recomputed as the tray row with the
                // same formula as GetNewBlockPosition.
                default:

                    BlockType type = (BlockType)blockState.type;
                    blockPostion.y = (Grid.position.y + normalBlocksOffset.y) * globalScale;
                    // GetBlockPrefab returns null for a type with no prefab, and that entry is
                    // skipped.
                    GameObject blockController = GetBlockPrefab(type);
                    if (blockController == null)
                    {
                        break;
                    }

                    try
                    {
                        GameObject blockGameObject = Instantiate(blockController, blockPostion, Quaternion.identity);
                        if (blockGameObject == null)
                        {
                            break;
                        }
                        BlockController controller = blockGameObject.GetComponent<BlockController>();
                        controller.originPosition = controller.transform.position;
                        controller.Type = type;
                        // The piece is added to _currentBlocks only when its sprite type is in the
                        // dictionary; otherwise the instance is neither tracked nor styled.
                        if (BlockSpriteDictionary.ContainsKey((BlockSpriteType)blockState.spriteType))
                        {
                            controller.OriginSprite = BlockSpriteDictionary[(BlockSpriteType)blockState.spriteType].activeSprite;
                            controller.Sprite = BlockSpriteDictionary[(BlockSpriteType)blockState.spriteType].activeSprite;
                            controller.LocalScale = 0.6f * globalScale;

                            // For tray pieces extraIntValue holds the rotation (0 means none).
                            // Coins use it for the value and bombs for the timer.
                            if (blockState.extraIntValue != 0)
                            {
                                controller.RotateBlock((BLOCK_ROTATE_ANGLE)blockState.extraIntValue);
                            }
                            _currentBlocks.Add(blockGameObject);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        // throw; rethrows after printing and keeps the original stack trace.
                        throw;
                    }

                    break;
            }
        }
        CheckBlockAvailable();
    }
    /// <summary>
    /// Method call in gameover event to store new state of map.
    /// </summary>
    public void SaveGameState()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(SavePath);

        bf.Serialize(file, GameState.GetInstance());
        file.Close();
    }

    /// <summary>
    /// Method call while game is loaded, get state's game on player last session.
    /// </summary>
    public void LoadGameState()
    {
        Debug.Log("Load Game State:" + SavePath);
        GameState.GetInstance().Clear();

        if (!File.Exists(SavePath))
        {
            LoadGameStateVersion1();
            return;
        }

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(SavePath, FileMode.Open);
        GameState gameState = new GameState();
        try
        {
            gameState = (GameState)bf.Deserialize(file);
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }

        GameState.GetInstance().SetState(gameState);
        file.Close();
    }

    /// <summary>
    /// Handle load old game state format
    /// </summary>
    private void LoadGameStateVersion1()
    {
        Debug.Log("Load Game State:" + OldSavePath);
        GameState.GetInstance().Clear();

        if (!File.Exists(OldSavePath))
        {
            return;
        }

        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new TypeNameConverter();
        FileStream file = File.Open(OldSavePath, FileMode.Open);
        OldGameState oldGameState = new OldGameState();
        try
        {
            oldGameState = (OldGameState)bf.Deserialize(file);
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }

        GameState newGameState = new GameState();
        if (oldGameState != null)
        {
            newGameState = new GameState
            {
                soundIsOn = oldGameState.soundIsOn,
                gameIsFinish = oldGameState.gameIsFinish,
                currentPoints = oldGameState.currentPoints,
                recordPoints = oldGameState.recordPoints
            };

            List<GameState.BlockState> blockStates = new List<GameState.BlockState>();

            foreach (var blockState in oldGameState.blockStates)
            {
                if (blockState == null)
                {
                    continue;
                }
                GameState.BlockState newBlockState = new GameState.BlockState((BlockType)blockState.type, new Vector2(blockState.positionX, blockState.positionY), blockState.spriteType);
                newBlockState.extraIntValue = blockState.bombTimer != 0 ? blockState.bombTimer : blockState.coinValue;
                blockStates.Add(newBlockState);
            }

            newGameState.blockStates = blockStates.ToArray();
        }

        GameState.GetInstance().SetState(newGameState);
        // The stream is closed before the old file is deleted below.
        file.Close();
        // Save new game state
        SaveGameState();
        // Delete old data
        File.Delete(OldSavePath);
    }

    /// <summary>
    /// Method called after a block dropped to map. Recieve _blockController object as arg
    /// </summary>
    /// <param name="blockController"></param>
    /// <param name="blockLength"></param>
    public void CheckGrid(GameObject blockController, int blockLength)
    {
        GameObject _blockController = blockController;
        _currentBlocks.Remove(blockController);
        InstanceManager<SpawnerManager>.Instance.Destroy(_blockController);

        if (_currentBlocks.Count == 0 && InstanceManager<TutManager>.Instance == null)
        {
            CreateNewBlocks();
        }
        else if (InstanceManager<Config>.Instance.IsSpawnNewBlockPerDrop && _currentBlocks.Count < 3 && InstanceManager<TutManager>.Instance == null)
        {
            var blocksByScore = GetListBlockByScore();
            var sprites = new List<BlockSprites>(BlockSpriteDictionary.Values);
            // Create new block
            CreateHoldBlock(blocksByScore, sprites, true, 0.6f);
        }

        List<int> rows = new List<int>();

        for (int i = 0; i < GridTransforms.GetLength(0); i++)
        {
            bool flag = true;
            for (int j = 0; j < GridTransforms.GetLength(1); j++)
            {
                if (GridTransforms[i, j] == null || GridTransforms[i, j].childCount == 0)
                {
                    flag = false;
                }
            }

            if (flag)
            {
                rows.Add(i);
            }
        }


        List<int> columns = new List<int>();

        // Both column bounds use GetLength(0); InitMap always builds an n x n array.
        for (int i = 0; i < GridTransforms.GetLength(0); i++)
        {
            bool flag = true;
            for (int j = 0; j < GridTransforms.GetLength(1); j++)
            {
                if (GridTransforms[j, i] == null || GridTransforms[j, i].childCount == 0)
                {
                    flag = false;
                }
            }

            if (flag)
            {
                columns.Add(i);
            }
        }

        StartCoroutine(AnimateBlocks(rows, columns, blockLength));
    }

    /// <summary>
    /// Plays the erase sound after a 0.01 s delay, started from AnimateBlocks when a line is
    /// cleared.
    /// </summary>
    IEnumerator PlayFullRowOrColsSound()
    {
        yield return new WaitForSeconds(0.01f);
        InstanceManager<SoundManager>.Instance.PlayEraseSound();
    }
    /// <summary>
    /// Called while the row or column is full.
    /// </summary>
    /// <param name="i"></param>
    /// <param name="j"></param>
    void ExecuteBlock(int i, int j)
    {
        for (int k = 0; k < GridTransforms[i, j].childCount; k++)
        {
            Transform child = GridTransforms[i, j].GetChild(k);
            if (child.GetComponent<AbstractBlock>())
            {
                child.GetComponent<AbstractBlock>().ReceiveBlock();
            }

            var spriteGlow = GridTransforms[i, j].GetComponent<BlockMarked>();
            if (spriteGlow)
            {
                Destroy(spriteGlow);
            }
        }
    }

    /// <summary>
    /// Called while the band effect || bomb is explosion.
    /// </summary>
    /// <param name="coordinateList"></param>
    public void GetBlocks(List<Vector2> coordinateList)
    {
        foreach (var item in coordinateList)
        {
            if (GridTransforms[(int)item.y, (int)item.x].childCount <= 0)
            {
                continue;
            }
            Transform child = GridTransforms[(int)item.y, (int)item.x].GetChild(0);
            if (child.GetComponent<AbstractBlock>())
            {
                child.GetComponent<AbstractBlock>().ReceiveBlock();
            }
        }
    }

    /// <summary>
    /// Called after a block is placed in map but nothing happen in the following.
    /// </summary>
    /// <returns></returns>
    IEnumerator AnimateBlocks(List<int> rows, List<int> columns, int blockLength)
    {
        for (int i = 0; i < rows.Count; i++)
        {
            for (int j = 0; j < GridTransforms.GetLength(1); j++)
            {
                if (GridTransforms[rows[i], j] == null)
                {
                    continue;
                }
                ExecuteBlock(rows[i], j);
            }
        }

        for (int i = 0; i < columns.Count; i++)
        {
            for (int j = 0; j < GridTransforms.GetLength(0); j++)
            {
                if (GridTransforms[j, columns[i]] == null)
                {
                    continue;
                }
                ExecuteBlock(j, columns[i]);
            }
        }
        bool IsScored = rows.Count + columns.Count > 0;

        GlobalEventTrigger.TriggerEvent_OnCheckGrid(IsScored);
        GlobalEventTrigger.TriggerEvent_OnDestroyGrid(rows, columns);

        if (rows.Count > 0 || columns.Count > 0)
        {
            int combos = rows.Count + columns.Count;
            if (InstanceManager<TutManager>.Instance == null)
            {
                // Score added = combos*gridSize + (combos-1)*5. Example: n = 8, one row and one
                // column: 16 + 5 = 21. With blockLength 4 the popup shows "COMBO X2 +25";
                // blockLength is shown but not added to Score here.
                ulong addedScore = (ulong)(combos * InstanceManager<Config>.Instance.gridSize);
                // combos is at least 1 inside this branch, so (combos-1)*5 is never negative
                // before the ulong cast.
                ulong bonus = (ulong)((combos - 1) * 5);
                InstanceManager<ScoreManager>.Instance.Score += (ulong)addedScore + bonus;

                if (bonus > 0)
                {
                    InstanceManager<ScoreManager>.Instance.ShowScoreUI(String.Format("COMBO X{0}\n+{1}", combos, addedScore + bonus + (ulong)blockLength));
                }
                else
                {
                    InstanceManager<ScoreManager>.Instance.ShowScoreUI(String.Format("+{0}", addedScore + bonus + (ulong)(blockLength)));
                }
            }

            // Priority order: any row together with any column gives FANTASTIC whatever the count.
            // Otherwise 2 lines give WONDERFUL, 3 give EXCELLENT and more give GREAT; a single
            // line gets no toast.
            if (rows.Count > 0 && columns.Count > 0)
            {
                Toaster.Instance.Play(ToastType.FANTASTIC);
            }
            else if (combos == 2)
            {
                Toaster.Instance.Play(ToastType.WONDERFUL);
            }
            else if (combos == 3)
            {
                Toaster.Instance.Play(ToastType.EXCELLENT);
            }
            else if (combos > 3)
            {
                Toaster.Instance.Play(ToastType.GREAT);
            }

            StartCoroutine(PlayFullRowOrColsSound());
        }

        // The save and game-over check come after this wait, which runs in scaled time, so they
        // follow the clearing started above.
        yield return new WaitForSeconds(1f);
        if (InstanceManager<TutManager>.Instance)
        {
            yield break;
        }

        if (!CheckIsFinishGame())
        {
            GameState.GetInstance().SaveSingleBlocks(GridTransforms, _currentBlocks);
            SaveGameState();
            CheckBlockAvailable();

        }
        else
        {
            GameOver();
        }
    }

    /// <summary>
    /// Copies the placed cells and tray into GameState, then writes the file; the same pair that
    /// AnimateBlocks runs after a turn.
    /// </summary>
    public void SaveGameProgress()
    {
        GameState.GetInstance().SaveSingleBlocks(GridTransforms, _currentBlocks);
        SaveGameState();
    }


    /// <summary>
    /// Called after check if player doesn't have space to drop.
    /// </summary>
    public void GameOver()
    {
        if (InstanceManager<Config>.Instance.ClassicMode)
        {
            ReviveDialog.Show(isFinish => {

                if (!isFinish)
                {
                    InstanceManager<TouchManager>.Instance.IsEnabled = false;
                    SetEnabledTouch(false);
                    StartCoroutine(OnGameOverAnim());

                    if(Dialog<ReviveDialog>.Instance != null)
                    {
                        ReviveDialog.Hide();
                    }
                }

            });
        }
        else
        {
            InstanceManager<TouchManager>.Instance.IsEnabled = false;
            SetEnabledTouch(false);
            StartCoroutine(OnGameOverAnim());
            if (Dialog<ReviveDialog>.Instance != null)
            {
                ReviveDialog.Hide();
            }

            GlobalEventTrigger.TriggerEvent_OnCompletedGame(new OnCompletedGame());
        }
    }

    /// <summary>
    /// Collects the shadow children into a list before destroying them, so destroying does not
    /// disturb the index loop. It then waits 0.3 s of real time, plays the game-over sound and
    /// greys each occupied cell column by column with a 0.01 s pause, saves through OnGameOver and
    /// calls GameManager after 0.5 s. Realtime waits run even when Time.timeScale is 0.
    /// </summary>
    IEnumerator OnGameOverAnim()
    {
        // Destroy shadow blocks
        if (InstanceManager<ShadowManager>.Instance && InstanceManager<ShadowManager>.Instance.gameObject.transform.childCount > 0)
        {
            var shadowsBlocks = new List<GameObject>();
            for (int i = 0; i < InstanceManager<ShadowManager>.Instance.gameObject.transform.childCount; i++)
            {
                shadowsBlocks.Add(InstanceManager<ShadowManager>.Instance.gameObject.transform.GetChild(i).gameObject);
            }

            foreach (var shadowsBlock in shadowsBlocks)
            {
                InstanceManager<SpawnerManager>.Instance.Destroy(shadowsBlock);
            }

            shadowsBlocks.Clear();
        }

        yield return new WaitForSecondsRealtime(0.3f);

        InstanceManager<SoundManager>.Instance.PlayGameOverSound();

        for (int i = 0; i < GridTransforms.GetLength(0); i++)
        {
            for (int j = 0; j < GridTransforms.GetLength(1); j++)
            {
                if (GridTransforms[j, i] == null || GridTransforms[j, i].childCount <= 0)
                {
                    continue;
                }
                for (int k = 0; k < GridTransforms[j, i].childCount; k++)
                {
                    var child = GridTransforms[j, i].GetChild(k);
                    if (child.GetComponent<AbstractBlock>())
                    {
                        child.GetComponent<AbstractBlock>().ShowDisableState();
                    }
                }
                yield return new WaitForSecondsRealtime(0.01f);
            }
        }

        OnGameOver();
        yield return new WaitForSecondsRealtime(0.5f);
        InstanceManager<GameManager>.Instance.OnGameOver(); ;
    }

    public void Revive()
    {
        StartCoroutine(OnRevive());
    }
    /// <summary>
    /// After one second, destroys the hint and tray pieces (clearing their shadows) and runs
    /// ExecuteBlock on every occupied cell with a 0.01 s gap. One second later it deals a tray;
    /// hintBlocks has been emptied, so those pieces are new random ones.
    /// </summary>
    IEnumerator OnRevive()
    {
        yield return new WaitForSeconds(1);

        while (hintBlocks != null && hintBlocks.Count > 0)
        {
            var hintBlock = hintBlocks[0];
            hintBlocks.RemoveAt(0);
            InstanceManager<SpawnerManager>.Instance.Destroy(hintBlock);
        }

        while (_currentBlocks.Count > 0)
        {
            var block = _currentBlocks[0];
            block.GetComponent<BlockController>().ClearShadow();
            _currentBlocks.RemoveAt(0);
            InstanceManager<SpawnerManager>.Instance.Destroy(block);
        }

        for (int i = 0; i < GridTransforms.GetLength(0); i++)
        {
            for (int j = 0; j < GridTransforms.GetLength(1); j++)
            {
                if (GridTransforms[j, i] == null)
                {
                    continue;
                }
                if (GridTransforms[j, i].childCount <= 0)
                {
                    continue;
                }

                var spriteGlow = GridTransforms[j, i].GetComponent<BlockMarked>();
                if (spriteGlow)
                {
                    Destroy(spriteGlow);
                }

                ExecuteBlock(j, i);
                yield return new WaitForSecondsRealtime(0.01f);
            }
        }

        yield return new WaitForSeconds(1);
        CreateNewBlocks();
    }

    /// <summary>
    /// Immediate wipe with no animation: every child of every cell goes through
    /// SpawnerManager.Destroy without ReceiveBlock, and the hint and tray pieces are destroyed
    /// after that.
    /// </summary>
    public void ClearAllBlocks()
    {
        for (int i = 0; i < GridTransforms.GetLength(0); i++)
        {
            for (int j = 0; j < GridTransforms.GetLength(1); j++)
            {
                if (GridTransforms[j, i] != null)
                {
                    var spriteGlow = GridTransforms[j, i].GetComponent<BlockMarked>();
                    if (spriteGlow)
                    {
                        Destroy(spriteGlow);
                    }
                    for (int k = 0; k < GridTransforms[j, i].childCount; k++)
                    {
                        var child = GridTransforms[j, i].GetChild(k);
                        InstanceManager<SpawnerManager>.Instance.Destroy(child.gameObject);
                    }
                }
            }
        }

        while (hintBlocks != null && hintBlocks.Count > 0)
        {
            var hintBlock = hintBlocks[0];
            hintBlocks.RemoveAt(0);
            InstanceManager<SpawnerManager>.Instance.Destroy(hintBlock);
        }

        while (_currentBlocks.Count > 0)
        {
            var block = _currentBlocks[0];
            block.GetComponent<BlockController>().ClearShadow();
            _currentBlocks.RemoveAt(0);
            InstanceManager<SpawnerManager>.Instance.Destroy(block);
        }
    }

    /// <summary>
    /// Removes only the tray pieces and their shadows; the board is left as it is.
    /// </summary>
    public void ClearBlocks()
    {
        while (_currentBlocks.Count > 0)
        {
            var block = _currentBlocks[0];
            block.GetComponent<BlockController>().ClearShadow();
            _currentBlocks.RemoveAt(0);
            InstanceManager<SpawnerManager>.Instance.Destroy(block);
        }
    }

    /// <summary>
    /// Turns off tray touch, lets GameState record the end of the game and writes it to disk.
    /// </summary>
    public override void OnGameOver()
    {
        SetEnabledTouch(false);

        GameState.GetInstance().OnGameOver();
        SaveGameState();
    }
    #endregion

    #region BLOCK_AVAILABLE

    /// <summary>
    /// Method to check if there is enough space to drop a block.
    /// </summary>
    /// <returns></returns>
    bool CheckIsFinishGame()
    {
        if (!InstanceManager<Config>.Instance.ClassicMode)
        {
            for (int i = 0; i < GridTransforms.GetLength(0); i++)
            {
                for (int j = 0; j < GridTransforms.GetLength(1); j++)
                {
                    if (GridTransforms[i, j] != null && GridTransforms[i, j].childCount > 0 && GridTransforms[i, j].GetComponentInChildren<Bomb>())
                    {
                        var childBomb = GridTransforms[i, j].GetComponentInChildren<Bomb>();
                        if (childBomb.BombTimer <= 0)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        for (int i = 0; i < _currentBlocks.Count; i++)
        {
            Vector2[] singleBlocksPositions = _currentBlocks[i].GetComponent<BlockController>().SinglieBlocksPositions;
            for (int z = 0; z < GridTransforms.GetLength(0); z++)
            {
                for (int j = 0; j < GridTransforms.GetLength(1); j++)
                {
                    if (GridTransforms[z, j] != null && GridTransforms[z, j].childCount == 0)
                    {
                        if (CheckOtherPosition(z, j, singleBlocksPositions))
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Gives each tray piece its active sprite if it fits somewhere and its disabled sprite if not.
    /// The loop stops at the first piece whose OriginSprite maps to no dictionary key, and later
    /// pieces keep their current sprite.
    /// </summary>
    public void CheckBlockAvailable()
    {
        if (_currentBlocks == null || _currentBlocks.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < _currentBlocks.Count; i++)
        {
            Vector2[] singleBlocksPositions = _currentBlocks[i].GetComponent<BlockController>().SinglieBlocksPositions;
            BlockController blockController = _currentBlocks[i].GetComponent<BlockController>();

            var blockSpriteType = GetSpriteType(blockController.OriginSprite);

            if (!BlockSpriteDictionary.ContainsKey(blockSpriteType))
            {
                return;
            }

            bool res = CheckSingleBlockAvailable(singleBlocksPositions);
            blockController.Sprite = res ? BlockSpriteDictionary[blockSpriteType].activeSprite : BlockSpriteDictionary[blockSpriteType].disableSprite;
        }
    }

    /// <summary>
    /// Check other single blocks if there is enough space to placed it.
    /// </summary>
    /// <param name="singleBlockPositions"></param>
    /// <returns></returns>
    bool CheckSingleBlockAvailable(Vector2[] singleBlockPositions)
    {
        for (int i = 0; i < GridTransforms.GetLength(0); i++)
        {
            for (int j = 0; j < GridTransforms.GetLength(1); j++)
            {
                if (GridTransforms[i, j] != null && GridTransforms[i, j].childCount == 0)
                {
                    if (CheckOtherPosition(i, j, singleBlockPositions))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Check more if there is enough space to placed it.
    /// </summary>
    /// <param name="i"></param>
    /// <param name="j"></param>
    /// <param name="singleBlockPositions"></param>
    /// <returns></returns>
    bool CheckOtherPosition(int i, int j, Vector2[] singleBlockPositions)
    {
        for (int k = 0; k < singleBlockPositions.Length; k++)
        {
            int tmpI = i + (int)singleBlockPositions[k].y;
            int tmpJ = j + (int)singleBlockPositions[k].x;

            if (tmpI >= GridTransforms.GetLength(0) || tmpJ >= GridTransforms.GetLength(1) || tmpI < 0 || tmpJ < 0)
            {
                return false;
            }
            if (GridTransforms[tmpI, tmpJ] && GridTransforms[tmpI, tmpJ].childCount > 0)
            {
                var childBlock = GridTransforms[tmpI, tmpJ].GetComponentInChildren<AbstractBlock>();
                if (!childBlock.IsDestroy)
                {
                    return false;
                }
            }
        }
        return true;
    }
    #endregion

    #region BLOCK_CREATION
    /// <summary>
    /// Reverses the InitMap placement: it divides by globalScale, subtracts the grid position and
    /// half of gridOffset, then rounds by the cell size. Result: x = column, y = row. Example: n =
    /// 8, 1x1 cells, grid at the origin, scale 1: world (0.4, 2.6) gives (3.9, -0.9), so column 4
    /// and row 1.
    /// </summary>
    public Vector2 GetIndexesByPos(Vector3 worldPos)
    {
        Vector3 ltp = worldPos / globalScale - Grid.position - 0.5f * gridOffset;
        IndexesByPos.x = Mathf.RoundToInt(ltp.x / InstanceManager<Config>.Instance.cellSize.x);
        IndexesByPos.y = Mathf.RoundToInt(-ltp.y / InstanceManager<Config>.Instance.cellSize.y);
        return IndexesByPos;
    }
    /// <summary>
    ///  Convert a transform of block to index(2 dimensional array) in transformMap.
    /// </summary>
    /// <param name="trans"></param>
    /// <returns></returns>
    public Vector2 GetIndexesByPos(Transform trans)
    {
        return GetIndexesByPos(trans.position);
    }

    /// <summary>
    /// Detect current block (single or normal) type.
    /// </summary>
    /// <param name="sprite"></param>
    /// <returns></returns>
    public BlockSpriteType GetSpriteType(Sprite sprite)
    {
        return BlockSpriteDictionary.Keys.FirstOrDefault(u => BlockSpriteDictionary[u].activeSprite == sprite || BlockSpriteDictionary[u].disableSprite == sprite);
    }
    #endregion

    #region HELPS_EFFECTS

    /// <summary>
    /// Affects only tray pieces; placed cells are not touched.
    /// </summary>
    public void SetEnabledTouch(bool isEnabled)
    {
        foreach (var block in _currentBlocks)
        {
            block.GetComponent<BlockController>().SetEnabledTouch(isEnabled);
        }
    }

    /// <summary>
    /// Puts blockController in place of a tray piece: it takes the piece's parent, scale and
    /// position, and the old piece is destroyed. Nothing happens unless sourceBlock is in the tray.
    /// The help reset and touch on the new piece follow after 0.3 s.
    /// </summary>
    public void Replace(BlockController blockController, BlockController sourceBlock)
    {
        if (!_currentBlocks.Contains(sourceBlock.gameObject))
        {
            return;
        }
        _currentBlocks.Remove(sourceBlock.gameObject);
        blockController.transform.SetParent(sourceBlock.transform.parent);
        blockController.LocalScale = sourceBlock.LocalScale;
        blockController.transform.position = sourceBlock.transform.position;
        InstanceManager<SpawnerManager>.Instance.Destroy(sourceBlock.gameObject);

        _currentBlocks.Add(blockController.gameObject);
        InstanceManager<SoundManager>.Instance.PlayDestroySound();

        StartCoroutine(_DelayDisableHelps());
        StartCoroutine(_DelayEnableTouchingBlock(blockController));

    }

    IEnumerator _DelayEnableTouchingBlock(BlockController blockController)
    {
        yield return new WaitForSeconds(0.3f);
        blockController.SetOnTouchingScreen();
    }


    /// <summary>
    /// Public entry to the delayed help reset.
    /// </summary>
    public void DisableDelayHelps()
    {
        StartCoroutine(_DelayDisableHelps());
    }

    /// <summary>
    /// After 0.3 s, clears the active help and enables tray touch. Three seconds later it refreshes
    /// the greying and runs the game-over check, so the check comes 3.3 s after the start.
    /// </summary>
    IEnumerator _DelayDisableHelps()
    {
        yield return new WaitForSeconds(0.3f);
        InstanceManager<HelpsManager>.Instance.CurrentHelp = HELPS.NONE;
        SetEnabledTouch(true);
        yield return new WaitForSeconds(3);
        CheckBlockAvailable();
        if (CheckIsFinishGame())
        {
            GameOver();
        }
    }

    /// <summary>
    /// Deals four pieces at x = -3, 0, 3, 6 on a fixed row, for the piece-change screen. They are
    /// not added to _currentBlocks, so the caller owns them. This needs at least four prefabs and
    /// four colours after score filtering. When the world-space canvas exists, the pieces sort one
    /// order above it.
    /// </summary>
    public List<GameObject> GetBlocksInChangingScreen()
    {
        var blocksByScore = GetListBlockByScore();
        var sprites = new List<BlockSprites>(BlockSpriteDictionary.Values);

        var gridOffset = new Vector2(-3, -5.5f);

        var newBlocks = GetNewBlocks(4, blocksByScore, sprites, true, gridOffset, 1, 0.6f, null, true);

        foreach (var block in newBlocks)
        {
            var controller = block.GetComponent<BlockController>();
            block.GetComponent<BlockController>().SetOnChangingScreen();
            if (InstanceManager<Finder>.Instance.WordSpaceWorldSpaceCanvas)
            {
                controller.SortingOrder = InstanceManager<Finder>.Instance.WordSpaceWorldSpaceCanvas.sortingOrder + 1;
            }

            controller.SetOnChangingScreen();
        }

        return newBlocks;
    }
    /// <summary>
    /// After the delay, clears the given (column, row) coordinates through GetBlocks, saves, and
    /// then waits on the help reset.
    /// </summary>
    public void ApplyDestroyHelps(List<Vector2> indexList, float delay = 0.02f)
    {
        StartCoroutine(_ApplyDestroyHelps(indexList, delay));
    }
    IEnumerator _ApplyDestroyHelps(List<Vector2> indexList, float delay = 0.02f)
    {
        yield return new WaitForSeconds(delay);
        GetBlocks(indexList);
        InstanceManager<SoundManager>.Instance.PlayDestroySound();
        SaveGameProgress();
        yield return StartCoroutine(_DelayDisableHelps());
    }
    #endregion

    #region HELP_ANIMATACION

    /// <summary>
    /// Prefers occupied single cells and falls back to a random set of empty cells; with no
    /// candidate at all, no coin is made.
    /// </summary>
    public void CreateCoin(int value)
    {
        List<Transform> listgoodBlocks = GetListGoodBlocks();

        if (listgoodBlocks.Count <= 0)
        {
            listgoodBlocks = GetRandomListBlock();
        }

        if (listgoodBlocks.Count <= 0)
        {
            return;
        }

        Transform randomBlock = listgoodBlocks[UnityEngine.Random.Range(0, listgoodBlocks.Count)];

        CreateCoinOnBlock(randomBlock, value);
    }

    /// <summary>
    /// Splits totalValue with MathHelper.GetSplitNumber and places one coin per part on shuffled
    /// candidate cells; the out value reports how many parts were placed and stays 0 when there is
    /// no candidate. Parts are matched to candidates by index, so the split must not have more
    /// parts than there are candidates.
    /// </summary>
    public void CreateQuestRewardCoins(int totalValue, Action onCoinDestroy, out int totalRewardBlockOnBoard)
    {
        List<Transform> listgoodBlocks = GetListGoodBlocks();
        totalRewardBlockOnBoard = 0;
        if (listgoodBlocks.Count <= 0)
        {
            listgoodBlocks = GetRandomListBlock();
        }

        if (listgoodBlocks.Count <= 0)
        {
            return;
        }

        List<int> coinSeparator = MathHelper.GetSplitNumber(new List<int>(), totalValue, listgoodBlocks.Count);

        totalRewardBlockOnBoard = coinSeparator.Count;

        ListUtils.Shuffle<Transform>(listgoodBlocks);
        for (int i = 0; i < coinSeparator.Count; i++)
        {
            CreateCoinOnBlock(listgoodBlocks[i], coinSeparator[i], onCoinDestroy, true);
        }
    }

    /// <summary>
    /// Draws 5 to 14 random cells (the int Range excludes its upper bound) and keeps the distinct
    /// ones that exist and are empty. Repeats and occupied cells are dropped, so the list can be
    /// shorter than the draw count, or empty.
    /// </summary>
    private List<Transform> GetRandomListBlock()
    {
        var ret = new List<Transform>();
        int totalBlock = UnityEngine.Random.Range(5, 15);

        for (int i = 0; i < totalBlock; i++)
        {

            int rowCol = UnityEngine.Random.Range(0, GridTransforms.GetLength(0));
            int rowRow = UnityEngine.Random.Range(0, GridTransforms.GetLength(1));

            var block = GridTransforms[rowCol, rowRow];

            if (block == null)
            {
                continue;
            }
            Debug.Log("block.childCount: " + block.childCount);

            if (block.childCount > 0)
            {
                continue;
            }

            if (ret.Contains(block))
            {
                continue;
            }

            ret.Add(block);
        }

        return ret;

    }

    /// <summary>
    /// Parents a coin from DroppingManager to the cell, at zero offset and unit scale. Its icon
    /// grows in after a random 0.2 to 0.8 s delay, and the value text shows when that finishes. The
    /// sprite comes from the single block already in the cell, or else from a random colour. That
    /// fallback indexes the dictionary directly, so every BlockSpriteType value needs an entry.
    /// </summary>
    private void CreateCoinOnBlock(Transform parent, int value, Action onCoinDestroy = null, bool IsRewardOfQuest = false)
    {
        var coinPrefab = InstanceManager<DroppingManager>.Instance.CreateRandomCoin();
        if (coinPrefab == null)
        {
            return;
        }

        coinPrefab.transform.SetParent(parent);
        coinPrefab.transform.localPosition = Vector3.zero;
        coinPrefab.transform.localScale = Vector3.one;

        var coinBlock = coinPrefab.GetComponent<Coin>();

        coinBlock.icCoin.transform.localScale = Vector3.zero;
        coinBlock.icCoin.transform.DOScale(Vector3.one, 0.5f).SetDelay(UnityEngine.Random.Range(0.2f, 0.8f)).SetEase(Ease.OutElastic).OnComplete(() =>
        {
            coinBlock.textCoin.gameObject.SetActive(true);
        });

        coinBlock.textCoin.gameObject.SetActive(false);

        coinBlock.CoinValue = value;
        coinBlock.OnCoinDestroy = onCoinDestroy;
        coinBlock.IsRewardOfQuest = IsRewardOfQuest;
        Sprite sprite = null;
        SingleBlockController singleBlock = parent.GetComponentInChildren<SingleBlockController>();
        if (singleBlock != null)
        {
            sprite = singleBlock.OriginSprite;
        }

        if (!sprite)
        {
            var keys = Enum.GetValues(typeof(BlockSpriteType));
            var randomKey = (BlockSpriteType)keys.GetValue(UnityEngine.Random.Range(0, keys.Length));
            sprite = BlockSpriteDictionary[randomKey].activeSprite;
        }

        if (sprite)
        {
            coinBlock.OriginSprite = sprite;
        }

        // The other children are collected first and then removed with DestroyImmediate, so the
        // coin is the cell's only child in this same frame.
        var tmpList = new List<GameObject>();
        foreach (Transform child in parent.transform)
        {
            tmpList.Add(child.gameObject);
        }
        foreach (var _child in tmpList)
        {
            if (!_child.GetComponent<Coin>())
            {
                DestroyImmediate(_child);
            }
        }
    }
    /// <summary>
    /// Candidates are cells holding a SingleBlockController whose AbstractBlock is not marked
    /// IsDestroy.
    /// </summary>
    private List<Transform> GetListGoodBlocks()
    {
        var ret = new List<Transform>();
        for (int i = 0; i < GridTransforms.GetLength(0); i++)
        {
            for (int j = 0; j < GridTransforms.GetLength(1); j++)
            {
                var block = GridTransforms[i, j];
                if (block == null)
                {
                    continue;
                }
                if (block.childCount > 0)
                {
                    if (!block.GetComponentInChildren<SingleBlockController>())
                    {
                        continue;
                    }
                    var blockChild = block.GetComponentInChildren<AbstractBlock>();
                    if (blockChild && !blockChild.IsDestroy)
                    {
                        ret.Add(block);
                    }
                }
            }
        }

        return ret;
    }
    /// <summary>
    /// Candidate cells are occupied, with no bomb, coin or help item and a live AbstractBlock. A
    /// random one has its children destroyed and gets the bomb. Destroy is deferred, so childCount
    /// stays the same during the loop. No candidates, or no bomb from DroppingManager, means no
    /// bomb.
    /// </summary>
    public void CreateRandomBomb()
    {
        var listgoodBlocks = new List<Transform>();

        for (int i = 0; i < GridTransforms.GetLength(0); i++)
        {
            for (int j = 0; j < GridTransforms.GetLength(1); j++)
            {
                var block = GridTransforms[i, j];
                if (block == null)
                {
                    continue;
                }
                if (block.childCount > 0)
                {
                    if (block.GetComponentInChildren<Bomb>())
                    {
                        continue;
                    }
                    if (block.GetComponentInChildren<Coin>())
                    {
                        continue;
                    }
                    if (block.GetComponentInChildren<HelpItem>())
                    {
                        continue;
                    }
                    var blockChild = block.GetComponentInChildren<AbstractBlock>();
                    if (blockChild && !blockChild.IsDestroy)
                    {
                        listgoodBlocks.Add(block);
                    }
                }
            }
        }

        if (listgoodBlocks.Count == 0)
        {
            return;
        }

        var bombPrefab = InstanceManager<DroppingManager>.Instance.CreateRandomBomb();
        if (bombPrefab == null)
        {
            return;
        }
        var index = UnityEngine.Random.Range(0, listgoodBlocks.Count);

        // Destroy current block at index
        for (int i = 0; i < listgoodBlocks[index].childCount; i++)
        {
            Destroy(listgoodBlocks[index].GetChild(i).gameObject);
        }

        bombPrefab.transform.SetParent(listgoodBlocks[index]);
        bombPrefab.transform.localPosition = Vector3.zero;
        bombPrefab.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Uses the same candidate rules as CreateRandomBomb, but returns as soon as any help item is
    /// found on the board, so this method never adds a second one while one is present.
    /// </summary>
    public void CreateRandomHelpItem()
    {
        var listgoodBlocks = new List<Transform>();

        for (int i = 0; i < GridTransforms.GetLength(0); i++)
        {
            for (int j = 0; j < GridTransforms.GetLength(1); j++)
            {
                var block = GridTransforms[i, j];
                if (block == null)
                {
                    continue;
                }
                if (block.childCount > 0)
                {
                    if (block.GetComponentInChildren<HelpItem>())
                    {
                        return;
                    }
                    if (block.GetComponentInChildren<Bomb>())
                    {
                        continue;
                    }
                    if (block.GetComponentInChildren<Coin>())
                    {
                        continue;
                    }
                    var blockChild = block.GetComponentInChildren<AbstractBlock>();
                    if (blockChild && !blockChild.IsDestroy)
                    {
                        listgoodBlocks.Add(block);
                    }
                }
            }
        }

        if (listgoodBlocks.Count == 0)
        {
            return;
        }

        var helpItemPrefab = InstanceManager<DroppingManager>.Instance.CreateRandomHelpItem();
        if (helpItemPrefab == null)
        {
            return;
        }
        var index = UnityEngine.Random.Range(0, listgoodBlocks.Count);

        // Destroy current block at index
        for (int i = 0; i < listgoodBlocks[index].childCount; i++)
        {
            Destroy(listgoodBlocks[index].GetChild(i).gameObject);
        }

        helpItemPrefab.transform.SetParent(listgoodBlocks[index]);
        helpItemPrefab.transform.localPosition = Vector3.zero;
        helpItemPrefab.transform.localScale = Vector3.one;
    }


    /// <summary>
    /// Called while you configure to fill the row || column which has empty block.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public bool WillMakeFullRowOrColumn(int x, int y)
    {
        bool filledRow = true;
        for (int i = 0; i < GridTransforms.GetLength(1); i++)
        {
            if (i == y)
            {
                continue;
            }

            if (GridTransforms[x, i] == null || GridTransforms[x, i].childCount == 0)
            {
                filledRow = false;
                break;
            }
        }

        bool filledCol = true;
        for (int i = 0; i < GridTransforms.GetLength(0); i++)
        {
            if (i == x)
            {
                continue;
            }
            if (GridTransforms[i, y] == null || GridTransforms[i, y].childCount == 0)
            {
                filledCol = false;
                break;
            }
        }

        return filledCol || filledRow;
    }

    /// <summary>
    /// The last prefab whose BlockController.Type matches wins; null when none match.
    /// </summary>
    public GameObject GetBlockPrefab(BlockType type)
    {
        GameObject ret = null;
        foreach (var block in _blocks)
        {
            if (block.GetComponent<BlockController>().Type == type)
            {
                ret = block;
            }
        }

        return ret;
    }

    #endregion

    #region BLOCK_REVIVE_EFFECTS

    /// <summary>
    /// Indexes [x, y] directly, unlike GetBlocks, which swaps the coordinates. A nulled cell is
    /// skipped by the line, fit and spawn scans; its transform is not destroyed.
    /// </summary>
    public void ExcludeCells(List<Vector2> indexList)
    {
        foreach (var val in indexList)
        {
            GridTransforms[(int)val.x, (int)val.y] = null;
        }
    }
    #endregion

    #region BLOCK_EFFECTS

    /// <summary>
    /// Preview of a drop: first every face is reset. When IsFilled is true and there are drop
    /// positions, occupancy is built with the drop cells added, and each block already on the board
    /// in a line that would complete gets newSprite.
    /// </summary>
    public void DoFillLineEffect(Sprite newSprite, List<Vector2> dropPosition, bool IsFilled)
    {
        ResetFaceBlockOnBoard();

        if (!IsFilled || dropPosition.Count <= 0)
        {
            return;
        }

        BoardPiece[,] boardPieces = GetBoardPiece(dropPosition);

        List<int> filledColumns = GetFilledColumns(boardPieces);
        List<int> filledRows = GetFilledRows(boardPieces);

        DoFillEffectRows(filledRows, newSprite);
        DoFillEffectCollumns(filledColumns, newSprite);

    }

    /// <summary>
    /// Calls ResetFace on every AbstractBlock child of each cell that still exists.
    /// </summary>
    private void ResetFaceBlockOnBoard()
    {
        Transform brickParent;
        Transform[,] bricks = GridTransforms;
        int maxRow = bricks.GetLength(0);
        int maxCol = bricks.GetLength(1);

        for (int i = 0; i < maxRow; i++)
        {
            for (int j = 0; j < maxCol; j++)
            {
                brickParent = bricks[i, j];
                if (!brickParent)
                {
                    continue;
                }

                for (int k = 0; k < brickParent.childCount; k++)
                {
                    if (brickParent.GetChild(k).GetComponent<AbstractBlock>())
                    {
                        brickParent.GetChild(k).GetComponent<AbstractBlock>().ResetFace();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks a cell true if it exists and has a child, or if a drop position covers it. Drop
    /// positions are (x = column, y = row); null cells start as empty.
    /// </summary>
    private BoardPiece[,] GetBoardPiece(List<Vector2> dropPosition)
    {
        BoardPiece[,] ret = new BoardPiece[GridTransforms.GetLength(0), GridTransforms.GetLength(1)];
        //Insert all blocks to boards
        for (int i = 0; i < GridTransforms.GetLength(0); i++)
        {
            for (int j = 0; j < GridTransforms.GetLength(1); j++)
            {
                ret[i, j] = new BoardPiece(false);

                if (GridTransforms[i, j] && GridTransforms[i, j].childCount > 0)
                {
                    ret[i, j].IsHaveChildBlock = true;
                }
            }
        }

        //Insert position of new dropped fillBlocks to board
        foreach (Vector2 pos in dropPosition)
        {
            ret[(int)pos.y, (int)pos.x].IsHaveChildBlock = true;
        }

        return ret;
    }


    /// <summary>
    /// Return list line which will be removed.
    /// </summary>
    /// <param name="boardPieces"></param>
    /// <returns></returns>
    private List<int> GetFilledRows(BoardPiece[,] boardPieces)
    {
        List<int> ret = new List<int>();

        for (int i = 0; i < boardPieces.GetLength(0); i++)
        {
            bool IsFilled = true;

            for (int j = 0; j < boardPieces.GetLength(1); j++)
            {
                if (boardPieces[i, j] == null || !boardPieces[i, j].IsHaveChildBlock)
                {
                    IsFilled = false;
                    break;
                }
            }

            if (IsFilled)
            {
                ret.Add(i);
            }
        }
        return ret;
    }


    /// <summary>
    /// Return list column which will be removed.
    /// </summary>
    /// <param name="boardPieces"></param>
    /// <returns></returns>
    private List<int> GetFilledColumns(BoardPiece[,] boardPieces)
    {
        List<int> ret = new List<int>();

        for (int i = 0; i < boardPieces.GetLength(0); i++)
        {
            bool isFilled = true;

            for (int j = 0; j < boardPieces.GetLength(1); j++)
            {
                if (boardPieces[j, i] == null || !boardPieces[j, i].IsHaveChildBlock)
                {
                    isFilled = false;
                    break;
                }
            }

            if (isFilled)
            {
                ret.Add(i);
            }
        }

        return ret;
    }
    /// <summary>
    /// Change sprite of block which will be removed due to full of row.
    /// </summary>
    /// <param name="filledRows"></param>
    /// <param name="newSprite"></param>
    private void DoFillEffectRows(List<int> filledRows, Sprite newSprite)
    {
        foreach (var row in filledRows)
        {
            for (int j = 0; j < GridTransforms.GetLength(1); j++)
            {
                Transform brickParent = GridTransforms[row, j];
                for (int k = 0; k < brickParent.childCount; k++)
                {
                    if (brickParent.GetChild(k).GetComponent<AbstractBlock>())
                    {
                        brickParent.GetChild(k).GetComponent<AbstractBlock>().ChangeSprite(newSprite);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Change sprite of block which will be removed due to full of column.
    /// </summary>
    /// <param name="filledColumns"></param>
    /// <param name="newSprite"></param>
    private void DoFillEffectCollumns(List<int> filledColumns, Sprite newSprite)
    {
        foreach (var col in filledColumns)
        {
            for (int i = 0; i < GridTransforms.GetLength(0); i++)
            {
                Transform brickParent = GridTransforms[i, col];
                for (int k = 0; k < brickParent.childCount; k++)
                {
                    if (brickParent.GetChild(k).GetComponent<AbstractBlock>())
                    {
                        brickParent.GetChild(k).GetComponent<AbstractBlock>().ChangeSprite(newSprite);
                    }
                }
            }
        }
    }

    #endregion

}
