using UnityEngine;

/// <summary>
/// Builds in code the scene that the scripts expect, with blank placeholders for all art. Objects that
/// are not returned are prefabs: they are never loaded, only instantiated.
/// </summary>
public static class SceneBuilder {
	const int playerLayer = 8;
	const int enemyLayer = 9;

	public static GameObject[] Build() {
		var sound = Make("Sound").AddComponent<Sound>();
		sound.gameObject.AddComponent<AudioSource>();

		// The burst of an exploding rocket.
		var genRocketFire = Make("RocketFire");
		for( int i = 0; i < 2; i++ ) {
			var spark = MakePixel("Spark" + i, enemyLayer, genRocketFire.transform);
			spark.speed = 12 + 4 * i;
			spark.friction = 0.3f;
			spark.destroyTimer = 1;
			spark.destroyRandom = 0.3f;
		}

		var rocket = Make("Rocket", "Respawn", enemyLayer).AddComponent<Rocket>();
		rocket.explosionSound = sound;
		MakePixel(rocket.gameObject).speed = 8;
		var burst = rocket.gameObject.AddComponent<Shooter>();
		burst.autoShoot = false;
		burst.autoShootCnt = 8;
		burst.shootAngle = 0;
		burst.shootAngleRand = 180;

		// Fly comes before Pixel, so that it is parented to the mover before Pixel reads its position.
		var fly = Make("Fly", "Respawn", enemyLayer);
		fly.AddComponent<Fly>();
		var flyPixel = MakePixel(fly);
		flyPixel.speed = 4;
		flyPixel.playSound = SoundMode.OnDeath;
		flyPixel.defaultSound = sound;

		// A player's shot, so that its own end on a hit is no kill.
		var shot = MakePixel("Shot", playerLayer);
		shot.isPlayer = true;
		shot.speed = 30;
		shot.adjustCollider = true;
		shot.destroyTimer = 1;
		shot.destroyRandom = 0.2f;
		shot.playSound = SoundMode.OnStart;
		shot.defaultSound = sound;

		var playerPixel = MakePixel("Player", playerLayer);
		playerPixel.isPlayer = true;
		playerPixel.playSound = SoundMode.OnDeath;
		playerPixel.defaultSound = sound;
		var player = playerPixel.gameObject.AddComponent<Player>();
		player.maxPos = new Vector2(31, 19);
		player.playerDeadPrefab = Make("PlayerDead", "Respawn").AddComponent<Pixel>();
		var gun = playerPixel.gameObject.AddComponent<Shooter>();
		gun.autoShoot = false;
		gun.shotType = shot;

		var game = Make("Game").AddComponent<Game>();
		game.transform.position = new Vector3(8, 6);
		game.screenResX = new[] { 1280, 1024, 800 };
		game.genFloor = Rows("Floor", null);
		game.genWindow = Rows("Window", row => row.AddComponent<FlySpawner>().flyPrefab = flyPixel);
		game.genRoof = Rows("Roof", null);
		game.genRoofFire = Rows("RoofFire", row => {
			var launcher = row.AddComponent<Shooter>();
			launcher.shotType = rocket.GetComponent<Pixel>();
			launcher.shotDelay = 2;
			launcher.shotRandomDelay = 0.5f;
		});
		game.housePrefab = Make("House", "Respawn").AddComponent<House>().transform;
		// Houses from behind the start up to x 64, where generation takes over.
		game.houseInitPrefab = Make("Houses", "Respawn").transform;
		for( int x = -8; x <= 64; x += 8 ) {
			Make("House", "Untagged", 0, game.houseInitPrefab, x).AddComponent<House>();
		}
		game.playerPrefab = playerPixel.transform;
		game.genRocketFire = genRocketFire.transform;

		// The camera rides on the mover, and the title and score on the camera, so that all scroll.
		game.mover = Make("Mover").AddComponent<Mover>();
		var camera = Make("Camera", "Untagged", 0, game.mover.transform, 16, 10).AddComponent<Camera>();
		game.goTitle = Make("Title", "Untagged", 0, camera.transform);
		game.goScore = Make("Score", "Untagged", 0, camera.transform, -12, 4).AddComponent<Score>();
		game.goScore.goNumbers = Make("Numbers").transform;
		for( int i = 0; i < 10; i++ ) {
			Make(i.ToString(), "Untagged", 0, game.goScore.goNumbers);
		}
		return new[] { game.gameObject, game.mover.gameObject };
	}

	static GameObject Make(string name, string tag = "Untagged", int layer = 0, Transform parent = null, float x = 0, float y = 0) {
		var go = new GameObject(name) { tag = tag, layer = layer };
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y);
		return go;
	}

	static Pixel MakePixel(string name, int layer, Transform parent = null) {
		return MakePixel(Make(name, "Respawn", layer, parent));
	}

	static Pixel MakePixel(GameObject go) {
		go.AddComponent<BoxCollider>();
		return go.AddComponent<Pixel>();
	}

	// A holder of row placeholders, each with two placeholder materials to pick from.
	static Transform Rows(string name, System.Action<GameObject> fit) {
		var holder = Make(name);
		for( int i = 0; i < 2; i++ ) {
			var row = Make(name + i, "Untagged", 0, holder.transform);
			row.AddComponent<Renderer>();
			row.AddComponent<RandomMaterial>().materials = new[] { new Material { name = name + "A" }, new Material { name = name + "B" } };
			fit?.Invoke(row);
		}
		return holder.transform;
	}
}
