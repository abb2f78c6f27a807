/*
 * Lowers a ship carrying child enemies to the camera's height after a delay, releases them, then
 * flies back up to its starting height. Start freezes the children by disabling their Enemy
 * scripts and colliders, then starts the coroutine. GoingDown is true from the start of the
 * descent until the ship is back up, and DropshipShadow reads it to show a shadow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dropship : MonoBehaviour
{
    public float waitBeforeEnter;
    public float waitBeforeLeaving;

    public float minX;
    public float maxX;

    public float moveSpeed;

    private float startY;

    private bool goingDown;
    public bool GoingDown
    {
        get { return goingDown; }
        private set { goingDown = value; }
    }

    void Start()
    {
        startY = transform.position.y;

        StartCoroutine("StartIE");

        goingDown = false;
        
        for(int i = 0; i < GetComponentsInChildren<Enemy>().Length; i++)
        {
            GetComponentsInChildren<Enemy>()[i].enabled = false;
        }

        for (int i = 0; i < GetComponentsInChildren<Collider2D>().Length; i++)
        {
            GetComponentsInChildren<Collider2D>()[i].enabled = false;
        }

    }

    IEnumerator StartIE()
    {
        yield return new WaitForSeconds(waitBeforeEnter);

        goingDown = true;

        SoundJukebox.PlaySound(AudioToPlay.dropship, 0.9f);

        // Descends until at or below the camera's y, moving once per frame end at moveSpeed units
        // per second.
        while (transform.position.y > Camera.main.transform.position.y)
        {
            yield return new WaitForEndOfFrame();
            transform.position += Vector3.down * Time.deltaTime * moveSpeed;
        }

        // GetComponentsInChildren includes the ship's own colliders, so these come back on as
        // well.
        for (int i = 0; i < GetComponentsInChildren<Collider2D>().Length; i++)
            GetComponentsInChildren<Collider2D>()[i].enabled = true;

        // Unparenting lets each enemy stay behind when the ship leaves.
        foreach (var enemy in GetComponentsInChildren<Enemy>())
        {
            enemy.transform.parent = null;
            enemy.enabled = true;
        }

        yield return new WaitForSeconds(waitBeforeLeaving);

        while (transform.position.y < startY)
        {
            yield return new WaitForEndOfFrame();
            transform.position += Vector3.up * Time.deltaTime * moveSpeed;
        }

        this.enabled = false;
        // GoingDown stays true through the ascent and turns false only here.
        goingDown = false;
    }
}
