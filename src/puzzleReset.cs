/*
 * A floor button that shows its pressed sprite while any collider is inside its trigger. When the
 * player steps on it, it sends every pushBlock in resetItems back to its start position.
 */
using UnityEngine;

public class puzzleReset : MonoBehaviour
{
    public GameObject[] resetItems;
    public Sprite[] buttonStates;
    SpriteRenderer thisSprite;
    // Start is called before the first frame update
    void Start()
    {
        thisSprite = GetComponent<SpriteRenderer>();
        thisSprite.sprite = buttonStates[0];
        for (int i = 0; i < resetItems.Length; i++)
        {
        }
    }

    /// <summary>
    /// The sprite changes for any collider, but only the player triggers the reset, and every entry
    /// in resetItems needs a pushBlock.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        thisSprite.sprite = buttonStates[1];
        if (other.gameObject.tag == "Player")
        {
            for (int i = 0; i < resetItems.Length; i++)
            {
                resetItems[i].GetComponent<pushBlock>().BlockPositionReseter();
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        thisSprite.sprite = buttonStates[0];
    }
}
