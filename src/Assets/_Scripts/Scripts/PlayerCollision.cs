/*
 * Handles the player touching an enemy trigger. During a dash the touch starts key combat with
 * that enemy, and any other touch costs a hit. The player is left alone while dead, invincible or
 * already fighting.
 */
using UnityEngine;

public class PlayerCollision : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Enemy" && PlayerStats.CurrentState != PlayerState.Combat)
        {
            if (PlayerStats.CurrentState == PlayerState.Dead)
                return;

            if (PlayerStats.Invincible)
                return;

            if(PlayerStats.CurrentState == PlayerState.Dashing)
            {
                // Stopping the pending combo reset keeps the combo alive, and stopping the dash
                // halts movement during the fight.
                PlayerStats.StopResetCombo();
                PlayerDash.StopDashing();
                PlayerStats.CurrentState = PlayerState.Combat;
                collision.GetComponentInChildren<Enemy>().StartCombat();
            }
            else
            {
                PlayerStats.Hit();
            }
        }
    }
}
