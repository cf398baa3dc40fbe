using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board of the running round, written to GameState_v2.data (BinaryFormatter) after every
/// drop and at game over. The type name matters: old saves named "GameState" are read as
/// OldGameState through TypeNameConverter, so the saved field names here are kept plain.
/// </summary>
[Serializable]
public class GameState
{
    /// <summary>One saved block: a grid block (Single, COIN, BOMB, HELP1..4) or a tray piece.</summary>
    [Serializable]
    public class BlockState
    {
        public int type;

        public float positionX;

        public float positionY;

        public int spriteType;

        /// <summary>Coin value, bomb timer, or a tray piece's rotation angle.</summary>
        public int extraIntValue;

        public bool IsRewardOfQuest;

        public BlockState(BlockType type, Vector2 position, int spriteType, int extraIntValue = 0)
        {
            this.type = (int)type;
            positionX = position.x;
            positionY = position.y;
            this.spriteType = spriteType;
            this.extraIntValue = extraIntValue;
        }
    }

    static GameState instance;

    public bool soundIsOn = true;

    /// <summary>True until a round is under way; then MapManager rebuilds the saved board.</summary>
    public bool gameIsFinish = true;

    public int currentPoints;

    public int recordPoints;

    public BlockState[] blockStates = new BlockState[0];

    public static GameState GetInstance()
    {
        if (instance == null)
        {
            instance = new GameState();
        }
        return instance;
    }

    public void Clear()
    {
        SetState(new GameState());
    }

    public void SetState(GameState state)
    {
        if (state == null)
        {
            state = new GameState();
        }
        soundIsOn = state.soundIsOn;
        gameIsFinish = state.gameIsFinish;
        currentPoints = state.currentPoints;
        recordPoints = state.recordPoints;
        blockStates = state.blockStates ?? new BlockState[0];
    }

    /// <summary>
    /// Takes the board as it stands: every block in the grid that is not being destroyed, then
    /// the pieces still waiting in the tray.
    /// </summary>
    public void SaveSingleBlocks(Transform[,] grid, List<GameObject> currentBlocks)
    {
        List<BlockState> states = new List<BlockState>();
        foreach (Transform cell in grid)
        {
            if (cell == null)
            {
                continue;
            }
            for (int k = 0; k < cell.childCount; k++)
            {
                AbstractBlock block = cell.GetChild(k).GetComponent<AbstractBlock>();
                BlockState state = block && !block.IsDestroy ? block.SaveToBlockState() : null;
                if (state != null)
                {
                    states.Add(state);
                }
            }
        }

        foreach (GameObject piece in currentBlocks)
        {
            BlockController controller = piece ? piece.GetComponent<BlockController>() : null;
            if (controller)
            {
                int spriteType = (int)InstanceManager<MapManager>.Instance.GetSpriteType(controller.OriginSprite);
                states.Add(new BlockState(controller.Type, controller.originPosition, spriteType, controller.RotateAngle));
            }
        }

        blockStates = states.ToArray();
        gameIsFinish = false;
    }

    public void OnGameOver()
    {
        gameIsFinish = true;
        blockStates = new BlockState[0];
    }
}
