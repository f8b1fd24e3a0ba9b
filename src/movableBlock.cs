using UnityEngine;

/// <summary>
/// A push block with side sensors (blockDirectionDetection). It records, per sensor, whether
/// something blocks that side: triggers 1 and 4 on the vertical axis, 2 and 3 on the horizontal.
/// The block's own moving and blockMoved are pushBlock's.
/// </summary>
public class movableBlock : pushBlock
{
    private bool[] verticalBlocked = new bool[5];
    private bool[] horizontalBlocked = new bool[5];

    public void TriggerEnteredVertical(int trigger, bool blocked)
    {
        verticalBlocked[trigger] = blocked;
        Debug.Log(gameObject.name + ": side " + trigger + (blocked ? " blocked." : " free."));
    }

    public void TriggerEnteredHorizontal(int trigger, bool blocked)
    {
        horizontalBlocked[trigger] = blocked;
        Debug.Log(gameObject.name + ": side " + trigger + (blocked ? " blocked." : " free."));
    }
}
