/*
 * Drives one walker on the tile map: its animations, sounds, spawn growth and tile-to-tile motion.
 * Move asks the current tile for a direction, checks the step with the map, updates pos and
 * previousPos and zeroes moveCountdown; Update then slides the transform between those cells over
 * the manager's timing. Teleporters split this motion: the entity slides into the entry
 * teleporter, then snaps to the linked exit once FinishTeleporting fires. The moved flag allows
 * one step until ResetMoved clears it, and map must be set before Start or Update runs.
 */
using UnityEngine;

public class Entity : MonoBehaviour {
	public Animation anim;
	public Map map;

	public string dreamName = "Dream";
	public string nightmareName = "Monster";

	/// <summary>
	/// Clip names are suffixes joined to dreamName or nightmareName, so "Dream" plus "_Jump" plays
	/// "Dream_Jump".
	/// </summary>
	public string idleName = "_Idle_Defaul";
	public string moveName = "_Jump";
	public string winName = "_Exit_Correct_Door";
	public string dieName = "_Exit_Wrong_Door_Dead";
	public string combineName = "_Combine";

	public AudioClip[] jumpSounds;
	public AudioClip combine;
	private AudioSource jump;
	public AudioClip teleport;

	public Tile currentTile;
	public Vector2 pos;
	public Vector2 teleportPos;
	public bool isDream;
	public Vector2 previousDirection;
	public Vector2 previousPos;
	public Vector2 teleportPreviousPos;
	public bool moved;
	public int pointValue;

	public float moveCountdown;
	public float spawnCountdown;

	private bool teleporting;
	private bool finishedTeleporting;

	public void DeleteEverything() {
		Destroy(gameObject);
	}

	// Use this for initialization
	void Start () {
		SetSize ();
		PlayIdle ();
		jump = GetComponent<AudioSource> ();
	}

	public void playCombineSound() {
		GetComponent<AudioSource> ().PlayOneShot (combine, 0.7f);
	}

	public void playTeleportSound() {
		jump.PlayOneShot (teleport, 0.7f);
	}

	public void playSound() {
		if (jumpSounds.Length > 0) {
			int clipIndex = Random.Range (0, jumpSounds.Length);
			jump.PlayOneShot (jumpSounds [clipIndex], 0.7f);
		}
	}

	public void PlayIdle() {
		anim.CrossFade (GetAnimationWord () + idleName);
	}

	public void PlayJump() {
		anim.CrossFade (GetAnimationWord () + moveName);
		anim.CrossFadeQueued (GetAnimationWord () + idleName);
	}

	public void PlayJumpThenWin() {
		anim.CrossFade (GetAnimationWord () + moveName);
		anim.CrossFadeQueued (GetAnimationWord () + winName);
		anim.CrossFadeQueued (GetAnimationWord () + idleName);
	}

	public void PlayJumpThenDie() {
		anim.CrossFade (GetAnimationWord () + moveName);
		anim.CrossFadeQueued (GetAnimationWord () + dieName);
	}

	public void PlayCombine() {
		anim.CrossFade (GetAnimationWord () + combineName);
		playCombineSound ();
	}

	private string GetAnimationWord() {
		if (isDream) {
			return dreamName;
		} else {
			return nightmareName;
		}
	}


	void Update () {
		spawnCountdown += Time.deltaTime;
		SetSize ();
		moveCountdown += Time.deltaTime;

		if (teleporting) {
			// Vector3.Lerp clamps t to 0..1, so the entity waits at the start for
			// timeBeforeMoving, then arrives after moveTime; with 0.2 and 0.5, moveCountdown 0.45
			// gives t 0.5, halfway.
			transform.position = Vector3.Lerp (PosToVector (teleportPreviousPos), PosToVector (teleportPos), (moveCountdown - map.manager.timeBeforeMoving) / map.manager.moveTime);
			if (finishedTeleporting) {
				// Once teleporting finishes, the entity is held on the exit cell instead of the
				// entry lerp.
				transform.position = PosToVector (pos);
			}
		} else {
			transform.position = Vector3.Lerp (PosToVector (previousPos), PosToVector (pos), (moveCountdown - map.manager.timeBeforeMoving) / map.manager.moveTime);
		}
	}

	void SetSize() {
		// Scale grows linearly from zero to full size over spawnTime, then stays capped at 1.
		float size = spawnCountdown / map.manager.spawnTime;
		if (size>1) {
			size = 1;
		}
		transform.localScale = new Vector3 (size,size,size);
	}

	public void Move() {
		if (!moved) {
			PlayJump ();
			Vector2 direction = currentTile.GetPosChange (this);
			RotateBasedOnDir (direction);
			Tile tile = map.AdjacentTile (pos, direction);
			// A refused step keeps the entity on its current tile, though the jump animation still
			// plays.
			if (!map.CanWalk (currentTile, tile, this)) {
				tile = currentTile;
			}
			currentTile.WalkedOff (this);
			if (tile is Teleporter) {
				finishedTeleporting = false;
				teleporting = true;
				Teleporter teleporter = (Teleporter)tile;
				teleportPos = tile.pos;
				teleportPreviousPos = currentTile.pos;
				currentTile = teleporter.FindOtherTeleporter ();
				pos = currentTile.pos;
				previousPos = pos - direction;
				// The delay equals the time Update needs to finish the slide into the entry
				// teleporter.
				Invoke ("FinishTeleporting", map.manager.moveTime + map.manager.timeBeforeMoving);
				playTeleportSound ();
			} else {
				finishedTeleporting = false;
				teleporting = false;
				previousPos = pos;
				pos = tile.pos;
				currentTile = tile;
			}
			moved = true;
			moveCountdown = 0;
			// On a teleport this runs on the exit teleporter, since currentTile was already
			// replaced.
			currentTile.WalkedOn (this);
			previousDirection = direction;
		}
		// The jump sound plays on every call, including when moved blocks the step.
		playSound ();
	}

	void FinishTeleporting() {
		finishedTeleporting = true;
		GoToPos ();
	}

	public void RotateBasedOnDir(Vector2 dir) {
		transform.LookAt (PosToVector (pos + dir));
	}

	public void ResetMoved() {
		moved = false;
	}

	public void GoToPos() {
		transform.position = PosToVector (pos);
	}

	Vector3 PosToVector(Vector2 p) {
		// Grid cells map to world space scaled by the map spacing, at a fixed height of 0.65.
		return new Vector3(p.x * map.distX, 0.65f, p.y * map.distY);
	}

	public Vector2 GetPreviousDirection() {
		return previousDirection;
	}

	public void LevelUp() {
		PlayCombine ();
		// Destruction waits until the current move's slide has finished.
		Destroy (gameObject,map.manager.moveTime + map.manager.timeBeforeMoving);
	}

	public void Win() {
		PlayJumpThenWin ();
	}

	public void Die() {
		PlayJumpThenDie ();
		// Death adds dieTime so the death animation can play before removal.
		Destroy (gameObject, map.manager.moveTime + map.manager.timeBeforeMoving + map.manager.dieTime);
	}
}
