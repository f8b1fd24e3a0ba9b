using UnityEngine;
//counts down timer after appearing in room and puts next stage object out after
public class timedStage : MonoBehaviour
{
  public float stageTimer = 35f;

    // Update is called once per frame
    void Update()
    {
        // Counts down from 35 seconds by default, then asks the level manager for the next stage
        // and removes this stage.
        stageTimer -= Time.deltaTime;
        if(stageTimer <= 0){
          Debug.Log("stage done");
          //load next stage
          levelManager.levelMan.StageSelector(levelManager.levelMan.currentStage + 1);
          // The parent is destroyed when there is one, taking this object with it.
          Destroy(transform.parent != null ? transform.parent.gameObject : gameObject);
        }
    }
}
