using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shop screen. All progress lives in PlayerPrefs: "cash", "clip", "wep", one int per weapon or
/// scene name (1 means owned), and per-weapon "&lt;name&gt;dmg" and "&lt;name&gt;ammo" upgrade
/// counters.
/// </summary>
public class store : MonoBehaviour {

	public GUISkin skin;                        // Custom GUISkin.
	public GameObject[] weapons;                // List of Weapon GameObjects.
	public Texture[] ammo;                      // List of weapon/ammo icon textures.
	public wepLoader wl;                        // Weapon Loader Script on Target once instatiated.
	private Vector2 cursor = Vector2.zero;      // GUI scroll view cursor.
	private bool showAd;                        // Show add button.
	private Vector2 cursor2 = Vector2.zero;     // GUI scroll view cursor.
	public int adReward = 100;                  // The reward given after an ad is watched.
	private bool adFin;                         // Flags on whether an ad was finished.
	private int warningTimer = -1;              // Bad design, I know. Quick fix to display warning.
	private bool isGun = true;                  // Are we on the gun store page?
	private bool isUpg;                         // Are we on the weapon upgrade page?
	private string upgWep = "Glock";            // The name of the weapon we are upgrading.

	public Texture[] scenes;                    // List of stage icon textures.
	private Vector2 cursor3 = Vector2.zero;     // GUI scroll cursor.
	private bool isScene;                       // Are we picking a scene?



	//When application is loaded.
	void Awake(){
		//this loads all the ads. It is needed.
		if (Advertisement.isSupported) {
			Advertisement.Initialize("YOUR_GAME_ID",false);
		} else {
			Debug.Log("Switch Platform!");
		}

		//Checks to see if we are in fact the game for the first time. If so, then give the 
		//correct respective values to hold over the life of the game.
		wl.loadWep(PlayerPrefs.GetString("wep"));
		// This runs on every launch, so the starting weapon always counts as owned, whatever was
		// stored before.
		PlayerPrefs.SetInt("Glock",1);

		// Only on first run. With no saved weapon, the load above received an empty name and
		// deactivated every weapon, so this equips the Glock.
		if(!PlayerPrefs.HasKey("wep")){
			PlayerPrefs.SetString("wep","Glock");
			wl.loadWep("Glock");
			PlayerPrefs.SetInt("Glock",1);
		}
		
		// Starting clips are set only when no count is stored, so an existing count is never
		// reset.
		if(!PlayerPrefs.HasKey("clip")){
			PlayerPrefs.SetInt("clip",10);
		}

		//Sets a 1920x1080 full screen resolution. ALL GUI settings will be adjusted to that resolution.
		//Resolution setting can be changed (and must be if you change the GUI) at any time.
		Screen.SetResolution(1920,1080,true);
	}//Awake

	//Update function for remote debugging.
	void FixedUpdate(){
		// warningTimer counts down once per physics step. While it is zero or more, OnGUI shows
		// the partial-ad warning, so setting it to 30 shows the warning for 30 fixed steps.
		if(warningTimer>=0){
			Debug.Log(warningTimer);
		}

		//if F1 is pressed, the money increases by a lot.
		if(Input.GetKeyDown(KeyCode.F1)){
			PlayerPrefs.SetInt("cash",PlayerPrefs.GetInt("cash")+250);
		}

		warningTimer-=1;
	}//FixedUpdate

