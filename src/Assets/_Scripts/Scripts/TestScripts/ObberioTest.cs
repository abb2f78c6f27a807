/*
 * Test hook: Space moves the player to a random point in a 10-by-10 square and shows a dialog
 * there.
 */
using UnityEngine;
using TMPro;

public class ObberioTest : MonoBehaviour
{
    public Transform player;

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            player.transform.position = new Vector2(Random.Range(-5f, 5f), Random.Range(-5f, 5f));
            DialogManager.Show(player, "Hej");
        }
    }
}
