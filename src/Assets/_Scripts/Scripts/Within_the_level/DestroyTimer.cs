using UnityEngine;

public class DestroyTimer : MonoBehaviour
{
    public float secondsToDestruction;

    void Start()
    {
        // The delay counts from Start, not from creation.
        Destroy(gameObject, secondsToDestruction);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
