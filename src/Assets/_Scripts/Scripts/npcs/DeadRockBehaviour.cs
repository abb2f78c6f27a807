/*
 * An NPC that, when the player enters its trigger, plays a click and shows its text as a dialog
 * that follows it.
 */
using UnityEngine;

public class DeadRockBehaviour : MonoBehaviour
{
    [TextArea(15, 20)]
    public string text;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            SoundJukebox.PlaySound(AudioToPlay.buttonClick, 0.9f);
            
            DialogManager.Show(gameObject.transform, text);
        }
    }
}
