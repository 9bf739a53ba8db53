/*
 * Checks the game scripts against fixed scenarios through xUnit. The constructor's Load builds and
 * loads a fresh scene, and a test may reload it calmed or at a fixed difficulty. Run then feeds
 * keys and frames, while Spawn places prefabs around the player. Results are read from the Game
 * fields, from live objects found through All and Named, and from Program.Status. Input, Screen
 * and Engine are static, so an axis set in a test stays held across later Run calls until it is
 * changed or Load clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the scripts through the stand-in's frame loop, each test on a freshly loaded scene
/// that the example program builds.
/// </summary>
public class GameTests {
	Game game;
	/// <summary>
	/// Read from the built scene before loading; none of the three is a returned root or its child,
	/// so they stay prefabs that only Instantiate makes live.
	/// </summary>
	Pixel fly, rocket, shot;

	public GameTests() {
		Load();
	}

	// weaponize, when given, is where the difficulty starts and the most that distance gives.
	void Load(int weaponize = -1) {
		GameObject[] roots = SceneBuilder.Build();
		game = roots[0].GetComponent<Game>();
		if( weaponize >= 0 ) game.weaponizeFactor = game.weaponizeMax = weaponize;
		fly = game.genWindow.GetChild(0).GetComponent<FlySpawner>().flyPrefab;
		rocket = game.genRoofFire.GetChild(0).GetComponent<Shooter>().shotType;
		shot = game.playerPrefab.GetComponent<Shooter>().shotType;
		// Run resets the keys on every frame, but axes persist, so any left over from an earlier
		// test are dropped here.
		Input.axes.Clear();
		// Engine.Load runs Awake, so the difficulty set above is already in place when the scene
		// wakes.
		Engine.Load(roots);
	}

	// No armed house and no fly spawner in the city.
	void Calm() {
		Load(0);
		// Floor rows carry no FlySpawner, so windows built from them spawn no flies.
		game.genWindow = game.genFloor;
	}

	/// <summary>
	/// The key goes only into the first frame's set, as GetKeyDown expects; a new empty set on each
	/// later frame releases it.
	/// </summary>
	static void Run(int frames, KeyCode? key = null) {
		for( int i = 0; i < frames; i++ ) {
			Input.keys = new HashSet<KeyCode>();
			if( i == 0 && key != null ) Input.keys.Add(key.Value);
			Engine.Frame();
		}
	}

	/// <summary>
	/// Only live objects are searched, so the prefabs held in the fields never count.
	/// </summary>
	static List<T> All<T>() => Engine.objects.Select(go => go.GetComponent<T>()).Where(c => c != null).ToList();

	static List<Pixel> Named(string name) => All<Pixel>().Where(p => p.name == name).ToList();

	// x and y are relative to the player.
	Pixel Spawn(Pixel prefab, float x, float y) {
		// game.player must be set, so callers run frames before spawning.
		return UnityEngine.Object.Instantiate(prefab, game.player.transform.position + new Vector3(x, y), Quaternion.identity);
	}

	[Fact]
	public void ReturnStartsAGameAndEscapeGoesBackToTheMenuThenQuits() {
		Calm();
		Run(1, KeyCode.Return);
		Run(10);
		Assert.Equal(GameState.InGame, game.gameState);
		Assert.False(game.goTitle.activeSelf);
		// A mover past x 0 after eleven frames shows that play has begun scrolling.
		Assert.True(game.mover.transform.position.x > 0);

		Pixel first = game.player;
		game.score = 5;
		Run(1, KeyCode.Escape);
		Assert.Equal(GameState.InMenu, game.gameState);
		Assert.Equal(0, game.score);
		// first == null holds because a destroyed object compares equal to null; a new player was
		// made for the menu.
		Assert.True(first == null && game.player != null);
		Assert.False(Application.quit);
		Run(1, KeyCode.Escape);
		Assert.True(Application.quit);
	}

	[Fact]
	public void F1StepsThroughTheScreenSizesAndWraps() {
		// The first entry is read before any frame, so loading alone gives 1280x800; each height
		// is the width times 10/16, as in 1024 to 640.
		var sizes = new List<(int, int)> { (Screen.width, Screen.height) };
		for( int i = 0; i < 3; i++ ) {
			Run(1, KeyCode.F1);
			sizes.Add((Screen.width, Screen.height));
		}
		Assert.Equal(new[] { (1280, 800), (1024, 640), (800, 500), (1280, 800) }, sizes);
	}

	[Fact]
	public void TheCityIsGeneratedAheadAndRemovedBehind() {
		// This many hit points keep the player alive through the long run.
		game.playerPrefab.GetComponent<Pixel>().hitPoints = 100000;
		Run(1, KeyCode.Return);
		// The mover scrolls to 21.7, shown at 22.
		Run(130);
		List<House> houses = All<House>();
		// Against the initial row of -8 to 64, the houses at -8, 0 and 8 are gone and 72 to 88
		// were generated.
		Assert.Equal(new float[] { 16, 24, 32, 40, 48, 56, 64, 72, 80, 88 }, houses.Select(h => h.transform.position.x).OrderBy(x => x));
		foreach( var house in houses ) {
			Assert.InRange(house.height, 5, 13);
			Assert.Equal(1, house.height % 2);
			Assert.Equal(house.height + 1, house.transform.childCount);
			for( int i = 0; i <= house.height; i++ ) {
				Transform row = house.transform.GetChild(i);
				Assert.Equal(i, row.position.y);
				// For a height of 5, rows 0 to 5 read Floor, Window, Floor, Window, Floor, Roof.
				Assert.StartsWith(i == house.height ? "Roof" : i % 2 == 0 ? "Floor" : "Window", row.name);
			}
		}
	}

	[Fact]
	public void WeaponizeFactorGrowsWithDistanceThenFollowsTheEnemies() {
		Run(2);
		foreach( var (x, enemies, expected) in new[] { (200, 5, 50), (200, 0, 80), (1000, 9, 90), (1000, 0, 100), (1000, 20, 60) } ) {
			// pos and the transform are set together so that both agree on the distance.
			game.mover.pos = new Vector2(x, 0);
			game.mover.transform.position = new Vector3(x, 0);
			game.enemyCount = enemies;
			Run(1);
			// At x 200 the factor is 50 with five enemies and 80 with none; at 1000 it is 100 with
			// none, 90 with nine and 60 with twenty.
			Assert.Equal(expected, game.weaponizeFactor);
		}
	}

	[Fact]
	public void AtFullWeaponizeEveryHouseIsArmedAndNoFlySpawns() {
		Load(100);
		game.playerPrefab.GetComponent<Pixel>().hitPoints = 100000;
		Run(1, KeyCode.Return);
		Run(300);
		// Scrolled houses were removed, and each took its enemy along.
		Assert.All(All<House>(), house => Assert.True(house.weaponized));
		// Each armed house counts as one enemy, so the count equals the live houses.
		Assert.Equal(All<House>().Count, game.enemyCount);
		Assert.Empty(All<Fly>());

		Load(0);
		Run(2);
		Assert.DoesNotContain(All<House>(), house => house.weaponized);
		Assert.Equal(0, game.enemyCount);
	}

	[Fact]
	public void FliesChaseThePlayerUntilItIsGone() {
		Calm();
		Run(2);
		Pixel a = Spawn(fly, 5, 2), b = Spawn(fly, 3, -3);
		Run(1);
		// a stands 5 right and 2 up, so the larger horizontal gap sends it left toward the player.
		Assert.Equal(new Vector2(-1, 0), a.dir);
		// A tie goes vertical.
		Assert.Equal(new Vector2(0, 1), b.dir);
		Assert.Equal(2, game.enemyCount);

		Run(120);
		Assert.True(game.player == null);
		// Exactly one fly is gone, the one that struck the player.
		Assert.True(a == null ^ b == null);
		Assert.Equal(1, game.enemyCount);
		Pixel left = a ?? b;
		left.dir = new Vector2(0, -1);
		Run(30);
		// With no player left to chase, a set direction is kept.
		Assert.Equal(new Vector2(0, -1), left.dir);
	}

	[Fact]
	public void ThePlayerMovesOnOneAxisAndStopsAtItsBounds() {
		Calm();
		Run(1, KeyCode.Return);
		Run(1);
		Pixel player = game.player;
		Input.axes["Horizontal"] = 1;
		Input.axes["Vertical"] = 0.5f;
		Run(1);
		// The larger axis wins: 1 against 0.5 goes right.
		Assert.Equal(new Vector2(1, 0), player.dir);
		// A tie goes to the axis that changed last, and a turn snaps to the cell.
		Input.axes["Vertical"] = -1;
		Run(1);
		Assert.Equal(new Vector2(0, -1), player.dir);
		Assert.Equal(9, player.pos.x);
		Assert.Equal(5.49f, player.pos.y, 3);
		Input.axes["Horizontal"] = -1;
		Run(1);
		Assert.Equal(new Vector2(-1, 0), player.dir);

		Input.axes["Horizontal"] = 0;
		Run(60);
		Assert.Equal(Vector2.zero, player.dir);
		// Sixty frames downward end at the lower bound, local y 0.
		Assert.Equal(0, player.transform.localPosition.y);
	}

	[Fact]
	public void ShotsFollowTheFireAxisAfterTheCooldownAndKillFlies() {
		Calm();
		Run(1, KeyCode.Return);
		Run(15);
		Pixel target = Spawn(fly, 6, 0);
		Run(1);
		Input.axes["HFire"] = 1;
		Run(1);
		Pixel first = Assert.Single(Named("Shot"));
		Assert.Equal(Vector2.right, first.dir);
		// The shot rides on the mover, so it scrolls with the city.
		Assert.Same(game.mover.transform, first.transform.parent);
		Run(5);
		// Still one shot after five frames shows the cooldown.
		Assert.Single(Named("Shot"));

		Run(30);
		Assert.True(target == null && first == null);
		Assert.Equal(1, game.score);
		// HFire is still held, so shots keep coming.
		Assert.NotEmpty(Named("Shot"));

		// Two shots in the same step kill a fly once.
		Spawn(fly, 0, 8);
		Spawn(shot, 0, 8);
		Spawn(shot, 0, 8);
		Run(1);
		// The score goes from 1 to 2 and not 3, and the spawned fly is the last enemy.
		Assert.Equal((2, 0), (game.score, game.enemyCount));
	}

	[Fact]
	public void RocketsRiseFromArmedRoofsAndBurst() {
		Load(100);
		Run(180);
		Assert.NotEmpty(All<Rocket>());

		Load();
		Calm();
		Run(2);
		Pixel r = UnityEngine.Object.Instantiate(rocket, new Vector3(20, 0), Quaternion.identity);
		r.dir = new Vector2(0, 1);
		float top = 0;
		// top keeps the last height seen before the rocket is destroyed.
		for( int i = 0; i < 600 && r != null; i++ ) {
			top = r.transform.position.y;
			Run(1);
		}
		Assert.InRange(top, 5, 25);
		// Eight sparks match the burst's autoShootCnt.
		Assert.Equal(8, Named("Spark0").Count + Named("Spark1").Count);
		Sound sound = Assert.Single(All<Sound>());
		// The explosion sound is made at the rocket's x.
		Assert.Equal(20, sound.transform.position.x);

		// On contact it explodes at once, and once for two contacts in the same step.
		int sparks = Named("Spark0").Count + Named("Spark1").Count;
		r = Spawn(rocket, 0, 0);
		Spawn(shot, 0, 0);
		Run(1);
		Assert.True(r == null);
		Assert.Equal(sparks + 8, Named("Spark0").Count + Named("Spark1").Count);
	}

	[Fact]
	public void GameOverShowsTheScoreAndAnyKeyStartsAnew() {
		Calm();
		game.playerPrefab.GetComponent<Pixel>().hitPoints = 2;
		Run(1, KeyCode.Return);
		Run(30);
		Spawn(fly, 0, 0);
		Run(1);
		Assert.Equal(GameState.InGame, game.gameState);
		// The first contact costs one hit point and the game goes on.
		Assert.Equal(1, game.player.hitPoints);

		// This fly outlives the contact, so that the kills stay as set.
		game.score = 50000;
		fly.hitPoints = 2;
		Spawn(fly, 0, 0);
		Run(1);
		Assert.Equal(GameState.GameOver, game.gameState);
		Pixel dead = Assert.Single(Named("PlayerDead"));
		// 50000 kills give 1000000 and the seventh digit is dropped.
		int score = 50000 * 20 + (int)dead.transform.position.x * 10 - 1000000;
		Assert.EndsWith("score " + score.ToString("D6"), Program.Status());

		Run(1, KeyCode.Escape);
		Assert.Equal(GameState.InMenu, game.gameState);
		Assert.EndsWith("score -", Program.Status());
		// Escape replaced the dead player with a new one and hid the score.
		Assert.True(game.player != null && dead == null);
	}

	[Fact]
	public void SoundFollowsTheCameraAndEnds() {
		Calm();
		Run(2);
		Sound prefab = rocket.GetComponent<Rocket>().explosionSound;
		// The camera stands at x 16.
		AudioSource near = UnityEngine.Object.Instantiate(prefab, new Vector3(31, 0), Quaternion.identity).audio;
		AudioSource far = UnityEngine.Object.Instantiate(prefab, new Vector3(-29, 0), Quaternion.identity).audio;
		AudioSource silent = UnityEngine.Object.Instantiate(prefab, new Vector3(106, 0), Quaternion.identity).audio;
		Run(1);
		// near sits 15 right of the camera at 16.
		Assert.Equal((0.5f, 0.75f), (near.pan, near.volume));
		// far sits 45 left, so the pan reaches -1.
		Assert.Equal((-1f, 0.25f), (far.pan, far.volume));
		// 90 away, the sound is destroyed at once.
		Assert.True(silent == null);
		Run(112);
		Assert.True(near != null);
		Run(10);
		// The sound lives past 113 frames and is gone by 123.
		Assert.True(near == null);
	}

	[Fact]
	public void PixelsSlowPerSecondDieOnTimeAndStretchTheirCollider() {
		Run(2);
		Pixel spark = UnityEngine.Object.Instantiate(game.genRocketFire.GetChild(0).GetComponent<Pixel>());
		spark.dir = new Vector2(1, 0);
		Run(30);
		// friction 0.3 for half a second, from 12.
		Assert.Equal(12 * Math.Sqrt(0.3), spark.speed, 3);
		Run(10);
		Assert.True(spark != null);
		Run(40);
		// With destroyTimer 1 and destroyRandom 0.3, the spark is still alive at 40 frames and
		// gone by 80.
		Assert.True(spark == null);

		Pixel down = UnityEngine.Object.Instantiate(shot), left = UnityEngine.Object.Instantiate(shot);
		down.dir = new Vector2(0, -1);
		left.dir = new Vector2(-1, 0);
		Run(1);
		BoxCollider box = down.GetComponent<BoxCollider>();
		// The box stretches backward: moving down, the center shifts up by 0.5 and the size y
		// becomes -1.5; the overlap test takes absolute sizes, so the negative value still counts.
		Assert.Equal((0f, 0.5f, 1f, -1.5f), (box.center.x, box.center.y, box.size.x, box.size.y));
		box = left.GetComponent<BoxCollider>();
		Assert.Equal((0.5f, 0f, -1.5f, 1f), (box.center.x, box.center.y, box.size.x, box.size.y));
	}

	[Fact]
	public void LaunchersShootUpwardWithinTheirAngle() {
		Shooter launcher = UnityEngine.Object.Instantiate(game.genRoofFire.GetChild(0)).GetComponent<Shooter>();
		// The volley's first shot starts the cooldown; the rest fire all the same.
		launcher.autoShootCnt = 50;
		launcher.AutoShoot();
		List<double> angles = All<Rocket>().Select(r => Math.Atan2(r.GetComponent<Pixel>().dir.y, r.GetComponent<Pixel>().dir.x) * 180 / Math.PI).ToList();
		Assert.Equal(50, angles.Count);
		// Launch angles stay within 70 to 110 degrees, with a small tolerance for rounding.
		Assert.All(angles, angle => Assert.InRange(angle, 69.99, 109.01));
		Assert.True(angles.Max() - angles.Min() > 20);
	}

	[Fact]
	public void ScoreClearsOldDigitsOnARedraw() {
		Run(2);
		game.goScore.gameObject.SetActive(true);
		game.goScore.SetScore(123456);
		game.goScore.SetScore(42);
		// Destroy takes effect only at the end of a frame, so a frame runs before the digits are
		// read.
		Run(1);
		// The six digits left from 123456 are cleared, and 42 is padded to 000042.
		Assert.EndsWith("score 000042", Program.Status());
	}

	[Fact]
	public void RandomMaterialPicksFromItsListOrKeepsTheMaterial() {
		Transform row = game.genFloor.GetChild(0);
		Material[] list = row.GetComponent<RandomMaterial>().materials;
		// Instantiating the row wakes it, and its material is then one of the two listed.
		Assert.Contains(UnityEngine.Object.Instantiate(row).renderer.material, list);

		var kept = new Material();
		row.renderer.material = kept;
		row.GetComponent<RandomMaterial>().materials = new Material[0];
		// With an empty list, the material already set is kept.
		Assert.Same(kept, UnityEngine.Object.Instantiate(row).renderer.material);
	}
}
