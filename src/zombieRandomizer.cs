using UnityEngine;

public class zombieRandomizer : MonoBehaviour {

	public MeshRenderer[] torso;
	public MeshRenderer[] pants;

	public MeshRenderer face;
	public MeshRenderer shirt;

	public Color[] torsoColors;
	public Color[] pantColors;

	public Texture[] faceTexs;
	public Texture[] shirtTexs;

	void Awake () {
		randomTorso();
		randomPants();
		randomFace();
	}
	

	public void randomTorso(){
		// Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can be
		// picked. An empty array throws.
		Color randomTorso = torsoColors[Random.Range(0,torsoColors.Length)];

		Debug.Log(randomTorso.ToString());

		//loops through all of the chest items to change the color
		foreach(MeshRenderer item in torso){
			// Using .material gives each renderer its own instance, so zombies are coloured
			// independently. All torso parts share one colour.
			item.material.SetColor("_Color",randomTorso);
		}

	}

	public void randomPants(){
		Color randomPants = pantColors[Random.Range(0,pantColors.Length)];
		
		Debug.Log(randomPants.ToString());
		
		//loops through all of the leg items to change the color
		foreach(MeshRenderer item in pants){
			item.material.SetColor("_Color",randomPants);
		}
	}

	public void randomFace(){

		// The main texture receives a randomly chosen face; an empty faceTexs array throws.
		face.material.SetTexture("_MainTex",faceTexs[Random.Range(0,faceTexs.Length)]);

	}

}
