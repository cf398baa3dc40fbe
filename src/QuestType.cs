/*
 * Quest kinds numbered from 0; NONE is -1, outside that range.
 */
using UnityEngine;

public enum QuestType
{
    NONE = -1,
    REMOVE_X_BLOCKS = 0,
    GET_X_COMBOS = 1,
    REMOVE_MULTI_LINE_X_TIMES = 2,
    REMOVE_CROSS_LINE_X_TIMES = 3
}
