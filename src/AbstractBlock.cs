using UnityEngine;

/// <summary>
/// Base of everything that sits in a grid cell (single blocks, coins, bombs, help items) and of the
/// shadow preview. A block belongs to the cell it is parented to; ReceiveBlock marks it destroyed,
/// then the subclass plays its own destroy tween and removes itself.
/// </summary>
public abstract class AbstractBlock : MonoBehaviour
{
    /// <summary>Length of the shrink-and-spin destroy tween.</summary>
    public const float ANIMATED_TIME = 0.3f;

    /// <summary>
    /// Wait between being marked destroyed and the destroy tween. Kept well under the 1 s that
    /// MapManager waits after a drop, so cleared cells are empty again by its finish check.
    /// </summary>
    public const float DELAY_ANIMATION_TIME = 0.2f;

    protected bool _isDestroy;

    /// <summary>Set when the destroy tween starts, so that it starts once.</summary>
    protected bool _isDestroyTweening;

    /// <summary>A cell whose block is destroyed counts as free for a new piece.</summary>
    public bool IsDestroy
    {
        get { return _isDestroy; }
    }

    public Transform Transform
    {
        get { return transform; }
    }

    /// <summary>World position; saved in BlockState and mapped back to a cell on load.</summary>
    public Vector2 Position
    {
        get { return Transform.position; }
    }

    /// <summary>Nothing to do here; Bomb extends it (base.Awake()).</summary>
    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Coins, bombs and help items are pooled: recycling disables them, so a reused one starts
    /// whole again. (Their own OnEnable hides any base OnEnable, so the reset is done here.)
    /// </summary>
    protected void OnDisable()
    {
        _isDestroy = false;
        _isDestroyTweening = false;
    }

    /// <summary>
    /// Puts the block into the grid cell under its current position: parented to the cell and
    /// snapped onto it. Off the grid or on an excluded cell it stays where it is.
    /// </summary>
    public void SetNewPosition(Transform[,] grid)
    {
        Transform cell = CellAt(grid, InstanceManager<MapManager>.Instance.GetIndexesByPos(Transform.position));
        if (cell == null)
        {
            return;
        }

        Transform.SetParent(cell);
        Transform.localPosition = Vector3.zero;
        Transform.localRotation = Quaternion.identity;
        Transform.localScale = Vector3.one;
    }

    /// <summary>The grid cell at index (column, row), or null off the grid or on an excluded cell.</summary>
    public static Transform CellAt(Transform[,] grid, Vector2 index)
    {
        int row = (int)index.y;
        int column = (int)index.x;
        bool onGrid = row >= 0 && column >= 0 && row < grid.GetLength(0) && column < grid.GetLength(1);
        return onGrid ? grid[row, column] : null;
    }

    /// <summary>Called when its row or column clears or a help hits the cell.</summary>
    public virtual void ReceiveBlock()
    {
        _isDestroy = true;
    }

    /// <summary>Greyed look at game over.</summary>
    public abstract void ShowDisableState();

    /// <summary>The saved form of this block, or null when it is not saved.</summary>
    public abstract GameState.BlockState SaveToBlockState();

    /// <summary>Back to its own face after a line preview.</summary>
    public virtual void ResetFace()
    {
    }

    /// <summary>Line preview: drawn in the colour of the piece that would fill the line.</summary>
    public virtual void ChangeSprite(Sprite newSprite)
    {
    }
}
