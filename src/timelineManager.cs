using System.Collections;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Plays a cutscene timeline once, the first time the player enters the trigger, pausing gameplay
/// until it nearly ends.
/// </summary>
public class timelineManager : MonoBehaviour
{
    public PlayableDirector pd; //used to store player's current timeline
    public static timelineManager tim; //used to allow state transfer between functions/timelines
    private bool played; //check if timeline initially started yet
    private float timelineDuration; //not really needed but stores length of currently running timeline - used as a helper for the player input lockout.

    private bool timelineFinished; //checks if clip is finished
    private SpriteRenderer playerRef;
    public bool hidePlayer;

    private void Start()
    {
        tim = this;
        playerRef = GameObject.FindGameObjectWithTag("Player").GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        // Counts as finished one second before the end, e.g. at 9 seconds for a 10 second
        // timeline.
        if(pd.time >= pd.duration - 1) //slight buffer to make sure we don't die off while i'm testing this.
        {
            timelineFinished = true;
            if (hidePlayer == true)
            {
                playerRef.color = new Color(255, 255, 255, 1);
            }
        }
    }
     /// <summary>
     /// Gameplay stays paused until Update marks the timeline finished, then resumes.
     /// </summary>
     IEnumerator TimelineEventTimer() //allows the timeline to play and waits until it's finished to resume gameplay
     {
     gameEventManager.geMan.pauseToggle = false;
     gameEventManager.geMan.PauseEverything();
     
     // Starts from 0 every time it is played.
     pd.time = 0; //rewind timeline to be safe
     
     pd.Play(); //start timeline
     if(hidePlayer == true)
     {
        playerRef.color = new Color(255, 255, 255, 0);
     }

     yield return new WaitUntil(() => timelineFinished == true); // wait until timeline is concluded;
     Debug.Log("done with timeline events");
     gameEventManager.geMan.pauseToggle = true;
     gameEventManager.geMan.PauseEverything();
 } //resume normal gameplay


    //allows other scripts to pause the timeline so we can pause cutscenes without pausing everything that's going on in a scene.
     public void PauseTimeline(bool paused)
        {
            if (paused == true) {
                pd.Pause();
            }
            else {
                pd.Resume();
            }
        }

    //this is play timeline on trigger enter.
    private void OnTriggerEnter2D(Collider2D other){

        if(other.gameObject.tag == "Player"){
            // played makes this a one-time trigger.
            if(played == false){
                    played = true;
            StartCoroutine(TimelineEventTimer());
            }

        }

    }
}
