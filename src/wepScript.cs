using UnityEngine;

public class wepScript : MonoBehaviour {

	public Texture scope;
	public GameObject particle;
	public GameObject blood;
	public int cost = 100;
	public int ammo = 30;
	public int coolDown = 10;
	public int damage = 5;
	public float range = 100f;
	public float aimFOV = 20f;
	public float normFOV = 60f;
	public string rof = "Slow";

	public AudioClip fireSound;
	public Transform muzzle;
	public GameObject muzzleFlash;
	public AnimationClip shoot;
	public AnimationClip rel;
	public Texture iconUI;
	public GameObject model;
	private int maxAmmo;
	private bool isAimed;


	void Awake () {

		// The bought damage and clip boosts are added once, when the object is created. For
		// example, a base of 5 with a stored 4 gives 9.
		damage += PlayerPrefs.GetInt(gameObject.name+"dmg");
		ammo += PlayerPrefs.GetInt(gameObject.name+"ammo");
		Debug.Log (damage);

		// Capacity, with its boost, is saved before any shot is fired, and reload refills the
		// weapon to this amount.
		maxAmmo = ammo;
	}

	void Update () {


		// Holding the key tries to fire every frame. The real rate of fire comes from the shoot
		// animation's length, since a shot waits for it to end.
		if(Input.GetKey(KeyCode.Space)){
			fireShot();
		}
	}

	public void fireShot(){

		//fires weapon if there is ammo and the weap is not reloading
		if(ammo >= 1){
			// No shot is fired while the reload or shoot animation is playing.
			if(!GetComponent<Animation>().IsPlaying(rel.name) && !GetComponent<Animation>().IsPlaying(shoot.name)){

				RaycastHit hit;
				// The aim ray starts from the object named "Cursor" and follows its forward
				// direction.
				Vector3 cursorDir = GameObject.Find("Cursor").transform.forward;

				spawnMuzzle();
				ammo--;


				if(Physics.Raycast(GameObject.Find("Cursor").transform.position,cursorDir,out hit,range)){

					//debug message
					Debug.Log (hit.transform.name);

					//if hits enemy, does damage and spawns blood
					if(hit.transform.tag == "Player"){
						hit.transform.SendMessage("ApplyDamage",damage);

						GameObject bHit = Instantiate(blood,hit.point,Quaternion.identity) as GameObject;
						Destroy(bHit,2f);
					} else {
						GameObject obj = Instantiate(particle,hit.point,Quaternion.identity) as GameObject;
						Destroy(obj,2f);
					}//eif

				}//nomiss

			}//!anim

		} else {
			//if not reloading or firing, reloads.
			if(!GetComponent<Animation>().IsPlaying(rel.name)){
				// An empty weapon reloads only if a stored clip remains. Otherwise "Target"
				// receives noAmmo.
				if(PlayerPrefs.GetInt("clip")>=1){
					reload();
				} else {
					GameObject.Find("Target").SendMessage("noAmmo");
				}
			}
		}

	}//firShot


	//simple behavior function
	public void reload(){
		GetComponent<Animation>().CrossFade(rel.name);
		// The refill and the spent clip both happen when the reload animation starts, not when it
		// ends.
		ammo = maxAmmo;
		PlayerPrefs.SetInt("clip",PlayerPrefs.GetInt("clip")-1);

		// Reloading drops out of scope view.
		if(isAimed){
			aimOut();
		}
	}

	public void aimIn(){

		model.SetActive(false);

		Debug.Log ("aimin");

		GameObject.Find("Player").GetComponent<Camera>().fieldOfView = aimFOV;
		isAimed=true;	
	}
	
	public void aimOut(){

		model.SetActive(true);
		
		GameObject.Find("Player").GetComponent<Camera>().fieldOfView = normFOV;
		isAimed = false;

	}


	private void spawnMuzzle(){

		GameObject obj = Instantiate(muzzleFlash,muzzle.position,muzzle.rotation) as GameObject;
		// A random roll around the muzzle axis makes each flash look different.
		obj.transform.Rotate(Vector3.right*Random.Range(0f,360f));
		Destroy(obj,0.1f);

		GetComponent<AudioSource>().PlayOneShot(fireSound);

		GetComponent<Animation>().Play(shoot.name);
	}

	void OnGUI(){

		GUILayout.BeginArea(new Rect(0,Screen.height-100,100,200));
		GUILayout.BeginHorizontal();


		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		if(isAimed){
			GUI.DrawTexture (new Rect(0,0,Screen.width,Screen.height),scope, ScaleMode.StretchToFill);
		}

	}


}
