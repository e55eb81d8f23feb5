using UnityEngine;

/// <summary>
/// Sits on a trigger whose object name contains "stairs". The knight climbs toward nextWaypoint
/// and leaves the stairs there.
/// </summary>
public class Stairs : MonoBehaviour {
	public Transform nextWaypoint;
}
