/*
 * Shows a TextMeshPro text and keeps this object on a target transform's position every frame.
 */
using UnityEngine;
using TMPro;

public class Dialog : MonoBehaviour
{
    public TextMeshPro textMesh;

    private Transform target;

    public void Setup(Transform target, string text)
    {
        this.target = target;

        textMesh.text = text;

        // Calling Update here places the dialog on the target at once.
        Update();
    }

    private void Update()
    {
        transform.position = target.position;
    }
}
