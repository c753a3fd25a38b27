/// <summary>
/// Torque is implicitly 1; inserting a member above it renumbers it.
/// </summary>
public enum EForce {		// moving style
	Force,
	Torque,
}
