using UnityEngine;

public class DogBehaviour : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Any collision shows every child sprite, and nothing here hides them again.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        foreach(var sprite in GetComponentsInChildren<SpriteRenderer>())
        {
            sprite.enabled = true;
        }
    }
}
