using UnityEngine;
using UnityEngine.Audio;

public enum AudioToPlay
{
	buttonClick,
	charge,
	doorEnter,
	doorOpen,
	dropship,
	keyClick,
	rockHurt,
	soldierDie,
	spiderDie
}
