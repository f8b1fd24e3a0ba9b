using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// Block that slides one tile away from the player once they have leaned on it for 1.2 seconds
/// while facing it, and only when that tile is free.
/// </summary>
public class pushBlock : MonoBehaviour
{
    //This is the value of the player minus the value of the block
    Vector3 distance;
    bool isMoving;
    float startTime;

    //The rate of speed of the moving block
    float speed;

    float journeyLength;
    Vector3 startPos;
    Vector3 endPos;

    public bool blockMoved;
    float timeToPush;

    public GameObject resetVfx;
    //The first trigger is the switch, the one with two trigger boxes is the puzzle
    bool playerFacing;

    // Start is called before the first frame update
    void Start()
    {
        speed = 1f;
        timeToPush = 1.2f;
        // The reset position is captured once; BlockPositionReseter always returns the block here.
        startPos = transform.position;
        endPos = transform.position + new Vector3(1, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        // Once blockMoved is set, the block will not move again until it is reset.
        if(isMoving && !blockMoved )
        {
            //Distance covered
            float distCovered = (Time.time - startTime) * speed;
            //Fraction of the total travel distance
            float fractionOfJourney = distCovered / journeyLength;
            //Moving the object via Lerp method
            transform.position = Vector3.Lerp(startPos, endPos, fractionOfJourney);
            //Moving the object to a destination outside of the start position
            if (transform.position == endPos)
            {
                isMoving = false;
                blockMoved = true;
                sfxController.sfxCon.SwitchTrack(5, 0.3f, 0f);
            }
        }
    }

    //When the player makes contact with the block, this is where the data of the player's distance from the block is measured and recorded
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            //The distance of the player minus the distance of the block
            distance = other.transform.position - transform.position;
        }

    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            // The countdown runs only while the player stays in the trigger and goes back to 1.2
            // when they leave.
            timeToPush -= Time.deltaTime;
            //If the block is a switch and the player is not pushing the block, this sound will be heard whenever the player is in range of the switch block
            if (!blockMoved && !sfxController.sfxCon.GetComponent<AudioSource>().isPlaying)
            {
                sfxController.sfxCon.SwitchTrack(8, 0.2f);
            }
            //If the player has been touching the box for a certain period and there's a space to move the block, then move the block in the certain direction
            if (timeToPush <= 0f && isMoving == false && SpotFree() == true)
            {
                if (playerFacing)
                {
                    sfxController.sfxCon.SwitchTrack(8, 0.3f);
                    isMoving = true;
                    startTime = Time.time;
                    journeyLength = Vector3.Distance(startPos, endPos);
                    timeToPush = 1.2f;
                }
            }
            else if (timeToPush <= 0f && SpotFree() == false)
            {

            }

        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            timeToPush = 1.2f;
        }
    }

    //This function determines which horizontal and vertical values are larger in magnitude and the direction of those larger values
    //to determine where the block will have its endPoint
    public bool SpotFree()
    {
        //if the player is to the left or right of the block
        if(Mathf.Abs(distance.x) > Mathf.Abs(distance.y))
        {
            //if the x is negative and the space to the right is free
            if(distance.x < 0)
            {
                //The destination check will pass if the X position of the player is negative and the space to the right of the block is not blocked
                RaycastHit2D hitRight = Physics2D.Raycast(transform.position, Vector2.right, 1);
                // Trigger colliders do not count as blocking; any solid collider within one unit
                // stops the push.
                if(hitRight.collider != null && !hitRight.collider.isTrigger)
                {
                    return false;
                }
                if (playerController.pCon.anim.GetFloat("input_x") == 1)
                {
                    playerFacing = true;
                }
                endPos = transform.position + Vector3.right;
                
                return true;
            }
            //if the player is on the right of the block and the space to the left is free
            else
            {
                //The conditions are adversed if the player is to the right of the block
                RaycastHit2D hitLeft = Physics2D.Raycast(transform.position, Vector2.left, 1);
                if (hitLeft.collider != null && !hitLeft.collider.isTrigger)
                {
                    return false;
                }
                if (playerController.pCon.anim.GetFloat("input_x") == -1)
                {
                    playerFacing = true;
                }
                endPos = transform.position + Vector3.left;
                return true;
            }
        }
        else
        {
            //if the player is below the block
            if (distance.y < 0)
            {
                //The destination check will pass if the Y position of the player is negative and the space to the top the block is free
                RaycastHit2D hitUp = Physics2D.Raycast(transform.position, Vector2.up, 1);
                if (hitUp.collider != null && !hitUp.collider.isTrigger)
                {
                    return false;
                }

                if (playerController.pCon.anim.GetFloat("input_y") == 1)
                {
                    playerFacing = true;
                }

                endPos = transform.position + Vector3.up;
                
                return true;
            }
            //if the player is above the block
            else
            {
                //The conditions are adversed if the player is above the block
                RaycastHit2D hitDown = Physics2D.Raycast(transform.position, Vector2.down, 1);
                if (hitDown.collider != null && !hitDown.collider.isTrigger)
                {
                    return false;
                }

                if (playerController.pCon.anim.GetFloat("input_y") == -1)
                {
                    playerFacing = true;
                }
                endPos = transform.position + Vector3.down;
                return true;
            }
        }
        
    }

    //Reposition the block
    public void BlockPositionReseter()
    {
        Instantiate(resetVfx, transform.position, Quaternion.Euler(Vector3.zero));
        blockMoved = false;
        isMoving = false;
        playerFacing = false;
        startTime = 0f;
        transform.position = startPos;
    }
}
