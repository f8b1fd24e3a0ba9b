/*
 * Moves a segmented creature one grid unit per step in a random direction. Start spawns bodyCount
 * pieces in a line to the left of the head and gives the last one the tail sprite. bodyMove holds
 * the target for each step: entry 0 is the head's position and entry i + 1 is piece i's position.
 * Each step, every piece therefore moves into the place the segment ahead of it held. Update
 * removes destroyed pieces, moves the head and the pieces until the last piece arrives, and then
 * calls MoveDecider until it finds a direction whose next two cells are clear.
 */
using System.Collections.Generic;
using UnityEngine;

public class snakeMonster : MonoBehaviour {
    public GameObject bodyPiece;
    private List<GameObject> bodyParts = new List<GameObject>();
    /// <summary>
    /// Holds one more entry than bodyParts, because entry 0 belongs to the head.
    /// </summary>
    private List<Vector3> bodyMove = new List<Vector3>();
    public int bodyCount;
    private float speed = 3.5f;
    private Vector3 lastMove;
    private Vector3 nextMove;
    private Vector3 followingMove;
    private float moveTimer = 2f;
    private bool isMoving;
    private Animator anim;
    private int skipChoice;
    private int directionChoice;
    public Sprite tail;

    // Start is called before the first frame update
    private void Start() {
        anim = GetComponent<Animator>();
        nextMove = Vector3.right;
        // Pieces are placed one unit apart, starting one unit left of the head.
        Vector3 tempPos = transform.position + Vector3.left;
        bodyMove.Add(transform.position);

        for (int i = 0; i < bodyCount; i++) {
            GameObject newBod = Instantiate(bodyPiece, tempPos, Quaternion.Euler(Vector3.zero));
            tempPos += Vector3.left;
            bodyParts.Add(newBod);
            bodyMove.Add(bodyParts[i].transform.position);

            newBod.name = "Body " + i;
            // Pieces share the head's parent instead of becoming its children, so they move only
            // through this script.
            bodyParts[i].transform.SetParent(gameObject.transform.parent.transform);
        }
        // Requires bodyCount of at least 1, or this index is out of range.
        bodyParts[bodyCount - 1].GetComponent<SpriteRenderer>().sprite = tail;
    }

    // Update is called once per frame
    private void Update() {
        if (!gameEventManager.geMan.pauseToggle) {
            if (moveTimer > 0) {
                moveTimer -= Time.deltaTime;
            }

            if (moveTimer <= 0) {
                // Iterates backwards so that RemoveAt does not skip the piece after a removed one.
                for (int i = bodyParts.Count - 1; i >= 0; i--) {
                    if (bodyParts[i] == null) {
                        // Destroyed pieces are dropped before any piece is used, and the new last
                        // piece becomes the tail.
                        bodyParts.RemoveAt(i);
                        bodyMove.RemoveAt(i);
                        bodyParts[bodyParts.Count - 1].GetComponent<SpriteRenderer>().sprite = tail;
                    }
                }
                if (isMoving) {
                    // A step ends when the last piece reaches its target; the head and all pieces
                    // move at the same speed in the same frames.
                    if (bodyParts[bodyParts.Count - 1].transform.position != bodyMove[bodyParts.Count - 1]) {
                        transform.position = Vector3.MoveTowards(transform.position, nextMove, Time.deltaTime * speed);
                        for (int i = 0; i < bodyParts.Count; i++) {
                            bodyParts[i].transform.position = Vector3.MoveTowards(bodyParts[i].transform.position, bodyMove[i], Time.deltaTime * speed);
                        }
                    } else {
                        isMoving = false;
                    }
                } else {
                    MoveDecider();
                    // Keeps the timer at zero so a failed MoveDecider is retried on the next
                    // frame.
                    moveTimer = 0;
                }
            }
        }
    }

    private void MoveDecider() {
        directionChoice = Random.Range(1, 5);
        // Rolling the reverse of the last direction gives up for this frame, and nothing changes.
        if (directionChoice == skipChoice) {
            return;
        }

        switch (directionChoice) {
            case 1:
                skipChoice = 3;
                nextMove = Vector3.up;
                break;

            case 2:
                skipChoice = 4;
                nextMove = Vector3.right;
                break;

            case 3:
                skipChoice = 1;
                nextMove = Vector3.down;
                break;

            case 4:
                skipChoice = 2;
                nextMove = Vector3.left;
                break;
        }
        lastMove = transform.position;
        // Checks the first cell of the step, reaching 1.1 units.
        RaycastHit2D moveCheck = Physics2D.Raycast(transform.position, nextMove, 1.1f);

        if (moveCheck.collider == null) {
            // A second random direction is tested only from the cell one step ahead and is not
            // used as a move. Rolling the new skipChoice again gives up, but skipChoice and
            // nextMove are already updated.
            directionChoice = Random.Range(1, 5);
            if (directionChoice == skipChoice) {
                return;
            }

            switch (directionChoice) {
                case 1:
                    followingMove = Vector3.up;
                    break;

                case 2:
                    followingMove = Vector3.right;
                    break;

                case 3:
                    followingMove = Vector3.down;
                    break;

                case 4:
                    followingMove = Vector3.left;
                    break;
            }

            moveCheck = Physics2D.Raycast(nextMove + transform.position, followingMove, 1.1f);
            if (moveCheck.collider == null) {
                isMoving = true;
                // Piece i is given the position the segment ahead of it holds now: the head for
                // piece 0, piece i - 1 for the others.
                bodyMove[0] = transform.position;
                for (int i = 0; i < bodyParts.Count; i++) {
                    bodyMove[i + 1] = bodyParts[i].transform.position;
                    // This points from the piece's target back to the piece. A target to the left
                    // flips the sprite. Vertical moves rotate the piece by 90 degrees and flip it
                    // when the target is below.
                    Vector3 direction = bodyParts[i].transform.position - bodyMove[i];
                    if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y)) {
                        if (direction.x > 0) {
                            bodyParts[i].GetComponent<SpriteRenderer>().flipX = true;
                        } else {
                            bodyParts[i].GetComponent<SpriteRenderer>().flipX = false;
                        }
                        bodyParts[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    } else {
                        if (direction.y > 0) {
                            bodyParts[i].GetComponent<SpriteRenderer>().flipX = true;
                        } else {
                            bodyParts[i].GetComponent<SpriteRenderer>().flipX = false;
                        }
                        bodyParts[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    }
                }

                if (nextMove == Vector3.right) {
                    anim.Play("centipedeAnimationRight");
                } else if (nextMove == Vector3.left) {
                    anim.Play("centipedeAnimationLeft");
                }

                if (nextMove == Vector3.up) {
                    anim.Play("centipedeAnimationUp");
                } else if (nextMove == Vector3.down) {
                    anim.Play("centipedeAnimationDown");
                }

                // nextMove becomes a world position only after both raycasts and the animation
                // choice have used it as a direction.
                nextMove += transform.position;
            } else {
                isMoving = false;
            }
        } else {
            isMoving = false;
        }
    }

    /// <summary>
    /// Any collision except one with the player puts the head back at the cell where the step
    /// began, keeping its z. Body pieces are not reset. A new direction is then tried after 0.1 s.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other) {
        if (other.gameObject.tag != "Player") {
            nextMove = new Vector3(lastMove.x, lastMove.y, transform.position.z);
            transform.position = new Vector3(lastMove.x, lastMove.y, transform.position.z);
            moveTimer = .1f;
        }
    }
}
