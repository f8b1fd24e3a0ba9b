/*
 * Plays the CutSceneEvent entries from the inspector strictly in order, one coroutine per event,
 * then destroys its own GameObject. An event can show a text object. It then either runs the
 * PlayableDirector timeline for its full duration, or drives an Animator through the animSequence
 * integer until the Animator reports stateDone. Waits on dialogueManager.dman.dialogueActive keep
 * each step from advancing while a dialogue box is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

[System.Serializable]
public class CutSceneEvent {
    public GameObject text;
    public GameObject animatedObject;
    public int animationToPlay;
    public bool timeLine;
}

public class cutSceneManager : MonoBehaviour {
    private Animator anim;
    public List<CutSceneEvent> events = new List<CutSceneEvent>();
    private int eventSequence;
    public PlayableDirector pd;
    public bool pause;

    // Start is called before the first frame update
    private void Start() {
        pd = GetComponent<PlayableDirector>();

        StartCoroutine(CutSceneHandler());
    }

    private IEnumerator CutSceneHandler() {
        for (int i = 0; i < events.Count; i++) {
            // Yielding the nested coroutine makes the next event wait until this one has fully
            // finished.
            yield return StartCoroutine(CutScenePlayer(i));
        }

        Destroy(this.gameObject);
    }

    private IEnumerator CutScenePlayer(int i) {
        if (events[i].text != null) {
            yield return new WaitWhile(() => dialogueManager.dman.dialogueActive);
            events[i].text.SetActive(true);
        }

        yield return new WaitForSeconds(0.5f);

        yield return new WaitWhile(() => dialogueManager.dman.dialogueActive);

        if (events[i].timeLine) {
            yield return StartCoroutine(TimelineEventTimer());
        }
        else if (events[i].animatedObject != null && !events[i].timeLine) {
            anim = events[i].animatedObject.GetComponent<Animator>();
            anim.SetInteger("animSequence", events[i].animationToPlay);
            // Completion depends on the animator setting its own stateDone bool; if that never
            // becomes true, this wait never ends and the cutscene stops here.
            yield return new WaitUntil(() => anim.GetBool("stateDone"));
            anim.SetInteger("animSequence", 0);
            Debug.Log(events[i].animatedObject.name + " finished playing.");
        }
    }

    private IEnumerator TimelineEventTimer() {
        pd.time = 0d;
        pd.Play();
        if (pause) {
            // With pause set, the timeline starts at speed 0, yet the wait below still lasts
            // pd.duration seconds.
            pd.playableGraph.GetRootPlayable(0).SetSpeed(0);
        }
        float timelineDuration = (float)pd.duration;
        yield return new WaitForSeconds(timelineDuration);
    }
}
