using UnityEngine;

public class DisableOnStart : MonoBehaviour
{
    /// <summary>
    /// Hides its own object on load, so it stays hidden until something activates it.
    /// </summary>
    private void Awake()
	{
        gameObject.SetActive(false);
	}

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
