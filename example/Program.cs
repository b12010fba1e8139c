// The engine's part for the scripts in src/: builds the scenes in code from blank placeholders, as
// Unity would load them from the scene files, runs frames and takes typed commands.
using System;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Printed as the usage for an unknown first word and for any command that throws.
	/// </summary>
	const string commands = "commands: click N | key KEY | hold KEY N | wait N | aim X Y Z | send OBJECT MESSAGE | objects | quit";

	public static void Main(string[] args) {
		// The first argument names the prefs file; with none, PlayerPrefs.txt in the working
		// directory is read and rewritten on each set.
		start(args.Length > 0 ? args[0] : "PlayerPrefs.txt");
		print();
		string line;
		while((line = Console.ReadLine()) != null) {
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if(w.Length == 0) continue;
			if(w[0] == "quit") return;
			// Exceptions in script methods are logged by the engine's message calls, so this
			// mostly catches the command's own failures: a missing word, a number or key name that
			// does not parse, or a Find that returns null.
			try {
				run(w);
			} catch(Exception) {
				Console.WriteLine(commands);
			}
			print();
		}
	}

	public static void run(string[] w) {
		switch(w[0]) {
			case "click":
				// The numbered button returns true in the first frame's OnGUI; a level that its
				// script loads is built at the end of that frame, so the second frame draws the
				// result.
				Engine.Click(int.Parse(w[1]));
				frames(2);
				break;
			case "key":
			case "hold":
				// key is a one-frame press; for hold Space 3, GetKeyDown is true in the first of
				// the three frames run and GetKey is true in all three.
				int n = w[0] == "key" ? 1 : int.Parse(w[2]);
				Engine.Press(Enum.Parse<KeyCode>(w[1]), n);
				frames(n);
				break;
			case "wait":
				frames(int.Parse(w[1]));
				break;
			case "aim":
				Transform cursor = GameObject.Find("Cursor").transform;
				// Points the cursor from its own position at the given point: from (0, 1, 0), aim
				// 0 0 5 gives the direction (0, -1, 5), a pitch of about 11.3 degrees down and no
				// yaw.
				cursor.forward = new Vector3(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3])) - cursor.position;
				break;
			case "send":
				GameObject.Find(w[1]).SendMessage(w[2]);
				frames(2);
				break;
			case "objects":
				foreach(GameObject g in Engine.scene) {
					if(g.activeSelf) Console.WriteLine(g.name + " " + g.transform.position);
				}
				break;
			default:
				Console.WriteLine(commands);
				break;
		}
	}

	static void print() {
		Console.WriteLine("== " + Application.loadedLevelName + " ==");
		foreach(string s in Engine.screen) Console.WriteLine(s);
	}

	public static void frames(int n) {
		for(int i = 0; i < n; i++) Engine.Frame();
	}

	// Opens the prefs file (null: none) and loads scene 0.
	public static void start(string prefs) {
		// Clears what any earlier run held, so each call starts from the file's contents, or from
		// nothing when prefs is null.
		PlayerPrefs.Open(prefs);
		// A stop left by an earlier run would keep game time, and with it FixedUpdate, from
		// moving.
		Time.timeScale = 1;
		Engine.levels.Clear();
		Engine.levels.Add(("Menu", menu));
		// The list's order gives the build indexes, 0 for the menu; each lambda captures its own
		// level name, as a foreach variable is fresh on each pass.
		foreach(string level in new[] { "Corridor", "Desert", "Warehouse" }) Engine.levels.Add((level, () => build(level)));
		// LoadLevel only queues the scene; the first frame builds it at its end and the second
		// runs its first Update and OnGUI.
		Application.LoadLevel(0);
		frames(2);
	}

	static Texture texture(string name) => new Texture { name = name };

	static GameObject make(string name, float x = 0, float y = 0, float z = 0) {
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	static GameObject prefab(string name) {
		GameObject g = new GameObject(name);
		// Inactive, so it is not awoken, found, updated or hit by physics until Instantiate makes
		// an active copy.
		g.SetActive(false);
		return g;
	}

	// The prefabs that the weapons spawn.
	static GameObject impact, blood, flash;

	static GameObject[] weapons() {
		(impact, blood, flash) = (prefab("Impact"), prefab("Blood"), prefab("Flash"));
		GameObject explosion = prefab("Explosion");
		explosion.tag = "Explosive";
		Collider blast = explosion.AddComponent<Collider>();
		blast.radius = 3;
		// The field points at the prefab's own collider, so Instantiate points each clone's field
		// at that clone's collider.
		explosion.AddComponent<disableCol>().col = blast;
		return new[] { weapon("Glock", 0, 12, 25, "Medium", impact), weapon("AK47", 500, 30, 35, "Fast", impact), weapon("RPG", 1000, 1, 100, "Slow", explosion) };
	}

	static GameObject weapon(string name, int cost, int ammo, int damage, string rof, GameObject particle) {
		GameObject g = new GameObject(name);
		wepScript w = g.AddComponent<wepScript>();
		(w.cost, w.ammo, w.damage, w.rof, w.particle) = (cost, ammo, damage, rof, particle);
		(w.blood, w.muzzleFlash, w.muzzle) = (blood, flash, g.transform);
		(w.scope, w.iconUI, w.model) = (texture("Scope"), texture(name + "Icon"), new GameObject(name + "Model"));
		(w.fireSound, w.shoot, w.rel) = (new AudioClip { name = name + "Shot" }, new AnimationClip { name = "shoot" }, new AnimationClip { name = "reload" });
		g.AddComponent<Animation>();
		g.AddComponent<AudioSource>();
		return g;
	}

	static void menu() {
		GameObject[] weps = weapons();
		wepLoader loader = make("Target").AddComponent<wepLoader>();
		loader.weapons = weps;
		store s = make("Store").AddComponent<store>();
		(s.weapons, s.wl) = (weps, loader);
		s.ammo = new[] { texture("AmmoBelt"), texture("AmmoCase"), texture("DamageUpgrade"), texture("ClipUpgrade") };
		s.scenes = new[] { texture("Corridor"), texture("Desert"), texture("Warehouse") };
		GameObject logo = make("Logo");
		logo.AddComponent<Collider>();
		logo.AddComponent<cheat>();
	}

	// The three levels differ only in name.
	static void build(string level) {
		// Must run before the sniper's setup below, which reads the impact, blood and flash
		// prefabs that this call sets.
		GameObject[] weps = weapons();
		make("Player").AddComponent<Camera>().fieldOfView = 60;
		make("Cursor", 0, 1, 0);
		GameObject target = make("Target", 0, 1, 0);
		bunkerHP bunker = target.AddComponent<bunkerHP>();
		(bunker.levelName, bunker.blood) = (level, texture("BloodOverlay"));
		Collider trigger = target.AddComponent<Collider>();
		(trigger.isTrigger, trigger.radius) = (true, 0.8f);
		target.AddComponent<wepLoader>().weapons = weps;
		target.AddComponent<shootReciever>().weps = weps;

		GameObject zombie = prefab("Zombie");
		zombie.tag = "Player";
		zombie.AddComponent<Collider>();
		zombieCon con = zombie.AddComponent<zombieCon>();
		(con.nma, con.ragdoll) = (zombie.AddComponent<NavMeshAgent>(), prefab("Ragdoll"));
		zombieRandomizer look = zombie.AddComponent<zombieRandomizer>();
		look.torso = new[] { zombie.AddComponent<MeshRenderer>(), zombie.AddComponent<MeshRenderer>() };
		look.pants = new[] { zombie.AddComponent<MeshRenderer>(), zombie.AddComponent<MeshRenderer>() };
		(look.face, look.shirt) = (zombie.AddComponent<MeshRenderer>(), zombie.AddComponent<MeshRenderer>());
		look.torsoColors = new[] { new Color(0.4f, 0.6f, 0.3f), new Color(0.5f, 0.5f, 0.4f), new Color(0.6f, 0.4f, 0.4f) };
		look.pantColors = new[] { new Color(0.2f, 0.2f, 0.5f), new Color(0.3f, 0.2f, 0.1f) };
		look.faceTexs = new[] { texture("Face1"), texture("Face2"), texture("Face3") };

		spawnCon spawner = make("Spawner").AddComponent<spawnCon>();
		// Three points 30 units along z from the bunker, at x of -10, 0 and 10.
		spawner.spawnPoints = new[] { make("SpawnPoint", -10, 1, 30).transform, make("SpawnPoint", 0, 1, 30).transform, make("SpawnPoint", 10, 1, 30).transform };
		spawner.zombies = new[] { zombie };
		// Its top is the floor at height 0, under the zombies and the bunker's trigger.
		make("Ground", 0, -10000, 0).AddComponent<Collider>().radius = 10000;

		GameObject sniper = make("Sniper", 0, 1, 0);
		sniperScript rifle = sniper.AddComponent<sniperScript>();
		(rifle.ammo, rifle.damage, rifle.particle, rifle.blood, rifle.muzzleFlash, rifle.muzzle) = (5, 50, impact, blood, flash, sniper.transform);
		(rifle.fireSound, rifle.shoot, rifle.rel) = (new AudioClip { name = "SniperShot" }, new AnimationClip { name = "shoot" }, new AnimationClip { name = "reload" });
		sniper.AddComponent<Animation>();
		sniper.AddComponent<AudioSource>();
	}
}
