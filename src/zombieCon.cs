/*
 * Sends an enemy's nav agent toward the object named Target, and removes the enemy once its hp
 * reaches zero, paying cash and counting a kill.
 */
using UnityEngine;

public class zombieCon : MonoBehaviour {

	public NavMeshAgent nma;
	private Transform target;

	public GameObject ragdoll;
	public int hp = 100;
	public int reward = 5;

	void Awake () {
		target = GameObject.Find("Target").transform;

		// The destination is set once, on creation, so a later move of Target is not followed.
		nma.SetDestination (target.position);
	}
	

	void Update () {

		if(hp<=0){
			Die ();
		}
	}

	//manages incoming damage
	public void ApplyDamage(int dmg){
		hp-=dmg;
	}

	//adds cash and spawns corpse. then destroyss
	private void Die(){

		PlayerPrefs.SetInt("cash",PlayerPrefs.GetInt("cash")+reward);

		GameObject obj = Instantiate(ragdoll,transform.position,transform.rotation) as GameObject;
		Destroy (obj,4f);

		GameObject.Find("Target").GetComponent<bunkerHP>().kills+=1;

		Destroy(gameObject);
	}

	void OnCollisionStay(Collision col){
		//if explodes, do damage
		if(col.transform.tag=="Explosive"){
			// Runs on every physics step while touching, so each step of contact costs 10 hp.
			hp-=10;
		}
	}

}
