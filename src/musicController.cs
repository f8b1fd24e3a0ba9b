using UnityEngine;

/// <summary>
/// A single music player kept across scenes, like sfxController; any duplicate from a reloaded
/// scene destroys itself.
/// </summary>
public class musicController : MonoBehaviour
{
    public static musicController mcCon;
    AudioSource musicTrack;
    public AudioClip[] musicClips;

    private void Awake()
    {
        if (mcCon == null)
        {
            DontDestroyOnLoad(gameObject);
            mcCon = this;
        }
        else if (mcCon != this)
        {
            Destroy(gameObject);
        }
        musicTrack = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Plays track newTrack of musicClips on a loop. restart: true starts the track over even when
    /// it is already playing; false leaves an already playing track running, so stages that share
    /// their music do not restart it.
    /// </summary>
    public void SwitchTrack(int newTrack, bool restart = true)
    {
        if (newTrack < 0 || newTrack >= musicClips.Length || musicClips[newTrack] == null)
        {
            Debug.LogWarning("Music track " + newTrack + " is not set.");
            return;
        }
        if (!restart && musicTrack.clip == musicClips[newTrack] && musicTrack.isPlaying)
        {
            return;
        }
        musicTrack.clip = musicClips[newTrack];
        musicTrack.loop = true;
        musicTrack.Play();
        Debug.Log("Music: playing track " + newTrack + ".");
    }
}
