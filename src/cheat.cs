/*
 * Each mouse release over this object adds 500 to the saved cash.
 */
using UnityEngine;

public class cheat : MonoBehaviour {
	void OnMouseUp() {
		PlayerPrefs.SetInt("cash",PlayerPrefs.GetInt("cash")+500);
	}
}
