/*
 * Fades a UI Image's alpha from 0 to 1 in 100 steps of 0.01, waiting speed seconds per step. The
 * fade starts on Start unless SkipAutoStart is set, otherwise on ButtonClickReceiver. When faded
 * is set, it activates an optional object, holds for 6 seconds and starts fading back out, which
 * ends by destroying itself. A non-empty sceneName is then loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class fadeToBlack : MonoBehaviour
{
    Image sprite;
    public float speed = .1f;
    public bool fadeToWhite = false;
    private int r, g, b;
    public bool faded;
    public GameObject activateAfterFade;
    public string sceneName;
    public bool SkipAutoStart;
    // Start is called before the first frame update
    void Start()
    {
        if (fadeToWhite)
        {
            r = 255;
            g = 255;
            b = 255;
        }
        sprite = GetComponent<Image>();
        if (!SkipAutoStart)
        {
            StartCoroutine(FadeOut());
        }
        
    }

    IEnumerator FadeOut()
    {
        // 100 steps, so at speed 0.1 a fade takes about 10 seconds.
        for (float i = 0f; i < 1f; i += .01f)
        {
            sprite.color = new Color(r, g, b, i);
            yield return new WaitForSeconds(speed);
        }
        if (faded == true)
        {
            if (activateAfterFade != null)
            {
                activateAfterFade.SetActive(true);
            }
            yield return new WaitForSeconds(6f);
            StartCoroutine(FadeIn());
        }
        // FadeIn is started but not awaited, so the scene loads right after the 6-second hold.
        if (sceneName != string.Empty)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
    IEnumerator FadeIn()
    {
        for (float i = 1f; i > 0f; i -= .01f)
        {
            sprite.color = new Color(r, g, b, i);
            yield return new WaitForSeconds(speed);
        }
        Destroy(gameObject);
    }

    public void ButtonClickReceiver()
    {
        StartCoroutine(FadeOut());
    }
}
