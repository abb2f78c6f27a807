/*
 * Reads WASD or arrow keys into a normalized direction, sets the player state to Idle or Moving,
 * picks the matching or hit-flashing animation, and moves the player. Move runs only while the
 * state is Idle or Moving, so dashing, combat and death freeze input. The last direction stays
 * readable through the static Direction that PlayerDash uses. The sprite faces by the sign of that
 * direction.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public Wanimation IdleAnimation;
    public Wanimation RunAnimation;
    public Wanimation IdleAnimationHit;
    public Wanimation RunAnimationHit;

	private static PlayerMovement i;

	private SpriteRenderer spriteRenderer;

    public float speed;

    private Vector3 direction;
    public static float Speed { get { return i.speed; } }
    public static Vector3 Direction { get { return i.direction; } }

    /// <summary>
    /// Each array pairs a letter key with an arrow key, and Move checks exactly those two entries.
    /// </summary>
    private KeyCode[] left = new KeyCode[]
	{
		KeyCode.A, KeyCode.LeftArrow
	};
    private KeyCode[] right = new KeyCode[]
    {
        KeyCode.D, KeyCode.RightArrow
    };
    private KeyCode[] up = new KeyCode[]
    {
        KeyCode.W, KeyCode.UpArrow
    };
    private KeyCode[] down = new KeyCode[]
    {
        KeyCode.S, KeyCode.DownArrow
    };

	private void Awake()
	{
        i = this;
	}

	public void Start()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    public void Move()
    {
        direction = Vector3.zero;

        // Left wins over right and up over down when both are held, so opposite keys don't cancel.
        if(Input.GetKey(left[0]) || Input.GetKey(left[1]))
        {
            direction += Vector3.left;
        }
        else if(Input.GetKey(right[0]) || Input.GetKey(right[1]))
        {
            direction += Vector3.right;
        }

        if(Input.GetKey(up[0]) || Input.GetKey(up[1]))
        {
            direction += Vector3.up;
        }
        else if(Input.GetKey(down[0]) || Input.GetKey(down[1]))
        {
            direction += Vector3.down;
        }

        // Normalizing keeps diagonal speed equal to straight speed: (1,1,0) becomes about
        // (0.71,0.71,0).
        direction.Normalize();

        // This Idle/Moving choice decides whether PlayerDash can start a dash.
        if (direction == Vector3.zero)
        {
            PlayerStats.CurrentState = PlayerState.Idle;
        }
        else
            PlayerStats.CurrentState = PlayerState.Moving;

        // While invincible after a hit, the hit variants of the animations play.
        if (PlayerStats.Invincible)
        {
            if (PlayerStats.CurrentState == PlayerState.Idle)
            {
                GetComponent<Wanimator>().Animation = IdleAnimationHit;
            }
            if (PlayerStats.CurrentState == PlayerState.Moving)
            {
                GetComponent<Wanimator>().Animation = RunAnimationHit;
            }
        }
        else
        {
            if (PlayerStats.CurrentState == PlayerState.Idle)
            {
                GetComponent<Wanimator>().Animation = IdleAnimation;
            }
            else if (PlayerStats.CurrentState == PlayerState.Moving)
            {
                GetComponent<Wanimator>().Animation = RunAnimation;
            }
        }

        gameObject.transform.position += direction * speed * Time.deltaTime;
    }

    void Update()
    {
        if(PlayerStats.CurrentState == PlayerState.Idle || PlayerStats.CurrentState == PlayerState.Moving)
            Move();

        // A zero x keeps the last facing, for example when moving straight up.
        if (Direction.x != 0)
        {
            spriteRenderer.flipX = Direction.x < 0;
        }
    }
}
