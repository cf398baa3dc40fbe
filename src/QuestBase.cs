using System;

/// <summary>
/// One quest: what to do (type, subType, target), how far the player is, and the gold it pays.
/// Progress comes from the board's events, passed on by QuestController.
/// </summary>
public class QuestBase
{
    /// <summary>What the quest panel shows; QuestDetail is matched on type and subType.</summary>
    [Serializable]
    public class QuestInfor
    {
        public QuestType type = QuestType.NONE;

        /// <summary>REMOVE_MULTI_LINE_X_TIMES: lines to clear at once (2 or 3); 0 for the other kinds.</summary>
        public int subType;

        public int current;

        public int target;

        public int reward;

        public string description;
    }

    public QuestInfor Infor = new QuestInfor();

    public bool IsCompleted
    {
        get { return Infor.current >= Infor.target; }
    }

    public QuestBase(QuestType type, int subType, int target, int reward)
    {
        Infor.type = type;
        Infor.subType = subType;
        Infor.target = target;
        Infor.reward = reward;
        switch (type)
        {
            case QuestType.REMOVE_X_BLOCKS:
                Infor.description = string.Format("Remove {0} blocks", target);
                break;
            case QuestType.GET_X_COMBOS:
                Infor.description = string.Format("Clear lines {0} moves in a row", target);
                break;
            case QuestType.REMOVE_MULTI_LINE_X_TIMES:
                Infor.description = string.Format("Clear {0} lines at once {1} times", subType, target);
                break;
            case QuestType.REMOVE_CROSS_LINE_X_TIMES:
                Infor.description = string.Format("Clear a row and a column at once {0} times", target);
                break;
        }
    }

    /// <summary>After each drop. A combo is a run of drops that each clear a line; a miss resets it.</summary>
    public bool OnCheckGrid(bool isScored)
    {
        if (Infor.type != QuestType.GET_X_COMBOS)
        {
            return false;
        }
        Infor.current = isScored ? Infor.current + 1 : 0;
        return true;
    }

    /// <summary>After each drop, with the rows and columns it cleared. Returns whether progress changed.</summary>
    public bool OnDestroyGrid(int rows, int columns, int gridSize)
    {
        int before = Infor.current;
        switch (Infor.type)
        {
            case QuestType.REMOVE_X_BLOCKS:
                // Cells where a cleared row and column cross count once.
                Infor.current += (rows + columns) * gridSize - rows * columns;
                break;
            case QuestType.REMOVE_MULTI_LINE_X_TIMES:
                if (rows + columns >= Infor.subType)
                {
                    Infor.current++;
                }
                break;
            case QuestType.REMOVE_CROSS_LINE_X_TIMES:
                if (rows > 0 && columns > 0)
                {
                    Infor.current++;
                }
                break;
        }
        Infor.current = Math.Min(Infor.current, Infor.target);
        return Infor.current != before;
    }
}
