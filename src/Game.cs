/*
 * Runs the game through a static handler that other scripts read for the state, score, enemy
 * count, generator prefabs and the scrolling mover. Each frame it handles the menu keys, retunes
 * weaponizeFactor from the distance scrolled and the live enemy count, and spawns houses ahead of
 * the mover. InitGame returns to the menu, clears objects tagged Respawn and creates a fresh
 * player. OnGameOver stops the scrolling and shows the score.
 */
using UnityEngine;

public enum GameState { InGame = 0, GameOver = 1, InMenu = 2 }

public class Game : MonoBehaviour {
	public static Game handler;
	public int[] screenResX;
	public int weaponizeFactor = 30;
	public int weaponizeAdd = 10;
	public int weaponizeMax = 90;
	public Transform genFloor;
	public Transform genWindow;
	public Transform genRoof;
	public Transform genRoofFire;
	public Transform housePrefab;
	public Transform houseInitPrefab;

	public Transform playerPrefab;
	public Pixel player;
	
	public Transform genRocketFire;
	
	public Mover mover;
	public Score goScore;
	public GameObject goTitle;
	public GameState gameState = GameState.InMenu;

	public int enemyCount;
	public int score;
	
	const int houseDist = 8;
	const float aspectRatio = 1.6f;
	const int houseGen = 8;
	int weaponizeFactorSave;
	
	int generateHouseX;
	int currentResolution;

	// Use this for initialization
	void Awake() {
		// This is set in Awake so that the Start methods of scene objects can already read it.
		handler = this;
		weaponizeFactorSave = weaponizeFactor;
		NextScreenResolution();
	}

	void Start() {
		InitGame();
	}
	
	// Update is called once per frame
	void Update () {
		bool enter = Input.GetKeyDown(KeyCode.Return);
		bool escape = Input.GetKeyDown(KeyCode.Escape);

		switch(gameState) {
			case GameState.GameOver:
				if( enter || escape ) 
					InitGame();
				break;
			case GameState.InGame:
				goTitle.SetActive(false);
				mover.dir = Vector2.right;
				if( escape ) InitGame();
				break;
			case GameState.InMenu:
				goTitle.SetActive(true);
				if( enter ) gameState = GameState.InGame;
				if( escape ) Application.Quit();
				break;
		}
		
		if( Input.GetKeyDown(KeyCode.F1) ) {
			NextScreenResolution();
		}
		
		// With a base of 30, an add of 10 and the mover at x 155, the factor is 30 + 15 = 45.
		weaponizeFactor = weaponizeFactorSave + (int)mover.transform.position.x / weaponizeAdd;
		if( weaponizeFactor > weaponizeMax ) {
			weaponizeFactor = weaponizeMax;
		}
		
		// These steps nudge the factor by 30 toward a band where enemyCount + 1 lies between a
		// tenth and a fifth of it. For example, a factor of 45 with 1 enemy gives 45/10 = 4, which
		// is greater than 2, so the factor becomes 75.
		if( weaponizeFactor / 10 > enemyCount + 1 ) {
			weaponizeFactor += 30;
		}
		if( weaponizeFactor / 5 < enemyCount + 1 ) {
			weaponizeFactor -= 30;
		}
		if( weaponizeFactor > 100 ) {
			weaponizeFactor = 100;
		}
		
		// Each time the mover passes another 8 units, a house is placed 64 units further ahead.
		if( mover.transform.position.x > generateHouseX ) {
			generateHouseX += houseGen;
			Instantiate(housePrefab, new Vector3(generateHouseX+64,0,0), Quaternion.identity);
		}
	}
	
	public void InitGame() {
		gameState = GameState.InMenu;
		score = 0;
		enemyCount = 0;
		mover.pos = Vector2.zero;
		mover.dir = Vector2.zero;
		mover.transform.position = Vector3.zero;
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Respawn");
		foreach( var go in gos ) {
			Destroy(go);
		}
		player = (Instantiate(playerPrefab, transform.position, Quaternion.identity) as Transform).GetComponent<Pixel>();
		generateHouseX = 0;
		
		Instantiate(houseInitPrefab);
		
		goScore.gameObject.SetActive(false);
	}
	
	public void OnGameOver(int pixelPos) {
		gameState = GameState.GameOver;
		mover.dir = Vector2.zero;
		goScore.gameObject.SetActive(true);
		goScore.SetScore(score * 20 + pixelPos * 10);
	}
	
	void NextScreenResolution() {
		// The height is the width times 10/16 in integer math, so a width of 1280 gives 800.
		Screen.SetResolution(screenResX[currentResolution], screenResX[currentResolution] * 10 / 16, false);
		currentResolution++;
		if( currentResolution >= screenResX.Length ) {
			currentResolution = 0;
		}
	}
}
