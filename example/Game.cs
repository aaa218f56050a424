/*
 * Drives the game scripts on the engine classes. The constructor registers one builder per level
 * code in Application.levels, loads the first one and runs a frame. Run turns a text command into
 * input state held in the static Input and GUI classes, then advances the clock by whole
 * 0.1-second frames. Screen samples the active scene into a 13 by 13 character grid and one line
 * per entity. It then empties the heard, loaded and reported lists, so each screen shows only what
 * happened since the one before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: builds each scene from the game's classes, runs its frames on the
/// engine stand-in, feeds in what the player does and tells what the screen shows.
/// </summary>
public class Game
{
    /// <summary>
    /// Every frame advances time by this many seconds, so Invoke and Destroy delays come due to
    /// within one frame.
    /// </summary>
    public const float FrameLength = 0.1f;
    public const string Commands = "type TEXT, press Return|Space, drag C R C R ..., erase C R, wait SECONDS, scene NAME";
    const int TileLayer = 8;

    /// <summary>
    /// The scenes and their level codes: 13 lines of 13 characters, read as Map.Init reads them.
    /// </summary>
    public static readonly Dictionary<string, string> Levels = new Dictionary<string, string>
    {
        ["Level1"] = string.Concat(
            "..-.-.!.-.-..",
            "..-.-.-.-.-..",
            "--o-o-v-o-o--",
            "..-.-.-.-.-..",
            "--o-o-o-o-o--",
            "..-.-.+.-.-..",
            "!-o-o-o-x=o-!",
            "..-.-.-.-.-..",
            "--@-o-o-o-@--",
            "..-.-.-.-.-..",
            "--o-o-o#o-o--",
            "..-.-.-.-.-..",
            "..-.-.!.-.-.."),
        ["Level2"] = string.Concat(
            "..!.-.-.-.!..",
            "..-.-.-.-.-..",
            "--v-o-o-o-v--",
            "..-.-.-.-.-..",
            "--v-o-o-o-v--",
            "..-.-.-.-.-..",
            "-->-o-v-o-<--",
            "..-.-.-.-.-..",
            "--o-o-o-o-o--",
            "..-.-.-.-.-..",
            "--o-o-o-o-o--",
            "..-.-.-.-.-..",
            "..-.-.!.-.-.."),
    };

    /// <summary>
    /// Names of the levels built since Screen last reported them; Tell empties it.
    /// </summary>
    readonly List<string> loaded = new List<string>();

    public Game()
    {
        foreach (KeyValuePair<string, string> level in Levels)
        {
            // Each closure captures its own loop variable, so each scene name builds its own code,
            // and building records the name for Screen.
            Application.levels[level.Key] = () =>
            {
                BuildScene(level.Value);
                loaded.Add(level.Key);
            };
        }
        Application.LoadLevel(Levels.Keys.First());
        // One frame lets the newly built behaviours run Start, then Update and OnGUI, before the
        // first Screen.
        Engine.Frame(FrameLength);
    }

    /// <summary>
    /// Carries out one command of the player's and tells what the screen shows after it.
    /// </summary>
    public string Run(string command)
    {
        // Split drops empty entries, so extra spaces between words do no harm; an empty line has
        // no first word and falls through to the help text.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "type":
                // The text is cut from the raw command rather than from the split words, so inner
                // spacing survives: "type x  y" gives "x  y". GUI.typed is cleared at the end of
                // the frame, so TextField sees it for exactly that frame.
                GUI.typed = command.Trim().Substring(4).Trim();
                Frames(1);
                break;
            case "press":
                // Enum.Parse is case-sensitive here, so a name such as "return" throws
                // ArgumentException and a missing word throws IndexOutOfRangeException; the
                // reading loop in Program catches both.
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                Frames(1);
                break;
            case "drag":
                // Words are read in column-row pairs, and a trailing odd word is ignored. "drag 0
                // 0 1 0" holds the left button over (0,0) for one frame and over (1,0) for
                // another, then runs a release frame in which GetMouseButtonUp(0) is true.
                for (int i = 1; i + 1 < words.Length; i += 2)
                {
                    PointAt(words[i], words[i + 1]);
                    Input.SetMouseButton(0, true);
                    Frames(1);
                }
                Input.SetMouseButton(0, false);
                Frames(1);
                break;
            case "erase":
                // The right button is held over the cell for one frame; no frame is run for its
                // release here.
                PointAt(words[1], words[2]);
                Input.SetMouseButton(1, true);
                Frames(1);
                Input.SetMouseButton(1, false);
                break;
            case "wait":
                // For example, "wait 2" runs 20 frames, while "wait 0.04" rounds 0.4 to 0 and runs
                // none.
                Frames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameLength));
                break;
            case "scene":
                // Uses the first active ChooseLevel; with none, indexing the empty array throws
                // IndexOutOfRangeException.
                Object.FindObjectsOfType<ChooseLevel>()[0].ChangeToScene(words[1]);
                Frames(1);
                break;
            default:
                // An unknown or empty command runs no frame and shows no screen.
                return $"commands: {Commands}\n";
        }
        return Screen();
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(FrameLength);
        }
    }

    static void PointAt(string column, string row)
    {
        Map map = Object.FindObjectsOfType<Map>()[0];
        // Column and row become screen x and y, scaled by the map's spacing. The camera maps
        // screen (x, y) to world (x, z), so with spacing 1, "drag 2 3" points at world x 2, z 3.
        Input.mousePosition = new Vector3(int.Parse(column) * map.distX, int.Parse(row) * map.distY, 0);
    }

    /// <summary>
    /// The board from above, laid out as a level code is, the entities, the text field, and what
    /// was heard, loaded and reported since the last time.
    /// </summary>
    public string Screen()
    {
        Map map = Object.FindObjectsOfType<Map>()[0];
        var grid = new char[13, 13];
        for (int row = 0; row < 13; row++)
        {
            for (int col = 0; col < 13; col++)
            {
                grid[row, col] = '.';
            }
        }
        // Art pieces are objects with one-character names and are drawn as that character.
        // FindObjectsOfType skips everything under the inactive Prefabs root and every face
        // switched off, so only visible faces appear, and a later object in the same cell
        // overwrites an earlier one.
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>().Where(go => go.name.Length == 1))
        {
            Put(grid, map, go.transform.position, go.name[0]);
        }
        Entity[] entities = Object.FindObjectsOfType<Entity>();
        foreach (Entity entity in entities)
        {
            // Entities are drawn after the art, so they cover the tile beneath them.
            Put(grid, map, entity.transform.position, entity.isDream ? 'D' : 'N');
        }
        var screen = new StringBuilder();
        for (int row = 0; row < 13; row++)
        {
            for (int col = 0; col < 13; col++)
            {
                screen.Append(grid[row, col]);
            }
            screen.AppendLine();
        }
        foreach (Entity entity in entities)
        {
            Vector3 p = entity.transform.position;
            int crowns = entity.transform.Cast<Transform>().Count(child => child.gameObject.name == "Crown");
            screen.AppendLine(FormattableString.Invariant(
                $"{(entity.isDream ? "dream" : "nightmare")} at {Math.Round(p.x / map.distX)},{Math.Round(p.z / map.distY)} size {entity.transform.localScale.x:0.##} crowns {crowns} playing {entity.anim.playing}"));
        }
        screen.AppendLine($"level text: {Object.FindObjectsOfType<GameManager>()[0].newLevel}");
        Tell(screen, "heard", AudioSource.heard);
        Tell(screen, "loaded", loaded);
        Tell(screen, "reported", Engine.reports);
        return screen.ToString();
    }

    static void Put(char[,] grid, Map map, Vector3 position, char shown)
    {
        // Grid cells are half a map unit wide and offset by 2. X 0 lands in column 2 and x 4 in
        // column 10, the tile columns of a level code, while x 0.5 lands in gap column 3. A
        // position that rounds outside 0..12, such as x -1.5 (column -1), is not drawn.
        int col = (int)Math.Round(position.x / map.distX * 2) + 2;
        int row = (int)Math.Round(position.z / map.distY * 2) + 2;
        if (col >= 0 && col < 13 && row >= 0 && row < 13)
        {
            grid[row, col] = shown;
        }
    }

    static void Tell(StringBuilder screen, string what, List<string> lines)
    {
        foreach (string line in lines)
        {
            screen.AppendLine($"{what}: {line}");
        }
        // Clearing here also empties the static lists held by Engine and AudioSource, which is
        // what makes each Screen show only news.
        lines.Clear();
    }

    /// <summary>
    /// A scene as the engine would load it: a camera, the level select, the game manager with its
    /// map, and the prefabs under an inactive root, their art blank objects with a name.
    /// </summary>
    static void BuildScene(string levelCode)
    {
        new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(2, 10, 2);
        new GameObject("LevelSelect").AddComponent<ChooseLevel>();
        var prefabs = new GameObject("Prefabs");
        // The root is inactive, so the templates under it never run Start or Update and never show
        // on screen or in ray casts. Their own active flags stay true, so copies made by
        // Instantiate come out active.
        prefabs.SetActive(false);

        var managerObject = new GameObject("GameManager");
        GameManager manager = managerObject.AddComponent<GameManager>();
        Map map = managerObject.AddComponent<Map>();
        manager.map = map;
        manager.levelCode = levelCode;
        manager.newLevel = "";
        manager.timeDelay = 0.95f;
        manager.moveTime = 0.5f;
        manager.spawnTime = 0.5f;
        manager.timeBeforeMoving = 0.2f;
        manager.dieTime = 0.2f;
        manager.combineParticlesLifespan = 1f;
        // Tile prefabs sit on layer 8, so the mask is 1 << 8 = 256, which the ray cast tests
        // against each object's layer.
        manager.tileLayer = 1 << TileLayer;
        manager.entityParent = new GameObject("Entities");
        manager.dream = Walker<Entity>(prefabs, "Dream", true);
        manager.nightmare = Walker<Entity>(prefabs, "Nightmare", false);
        manager.superDream = Walker<SuperEntity>(prefabs, "SuperDream", true);
        manager.superNightmare = Walker<SuperEntity>(prefabs, "SuperNightmare", false);
        manager.combineParticles = Art(prefabs, "CombineParticles");

        map.width = 5;
        map.height = 5;
        map.distX = 1;
        map.distY = 1;
        map.tileParent = new GameObject("Tiles");
        map.wallParent = new GameObject("Walls");
        map.entranceExitParent = new GameObject("EntrancesAndExits");
        // A rotatable tile first shows '^'; the fixed tile shares the arrow faces but has 'x' as
        // its blank face.
        map.tile = Tile<NormalTile>(prefabs, "Tile", "^v<>o");
        map.tile.rotateable = true;
        map.fixedTile = Tile<NormalTile>(prefabs, "FixedTile", "^v<>x");
        map.teleporter = Tile<Teleporter>(prefabs, "Teleporter", "@@@@@");
        map.dreamEntrance = Special(prefabs, "DreamEntrance");
        map.dreamExit = Special(prefabs, "DreamExit");
        map.nightmareEntrance = Special(prefabs, "NightmareEntrance");
        map.nightmareExit = Special(prefabs, "NightmareExit");
        // Walls and gates sit on layer 0, outside the tile mask, and Screen draws them by their
        // one-character names.
        map.wall = Prefab<Wall>(prefabs, "#", 0);
        map.nightmareGate = Prefab<Gate>(prefabs, "=", 0);
        map.dreamGate = Prefab<Gate>(prefabs, "+", 0);
        map.dreamGate.isDream = true;
        map.topCorner = Art(prefabs, "*");
        map.leftCorner = Art(prefabs, "*");
        map.rightCorner = Art(prefabs, "*");
        map.bottomCorner = Art(prefabs, "*");
    }

    static GameObject Art(GameObject parent, string name, bool active = true)
    {
        // A new piece takes its parent's layer, so the faces of a tile prefab also land on the
        // tile layer.
        var art = new GameObject(name) { layer = parent.layer };
        art.transform.parent = parent.transform;
        art.SetActive(active);
        return art;
    }

    static T Prefab<T>(GameObject prefabs, string name, int layer) where T : Component
    {
        GameObject prefab = Art(prefabs, name);
        // The layer is set here, before Tile or Special makes the face children, so those children
        // inherit it.
        prefab.layer = layer;
        return prefab.AddComponent<T>();
    }

    // The faces, one character each: up, down, left, right and blank; up shows at first.
    static T Tile<T>(GameObject prefabs, string name, string faces) where T : NormalTile
    {
        T tile = Prefab<T>(prefabs, name, TileLayer);
        // The faces string needs at least five characters, or Substring throws.
        tile.upTile = Art(tile.gameObject, faces.Substring(0, 1));
        tile.downTile = Art(tile.gameObject, faces.Substring(1, 1), false);
        tile.leftTile = Art(tile.gameObject, faces.Substring(2, 1), false);
        tile.rightTile = Art(tile.gameObject, faces.Substring(3, 1), false);
        tile.blankTile = Art(tile.gameObject, faces.Substring(4, 1), false);
        return tile;
    }

    static SpecialTile Special(GameObject prefabs, string name)
    {
        SpecialTile tile = Prefab<SpecialTile>(prefabs, name, TileLayer);
        tile.activeForm = Art(tile.gameObject, "!");
        tile.inactiveForm = Art(tile.gameObject, "-");
        return tile;
    }

    static T Walker<T>(GameObject prefabs, string name, bool isDream) where T : Entity
    {
        T entity = Prefab<T>(prefabs, name, 0);
        entity.isDream = isDream;
        // The Animation lets the entity line report anim.playing, and the AudioSource makes
        // PlayOneShot calls land in AudioSource.heard.
        entity.anim = entity.gameObject.AddComponent<Animation>();
        // A clip lasts as long as a step: the wait before moving and the move.
        entity.anim.clipLength = 0.7f;
        entity.gameObject.AddComponent<AudioSource>();
        entity.jumpSounds = new[] { Clip("jump1"), Clip("jump2") };
        entity.combine = Clip("combine");
        entity.teleport = Clip("teleport");
        if (entity is SuperEntity super)
        {
            // The crown template sits under the inactive root; Screen counts an entity's direct
            // children named Crown.
            super.crown = Art(prefabs, "Crown");
            super.distBetweenCrowns = 0.3f;
            super.yDirFirstCrown = 1f;
        }
        return entity;
    }

    static AudioClip Clip(string name)
    {
        // A clip carries only its name, and that name is what AudioSource records as heard.
        return new AudioClip { name = name };
    }
}
