using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class screenFader : MonoBehaviour
{
    Animator anim;

    // Start is called before the first frame update
    void Start()
    {  
        anim = GetComponent<Animator>();
    }
    /// <summary>
    /// Both fades wait for the state playing when the trigger is set, which may still be the
    /// previous state, since the transition has not begun yet.
    /// </summary>
    public IEnumerator FadeToClear()
    {
        //Play the animation
        anim.SetTrigger("fadeIn");
        //wait for the time length of the animation to play
        yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length);
    }

    public IEnumerator FadeToBlack()
    {
        //Play the animation
        anim.SetTrigger("fadeOut");
        //wait for the time length of the animation to play
        yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length);
    }
}
