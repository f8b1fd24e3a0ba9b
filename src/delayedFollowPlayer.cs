/*
 * Moves this object toward followTarget in steps. Once the target is more than 1 unit away
 * horizontally, a moveDelay countdown runs; when it expires, a new destination is taken from the
 * target's current position. Movement is a constant-speed MoveTowards on each physics step,
 * skipped while the game is paused or followCheck is off.
 */
using UnityEngine;

public class delayedFollowPlayer : MonoBehaviour {
    public GameObject followTarget;
    private Vector3 distance;
    public float speed;
    public float moveDelay;
    private Vector3 target;
    private float moveDelayTimer;
    private bool switchSides;
    public bool followCheck;
    public bool xyFollow;
    // Start is called before the first frame update
    private void Start() {
        if (followTarget == null) {
            followTarget = GameObject.FindGameObjectWithTag("Player");
        }
        target = followTarget.transform.position;
        target.y = transform.position.y;
    }

    private void FixedUpdate() {
        if (!gameEventManager.geMan.pauseToggle && followCheck) {
            distance = followTarget.transform.position - this.transform.position;

            if (Mathf.Abs(distance.x) > 1f) {
                switchSides = true;
            }

            if (switchSides) {
                moveDelayTimer -= Time.deltaTime;
            }

            if (moveDelayTimer <= 0) {
                switchSides = false;
                target = followTarget.transform.position;
                // Unless xyFollow is set, the destination keeps this object's own height, so the
                // object only tracks along x.
                if (!xyFollow) {
                    target.y = transform.position.y;
                }
                moveDelayTimer = moveDelay;
            }

            transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * speed);
        }
    }
}
