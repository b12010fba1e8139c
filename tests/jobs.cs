/*
 * Drives the example's scenes through Program.run and direct Engine calls, then checks
 * PlayerPrefs, the scene's objects and the strings that the last frame's OnGUI drew. xUnit builds
 * a new instance for each test, so the constructor's Program.start(null) puts every test on a
 * freshly built menu, two frames in, with empty prefs held only in memory. Buttons are found by
 * label on the screen the last frame drew and clicked by their number, and until runs frames, with
 * an optional step before each, until a condition holds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// One test a job of shared/jobs.md, through the scenes that the example builds and its commands. The
// engine's state is static, so the tests of this one class run one after another.
public class jobs {
	public jobs() {
		Program.start(null);
	}

	static void cmd(string line) => Program.run(line.Split(' '));

	// Presses the button with that label (the nth of them) on the last screen.
	static void click(string label, int nth = 1) {
		// Each button is drawn as "[N] label", so "[3] Buy" clicks button 3; matching the end
		// after "] " keeps Buy from matching "Buy $500", and too few matches throw and fail the
		// test.
		string button = Engine.screen.Where(s => s.EndsWith("] " + label)).ElementAt(nth - 1);
		cmd("click " + button.Substring(1, button.IndexOf(']') - 1));
	}

	// Runs frames, taking the step before each, until done; the limit lets a broken job fail.
	static void until(Func<bool> done, Action step = null) {
		// 20000 frames are 400 s of game time at normal speed.
		for(int i = 0; i < 20000 && !done(); i++) {
			step?.Invoke();
			Program.frames(1);
		}
	}

	static void play() {
		Application.LoadLevel("Corridor");
		// The first frame builds the queued level at its end; the second draws it.
		Program.frames(2);
	}

	static T find<T>(string name) => GameObject.Find(name).GetComponent<T>();

	static void aim(Vector3 p) => cmd($"aim {p.x} {p.y} {p.z}");

	/// <summary>
	/// A press before each frame makes Space down in every frame until the clip reads zero.
	/// </summary>
	static void empty(wepScript weapon) => until(() => weapon.ammo == 0, () => Engine.Press(KeyCode.Space));

	/// <summary>
	/// Instantiate names each copy with a (Clone) suffix; the inactive prefab itself keeps the
	/// plain name.
	/// </summary>
	static GameObject[] zombies() => Engine.scene.Where(g => g.name == "Zombie(Clone)").ToArray();

	[Fact]
	public void firstLaunchOwnsAndEquipsTheGlock() {
		// The constructor's two frames have already drawn the store with no saved prefs.
		Assert.Contains("Credits: $0", Engine.screen);
		Assert.Contains("Clips: 10", Engine.screen);
		Assert.Equal("Glock", PlayerPrefs.GetString("wep"));
		Assert.Equal(1, PlayerPrefs.GetInt("Glock"));
		Assert.NotNull(GameObject.Find("Glock"));
		Assert.Null(GameObject.Find("AK47"));
		Assert.Null(GameObject.Find("RPG"));
	}

	[Fact]
	public void f1AndTheLogoGiveCredits() {
		cmd("key F1");
		Assert.Contains("Credits: $250", Engine.screen);
		cmd("send Logo OnMouseUp");
		Assert.Equal(750, PlayerPrefs.GetInt("cash"));
	}

	[Fact]
	public void buyingAWeaponEquipsItForItsCost() {
		PlayerPrefs.SetInt("cash", 600);
		click("Buy");
		Assert.Equal(100, PlayerPrefs.GetInt("cash"));
		Assert.Equal(1, PlayerPrefs.GetInt("AK47"));
		Assert.Equal("AK47", PlayerPrefs.GetString("wep"));
		Assert.NotNull(GameObject.Find("AK47"));
		Assert.Null(GameObject.Find("Glock"));
	}

	[Fact]
	public void equippingAnOwnedWeaponSavesAndShowsOnlyIt() {
		PlayerPrefs.SetInt("RPG", 1);
		// One frame redraws the store after the RPG is marked as owned.
		cmd("wait 1");
		click("Equip", 2);
		Assert.Equal("RPG", PlayerPrefs.GetString("wep"));
		Assert.NotNull(GameObject.Find("RPG"));
		Assert.Null(GameObject.Find("Glock"));
	}

	[Fact]
	public void upgradesApplyWhenTheWeaponIsNextCreated() {
		PlayerPrefs.SetInt("cash", 400);
		click("Upgrade");
		click("Buy");
		click("Buy", 2);
		Assert.Contains("Current Upgrades:\nDamage Boost: 2 | Clip Boost: 5", Engine.screen);
		Assert.Equal(0, PlayerPrefs.GetInt("cash"));
		click("Back");
		Assert.Contains("Clips: 10", Engine.screen);
		play();
		wepScript glock = find<wepScript>("Glock");
		// The Glock's 25 damage and 12 rounds from weapon(), plus the Damage Boost of 2 and the
		// Clip Boost of 5 bought above.
		Assert.Equal(27, glock.damage);
		Assert.Equal(17, glock.ammo);
		empty(glock);
		cmd("key Space");
		Assert.Equal(17, glock.ammo);
	}

	[Fact]
	public void ammoPageGivesClipsForAnAdAndSellsTheCase() {
		click("Ammo");
		click("Watch Ad");
		Assert.Equal(15, PlayerPrefs.GetInt("clip"));
		PlayerPrefs.SetInt("cash", 299);
		click("Buy");
		Assert.Equal(15, PlayerPrefs.GetInt("clip"));
		Assert.Equal(299, PlayerPrefs.GetInt("cash"));
		PlayerPrefs.SetInt("cash", 300);
		click("Buy");
		Assert.Equal(65, PlayerPrefs.GetInt("clip"));
		Assert.Equal(0, PlayerPrefs.GetInt("cash"));
	}

	[Fact]
	public void finishedAdsPayARisingReward() {
		click(">Get 100+ Credits FREE by a Watching Video!!<");
		click("Not right now.");
		click(">Get 100+ Credits FREE by a Watching Video!!<");
		// The ad reports its result at the end of the click's first frame, so the second frame
		// draws the reward.
		click("Show the Ad!");
		Assert.Equal(100, PlayerPrefs.GetInt("cash"));
		Assert.Contains("You got $100!! Watch again to receive $125!", Engine.screen);
		click("Show it Again!");
		Assert.Equal(225, PlayerPrefs.GetInt("cash"));
		click("Maybe Later.");
		Assert.Contains("Credits: $225", Engine.screen);
		// a skipped ad pays $25 and warns
		Advertisement.result = ShowResult.Skipped;
		click(">Get 150+ Credits FREE by a Watching Video!!<");
		click("Show the Ad!");
		Advertisement.result = ShowResult.Finished;
		Assert.Equal(250, PlayerPrefs.GetInt("cash"));
		Assert.Contains("You've recieved $25. Next time, watch the whole video for the $50!", Engine.screen);
	}

	[Fact]
	public void levelPickerSellsAndLoadsLevels() {
		click("Play");
		click("Buy $0");
		PlayerPrefs.SetInt("cash", 500);
		click("Buy $500");
		Assert.Equal(0, PlayerPrefs.GetInt("cash"));
		Assert.Equal(1, PlayerPrefs.GetInt("Desert"));
		click("Close");
		Assert.DoesNotContain("Choose a Level:", Engine.screen);
		click("Play");
		click("Play", 2);
		Assert.Equal("Corridor", Application.loadedLevelName);
		Assert.Contains("HP: 100%\nClips: 10\nKills: 0", Engine.screen);
	}

	[Fact]
	public void tooFewCreditsBuyNothing() {
		PlayerPrefs.SetInt("cash", 99);
		click("Buy");
		click("Upgrade");
		click("Buy");
		click("Buy", 2);
		click("Back");
		click("Play");
		click("Buy $500");
		Assert.Equal(99, PlayerPrefs.GetInt("cash"));
		Assert.Equal("Glock", PlayerPrefs.GetString("wep"));
		foreach(string key in new[] { "AK47", "Glockdmg", "Glockammo", "Desert" }) Assert.Equal(0, PlayerPrefs.GetInt(key));
	}

	[Fact]
	public void zombiesWalkToTheBunkerAndEachCostsAHitPoint() {
		play();
		bunkerHP bunker = find<bunkerHP>("Target");
		until(() => bunker.hp < 100);
		Assert.Equal(99, bunker.hp);
		Assert.Contains("BloodOverlay", Engine.screen);
		Assert.True(zombies().Length > 1);
		foreach(GameObject zombie in zombies()) {
			zombieRandomizer look = zombie.GetComponent<zombieRandomizer>();
			// Spawn points are at z 30, so any clone here has moved toward the bunker.
			Assert.True(zombie.transform.position.z < 30);
			Assert.True(look.torso[1].material.colors.ContainsKey("_Color"));
			Assert.Contains(look.face.material.textures["_MainTex"], look.faceTexs);
		}
	}

	[Fact]
	public void shotsHurtAndKillZombies() {
		play();
		// 50 frames are one second of game time.
		cmd("wait 50");
		GameObject zombie = GameObject.Find("Zombie(Clone)");
		aim(zombie.transform.position);
		cmd("hold Space 1");
		// The Glock deals 25 per shot, from weapon(); its 12 rounds drop to 11.
		Assert.Equal(75, zombie.GetComponent<zombieCon>().hp);
		Assert.Equal(11, find<wepScript>("Glock").ammo);
		Assert.NotNull(GameObject.Find("Blood(Clone)"));
		// Destroy takes effect at a frame's end, so the loop stops once the zombie leaves the
		// scene list.
		until(() => !Engine.scene.Contains(zombie), () => cmd("send Target shoot"));
		Assert.Equal(5, PlayerPrefs.GetInt("cash"));
		Assert.Equal(1, find<bunkerHP>("Target").kills);
		Assert.NotNull(GameObject.Find("Ragdoll(Clone)"));
		cmd("aim 0 0 5");
		cmd("wait 20");
		cmd("send Target shoot");
		Assert.NotNull(GameObject.Find("Impact(Clone)"));
	}

	[Fact]
	public void emptyWeaponReloadsFromClipsThenStopsPlay() {
		play();
		wepScript glock = find<wepScript>("Glock");
		empty(glock);
		cmd("key Space");
		// A full 12-round clip taken from the 10 clips the store showed, leaving 9.
		Assert.Equal(12, glock.ammo);
		Assert.Equal(9, PlayerPrefs.GetInt("clip"));
		cmd("key F2");
		empty(glock);
		cmd("key Space");
		Assert.Equal(0, glock.ammo);
		Assert.Contains("Out of Ammo!", Engine.screen);
		click("Get 5 Clips FREE (Ad)");
		// With timeScale near zero a frame moves game time by almost nothing, so FixedUpdate and
		// the zombies' movement nearly stop.
		Assert.True(Time.timeScale < 0.01f);
		Assert.Equal(5, PlayerPrefs.GetInt("clip"));
		PlayerPrefs.SetInt("cash", 300);
		click("Buy 50 Clips\n$300");
		// 5 clips from the ad plus 50 bought.
		Assert.Equal(55, PlayerPrefs.GetInt("clip"));
		click("Resume");
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("Out of Ammo!", Engine.screen);
		cmd("send Target noAmmo");
		click("Quit");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void aimingNarrowsTheViewUntilAimOutOrAReload() {
		play();
		Camera camera = find<Camera>("Player");
		cmd("send Glock aimIn");
		Assert.Null(GameObject.Find("GlockModel"));
		Assert.Equal(20, camera.fieldOfView);
		Assert.Contains("Scope", Engine.screen);
		cmd("send Glock aimOut");
		Assert.NotNull(GameObject.Find("GlockModel"));
		Assert.Equal(60, camera.fieldOfView);
		cmd("send Glock aimIn");
		find<wepScript>("Glock").reload();
		Assert.Equal(60, camera.fieldOfView);
	}

	[Fact]
	public void rpgBlastHurtsTheZombiesTouchingIt() {
		PlayerPrefs.SetInt("RPG", 1);
		PlayerPrefs.SetString("wep", "RPG");
		play();
		cmd("wait 50");
		zombieCon zombie = find<zombieCon>("Zombie(Clone)");
		Vector3 p = zombie.transform.position;
		aim(new Vector3(p.x, 0, p.z));
		cmd("send Target shoot");
		Assert.Equal(80, zombie.hp);
		GameObject blast = GameObject.Find("Explosion(Clone)");
		Assert.NotNull(blast.GetComponent<Collider>());
		cmd("wait 10");
		// Instantiate gave the clone's disableCol the clone's own collider, which is gone after
		// ten frames, 0.2 s.
		Assert.Null(blast.GetComponent<Collider>());
		Assert.Equal(1, find<bunkerHP>("Target").kills);
	}

	[Fact]
	public void fallenBunkerStopsPlayUntilRestart() {
		play();
		bunkerHP bunker = find<bunkerHP>("Target");
		until(() => bunker.hp == 0);
		cmd("wait 1");
		Assert.Contains("Zombies Invaded Your Base!!", Engine.screen);
		Assert.Contains("Credits: $0\nKills: 0", Engine.screen);
		var stood = zombies().Select(z => (z, z.transform.position)).ToArray();
		cmd("wait 3000");
		// Each zombie must stay within 0.1 units of where it stood through 3000 frames.
		Assert.All(stood, s => Assert.True((s.z.transform.position - s.position).magnitude < 0.1f));
		click("Restart");
		Assert.Equal("Corridor", Application.loadedLevelName);
		Assert.Contains("HP: 100%\nClips: 10\nKills: 0", Engine.screen);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void sniperFiresAlongTheCursorAndReloadsWithoutClips() {
		play();
		cmd("wait 50");
		zombieCon zombie = find<zombieCon>("Zombie(Clone)");
		aim(zombie.transform.position);
		cmd("send Sniper fireShot");
		// The sniper's damage set in build() is 50.
		Assert.Equal(50, zombie.hp);
		sniperScript rifle = find<sniperScript>("Sniper");
		until(() => rifle.ammo == 0, () => cmd("send Sniper fireShot"));
		cmd("send Sniper fireShot");
		// Five shots empty the rifle; the next refills its 5 rounds and leaves the store's 10
		// clips alone.
		Assert.Equal(5, rifle.ammo);
		Assert.Equal(10, PlayerPrefs.GetInt("clip"));
	}

	[Fact]
	public void quitFromALevelGoesToTheStore() {
		play();
		cmd("send Spawner Quit");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Contains("Clips: 10", Engine.screen);
	}
}
