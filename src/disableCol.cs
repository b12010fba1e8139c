/*
 * Removes the assigned collider 0.2 seconds after this object wakes.
 */
using UnityEngine;

public class disableCol : MonoBehaviour {
	public Collider col;
	void Awake() {
		Destroy(col,0.2f);
	}
}
