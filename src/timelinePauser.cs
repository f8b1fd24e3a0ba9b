using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.Playables;

// Small helper script to make sure we can pause and resume timeline animations that are playing.
public class timelinePauser : MonoBehaviour {
	PlayableDirector pd;
	void Start () {
		pd = GetComponent<PlayableDirector>();
	}

	void Update () {
		if (gameEventManager.geMan.pauseToggle == true && pd != null) {
			//pauses specifically playing objects
			pd.playableGraph.GetRootPlayable(0).SetSpeed(0);
		}
		else {
			if (pd != null) {
			pd.playableGraph.GetRootPlayable(0).SetSpeed(1);
			//resumes
			}
		}
	}
}
