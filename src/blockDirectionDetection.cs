using UnityEngine;

/// <summary>
/// Child trigger of a movableBlock that reports one side of the block to its parent while the block
/// has not moved. Trigger values 1 and 4 report to TriggerEnteredVertical and 2 and 3 to
/// TriggerEnteredHorizontal. Other values report nothing. Any collider that is neither "Player" nor
/// "enemy" marks the side blocked, and the call passes true. The player passes false only while the
/// side is not blocked. Only an exiting non-player, non-enemy collider clears the flag and passes
/// false. The player leaving sends nothing.
/// </summary>
public class blockDirectionDetection : MonoBehaviour
{
    public int trigger;
    movableBlock block;

    /// <summary>
    /// Side-blocked flags, one per axis. A detector only uses the one that matches its trigger
    /// value.
    /// </summary>
    bool vBlock;
    bool hBlock;

    void Start()
    {
        block = GetComponentInParent<movableBlock>();
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(block.blockMoved == false)
        {
            if (trigger == 4 || trigger == 1)
            {
                if(other.gameObject.tag != "Player" && other.gameObject.tag != "enemy")
                {
                    vBlock = true;
                    block.TriggerEnteredVertical(trigger, true);
                }
                else if(vBlock == false && other.gameObject.tag == "Player")
                {
                    block.TriggerEnteredVertical(trigger, false);
                }
                    
                
            }
            if (trigger == 2 || trigger == 3)
            {
                if (other.gameObject.tag != "Player" && other.gameObject.tag != "enemy")
                {
                    hBlock = true;
                    block.TriggerEnteredHorizontal(trigger, true);
                }
                else if (hBlock == false && other.gameObject.tag == "Player")
                {
                    block.TriggerEnteredHorizontal(trigger, false);
                }
                    
            }
        }

    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (block.blockMoved == false)
        {
            if (other.gameObject.tag != "Player" && other.gameObject.tag != "enemy")
            {
                if (trigger == 4 || trigger == 1)
                {
                    vBlock = false;
                    block.TriggerEnteredVertical(trigger, false);
                }
                if (trigger == 2 || trigger == 3)
                {
                    hBlock = false;
                    block.TriggerEnteredHorizontal(trigger, false);
                }
            }

        }

    }



}
