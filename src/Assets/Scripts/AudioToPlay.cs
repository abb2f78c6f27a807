/// <summary>
/// Enumerates nine named sound cues, numbered from zero in declared order.
/// </summary>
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
