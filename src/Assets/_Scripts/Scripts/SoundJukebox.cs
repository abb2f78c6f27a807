/*
 * Plays one-shot sound effects chosen by an AudioToPlay value, through a static PlaySound backed
 * by the most recently awakened instance. Each value maps to one inspector clip. An unmatched
 * value or an unassigned clip plays nothing.
 */
using UnityEngine;

public class SoundJukebox : MonoBehaviour
{
    /// <summary>
    /// Fetched in Start, so PlaySound works only after this object's Start has run.
    /// </summary>
    private AudioSource source;

    public static SoundJukebox i;

    public AudioClip buttonClick;
    public AudioClip charge;
    public AudioClip doorEnter;
    public AudioClip doorOpen;
    public AudioClip dropship;
    public AudioClip keyClick;
    public AudioClip rockHurt;
    public AudioClip soldierDie;
    public AudioClip spiderDie;

    private void Awake()
	{
        i = this;
	}

    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// volume is the scale passed to PlayOneShot, and every shown caller passes 0.9 or 0.5.
    /// </summary>
    public static void PlaySound(AudioToPlay audio, float volume = 0.9f)
    {
        AudioClip playMe = null;

        switch (audio) 
        { 
            case AudioToPlay.buttonClick:
                playMe = i.buttonClick; 
                break;

            case AudioToPlay.charge:
                playMe = i.charge; 
                break;

            case AudioToPlay.doorEnter:
                playMe = i.doorEnter; 
                break;

            case AudioToPlay.doorOpen:
                playMe = i.doorOpen; 
                break;

            case AudioToPlay.dropship:
                playMe = i.dropship; 
                break;

            case AudioToPlay.keyClick:
                playMe = i.keyClick; 
                break;

            case AudioToPlay.rockHurt:
                playMe = i.rockHurt; 
                break;

            case AudioToPlay.soldierDie:
                playMe = i.soldierDie; 
                break;

            case AudioToPlay.spiderDie:
                playMe = i.spiderDie; 
                break;
        }

        // PlayOneShot lets several effects overlap on the same source.
        if(playMe != null)
		{
            i.source.PlayOneShot(playMe, volume);
		}
    }
}
