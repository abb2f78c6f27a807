/*
 * Every frame, sets the sprite's sorting order from the Y of its feet, so lower sprites draw in
 * front.
 */
using UnityEngine;

public class ZOrder : MonoBehaviour
{
    public Transform feet;

    private SpriteRenderer spriteRenderer;

    public bool alwaysUnder = false;

    void Start()
    {
        if (feet == null)
        {
            // Without a feet transform, the object's own pivot sets depth.
            feet = transform;
        }

        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (alwaysUnder) 
        {
            // Ranks it behind any sprite whose feet sit below Y 99.99.
            spriteRenderer.sortingOrder = -9999;
        }
        else
        {
            // Higher Y → farther back (smaller or negative order)
            spriteRenderer.sortingOrder = (int)(-feet.position.y * 100f);
        }
    }
}
