using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using GooglePlayGames;
using Xunit;

// The stand-ins hold static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from clean saved data and a fresh scene, started as the start program starts it.
/// </summary>
public abstract class SceneTest {

	protected GameController gc;
	protected StringWriter printed = new StringWriter();

	protected SceneTest() {
		PlayerPrefs.DeleteAll();
		Advertisement.Ready = true;
		Advertisement.Result = ShowResult.Finished;
		PlayGamesPlatform.Instance.Scores.Clear();
		System.Console.SetOut(printed);
		Restart();
	}

	protected void Restart() {
		gc = Scene.Build();
		Engine.Run();
	}

	protected void Tap(string name) {
		Assert.True(Engine.Tap(name), name + " can't be tapped");
		Engine.Run();
	}

	// Cards come from Random: each seed gives the hand named where it is used.
	protected void Deal(int seed) {
		Random.InitState(seed);
		Tap("Button1");
	}

	protected string Text(string name) {
		return Engine.Find(name).GetComponent<Text>().text;
	}

	protected bool Shown(string name) {
		return Engine.Screen().Any(l => l.StartsWith(name + " [") || l.StartsWith(name + ":"));
	}

	protected string[] Cards() {
		return Engine.Screen().Where(l => l.StartsWith("Card")).Select(l => l.Substring(l.IndexOf('['))).ToArray();
	}
}
