/*
 * Starts a fade to black and moves the target and this camera to moveTo. Lerp with t of 1 returns
 * the end point, so both jump there immediately.
 */
using UnityEngine;

public class loader : MonoBehaviour
{
    public Transform moveTarget;
    public Transform moveTo;
    Camera thisCamera;
    // Start is called before the first frame update
    public void Start()
    {
        thisCamera = GetComponent<Camera>();
        screenFader sFade = GameObject.FindGameObjectWithTag("fader").GetComponent<screenFader>();
        StartCoroutine(sFade.FadeToBlack());

        moveTarget.transform.position = Vector3.Lerp(moveTarget.position, moveTo.position, 1);
        thisCamera.transform.position = Vector3.Lerp(thisCamera.transform.position, moveTo.position, 1);
    }
}
