/*
 * Controls an enemy that patrols (soldier) or chases the player (spider) and, when a dashing
 * player hits it, runs a key-prompt fight. Start rolls random WASD keys, starts a coroutine that
 * changes the chase offset each second, and builds a patrol path for soldiers. In combat, Update
 * counts down a per-key timer. The right key pops the sequence, and the last one kills the enemy
 * and grants score, combo and a kill. A wrong key or a timeout calls Miss, which hits the player
 * and ends combat. Out of combat, the enemy moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Enemy : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public Wanimator wanimator;

    public Wanimation idleAnimation;
    public Wanimation runAnimation;

    public List<KeyCode> combatKeys;
    public GameObject combatInfo;
    public TextMeshPro combatKeyUI;
    public TextMeshPro countUI;
    public GameObject combatMeter;
    private bool inCombat = false;

    public float timePerKey;
    private float timeLeft;

    public float moveSpeed;
    public List<Vector3> path;
    /// <summary>
    /// moveDir is +1 or -1 and walks the path indices forward and back.
    /// </summary>
    private int moveDir = 1;
    private int nextPathPointIndex = 0;

    private bool dead = false;

    /// <summary>
    /// A point within a unit circle added to the player's position, so each spider aims near the
    /// player rather than at it.
    /// </summary>
    private Vector3 randomOffset;

    public enum EnemyType
	{
        Soldier, Spider
	}
    public EnemyType enemyType;

    /// <summary>
    /// Start appends this many random keys to combatKeys.
    /// </summary>
    public int combatCount = 1;

    void Start()
    {
        for(int i = 0; i < combatCount; i++)
		{
            // The int overload excludes the max, so rand is 0..3, one value per WASD key.
            int rand = Random.Range(0, 4);

            if (rand == 0)
                combatKeys.Add(KeyCode.W);
            else if (rand == 1)
                combatKeys.Add(KeyCode.A);
            else if (rand == 2)
                combatKeys.Add(KeyCode.S);
            else
                combatKeys.Add(KeyCode.D);
        }

        StartCoroutine("SetRandomOffset");

        if (enemyType == EnemyType.Soldier)
            GeneratePath();

        UpdateUI();
    }

    void Update()
    { 
        if (inCombat)
        {
            timeLeft -= Time.deltaTime;

            if(timeLeft <= 0)
            {
                Miss();
            }

            // The first remaining key is the one the player must press.
            KeyCode requiredKey = combatKeys[0];
            if (Input.anyKeyDown)
            {
                // Pressing any other key this frame counts as a miss.
                if (Input.GetKeyDown(requiredKey))
                {
                    SoundJukebox.PlaySound(AudioToPlay.keyClick, .9f);

                    combatKeys.RemoveAt(0);

                    // The last key kills the enemy. Score is added before Combo rises, so it uses
                    // the old combo value.
                    if(combatKeys.Count == 0)
                    {
                        PlayerStats.CurrentState = PlayerState.Idle;
                        PlayerStats.AddScore(100);
                        dead = true;
                        PlayerStats.Combo++;
                        PlayerStats.KillsInLevel++;

                        SoundJukebox.PlaySound(
                            enemyType == EnemyType.Soldier ? AudioToPlay.soldierDie : AudioToPlay.spiderDie, .9f);

                        // dead skips the animation and UI updates below, since Destroy takes
                        // effect only after this frame.
                        Destroy(gameObject);
                    }
                    else
					{
                        // Each correct key refills the timer for the next one.
                        timeLeft = timePerKey;
					}
                }
                else Miss();   
            }
        }
        else
        {
            Move();
        }

        if (!dead)
        {
            UpdateAnimation();
            UpdateUI();
        }
    }

    /// <summary>
    /// Enemies idle while the player fights and run otherwise. Spiders also idle while the player
    /// is dead or invincible, matching where Move stops them.
    /// </summary>
    private void UpdateAnimation()
    {
        if (PlayerStats.CurrentState == PlayerState.Combat)
        {
            wanimator.Animation = idleAnimation;
        }
        else
        {
            wanimator.Animation = runAnimation;
        }


        if (enemyType == EnemyType.Spider && (PlayerStats.CurrentState == PlayerState.Dead || PlayerStats.Invincible))
        {
            wanimator.Animation = idleAnimation;
        }
    }

	private void Move()
	{
        // Every enemy freezes while the player fights any enemy.
        if (PlayerStats.CurrentState == PlayerState.Combat)
            return;

        if(enemyType == EnemyType.Soldier)
		{
            // Steps toward the current path point at moveSpeed units per second.
            transform.position += (path[nextPathPointIndex] - transform.position).normalized * Time.deltaTime * moveSpeed;

            // The sprite faces right when the target lies to the right, and an equal x leaves the
            // flip unchanged.
            if (transform.position.x < path[nextPathPointIndex].x) spriteRenderer.flipX = true;
            else if (transform.position.x != path[nextPathPointIndex].x) spriteRenderer.flipX = false;

            // Within 0.05 units the index advances, reversing at either end, so a six-point path
            // is walked 0..5, then 4..0, then again.
            if (Vector2.Distance(transform.position, path[nextPathPointIndex]) < .05f)
            {
                if (nextPathPointIndex == 0)
                    moveDir = 1;

                if (nextPathPointIndex == path.Count - 1)
                    moveDir = -1;

                nextPathPointIndex += moveDir;
            }
        }
        else
		{
            if (PlayerStats.CurrentState == PlayerState.Dead)
                return;

            if (PlayerStats.Invincible)
                return;

            // Spiders head straight for the player plus the random offset and face toward the
            // player.
            if (transform.position.x < PlayerStats.PlayerGameObject.transform.position.x) GetComponent<SpriteRenderer>().flipX = true;
            else if (transform.position.x != PlayerStats.PlayerGameObject.transform.position.x) GetComponent<SpriteRenderer>().flipX = false;

            transform.position += ((PlayerStats.PlayerGameObject.transform.position + randomOffset) - transform.position).normalized * Time.deltaTime * moveSpeed;
        }
    }

	/// <summary>
	/// Damages the player and drops out of combat, so the enemy starts moving again.
	/// </summary>
	private void Miss()
    {
        PlayerStats.Hit();
        inCombat = false;
        UpdateUI();
    }

    public void UpdateUI()
    {
        if (inCombat)
        {
            combatInfo.SetActive(true);
        }
        else
        {
            combatInfo.SetActive(false);
        }

        combatKeyUI.text = combatKeys[0].ToString();

        countUI.text = combatKeys.Count.ToString();

        // meterT is the remaining fraction of the key time. The bar scales to it and shifts so a
        // unit-wide centred bar keeps its left edge at -0.5, e.g. meterT 0.5 gives scale 0.5 at x
        // -0.25.
        float meterT = timeLeft / timePerKey;

        combatMeter.transform.localScale = new Vector2(meterT, 1);
        combatMeter.transform.localPosition = new Vector2(-.5f + (meterT / 2), 0);
    }

    /// <summary>
    /// PlayerCollision calls this when a dashing player hits the enemy, giving the first key a full
    /// timer.
    /// </summary>
    public void StartCombat()
	{
        timeLeft = timePerKey;
        inCombat = true;
        UpdateUI();
    }

    /// <summary>
    /// Builds a patrol path from the spawn point plus up to five points. Each point lies 1 to 2
    /// units in a random direction from the previous one. A candidate is rejected if it overlaps a
    /// collider, lies within 1.5 of an earlier point, or sits above the camera's y plus 1.369.
    /// </summary>
    private void GeneratePath()
	{
        float minDist = 1.5f;
        float minRadius = 1f;
        float maxRadius = 2f;

        path.Add(transform.position);

        for(int i = 0; i < 5; i++)
		{
            int attempts = 0;

            bool invalidPos = true;

            while (invalidPos)
            {
                attempts += 1;
                invalidPos = false;

                Vector3 newPos = Random.insideUnitCircle.normalized * Random.Range(minRadius, maxRadius);

                // Converting to Vector2 drops z, so added points sit at z 0.
                Vector2 actualNewPos = path[path.Count - 1] + newPos;

                Collider2D[] col = Physics2D.OverlapPointAll(actualNewPos);

                if (col.Length > 0) invalidPos = true;

                foreach (var pos in path)
                {
                    if (Vector2.Distance(actualNewPos, pos) < minDist)
                        invalidPos = true;
                }

                if(actualNewPos.y > Camera.main.transform.position.y + 1.369f)
                {
                    invalidPos = true;
                }

                // After more than four failed attempts the point is skipped, so the path can end
                // up with fewer than six points.
                if (!invalidPos)
                    path.Add(actualNewPos);
                else if (attempts > 4)
                    invalidPos = false;
            }
        }
	}

    /// <summary>
    /// Picks a new offset every second for as long as the enemy exists.
    /// </summary>
    private IEnumerator SetRandomOffset()
    {
        while (true)
		{
            yield return new WaitForSeconds(1);
            randomOffset = Random.insideUnitCircle;
		}
    }

    /// <summary>
    /// Draws the patrol path in the editor as red segments with spheres on each point.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        for (int i = 0; i < path.Count - 1; i++)
        {
            Gizmos.DrawLine(path[i], path[i + 1]);
            Gizmos.DrawSphere(path[i], .1f);
            Gizmos.DrawSphere(path[i + 1], .1f);
        }
    }
}
