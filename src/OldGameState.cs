/*
 * A serializable snapshot of a game: the record and current scores, a sound flag, a finish flag,
 * and every block's type, position, sprite, bomb timer and coin value. The defaults describe a
 * finished game with sound on and no blocks.
 */
using System;

[Serializable]
public class OldGameState
{
	[Serializable]
	public class BlockState
	{
		public int type;

		public float positionX;

		public float positionY;

		public int spriteType;

		public int bombTimer;

		public int coinValue;
	}

	public int recordPoints;

	public int currentPoints;

	public bool soundIsOn = true;

	public bool gameIsFinish = true;

	public BlockState[] blockStates = new BlockState[0];
}
