/*
 * Runs the bunker's HUD and end screens. It shows health, saved clips and kills, and flashes a
 * blood overlay after each hit. It also shows a loss screen, or an out-of-ammo shop that other
 * scripts open through noAmmo. Each trigger entering the bunker costs one HP. FixedUpdate turns
 * zero HP into a loss and keeps Time.timeScale near zero while either screen is up. Cash and clips
 * persist in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class bunkerHP : MonoBehaviour {
	public Texture blood;
	public GUISkin skin;
	bool lost = false;
	public int kills;
	bool empty;
	public int hp = 100;
	/// <summary>
	/// Counts down the blood overlay once per fixed step; the overlay is drawn while it is 0 or
	/// more.
	/// </summary>
	int coolDown = -1;
	public string levelName = "Corridor";

	void Awake() {
		Advertisement.Initialize("UNITY_ADS_GAME_ID", false);
	}

	void OnGUI() {
		GUI.skin = skin;
		GUI.Box(new Rect(Screen.width - 300,10,300,150),"HP: " + hp + "%\n" + "Clips: " + PlayerPrefs.GetInt("clip")+"\nKills: "+ kills);
		if(coolDown >= 0) {
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),blood);
		}

		if(lost) {
			GUILayout.BeginArea(new Rect(Screen.width/2 - 300,Screen.height/2 - 300,600,600));
			GUILayout.Box("Zombies Invaded Your Base!!",GUILayout.Height(100));
			GUILayout.Box("Credits: $"+PlayerPrefs.GetInt("cash") + "\nKills: "+kills);
			if(GUILayout.Button("Restart")) {
				Time.timeScale = 1f;
				Application.LoadLevel(levelName);
			}
			if(GUILayout.Button("Quit")) {
				Time.timeScale = 1f;
				Application.LoadLevel(0);
			}
			GUILayout.EndArea();
		}
		if(empty) {
			GUILayout.BeginArea(new Rect(Screen.width/2 - 300,Screen.height/2 - 300,600,600));
			GUILayout.BeginVertical("box");
			GUILayout.Box("Out of Ammo!",GUILayout.Height(100));
			GUILayout.Box("Credits: $" + PlayerPrefs.GetInt("cash"));
			// The five clips are added as soon as the ad is shown, whatever result the callback
			// later logs.
			if(GUILayout.Button("Get 5 Clips FREE (Ad)",GUILayout.Height(150))) {
				if(Advertisement.IsReady()) {
					showAdM(true);
					PlayerPrefs.SetInt("clip",PlayerPrefs.GetInt("clip")+5);
				}
			}
			if(GUILayout.Button("Buy 50 Clips\n$300",GUILayout.Height(150))) {
				// For example, 350 cash buys 50 clips and leaves 50; below 300 nothing changes.
				if(PlayerPrefs.GetInt("cash") >= 300) {
					PlayerPrefs.SetInt("clip",PlayerPrefs.GetInt("clip")+50);
					PlayerPrefs.SetInt("cash",PlayerPrefs.GetInt("cash")-300);
				}
			}
			if(GUILayout.Button("Resume")) {
				empty = false;
				Time.timeScale = 1f;
			}
			if(GUILayout.Button("Quit")) {
				empty = false;
				Time.timeScale = 1f;
				Application.LoadLevel(0);
			}
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}
	void FixedUpdate() {
		coolDown -= 1;
		if(hp <= 0) {
			hp = 0;
			lost = true;
			Time.timeScale = 0.0001f;
			coolDown = 1;
		}
		// This runs after the hp check; after a loss the scale stays near zero until Restart or
		// Quit.
		if(empty) {
			Time.timeScale = 0.0001f;
		} else if(!lost) {
			Time.timeScale = 1f;
		}
		if(Input.GetKeyDown(KeyCode.F2)) {
			PlayerPrefs.SetInt("clip",0);
		}
	}

	void OnTriggerEnter(Collider col) {
		hp-=1;
		coolDown = 20;
		// Destroys just the entering Collider component, so that collider cannot trigger another
		// hit.
		Destroy(col);
		if(hp <= 0) {
			if(!lost) {
				lost = true;
				// The integer Range excludes its upper bound, giving 1 to 3, so an ad follows one
				// loss in three.
				int chance = Random.Range(1,4);
				Debug.Log("Dead "+chance);
				Time.timeScale = 0.001f;
				if(chance==2) {
					showAdM(true);
				}
			}
		}
	}

	public void noAmmo() {
		empty = true;
	}

	public void showAdM(bool noReward) {
		ShowOptions options = new ShowOptions();
		options.resultCallback = result => {
			Debug.Log (result.ToString());
		};
		Advertisement.Show(null,options);
	}
}
