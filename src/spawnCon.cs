/*
 * Spawns a random zombie prefab at a random spawn point whenever a fixed-step countdown expires.
 */
using UnityEngine;

public class spawnCon : MonoBehaviour {
	public Transform[] spawnPoints;
	public GameObject[] zombies;
	int timer;
	public int minTimer = 50;
	public int maxTimer = 150;

	void FixedUpdate() {
		timer-=1;
		if(timer <= 0) {
			spawnZombie();
		}
	}

	public void spawnZombie() {
		Instantiate(zombies[Random.Range(0,zombies.Length)],spawnPoints[Random.Range(0,spawnPoints.Length)].position,Quaternion.identity);
		// The max is exclusive, so the defaults give 50 to 149 steps; the timer starts at 0, so
		// the first spawn comes at once.
		timer = Random.Range(minTimer,maxTimer);
	}
	public void Quit() {
		Application.LoadLevel(0);
	}
}
