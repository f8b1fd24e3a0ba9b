/*
 * On start, records event 36, plays the shared circle transition and loads the main scene one
 * second later, recording the same event again after the load call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class doggoDashActivated : MonoBehaviour {
    // Start is called before the first frame update
    private void Start() {
        gameEventManager.geMan.EventSetter(36, true);
        Instantiate(gameEventManager.geMan.circleTransition);
        StartCoroutine(TimedLoadScene());
    }

    private IEnumerator TimedLoadScene() {
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene("main");
        gameEventManager.geMan.EventSetter(36, true);
    }
}
