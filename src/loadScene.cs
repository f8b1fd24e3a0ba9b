/*
 * Switches to the scene named in sceneName as soon as this starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class loadScene : MonoBehaviour
{
    public string sceneName;

    private void Start()
    {
   
        SceneManager.LoadScene(sceneName);
    }
}
