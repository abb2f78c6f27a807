/*
 * Menu button handler that plays a click sound and quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameExitButton : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ExitGame()
	{
        SoundJukebox.PlaySound(AudioToPlay.buttonClick, .9f);
        Application.Quit();
	}
}
