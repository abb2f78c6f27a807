using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneOnStart : MonoBehaviour
{
    public string SceneName;

    /// <summary>
    /// Loads SceneName as soon as this object starts. The scene must be in the build settings.
    /// </summary>
    void Start()
    {
        SceneManager.LoadScene(SceneName);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
