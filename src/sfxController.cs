using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A single sound effect player kept across scenes; any duplicate from a reloaded scene destroys
/// itself.
/// </summary>
public class sfxController : MonoBehaviour
{
    public static sfxController sfxCon;
    AudioSource sfxTrack;
    public AudioClip[] sfxClips;

    float oldVol = 0.73f;

    //Checks all the time for a current instance therefore allowing unlimited use the music controller in any scene
    private void Awake()
    {
        if (sfxCon == null)
        {
            DontDestroyOnLoad(gameObject);
            sfxCon = this;
        }
        else if (sfxCon != this)
        {
            Destroy(gameObject);
        }

        sfxTrack = GetComponent<AudioSource>();
        // oldVol is read from the AudioSource before any SwitchTrack call, so it is the volume the
        // object starts with.
        oldVol = sfxTrack.volume;
    }

    //We need a function that can switch our music to a new one, so we need to properly provide a music player some commands that will also allow us a diversity with 
    //the kind of playing we need.
    public void SwitchTrack(int newTrack, float vol = 0.73f, float pitch = 0f)
    {
        sfxTrack.volume = vol;
        // An index past the end or an empty clip slot falls back to clip 0, so slot 0 must always
        // hold a clip.
        if(newTrack >= sfxClips.Length)
        {
            newTrack = 0;
        }

        if(sfxClips[newTrack] == null)
        {
            newTrack = 0;
        }
        sfxTrack.clip = sfxClips[newTrack];
        // Pitch 0 means a random pitch from 0.9 to 1.1; any other value is used as given.
        if (pitch == 0)
            sfxTrack.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        else
            sfxTrack.pitch = pitch;

        sfxTrack.Play();
        // Each call starts its own reset, and the volume returns to oldVol 0.5 seconds after each
        // call.
        StartCoroutine(ResetVolume());
    }

    //Function that calls the switch with a randomized pitch
    public void CallSFX(int track)
    {
        SwitchTrack(track, 0.73f);
    }

    IEnumerator ResetVolume()
    {
        //Wait briefly after the sound starts before the volume is reset
        yield return new WaitForSeconds(0.5f);
        sfxTrack.volume = oldVol;
    }
}
