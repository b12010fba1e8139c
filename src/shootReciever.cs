/*
 * Picks the weapon whose object name matches the saved "wep" string and forwards shoot calls to
 * it.
 */
using UnityEngine;

public class shootReciever : MonoBehaviour {
	private wepScript curWeapon;
	public GameObject[] weps;
	void Awake() {
		 foreach(GameObject wep in weps) {
			if(wep.name == PlayerPrefs.GetString("wep")) {
				curWeapon = wep.GetComponent<wepScript>();
			}
		}
	}

	public void shoot() {
		curWeapon.fireShot();
	}
}
