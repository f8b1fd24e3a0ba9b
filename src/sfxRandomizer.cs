using UnityEngine;

public class sfxRandomizer : MonoBehaviour
{
    AudioSource audioPlayer;
    public AudioClip[] audioClip;
    int randomInt;

    // Start is called before the first frame update
    void Start()
    {
        audioPlayer = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Picks index 0 or 1 every frame, since the maximum is excluded; audioClip needs at least
        // two entries.
        randomInt = Random.Range(0, 2);
        if (!audioPlayer.isPlaying)
        {
            audioPlayer.clip = audioClip[randomInt];
            audioPlayer.Play();
        }
    }
}
