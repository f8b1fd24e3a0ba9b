/*
 * Scales this object's AudioSource volume to defaultAudio times the value passed to SetAudioLevel.
 * It fetches the AudioSource itself if Start has not run yet.
 */
using UnityEngine;

public class volumeLevels : MonoBehaviour
{
    private AudioSource theAudio;
    private float audioLevel;
    public float defaultAudio;
    // Start is called before the first frame update
    void Start()
    {
        
        theAudio = GetComponent<AudioSource>();
    }


    public void SetAudioLevel(float volume)
    {
        if(theAudio == null){
            theAudio = GetComponent<AudioSource>();
        }
        audioLevel = defaultAudio*volume;
        theAudio.volume = audioLevel;

        
    }
}
