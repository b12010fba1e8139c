using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of shared/jobs.md, through the scenes that the example builds. The engine's state is
// static, so the tests of this one class run one after another.
public class jobs {
	public jobs() {
		Program.start(null);
	}

	// Presses the button with that label (the nth of them) on the last screen.
	static void click(string label, int nth = 1) {
		string button = Engine.screen.Where(s => s.EndsWith("] " + label)).ElementAt(nth - 1);
		Engine.Click(int.Parse(button.Substring(1, button.IndexOf(']') - 1)));
		Program.frames(2);
	}

	[Fact]
	public void firstLaunchOwnsAndEquipsTheGlock() {
		Assert.Contains("Credits: $0", Engine.screen);
		Assert.Contains("Clips: 10", Engine.screen);
		Assert.Equal("Glock", PlayerPrefs.GetString("wep"));
		Assert.Equal(1, PlayerPrefs.GetInt("Glock"));
		Assert.NotNull(GameObject.Find("Glock"));
		Assert.Null(GameObject.Find("AK47"));
		Assert.Null(GameObject.Find("RPG"));
	}
}
