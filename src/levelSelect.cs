/*
 * Logs a stage index and forwards it to the shared level manager.
 */
using UnityEngine;

public class levelSelect : MonoBehaviour
{
    public void StageSelector(int levelID)
    {
        Debug.Log("jumping to stage " + levelID + ".");
        levelManager.levelMan.StageSelector(levelID);
    }
}
