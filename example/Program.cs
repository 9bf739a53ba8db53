using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the engine's part: loads the built scene and runs frames from typed lines of
/// "[frames] token...", where a token is a key pressed on the first frame (Return, Escape, F1), an
/// axis held through all of them (Horizontal=1, Vertical=-1, HFire=1, VFire=-1), or list.
/// </summary>
public static class Program {
	static readonly string[] axes = { "Horizontal", "Vertical", "HFire", "VFire" };

	public static void Main() {
		Engine.Load(SceneBuilder.Build());
		string line;
		while( !Application.quit && (line = Console.ReadLine()) != null ) {
			List<string> tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
			int frames = 1;
			if( tokens.Count > 0 && int.TryParse(tokens[0], out int count) ) {
				frames = count;
				tokens.RemoveAt(0);
			}

			var keys = new HashSet<KeyCode>();
			Input.axes.Clear();
			bool list = false;
			foreach( var token in tokens ) {
				string[] axis = token.Split('=');
				if( token == "list" ) {
					list = true;
				} else if( Enum.TryParse(token, out KeyCode key) && Enum.IsDefined(key) ) {
					keys.Add(key);
				} else if( axis.Length == 2 && axes.Contains(axis[0]) && float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ) {
					Input.axes[axis[0]] = value;
				} else {
					Console.WriteLine("unknown token: " + token);
				}
			}

			for( int i = 0; i < frames && !Application.quit; i++ ) {
				Input.keys = i == 0 ? keys : new HashSet<KeyCode>();
				Engine.Frame();
			}
			Console.WriteLine(Status());
			// In place of what a renderer would draw.
			if( list ) {
				foreach( var go in Engine.objects ) Console.WriteLine("  " + go.name + " " + Position(go.transform));
			}
		}
	}

	public static string Status() {
		Game game = Game.handler;
		Transform score = game.goScore.transform;
		string digits = !score.gameObject.activeSelf ? "-" : string.Concat(Enumerable.Range(0, score.childCount)
			.Select(score.GetChild).OrderBy(digit => digit.position.x).Select(digit => digit.gameObject.name));
		return game.gameState + " screen " + Screen.width + "x" + Screen.height
			+ " title " + (game.goTitle.activeSelf ? "shown" : "hidden")
			+ " mover " + game.mover.transform.position.x
			+ " player " + (game.player == null ? "dead" : Position(game.player.transform))
			+ " enemies " + game.enemyCount + " weaponize " + game.weaponizeFactor
			+ " kills " + game.score + " score " + digits;
	}

	static string Position(Transform t) {
		return t.position.x.ToString(CultureInfo.InvariantCulture) + "," + t.position.y.ToString(CultureInfo.InvariantCulture);
	}
}