	//Main GUI function.
	void OnGUI () {
		//Set's the skin on the GUI;
		GUI.skin = skin;

		//Displays a warning if the ad was not completely watched.
		if (warningTimer >= 0) {
			// This is drawn outside both the ad panel and the main panel, so it overlays whichever
			// one is visible.
			GUI.Box(new Rect(Screen.width/2-200,Screen.height-100,400,200),"You've recieved $25. Next time, watch the whole video for the $50!");
		}

		//The ad area. Is only visible when showAd is true.
		if (showAd) {
			GUILayout.BeginArea (new Rect(Screen.width/2-250,Screen.height/2-250,500,500));
			GUILayout.BeginVertical("box");

			GUILayout.Box ("Get FREE Credits!!");

			// Only the ad callback sets adFin to true, after a finished, rewarded view. That
			// switches this panel to the result screen.
			if(!adFin){
				cursor2 = GUILayout.BeginScrollView (cursor2);
				GUILayout.Label ("Watch the ad ALL THE WAY THROUGH (don't skip!), and get $"+adReward+" free!. Once you watch an ad, your reward increases by $25! The more you watch, the more you get. You reward will reset back to 0 when you close the app.");
				GUILayout.EndScrollView ();

				if(GUILayout.Button("Show the Ad!",GUILayout.Height(75))){
					showAdM(false);
				}

				//***********NEW BUTTON*****************
				if(GUILayout.Button("Not right now.",GUILayout.Height(75))){
					showAd = false;
				}
			
			} else {

				// adReward was already raised by 25 after paying, so the amount just paid is 25
				// less. For example, after 100 is paid adReward is 125, and 100 is shown.
				int reward = adReward-25;
				GUILayout.Label ("You got $"+reward+"!! Watch again to receive $"+adReward+"!");	

				if(GUILayout.Button("Show it Again!",GUILayout.Height(75))){
					showAdM(false);
					// The flag is cleared at once, so the result screen comes back only if this
					// view also finishes.
					adFin = false;
				}

				//***********NEW BUTTON*****************
				if(GUILayout.Button("Maybe Later.",GUILayout.Height(75))){
					adFin = false;
					showAd = false;
				}

			}//adfin

			GUILayout.EndVertical();
			GUILayout.EndArea();

		}//showAd

		//Main window.
		if(!showAd){
			//Starts the main GUI area.
			GUILayout.BeginArea(new Rect(0,0,Screen.width/2,Screen.height));

			GUILayout.Box("Credits: $"+PlayerPrefs.GetInt("cash"));

			//If we are NOT upgrading the weapon.
			if(!isUpg){
				//***********NEW BUTTON*****************
				if(GUILayout.Button(">Get "+adReward+"+ Credits FREE by a Watching Video!!<",GUILayout.Height(100))){
					showAd = true;
				}

				GUILayout.Box("Clips: "+ PlayerPrefs.GetInt("clip"));

				GUILayout.BeginHorizontal();
					if(GUILayout.Button("Weapons")){
						isGun = true;
					}
					
					if(GUILayout.Button("Ammo")){
						isGun = false;
					}
				GUILayout.EndHorizontal();

				// isGun chooses between the weapon list and the ammo list. Both share the same
				// scroll cursor.
				if(isGun){

					//Begin GUI cursor area.
					cursor = GUILayout.BeginScrollView(cursor,"box");

					//Loops through list of weapons.
					foreach(GameObject weapon in weapons){
						GUILayout.Label("");
						wepScript ws = weapon.GetComponent<wepScript>();


						//Starts GUI area.
						GUILayout.BeginHorizontal();
							//Left GUI column
							GUILayout.BeginVertical();
								GUILayout.Label("");
								GUILayout.Box(ws.iconUI);

								//***********NUEVO BUTTON*****************
								if(PlayerPrefs.GetInt(weapon.name)==1){
									if(GUILayout.Button("Upgrade")){
										upgWep = weapon.name;
										isUpg = true;
									}//upg
								}//weapon owned
								
							GUILayout.EndVertical();//leftcol

							//Right GUI column.
							GUILayout.BeginVertical();
								GUILayout.Box(weapon.name);

								GUILayout.Box("Cost: $"+ws.cost+"\nAmmo: "+ws.ammo+"\nDmg: "+ws.damage+"\nROF: "+ws.rof);

								if(PlayerPrefs.GetInt(weapon.name)==1){
										if(GUILayout.Button("Equip")){
											PlayerPrefs.SetString("wep",weapon.name);
											wl.loadWep(PlayerPrefs.GetString("wep"));					
									}//clickEquip
								} else {
									if(GUILayout.Button("Buy")){
										// Buying also equips the weapon. Cash is taken only when
										// the balance covers the cost, so this purchase never
										// makes it negative.
										if(PlayerPrefs.GetInt("cash")>=ws.cost){
											PlayerPrefs.SetInt(weapon.name,1);
											PlayerPrefs.SetString("wep",weapon.name);
											PlayerPrefs.SetInt("cash",PlayerPrefs.GetInt("cash")-ws.cost);
											wl.loadWep(PlayerPrefs.GetString("wep"));
										}//canBuy
									}//Click buy
								}//owns
								
							GUILayout.EndVertical();//rightcol

						//End GUI area.
						GUILayout.EndHorizontal();

					}//loop

					GUILayout.EndScrollView();//End GUI cursor area.
				//Di no isGun
				} else {
					//Begin ammo area beginning
					cursor = GUILayout.BeginScrollView(cursor,"box");

					GUILayout.BeginVertical("box");

						GUILayout.BeginHorizontal();
							GUILayout.BeginVertical();

								GUILayout.Box(ammo[0]);
								if(GUILayout.Button("Watch Ad",GUILayout.Height(50))){
									// With noReward true, the callback gives no cash. The 5 clips
									// are added on the click itself, whatever the ad result.
									showAdM(true);
									PlayerPrefs.SetInt("clip",PlayerPrefs.GetInt("clip")+5);
								}
							GUILayout.EndVertical(); 

							GUILayout.BeginVertical();
								GUILayout.Box("Ammo Belt");
								GUILayout.Label("Clips: 5\nCost: FREE");
							GUILayout.EndVertical();

						GUILayout.EndHorizontal();

					GUILayout.EndVertical();

					GUILayout.BeginVertical("box");

						GUILayout.BeginHorizontal();
							GUILayout.BeginVertical();
								GUILayout.Box(ammo[1]);
								if(GUILayout.Button("Buy",GUILayout.Height(50))){
									if(PlayerPrefs.GetInt("cash")>=300){
										PlayerPrefs.SetInt("clip",PlayerPrefs.GetInt("clip")+50);
										PlayerPrefs.SetInt("cash",PlayerPrefs.GetInt("cash")-300);
									}
								}
							GUILayout.EndVertical();

							GUILayout.BeginVertical();
								GUILayout.Box("Ammo Case");
								GUILayout.Label("Clips: 50\nCost: $300");
							GUILayout.EndVertical();

						GUILayout.EndHorizontal();

					GUILayout.EndVertical();
					//End ammo area.
					GUILayout.EndScrollView();
				
				}//End bigger ifs

				//***********NEW BUTTON*****************
				if(GUILayout.Button("Play",GUILayout.Height(100))){
					// This opens the level picker on the right half of the screen. The main panel
					// stays visible.
					isScene=true;
				}//Play

			//di no isUpg	 
			} else {
				// This is the fallback when no weapon name matches upgWep, so the weapons array
				// needs at least two entries.
				GameObject selWep = weapons[1];
				wepScript twep = selWep.GetComponent<wepScript>();

				//Finds the weapon being upgraded.
				foreach(GameObject weapon in weapons){
					// If names repeat, the last match wins.
					if(weapon.name==upgWep){
						selWep = weapon;
						twep = selWep.GetComponent<wepScript>();
					}
				}

				//Upgrade GUI area.
				GUILayout.BeginHorizontal("box");
					GUILayout.Box(twep.iconUI);
					GUILayout.BeginVertical();
						GUILayout.Box("Ammo: "+twep.ammo+" | Damage: "+twep.damage+" | ROF: "+twep.rof);
						GUILayout.Box("Current Upgrades:\nDamage Boost: "+PlayerPrefs.GetInt(selWep.name+"dmg")+" | Clip Boost: "+PlayerPrefs.GetInt(selWep.name+"ammo"));
					GUILayout.EndVertical();
				GUILayout.EndHorizontal();

				GUILayout.Box("Upgrades:");

				cursor = GUILayout.BeginScrollView(cursor,"box");
				
					GUILayout.BeginHorizontal();

						GUILayout.BeginVertical();
							GUILayout.Box(ammo[2]);
							GUILayout.Box("Damage Upgrade +2 \nCost: $100");
							if(GUILayout.Button("Buy")){
								if(PlayerPrefs.GetInt("cash")>=100){
									// Only the stored boost changes here. wepScript adds the "dmg"
									// value in Awake, so the new boost applies when the weapon
									// object is next created.
									PlayerPrefs.SetInt(selWep.name+"dmg",PlayerPrefs.GetInt(selWep.name+"dmg")+2);
									PlayerPrefs.SetInt("cash",PlayerPrefs.GetInt("cash")-100);
								}
							}
						GUILayout.EndVertical();

						GUILayout.BeginVertical();
						GUILayout.EndVertical();

							GUILayout.EndHorizontal();
						GUILayout.Label("");
					GUILayout.BeginHorizontal();

						GUILayout.BeginVertical();
							GUILayout.Box(ammo[3]);
							GUILayout.Box("Clip Size Upgrade + 5\nCost: $300");
							if(GUILayout.Button("Buy")){
								if(PlayerPrefs.GetInt("cash")>=300){
									// Adds 5 to this weapon's stored clip boost.
									PlayerPrefs.SetInt(selWep.name+"ammo",PlayerPrefs.GetInt(selWep.name+"ammo")+5);
									PlayerPrefs.SetInt("cash",PlayerPrefs.GetInt("cash")-300);
								}
							}
						GUILayout.EndVertical();

						GUILayout.BeginVertical();
						GUILayout.EndVertical();

						GUILayout.EndHorizontal();

				GUILayout.EndScrollView();

				//***********NEW BUTTON*****************
				if(GUILayout.Button("Back")){
					isUpg = false;
				}
			}//isUpgEnd
			
			GUILayout.EndArea();
		}//di no adShow

		//Stage picker GUI region.
		if(isScene){
			GUILayout.BeginArea(new Rect(Screen.width/2,0,Screen.width/2,Screen.height));

				GUILayout.Box("Choose a Level:");
				cursor3 = GUILayout.BeginScrollView(cursor3,"box");

					//Goes thru list of scenes.
					foreach(Texture scene in scenes){
						// This is the price for any scene name not listed below.
						int price = 500;
						if(scene.name=="Corridor"){
							price = 0;
						}
						if(scene.name=="Desert"){
							price = 500;
						}
						if(scene.name=="Warehouse"){
							price = 1000;
						}

						GUILayout.BeginHorizontal();
							GUILayout.Box(scene,GUILayout.Width(250));
							GUILayout.BeginVertical();
								GUILayout.Box(scene.name);
								// Scenes are loaded by their texture name, so each icon's name
								// must match a scene in the build.
								if(PlayerPrefs.GetInt(scene.name)==1){
									if(GUILayout.Button("Play")){
										Application.LoadLevel (scene.name);
									}//Play

								//Buy
								} else {
									if(GUILayout.Button("Buy $"+price)){
										// Corridor costs 0, so any balance can unlock it.
										if(PlayerPrefs.GetInt("cash")>=price){
											PlayerPrefs.SetInt("cash",PlayerPrefs.GetInt("cash")-price);
											PlayerPrefs.SetInt(scene.name,1);
										}//end buy
									}//buy
								}//owns
							GUILayout.EndVertical();//vertcol
						GUILayout.EndHorizontal();
					}//End For

				GUILayout.EndScrollView();
	
			if(GUILayout.Button("Close")){
				isScene=false;
			}//close

			GUILayout.EndArea();
		}//isScene

	}//gui


	//Function for showing ads. If the button is noReward, then 
	//no reward shall be given after end of ad.
	public void showAdM(bool noReward){
		
		// The callback runs when the ad closes. Each call captures its own noReward value.
		var options = new ShowOptions { resultCallback = result => {
				Debug.Log(result.ToString());
				if(!noReward){
				
					// The result is compared as text. "Finished" pays adReward and raises the next
					// reward by 25 (100, 125, 150…). adReward is an instance field, so each launch
					// it starts again at its inspector value.
					if(result.ToString()=="Finished"){
						//The ad was finished. Give reward.
						PlayerPrefs.SetInt("cash",PlayerPrefs.GetInt("cash")+adReward);
						adReward+=25;
						adFin=true;
					}

					// "Skipped" pays a flat 25 and starts the warning countdown.
					if(result.ToString()=="Skipped"){
						//The ad was not finished. A partial reward and warning shown.
						PlayerPrefs.SetInt("cash",PlayerPrefs.GetInt("cash")+25);
						warningTimer=30;
					}
				}//reward
			}};

		//Shows the ad.
		Advertisement.Show(null, options);

	}//showAd
}
