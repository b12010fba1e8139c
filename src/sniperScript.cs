/*
 * Fires instant raycast shots from the object named Cursor along its forward axis, spending a
 * round per shot, and refills once empty. No shot fires while the shoot or reload animation plays,
 * so animation length sets the fire rate.
 */
using UnityEngine;

public class sniperScript : MonoBehaviour {
	public GameObject particle;
	public GameObject blood;
	public AudioClip fireSound;
	public Transform muzzle;
	public GameObject muzzleFlash;
	public AnimationClip shoot;
	public AnimationClip rel;
	public Texture iconUI;
	int maxAmmo;
	public int cost = 100;
	public int ammo = 30;
	public int coolDown = 10;
	public int damage = 5;
	public float range = 100f;
	public string rof = "Slow";
	void Awake() {
		// Keeps the starting ammo as the refill size, for example 30 rounds.
		maxAmmo = ammo;
	}

	public void fireShot() {
		if(ammo >= 1) {
			if(!GetComponent<Animation>().IsPlaying(rel.name) && !GetComponent<Animation>().IsPlaying(shoot.name)) {
				RaycastHit hit;
				Vector3 fwd = GameObject.Find("Cursor").transform.forward;
				spawnMuzzle();
				// A round is spent even when the ray hits nothing.
				ammo-=1;
				if(Physics.Raycast(GameObject.Find("Cursor").transform.position,fwd,out hit,range)) {
					Debug.Log(hit.transform.name);
					if(hit.transform.tag == "Player") {
						// Player-tagged hits take damage through SendMessage and get blood; other
						// surfaces get the impact particle.
						hit.transform.SendMessage("ApplyDamage",damage);
						GameObject go = Instantiate(blood,hit.point,Quaternion.identity) as GameObject;
						Destroy(go,2f);
					} else {
						GameObject go = Instantiate(particle,hit.point,Quaternion.identity) as GameObject;
						Destroy(go,2f);
					}
				}
			}
		} else {
			if(!GetComponent<Animation>().IsPlaying(rel.name)) {
				reload();
			}
		}
	}

	public void reload() {
		GetComponent<Animation>().CrossFade(rel.name);
		// The refill is immediate; the crossfaded animation only blocks firing until it ends.
		ammo = maxAmmo;
	}

	void spawnMuzzle() {
		GameObject go = Instantiate(muzzleFlash,muzzle.position,muzzle.rotation) as GameObject;
		go.transform.Rotate(Vector3.right * Random.Range(0f, 360f));
		Destroy(go,0.1f);
		GetComponent<AudioSource>().PlayOneShot(fireSound); 
		GetComponent<Animation>().Play(shoot.name);
	}

	void OnGUI() {
		GUILayout.BeginArea(new Rect(0,Screen.height-100,100,200));
		GUILayout.BeginHorizontal();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
