/*
 * Lets a moving player press Space to dash along the current movement direction for a set time,
 * spinning the sprite meanwhile. A static instance lets PlayerCollision stop the dash coroutine
 * when combat starts. Otherwise the coroutine returns the state to Idle when the time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerDash : MonoBehaviour
{
    public Wanimation DashAnimation;

    private static PlayerDash i;

    public float speed;
    public float time;

    public float rotationSpeed;

    private GameObject spriteGameObject;

    private void Awake()
    {
        i = this;    
    }

    void Start()
    {
        spriteGameObject = GetComponentInChildren<SpriteRenderer>().gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the Moving state starts a dash, so a direction must be held.
        if(PlayerStats.CurrentState == PlayerState.Moving && Input.GetKeyDown(KeyCode.Space))
        {
            SoundJukebox.PlaySound(AudioToPlay.charge, 0.5f);

            PlayerStats.CurrentState = PlayerState.Dashing;

            GetComponent<Wanimator>().Animation = DashAnimation;

            StartCoroutine("Dash");
        }

        if (PlayerStats.CurrentState == PlayerState.Dashing)
        {
            // The spin direction follows the sign of the horizontal direction. Mathf.Sign(0) is 1,
            // so vertical dashes spin like right-facing ones.
            spriteGameObject.transform.eulerAngles += Vector3.forward * rotationSpeed * Time.deltaTime * -Mathf.Sign(PlayerMovement.Direction.x);
        }
        else
            spriteGameObject.transform.eulerAngles = Vector3.zero;
    }

    public static void StopDashing()
	{
        // Stopping the coroutine skips its final reset to Idle, so the caller must set the next
        // state.
        i.StopCoroutine("Dash");
	}

    IEnumerator Dash()
    {
        float timeLeft = time;

        while (timeLeft > 0)
        {
            yield return new WaitForEndOfFrame();
            timeLeft -= Time.deltaTime;

            // PlayerMovement updates Direction only in Idle or Moving, so the dash keeps its
            // starting direction.
            gameObject.transform.position += PlayerMovement.Direction * speed * Time.deltaTime;
        }

        PlayerStats.CurrentState = PlayerState.Idle;
    }
}
