/*
 * Inert block: receiving and disabling do nothing, and it saves no state, returning null.
 */
using UnityEngine;

public class BlockShadow : AbstractBlock
{
    public override void ReceiveBlock()
    {

    }

    public override void ShowDisableState()
    {
    }

    public override GameState.BlockState SaveToBlockState()
    {
        return null;
    }
}
