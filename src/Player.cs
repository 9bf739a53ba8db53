/*
 * While in game, reads the movement and fire axes each frame and turns each pair into a
 * single-axis direction for the Pixel and the Shooter. It keeps the player inside minPos and
 * maxPos. On death it spawns a corpse and ends the game, passing its x position.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public Pixel shotType;
	public Vector2 minPos;

	public Vector2 maxPos;

	public Pixel playerDeadPrefab;
	Pixel pixel;

	Shooter shooter;

	float axisXMoveOld;
	float axisYMoveOld;
	float axisXFireOld;
	float axisYFireOld;

	/// <summary>
	/// Holds the axis whose sign changed most recently, which breaks ties when both axes have equal
	/// strength.
	/// </summary>
	Axis lastMove;
	Axis lastFire;

	Vector2 oldDir = Vector2.zero;

	enum Axis {
		Zero, X, Y
	}

	void Awake() {
		pixel = GetComponent<Pixel>();
		shooter = GetComponent<Shooter>();
		transform.parent = Game.handler.mover.transform;
	}
	
	void Update() {
		if( Game.handler.gameState != GameState.InGame ) return;

		float axisX = Input.GetAxis("Horizontal");
		float axisY = Input.GetAxis("Vertical");
		float axisFireX = Input.GetAxis("HFire");
		float axisFireY = Input.GetAxis("VFire");

		// Y is checked after X, so if both signs change in the same frame, Y wins.
		if(System.Math.Sign(axisX) != axisXMoveOld) {
			lastMove = Axis.X;
		}
		if(System.Math.Sign(axisY) != axisYMoveOld) {
			lastMove = Axis.Y;
		}
		if(System.Math.Sign(axisFireX) != axisXFireOld) {
			lastFire = Axis.X;
		}
		if(System.Math.Sign(axisFireY) != axisYFireOld) {
			lastFire = Axis.Y;
		}

		axisXMoveOld = System.Math.Sign(axisX);
		axisYMoveOld = System.Math.Sign(axisY);
		axisXFireOld = System.Math.Sign(axisFireX);
		axisYFireOld = System.Math.Sign(axisFireY);

		oldDir = pixel.dir;
		pixel.dir = GetInputDir(axisX, axisY, lastMove);

		// The bounds are tested on the rounded position, the same rounding Pixel uses when
		// drawing.
		if( pixel.dir.x < 0 && Mathf.Round(pixel.pos.x) <= minPos.x ) pixel.dir.x = 0;
		if( pixel.dir.x > 0 && Mathf.Round(pixel.pos.x) >= maxPos.x ) pixel.dir.x = 0;
		if( pixel.dir.y < 0 && Mathf.Round(pixel.pos.y) <= minPos.y ) pixel.dir.y = 0;
		if( pixel.dir.y > 0 && Mathf.Round(pixel.pos.y) >= maxPos.y ) pixel.dir.y = 0;

		if( oldDir != pixel.dir) {
			// On a turn, the position snaps to its cell and steps 0.51 in the new direction, so
			// the next rounding moves it by a whole cell at once.
			pixel.pos.x = Mathf.Round(pixel.pos.x) + pixel.dir.x*0.51f;
			pixel.pos.y = Mathf.Round(pixel.pos.y) + pixel.dir.y*0.51f;
		}
		

		Vector2 fireDir = GetInputDir(axisFireX, axisFireY, lastFire);
		if( fireDir != Vector2.zero ) {
			// Shots are parented to the mover, as the player is, so they scroll with the world.
			shooter.Shoot(fireDir, transform.parent);
		}
	}
	
	Vector2 GetInputDir(float axisX, float axisY, Axis lastChange) {
		Vector2 dirX = new Vector2(Mathf.Sign(axisX), 0);
		Vector2 dirY = new Vector2(0, Mathf.Sign(axisY));

		if( axisX == 0 && axisY == 0 ) {
			return Vector2.zero;
		}

		if( axisY == 0 ) {
			return dirX;
		}
		if( axisX == 0 ) {
			return dirY;
		}

		if( Mathf.Abs(axisX) > Mathf.Abs(axisY) ) {
			return dirX;
		} else if( Mathf.Abs(axisY) > Mathf.Abs(axisX) ) {
			return dirY;
		} else {
			if(lastChange == Axis.X) {
				return dirX;
			} else {
				return dirY;
			}
		}
	}

	void OnDeath() {
		Instantiate(playerDeadPrefab, transform.position, Quaternion.identity);
		Game.handler.OnGameOver((int)transform.position.x);
	}
}
