/*
 * Fades to black, moves the camera and player to a new level position at full black, then fades
 * back in. DoorBehaviour calls Fade with the target camera position. Update steps the alpha by
 * fadeTime and reactivates the player when repositioning.
 */
using UnityEngine;

public class LevelChange : MonoBehaviour
{
    public CanvasGroup blackbox;
    public float fadeTime;

    public Vector2 playerOffset;

    private Vector3 newCameraPosition;
    private FadeState currentFadeState;

    public void Fade(Vector3 position)
    {
        newCameraPosition = position;

        // Calling Fade during a fade-out jumps to fading in, so that fade never moves the camera.
        if(currentFadeState == FadeState.FadeOut)
        {
            currentFadeState = FadeState.FadeIn;
        }
        else
            currentFadeState = FadeState.FadeOut;
    }

    public void SetupLevel(Vector3 position)
    {
        gameObject.transform.position = position;

        // The player lands at the camera's x and y plus playerOffset, with z 0 from the Vector2.
        PlayerStats.PlayerGameObject.transform.position = new Vector2(transform.position.x, transform.position.y) + playerOffset;
        PlayerStats.CurrentState = PlayerState.Idle;
    }

    void Start()
    {
        
    }

    void Update()
    {
        if(currentFadeState == FadeState.FadeOut)
        {
            // With fadeTime 0.5, alpha rises by 2 per second, reaching black in half a second.
            blackbox.alpha += Time.deltaTime / fadeTime;

            if(blackbox.alpha >= 1)
            {
                currentFadeState = FadeState.FadeIn;
                SetupLevel(newCameraPosition);
                PlayerStats.PlayerGameObject.active = true;
            }
        }

        if(currentFadeState == FadeState.FadeIn)
        {
            blackbox.alpha -= Time.deltaTime / fadeTime;

            if (blackbox.alpha <= 0)
                currentFadeState = FadeState.Default;
        }
    }
}
