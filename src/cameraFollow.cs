/*
 * Each frame, places the camera on the target, clamped to level bounds, at z -10. Start fixes the
 * left bound at 4.86 and the top at -8.5. The right and bottom bounds stay 0 until
 * CameraBoundsUpdate is called. It must run after Start, because it reads the Camera that Start
 * fetches.
 */
using UnityEngine;
using UnityEngine.UI;
public class cameraFollow : MonoBehaviour
{
    public float cameraFollowSpeed = 0.1f;
    public Transform target;
    Camera myCam;

    public float cameraScale;
    public float cameraStartScale;
    public float cameraZoomTarget;

    float distance;

    public int levelWidth;
    public int levelHeight;
    public Vector3 levelStartPos;

    float leftBound;
    float rightBound;
    float topBound;
    float bottomBound;

    Vector3 pos;

    // Use this for initialization
    public void Start()
    {
        myCam = GetComponent<Camera>();

        cameraStartScale = cameraScale;
        leftBound = 4.86f;
        topBound = -8.5f;

    }

    void Update ()
    {
        pos = target.position;
        pos.x = Mathf.Clamp(pos.x, leftBound, rightBound);
        pos.y = Mathf.Clamp(pos.y, bottomBound, topBound);

        // This will keep the camera at a constant z of -10 so you can see your sprites
        pos.z = -10;
        transform.position = pos;
    }
    public void CameraBoundsUpdate()
    {
        // levelWidth 40 gives a right bound of 36. levelHeight 30 with orthographic size 5 gives
        // (30 − 5) − 2 = 23, which the next step makes -23, so y is clamped to [-23, -8.5].
        rightBound = levelWidth - 4;
        bottomBound = (levelHeight - myCam.orthographicSize) - 2;
        // b − 2b negates the value, because the level extends downward along negative y.
        bottomBound = bottomBound - (bottomBound * 2);
    }
}
