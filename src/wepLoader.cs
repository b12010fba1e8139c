/*
 * Shows only the weapon whose object name matches the saved choice and hides all others.
 */
using UnityEngine;

public class wepLoader : MonoBehaviour {

	public GameObject[] weapons;
	public string curWeapon = "Glock";


	void Awake () {
		curWeapon = PlayerPrefs.GetString("wep");
		loadWep(curWeapon);
	}
	
	void Update () {
	
	}

	public void loadWep(string wepName){

		foreach(GameObject weapon in weapons){

			// A name with no match leaves every weapon hidden.
			if(weapon.name == wepName){
				weapon.SetActive(true);
			} else {
				weapon.SetActive(false);
			}

		}

	}

}
