/*
 * Pairs a time value with a Vector3 position as one copyable struct.
 */
using UnityEngine;

public struct Track {
	public float time;
	public Vector3 pos;
}
