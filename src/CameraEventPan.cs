/*
 * Runs a one-time camera pan when the player enters this trigger. The game is paused and the
 * CinemachineBrain disabled, then the main camera is lerped to Target and held there for two
 * seconds by PauseTimer. It is then lerped back, control is handed back to Cinemachine, the game
 * is unpaused and this object is destroyed. The eventTriggered and returnCamera flags select which
 * leg Update runs, and startTime and journeyLength are reset for each leg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
public class CameraEventPan : MonoBehaviour
{
    float speed;
    float startTime;
    float journeyLength;
    public Transform Target;
    Vector3 endPos;
    Vector3 startPos;
    GameObject cameraPos;
    bool eventTriggered;
    Camera mainCamera;
    bool returnCamera;


    // Start is called before the first frame update
    void Start()
    {
        // Holds the object tagged MainCamera, which this script moves directly while Cinemachine
        // is off.
        cameraPos = GameObject.FindGameObjectWithTag("MainCamera");
        // Placeholder only; the trigger replaces it with a speed derived from the pan distance.
        speed = 30;    
    }

    // Update is called once per frame
    void Update()
    {
        if(eventTriggered == true)
        {
            // fracJourney reduces to elapsed × 0.4 because speed is journeyLength × 0.4. Each leg
            // therefore takes 2.5 s whatever the distance, for example 10 units at 4 units/s.
            float distCovered = (Time.time - startTime) * speed;
            float fracJourney = distCovered / journeyLength;
            cameraPos.transform.position = Vector3.Lerp(startPos, endPos, fracJourney);
            if (cameraPos.transform.position == endPos)
            {
                // PauseTimer clears eventTriggered before its first yield, so this branch starts
                // it only once.
                StartCoroutine(PauseTimer(2));
            }
        }
        if(returnCamera == true)
        {
            float distCovered = (Time.time - startTime) * speed;
            float fracJourney = distCovered / journeyLength;
            cameraPos.transform.position = Vector3.Lerp(endPos, startPos, fracJourney);
            if(cameraPos.transform.position == startPos)
            {
                cameraPos.GetComponent<CinemachineBrain>().enabled = true;
                gameEventManager.geMan.pauseToggle = false;         
                Destroy(gameObject);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D Other)
    {
        if(Other.gameObject.tag == "Player")
        {
            gameEventManager.geMan.pauseToggle = true;
            startTime = Time.time;
            startPos = cameraPos.transform.position;
            // Keeps the camera's z at -10 so the 2D scene stays in view.
            endPos = Target.transform.position + new Vector3(0, 0, -10);
            cameraPos.GetComponent<CinemachineBrain>().enabled = false;
            journeyLength = Vector3.Distance(startPos, endPos);
            speed = journeyLength * .4f;
            eventTriggered = true;
        }
        
    }
    public IEnumerator PauseTimer(float timeToWait)
    {
        eventTriggered = false;
        yield return new WaitForSeconds(timeToWait);
        returnCamera = true;
        startTime = Time.time;
        journeyLength = Vector3.Distance(endPos, startPos);
    }
}
