/*
 * Asset holding a sprite sequence and its playback rate for Wanimator.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Wanimation", menuName = "Animation/Wanimation", order = 1)]
public class Wanimation : ScriptableObject
{
    public Sprite[] sprites;
    public float FPS;
}
