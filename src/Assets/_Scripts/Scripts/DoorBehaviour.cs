/*
 * Opens a door once the player's level kill count reaches KillsToUnlock. When the player then
 * touches it, the door either moves the camera to the next level area or loads the Menu scene.
 * Update sets the finished flag and plays the opening sound once. The trigger resets kills and HP
 * for the next area.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DoorBehaviour : MonoBehaviour
{
    public Transform nextLevel;
    public Sprite openDoor;
    public int KillsToUnlock;

    private bool levelFinished;
    public bool LevelFinished
    {
        get { return levelFinished; }
        set { levelFinished = value; }
    }


    void OpenDoor()
    {
        gameObject.GetComponent<SpriteRenderer>().sprite = openDoor;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player" && levelFinished)
        {
            SoundJukebox.PlaySound(AudioToPlay.doorEnter, .9f);

            // With no next level assigned, entering the door returns to the Menu scene.
            if (!nextLevel)
            {
                SceneManager.LoadScene("Menu");
                return;
            }

            nextLevel.gameObject.SetActive(true);
            Camera.main.GetComponent<LevelChange>().Fade(new Vector3(nextLevel.transform.position.x, nextLevel.transform.position.y, -10));
            // The player is hidden here, and LevelChange reactivates it once the fade reaches full
            // black.
            collision.gameObject.active = false;

            PlayerStats.KillsInLevel = 0;
            PlayerStats.HP = 3;
        }
    }

    private bool lastFrameFinished;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing here clears levelFinished, so the door stays open after kills reset.
        if(PlayerStats.KillsInLevel >= KillsToUnlock)
        {
            levelFinished = true;
        }

        if (levelFinished)
        {
            // lastFrameFinished limits the opening sound to the first finished frame, while the
            // open sprite is set every frame.
            if (!lastFrameFinished)
            {
                lastFrameFinished = true;

                SoundJukebox.PlaySound(AudioToPlay.doorOpen, .9f);
            }

            OpenDoor();
        }
    }
}
