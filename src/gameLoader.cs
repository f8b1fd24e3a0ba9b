/*
 * Starts a new game once a cutscene ends: Update notes when an AutoText child has appeared and
 * later gone, then calls NewGame once, guarded by startingGame. Unless optionPanel is set, NewGame
 * sends an analytics game start and wipes saved progress. It then spawns a transition kept across
 * loads and, a second later, resets the saved stage and loads sceneName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;


public class gameLoader : MonoBehaviour
{
    public GameObject transistion;
    Canvas myCanvas;
    public string sceneName;

    public bool cutScene;

    bool startingGame;
    public bool optionPanel;

    void Update()
    {
        if (GetComponentInChildren<AutoText>() != null && cutScene == false)
        {
            cutScene = true;
        }
        if (cutScene && GetComponentInChildren<AutoText>() == null)
        {
            if (!startingGame)
            {
                NewGame();
            }
        }
    }

    public IEnumerator Transistion()
    {
        yield return new WaitForSeconds(1f);
        gameEventManager.geMan.savedStage = 0;
        SceneManager.LoadScene(sceneName);
        Instantiate(transistion);
    }

    public void NewGame()
    {
        startingGame = true;
        if (!optionPanel)
        {
            AnalyticsEvent.GameStart();
            gameEventManager.geMan.WipeProgress();
        }
        GameObject transitionObject = Instantiate(transistion);
        DontDestroyOnLoad(transitionObject);
        StartCoroutine(Transistion());
    }
}
