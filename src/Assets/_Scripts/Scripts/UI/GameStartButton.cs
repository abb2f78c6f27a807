/*
 * Menu button handler that plays a click sound, then loads the scene named Game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStartButton : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartGame()
	{
        SoundJukebox.PlaySound(AudioToPlay.buttonClick, .9f);

        SceneManager.LoadScene("Game");
	}
}
