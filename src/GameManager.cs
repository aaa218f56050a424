/*
 * Runs a level: Start builds the map from levelCode and spawns one entity per active entrance.
 * Each frame reads input: Return reloads from the code typed into the OnGUI field, left-drag
 * rotates a rotateable tile toward the next tile dragged onto, right-click blanks rotateable
 * normal tiles, and Space starts walking. While walking, NextWave asks the map to move the
 * entities each time currentTime passes timeDelay.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	public string levelCode;
	public bool startedWalking;

	public GameObject entityParent;
	public Map map;

	public float timeDelay;
	public float currentTime;

	public float minTimeToSkip;

	public Entity nightmare;
	public Entity dream;

	public SuperEntity superNightmare;
	public SuperEntity superDream;

	public LayerMask normalTileLayer;
	public LayerMask tileLayer;

	public float moveTime;
	public float spawnTime;
	public float timeBeforeMoving;
	public float dieTime;

	public GameObject combineParticles;
	public float combineParticlesLifespan;

	// Use this for initialization
	void Start () {
		map.Init (this, levelCode);
		SpawnEntities ();
	}

	/// <summary>
	/// Climbs the parent chain, but returns default as soon as go has no parent, so a component on
	/// a root object itself is never found.
	/// </summary>
	T FindComponentInHeirarchy<T>(GameObject go) {
		if (go.transform.parent == null) {
			return default(T);
		} else {
			T comp = go.GetComponent<T> ();
			if (comp != null) {
				return comp;
			}
			return FindComponentInHeirarchy<T> (go.transform.parent.gameObject);
		}
	}

	private NormalTile currentTile;
	public string newLevel;

	void OnGUI() {
		newLevel = GUI.TextField (new Rect (10, 10, 200, 20), newLevel);
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Return)) {
			map.DeleteEverything();
			levelCode = newLevel;
			startedWalking = false;
			currentTime = 0;
			map.Init(this,levelCode);
			SpawnEntities();
		}
			// Clearing the drag anchor on release, and every frame once walking has begun, stops
			// any rotation after Space.
			if (Input.GetMouseButtonUp (0) || startedWalking) {
				currentTile = null;
			}
			if (Input.GetMouseButton (0)) {
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit = new RaycastHit ();
				bool hitSomething = Physics.Raycast (ray, out hit, 1000f, tileLayer);
				if (hitSomething) {
					Tile tile = FindComponentInHeirarchy<Tile> (hit.transform.gameObject);
					if (tile != null && tile!=currentTile) {
						if (currentTile!=null) {
							// A tile at (3,2) dragged onto from (2,2) gives dir (1,0).
							Vector2 dir = tile.pos - currentTile.pos;
							if (currentTile.rotateable) {
								currentTile.Rotate (dir);
							}
						}
						// Only normal tiles become the anchor; dragging over other tiles keeps the
						// previous anchor.
						if (tile is NormalTile) {
							currentTile = (NormalTile)tile;
						}
					}
				}
			}
			if (Input.GetMouseButton (1)) {
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit = new RaycastHit ();
				bool hitSomething = Physics.Raycast (ray, out hit, 1000f, tileLayer);
				if (hitSomething) {
					Tile tile = FindComponentInHeirarchy<Tile> (hit.transform.gameObject);
					if (tile != null && tile is NormalTile) {
						NormalTile normal = (NormalTile)tile;
						if (normal.rotateable) {
							normal.MakeBlank ();
						}
					}
				}
			}
		// The timer runs before walking starts too, so the first wave can fire at once after
		// Space.
		currentTime += Time.deltaTime;
		if(Input.GetKeyDown(KeyCode.Space)) {
			startedWalking = true;
		}
		if (startedWalking && currentTime > timeDelay) {
			NextWave ();
		}
	}

	void NextWave() {
		map.MoveEntities ();
		// Resetting after each move spaces waves by timeDelay.
		currentTime = 0;
	}

	void SpawnEntities() {
		foreach (SpecialTile s in map.dreamEntrances) {
			if (s.isSpecialTileActive) {
				PlaceEntity (true, s);
			}
		}
		foreach (SpecialTile s in map.nightmareEntrances) {
			if (s.isSpecialTileActive) {
				PlaceEntity (false, s);
			}
		}
	}

	void PlaceEntity(bool isDream, SpecialTile tile) {
		Entity entity;
		if (isDream) {
			entity = dream;
		} else {
			entity = nightmare;
		}
		// Spawned at the origin; GoToPos places it on the entrance below.
		Entity newEnt = Instantiate (entity, Vector3.zero, Quaternion.identity) as Entity;
		newEnt.pointValue = 1;
		newEnt.transform.parent = entityParent.transform;
		tile.SetSpecialTileActive (true);
		newEnt.map = map;
		newEnt.currentTile = tile;
		newEnt.moved = false;
		newEnt.pos = tile.pos;
		newEnt.previousPos = tile.pos;
		newEnt.GoToPos ();
		// The new entity faces the direction the entrance tile would send it.
		newEnt.RotateBasedOnDir (tile.GetPosChange (newEnt));
		// Linking the tile back to the entity lets the tile refer to its occupant.
		tile.entity = newEnt;
	}
}
