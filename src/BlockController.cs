using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A tray piece the player drags onto the board.
///
/// What its prefab (one of MapManager._blocks) must hold:
/// - this component on the root, Type set to the piece's BlockType;
/// - one direct child per cell, each with a SingleBlockController and a SpriteRenderer, at local
///   position (column * Config.cellSize.x, -row * Config.cellSize.y, 0) and local scale
///   Config.cellSize, where (column, row-down) is the cell's offset as listed in
///   BlockManager.BlockTypeDictionary[Type]. The child order is the order of that list, so the
///   first child is the offset list's first cell.
/// SinglieBlocksPositions is read back from those children; RotateBlock turns the offsets about
/// the (0, 0) cell and moves the children to match.
///
/// The cells' pivot is the grid cell prefab's pivot: a cell lands on the grid cell nearest to it
/// (MapManager.GetIndexesByPos).
///
/// Dragging (in Update, while its own touch flag and TouchManager.IsEnabled are on): a press
/// (Input.GetMouseButtonDown(0) at Input.mousePosition, through Camera.main.ScreenToWorldPoint)
/// within one cell (plus touchMargin) of one of its cells picks it up, the piece with the nearest
/// cell winning. While Input.GetMouseButton(0) holds, the piece sits at the finger plus
/// (0, dragOffsetY) with its cells one grid cell apart (cell k at piece position + globalScale *
/// its tray local position), and shadows and the line preview show where it would land. On
/// Input.GetMouseButtonUp(0) (moved to the release point first) it is placed if all its cells fit,
/// otherwise it goes back to the tray.
/// </summary>
public class BlockController : MonoBehaviour
{
    /// <summary>Factor SingleBlockController.MouseDown spreads the cells by while held.</summary>
    const float MOUSE_DOWN_SPREAD = 1.25f;

    [SerializeField]
    BlockType type;

    /// <summary>World units the held piece floats above the finger, so the finger does not hide it.</summary>
    public float dragOffsetY = 2f;

    /// <summary>World units beyond a cell's size within which a press still picks the piece up.</summary>
    public float touchMargin = 0.3f;

    /// <summary>Where the piece rests in the tray and returns to.</summary>
    public Vector3 originPosition;

    Sprite originSprite;
    float localScale = 1f;
    Vector2[] positions;
    int rotateAngle;
    bool isEnabledTouch = true;
    bool isDragging;
    Vector2 lastAnchor;
    List<GameObject> shadows = new List<GameObject>();

    public BlockType Type
    {
        get { return type; }
        set { type = value; }
    }

    /// <summary>The colour of the piece (its active sprite), kept when the face is greyed.</summary>
    public Sprite OriginSprite
    {
        get { return originSprite; }
        set { originSprite = value; }
    }

    /// <summary>The face every cell shows: active, or disabled when the piece fits nowhere.</summary>
    public Sprite Sprite
    {
        get
        {
            List<SingleBlockController> cells = Cells;
            return cells.Count > 0 ? cells[0].Sprite : null;
        }
        set
        {
            foreach (SingleBlockController cell in Cells)
            {
                cell.Sprite = value;
            }
        }
    }

    /// <summary>The scale of the piece in the tray.</summary>
    public float LocalScale
    {
        get { return localScale; }
        set
        {
            localScale = value;
            transform.localScale = Vector3.one * value;
        }
    }

    public int SortingOrder
    {
        set
        {
            foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
            {
                spriteRenderer.sortingOrder = value;
            }
        }
    }

    /// <summary>Cell offsets as (column, row-down), in child order, after any RotateBlock.</summary>
    public Vector2[] SinglieBlocksPositions
    {
        get
        {
            if (positions == null)
            {
                Vector2 cellSize = InstanceManager<Config>.Instance.cellSize;
                List<SingleBlockController> cells = Cells;
                positions = new Vector2[cells.Count];
                for (int i = 0; i < cells.Count; i++)
                {
                    Vector3 local = cells[i].transform.localPosition;
                    positions[i] = new Vector2(Mathf.RoundToInt(local.x / cellSize.x), Mathf.RoundToInt(-local.y / cellSize.y));
                }
            }
            return positions;
        }
    }

    /// <summary>Total rotation applied by RotateBlock, saved so a restored piece is turned the same way.</summary>
    public int RotateAngle
    {
        get { return rotateAngle; }
    }

    /// <summary>The direct children that are cells (read fresh: the prefab may be inactive).</summary>
    List<SingleBlockController> Cells
    {
        get
        {
            List<SingleBlockController> cells = new List<SingleBlockController>();
            for (int i = 0; i < transform.childCount; i++)
            {
                SingleBlockController cell = transform.GetChild(i).GetComponent<SingleBlockController>();
                if (cell)
                {
                    cells.Add(cell);
                }
            }
            return cells;
        }
    }

