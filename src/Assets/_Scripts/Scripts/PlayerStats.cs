/*
 * Holds the player's state, HP, score, combo, level kills and invincibility on one instance
 * reached through static properties. Hit removes a point of HP unless the player is invincible. It
 * then either starts a game-over fade that reloads the current scene or grants two seconds of
 * blinking invincibility. Setting HP or Combo refreshes the UIManager text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerStats : MonoBehaviour
{
    private static PlayerStats i;

    private SpriteRenderer spriteRenderer;
    public CanvasGroup fadeEffect;

	public PlayerState currentState;
    public static PlayerState CurrentState
    {
        get { return i.currentState; }
        set { i.currentState = value; }
    }

    public static GameObject PlayerGameObject
    {
        get { return i.gameObject; }
    }

    private int killsInLevel;
    public static int KillsInLevel
    {
        get { return i.killsInLevel; }
        set { i.killsInLevel = value; }
    }


    public static void StopResetCombo()
	{
        i.StopCoroutine("ResetCombo");
	}

    public int score;
    public static int Score { get { return i.score; } }

    public int hp;
    public static int HP
    {
        get { return i.hp; }
        set 
        {
            i.hp = value;
            UIManager.UpdateUI();
            // At 0 or less the state becomes Dead, which Hit checks right after.
            if (HP <= 0)
            {
                CurrentState = PlayerState.Dead;
            }
        }
    }

    public bool invincible;
    public static bool Invincible { get { return i.invincible; } }

    public int combo;
    public static int Combo
	{
        get { return i.combo; }
        set
		{
            i.combo = value;
            UIManager.UpdateUI();

            // Every set starts another two-second reset and earlier ones keep running, so combo
            // sets at 0 s and 1.5 s are both cleared at 2 s.
            i.StartCoroutine("ResetCombo");
		}
	}

    private void Awake()
    {
        i = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    public static void Hit()
    {
        if (Invincible)
            return;

        // Clearing the field directly avoids starting a reset coroutine.
        i.combo = 0;

        SoundJukebox.PlaySound(AudioToPlay.rockHurt, .9f);

        CurrentState = PlayerState.Hit;
        // The state is Hit only within this call, since the HP setter may turn it into Dead.
        HP -= 1;

        if (CurrentState == PlayerState.Dead)
        {
            i.spriteRenderer.enabled = false;

            i.StartCoroutine("GameOver");

            Debug.Log("gameover coroutine started");
        }
        else 
        { 
            CurrentState = PlayerState.Idle;
            MakeInvincible(); 
        }
    }

    public static void MakeInvincible()
    {
        i.invincible = true;
        i.StartCoroutine("ResetInvincible");
    }

    IEnumerator ResetInvincible()
    {
        // Ten toggles 0.2 s apart blink the sprite for two seconds, then it is forced visible.
        for(int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(.2f);

            spriteRenderer.enabled = !spriteRenderer.enabled;
        }

        spriteRenderer.enabled = true;

        invincible = false;
    }

    public static void AddScore(int score)
    {
        // Score is multiplied by combo plus one: 100 points at combo 2 adds 300.
        i.score += score * (Combo + 1);
        UIManager.UpdateUI();
    }

    IEnumerator ResetCombo()
    {
        yield return new WaitForSeconds(2);
        combo = 0;
        UIManager.UpdateUI();
    }

    private IEnumerator GameOver()
    {
        Debug.Log("g1");
        yield return new WaitForSeconds(.25f);
        Debug.Log("ga2");
        // Alpha rises one unit per second, so a fade from 0 takes about a second after the 0.25 s
        // wait.
        while (fadeEffect.alpha < 1)
        {
            yield return new WaitForEndOfFrame();
            fadeEffect.alpha += Time.deltaTime;
            Debug.Log("g3");
        }

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
