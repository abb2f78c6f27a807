/// <summary>
/// Six player states, where Idle is zero, so an unset state reads as Idle.
/// </summary>
public enum PlayerState { Idle, Moving, Dashing, Dead, Combat, Hit }