    void OnDisable()
    {
        // A pooled piece recycled while held comes back closed up.
        if (isDragging)
        {
            isDragging = false;
            foreach (SingleBlockController cell in Cells)
            {
                cell.MouseUp();
            }
        }
    }

    public void SetEnabledTouch(bool isEnabled)
    {
        isEnabledTouch = isEnabled;
    }

    /// <summary>Pops the piece in to its tray scale.</summary>
    public void SetScaleAnimation(float targetScale)
    {
        localScale = targetScale;
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one * targetScale, 0.3f);
    }

    /// <summary>Turns the cell offsets about the (0, 0) cell, counter-clockwise for positive angles.</summary>
    public void RotateBlock(BLOCK_ROTATE_ANGLE angle)
    {
        Vector2[] old = SinglieBlocksPositions;
        Vector2[] turned = new Vector2[old.Length];
        for (int i = 0; i < old.Length; i++)
        {
            Vector2 p = old[i];
            switch (angle)
            {
                case BLOCK_ROTATE_ANGLE.DEGREE_90: turned[i] = new Vector2(p.y, -p.x); break;
                case BLOCK_ROTATE_ANGLE.DEGREE_MINUS_90: turned[i] = new Vector2(-p.y, p.x); break;
                case BLOCK_ROTATE_ANGLE.DEGREE_180: turned[i] = new Vector2(-p.x, -p.y); break;
                default: turned[i] = p; break;
            }
        }

        Vector2 cellSize = InstanceManager<Config>.Instance.cellSize;
        List<SingleBlockController> cells = Cells;
        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].transform.localPosition = new Vector3(turned[i].x * cellSize.x, -turned[i].y * cellSize.y, 0);
        }
        positions = turned;

        // Kept as one of 0, 90, -90, 180, the values RotateBlock takes back on load.
        rotateAngle = (rotateAngle + (int)angle + 360) % 360;
        if (rotateAngle == 270)
        {
            rotateAngle = -90;
        }
    }

    /// <summary>Removes the landing preview (shadow blocks under ShadowManager).</summary>
    public void ClearShadow()
    {
        foreach (GameObject shadow in shadows)
        {
            if (shadow && shadow.activeSelf)
            {
                InstanceManager<SpawnerManager>.Instance.Destroy(shadow);
            }
        }
        shadows.Clear();
    }

    /// <summary>Shown on the change-tiles screen: not draggable there.</summary>
    public void SetOnChangingScreen()
    {
        isEnabledTouch = false;
    }

    /// <summary>Back in the tray after a replacement: draggable again.</summary>
    public void SetOnTouchingScreen()
    {
        isEnabledTouch = true;
    }

    void Update()
    {
        bool canTouch = isEnabledTouch && (!InstanceManager<TouchManager>.Instance || InstanceManager<TouchManager>.Instance.IsEnabled);

        if (!isDragging)
        {
            if (canTouch && Input.GetMouseButtonDown(0) && IsPickedAt(TouchWorldPosition()))
            {
                PickUp();
                MoveTo(TouchWorldPosition());
                ShowPreview();
            }
            return;
        }

        if (!canTouch)
        {
            GoBack();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            MoveTo(TouchWorldPosition());
            Drop();
        }
        else if (Input.GetMouseButton(0))
        {
            MoveTo(TouchWorldPosition());
            ShowPreview();
        }
    }

    static Vector3 TouchWorldPosition()
    {
        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        p.z = 0;
        return p;
    }

    /// <summary>Distance from p to the nearest of this piece's cells.</summary>
    float DistanceTo(Vector3 p)
    {
        float best = float.MaxValue;
        foreach (SingleBlockController cell in Cells)
        {
            best = Mathf.Min(best, Vector2.Distance(p, cell.transform.position));
        }
        return best;
    }

    /// <summary>
    /// The press is within reach of one of its cells, and no other touchable piece has a cell
    /// nearer to it (tray pieces may reach into each other's space).
    /// </summary>
    bool IsPickedAt(Vector3 p)
    {
        float distance = DistanceTo(p);
        if (distance > transform.localScale.x * InstanceManager<Config>.Instance.cellSize.x + touchMargin)
        {
            return false;
        }
        foreach (BlockController other in FindObjectsOfType<BlockController>())
        {
            if (other != this && other.isEnabledTouch && other.DistanceTo(p) < distance)
            {
                return false;
            }
        }
        return true;
    }

    void PickUp()
    {
        isDragging = true;
        lastAnchor = new Vector2(float.MinValue, float.MinValue);
        transform.DOKill();
        // Cells are spread by MouseDown, so this scale puts them one grid cell apart.
        transform.localScale = Vector3.one * (InstanceManager<MapManager>.Instance.globalScale / MOUSE_DOWN_SPREAD);
        foreach (SingleBlockController cell in Cells)
        {
            cell.MouseDown();
        }
    }

    void MoveTo(Vector3 touch)
    {
        transform.position = new Vector3(touch.x, touch.y + dragOffsetY, originPosition.z);
    }

    /// <summary>Grid index (column, row) the (0, 0) cell would take, from where the first cell is.</summary>
    Vector2 Anchor()
    {
        List<SingleBlockController> cells = Cells;
        Vector2 first = InstanceManager<MapManager>.Instance.GetIndexesByPos(cells[0].transform.position);
        return first - SinglieBlocksPositions[0];
    }

    /// <summary>
    /// The grid cells (column, row) the piece would take at the anchor, or null when one of them
    /// is off the board, excluded, or holds a block that is not being destroyed (the rule of
    /// MapManager.CheckOtherPosition, plus excluded cells).
    /// </summary>
    List<Vector2> TargetCells(Vector2 anchor)
    {
        Transform[,] grid = InstanceManager<MapManager>.Instance.GridTransforms;
        List<Vector2> targets = new List<Vector2>();
        foreach (Vector2 offset in SinglieBlocksPositions)
        {
            Vector2 target = anchor + offset;
            Transform cell = AbstractBlock.CellAt(grid, target);
            if (cell == null)
            {
                return null;
            }
            if (cell.childCount > 0)
            {
                AbstractBlock block = cell.GetComponentInChildren<AbstractBlock>();
                if (!block || !block.IsDestroy)
                {
                    return null;
                }
            }
            targets.Add(target);
        }
        return targets;
    }

    /// <summary>Shadows on the cells it would take and the lines it would fill, redone when the anchor moves.</summary>
    void ShowPreview()
    {
        Vector2 anchor = Anchor();
        if (anchor == lastAnchor)
        {
            return;
        }
        lastAnchor = anchor;

        ClearShadow();
        List<Vector2> targets = TargetCells(anchor);
        InstanceManager<MapManager>.Instance.DoFillLineEffect(originSprite, targets ?? new List<Vector2>(), targets != null);

        ShadowManager shadowManager = InstanceManager<ShadowManager>.Instance;
        if (targets == null || !shadowManager || !shadowManager.shadowPrefab)
        {
            return;
        }
        Transform[,] grid = InstanceManager<MapManager>.Instance.GridTransforms;
        foreach (Vector2 target in targets)
        {
            Transform slot = grid[(int)target.y, (int)target.x];
            GameObject shadow = InstanceManager<SpawnerManager>.Instance.Instantiate(shadowManager.shadowPrefab, shadowManager.transform, slot.position);
            SpriteRenderer spriteRenderer = shadow.GetComponent<SpriteRenderer>();
            if (spriteRenderer)
            {
                spriteRenderer.sprite = originSprite;
            }
            shadows.Add(shadow);
        }
    }

    /// <summary>Ends the drag: cells closed up, shadows and line preview gone.</summary>
    void Release()
    {
        isDragging = false;
        ClearShadow();
        InstanceManager<MapManager>.Instance.DoFillLineEffect(originSprite, new List<Vector2>(), false);
        foreach (SingleBlockController cell in Cells)
        {
            cell.MouseUp();
        }
    }

    void GoBack()
    {
        Release();
        transform.DOMove(originPosition, 0.2f);
        transform.DOScale(Vector3.one * localScale, 0.2f);
    }

    void Drop()
    {
        List<Vector2> targets = TargetCells(Anchor());
        if (targets == null)
        {
            GoBack();
            return;
        }
        Release();

        MapManager map = InstanceManager<MapManager>.Instance;
        GameObject square = InstanceManager<BlockManager>.Instance.Square;
        foreach (Vector2 target in targets)
        {
            Transform slot = map.GridTransforms[(int)target.y, (int)target.x];
            SingleBlockController single = Instantiate(square, slot.position, Quaternion.identity).GetComponent<SingleBlockController>();
            single.Sprite = originSprite;
            single.OriginSprite = originSprite;
            single.SetNewPosition(map.GridTransforms);
        }

        int length = targets.Count;
        bool isTutorial = InstanceManager<TutManager>.Instance != null;
        InstanceManager<SoundManager>.Instance.PlayDropSound();
        if (!isTutorial)
        {
            // Each placed cell scores one point; MapManager adds the lines' score.
            InstanceManager<ScoreManager>.Instance.Score += (ulong)length;
        }

        // CheckGrid takes the piece out of the tray and recycles it (which may hand it straight
        // back out as a new piece), so nothing below reads this piece's own state.
        map.LastBlockHolderPosition = originPosition;
        map.CheckGrid(gameObject, length);

        // Raised after the lines are marked cleared, so a bomb cleared by this drop does not tick.
        EventManager.Instance.TriggerEvent(new BlockSetEvent { length = length });

        if (isTutorial)
        {
            InstanceManager<TutManager>.Instance.GoNextTut();
        }
        else
        {
            map.SingleBlocksSetFromLastCoin += length;
            map.BlocksSetFromLastBomb++;
        }
    }
}
