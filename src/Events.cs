using System.Collections.Generic;

/// <summary>
/// Gold changed by changeAmounts; currentTotalGolds is the new total.
/// </summary>
public class OnGoldChange : IEventParameterBase
{
    public int changeAmounts;
    public int currentTotalGolds;
}

/// <summary>
/// Lucky wheel turns changed; value is the requested change, not the new total.
/// </summary>
public class OnLuckyWheelTurnChange : IEventParameterBase
{
    public int value;
}

/// <summary>
/// The player revives with this help from the revive dialog.
/// </summary>
public class OnReviveByItem : IEventParameterBase
{
    public HELPS help;
}

public class OnClaimCoinOnBoard : IEventParameterBase
{
    public int amount;
}

public class OnClaimCoinLuckyWheel : IEventParameterBase
{
    public int amount;
}

/// <summary>
/// The rows and columns cleared by one placement (either may be empty).
/// </summary>
public class OnDestroyGrid : IEventParameterBase
{
    public List<int> rows;
    public List<int> columns;
}

/// <summary>
/// Raised after each placement's check; isScored tells whether any line was cleared.
/// </summary>
public class OnCheckGrid : IEventParameterBase
{
    public bool isScored;
}

public class OnUseMissile : IEventParameterBase
{
}

public class OnExplosionBombItem : IEventParameterBase
{
}

public class OnRotateLuckyWheel : IEventParameterBase
{
}

public class OnReachNewHighScore : IEventParameterBase
{
}

public class OnCompletedGame : IEventParameterBase
{
}

public class OnQuestCompleted : IEventParameterBase
{
}
