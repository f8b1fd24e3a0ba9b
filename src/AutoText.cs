/*
 * Shows each string of typewriterText in turn with a typewriter effect on the TextMeshProUGUI
 * attached to this object, then waits for a mouse click before moving on. AnimateText and
 * SkipToNextText hand control back and forth: AnimateText reveals the current string, then starts
 * SkipToNextText. SkipToNextText shows that string whole, advances currentlyDisplayingText and
 * restarts AnimateText. Once the last string is passed, the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class AutoText : MonoBehaviour
{
    public TextMeshProUGUI textBox; //reference to "PrintText"

    /// <summary>
    /// Index into typewriterText that both coroutines read. It is advanced only in SkipToNextText.
    /// </summary>
    private int currentlyDisplayingText; //Integer to know where we are in the array

    public AudioSource typewriterSound;
    public string[] typewriterText = { "1. Selnevel's super awesome custom typewriter script", "2. You can click to skip to the next text", "3.All text is stored in a single string array", "4. Ok, now we can continue", "5. End Kappa" };


    void Awake()
    {
        StartCoroutine(AnimateText()); //Doesn't need delay
    }

    private IEnumerator SkipToNextText()
    {
        StopCoroutine("AnimateText"); 
        // Sets the whole string at once, including the prompt that AnimateText appended, so a
        // reveal cut short by a click still ends fully shown.
        GetComponent<TextMeshProUGUI>().text = typewriterText[currentlyDisplayingText];

        // Advanced before the waits so that the end check below tests the next index. With five
        // strings, finishing the fifth makes it 5, which ends the sequence.
        currentlyDisplayingText++;

        // The click that ended AnimateText is still the current frame's GetMouseButtonDown. This
        // pause makes WaitUntil need a fresh click.
        yield return new WaitForSeconds(0.5f);

        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));
        

        
        if (currentlyDisplayingText >= typewriterText.Length)
        {
            currentlyDisplayingText = 0;           
            Destroy(gameObject);
            yield break;
        }
        StartCoroutine(AnimateText());
       
        


    }


    /// <summary>
    /// Reveals one more character every 0.02 s, from i = 0 up to i = Length, so the last step shows
    /// the whole string. A random pitch between 0.8 and 1.2 is played on each step.
    /// </summary>
    private IEnumerator AnimateText()
    {
        
        //Step by steps animate the whole story
        for (int i = 0; i < typewriterText[currentlyDisplayingText].Length + 1; i++)
        {
            
            // On a "<", i jumps forward to the matching ">" and the text is not updated on that
            // step. The loop's i++ then steps past the tag, so rich-text tags appear whole rather
            // than letter by letter.
            if (i + 1 <= typewriterText[currentlyDisplayingText].Length && typewriterText[currentlyDisplayingText].Substring(i, 1) == "<")
            {
                //wait for closing bracket
                while(typewriterText[currentlyDisplayingText].Substring(i, 1) != ">")
                {
                    i++;
                }
                while( typewriterText[currentlyDisplayingText].Substring(i, 1) != ">")
                {
                    i++;
                }
            }
            else
            {
               GetComponent<TextMeshProUGUI>().text = typewriterText[currentlyDisplayingText].Substring(0, i);
            }
            
            typewriterSound.pitch = UnityEngine.Random.Range(.8f, 1.2f);
            typewriterSound.Play();
            yield return new WaitForSeconds(0.02f); //Story1 gets displayed character by character

            // A click only cuts the reveal short once more than 10 characters are out.
            if(Input.GetMouseButtonDown(0) && i > 10)
            {
                break;
            }
        }
        // Appends the prompt to the array element itself, so the stored string keeps the suffix.
        typewriterText[currentlyDisplayingText] = typewriterText[currentlyDisplayingText] + " \n \n <size=9><align=right>tap to continue...</size></align>";
        StartCoroutine(SkipToNextText());

    }

}
