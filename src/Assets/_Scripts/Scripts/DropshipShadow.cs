/*
 * Places a shadow on the line y = -0.2 under the ship's hand point, visible only while the ship is
 * GoingDown and shrinking as the hand gets farther away.
 */
using UnityEngine;

public class DropshipShadow : MonoBehaviour
{
    public Dropship dropship;
    public Transform handPosition;

    private Vector3 originalScale;
    private SpriteRenderer spriteRenderer;

    void Start()
    {
        originalScale = transform.localScale;
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        spriteRenderer.enabled = dropship.GoingDown;

        transform.position = new Vector3(handPosition.position.x, -.2f, 0);

        float distance = Vector3.Distance(handPosition.position, transform.position);

        if (distance > 8)
            distance = 8;

        // The distance is clamped to 8 and scaled to 0..1. At distance 4 the shadow has half its
        // original scale, and at 8 or more it has none.
        distance = distance / 8;

        transform.localScale = Vector3.Lerp(originalScale, Vector3.zero, distance);
    }
}
