/// <summary>
/// Values are implicitly 0 to 3; Moving, being 0, is the default.
/// </summary>
public enum EState {
	Moving,
	Stun,		// pausing the player at full stop in front of an wall, by setting the player to kinematic
	Bouncing,	// character is flying off the ground
	NoControl,	// character has given up control, is trying to stand back up (the LayedDown state)
}
