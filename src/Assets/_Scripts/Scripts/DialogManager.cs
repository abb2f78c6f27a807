/*
 * Spawns dialog prefabs through a static Show backed by the most recently awakened instance.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour
{
    private static DialogManager i;

    public GameObject dialogPrefab;

    void Awake()
    {
        i = this;
    }

    public static void Show(Transform target, string text)
    {
        // Awake must have run first, and the prefab needs a Dialog component.
        GameObject newDialog = Instantiate(i.dialogPrefab);
        newDialog.GetComponent<Dialog>().Setup(target, text);
    }
}
