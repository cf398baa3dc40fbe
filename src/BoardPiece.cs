/// <summary>
/// Records whether one board cell holds a child block, set once when the object is built.
/// </summary>
public class BoardPiece
{
	public bool IsHaveChildBlock;
	public BoardPiece(bool IsHaveChild)
	{
		IsHaveChildBlock = IsHaveChild;
	}
}
