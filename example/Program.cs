using System;
using System.Linq;
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// The start: plays the engine's part. Builds the scene, starts it, then reads one command a line
/// (tap NAME, invite NAME [NAME...], quit) and after each prints what is on screen.
/// </summary>
public static class Program {

	static void Print() {
		foreach (string line in Engine.Screen()) {
			Console.WriteLine("  " + line);
		}
		if (Engine.Sounds.Count > 0) {
			Console.WriteLine("  sounds: " + string.Join(", ", Engine.Sounds));
			Engine.Sounds.Clear();
		}
	}

	public static void Main() {
		Scene.Build();
		Console.WriteLine("== start");
		Engine.Run();
		Print();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			if (words[0] == "quit") {
				break;
			}
			Console.WriteLine("== " + line.Trim());
			if (words[0] == "tap" && words.Length == 2) {
				if (!Engine.Tap(words[1])) {
					Console.WriteLine(words[1] + " is not on screen, hidden or disabled");
					continue;
				}
			} else if (words[0] == "invite" && words.Length > 1) {
				PlayGamesPlatform.Instance.DeliverInvitation(words.Skip(1).ToArray());
			} else {
				Console.WriteLine("commands: tap NAME, invite NAME [NAME...], quit");
				continue;
			}
			Engine.Run();
			Print();
		}
	}
}
