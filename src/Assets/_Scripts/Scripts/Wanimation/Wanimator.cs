/*
 * Cycles a SpriteRenderer on this object or its children through the current Wanimation's sprites
 * at that animation's FPS, timed by Time.time.
 */
using UnityEngine;

public class Wanimator : MonoBehaviour
{
    private Wanimation animation;
    public Wanimation Animation
    {
        get { return animation; }
        set 
        {
            // A different animation clears the wait so it draws at once. The index is kept, so it
            // resumes at the same frame number, wrapping to 0 if shorter.
            if(animation != value)
            {
                nextTime = 0;
            }
            animation = value;        
        }
    }

    private SpriteRenderer spriteRenderer;

    private int index = 0;
    private float nextTime = 0;

	public void Start()
	{
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();	
	}
	
	public void Update()
	{
        if(Animation != null)
        {
            if (Time.time >= nextTime)
            {
                if (index >= Animation.sprites.Length)
                    index = 0;


                spriteRenderer.sprite = Animation.sprites[index];

                // At 10 FPS the next sprite is due 0.1 s later.
                nextTime = Time.time + 1 / Animation.FPS;

                index++;
            }
        }
	}
}
