/*
 * Builds a grid level from a character string and answers movement questions for the entities on
 * it. Init reads the string one character at a time in fixed 13-character lines. It creates arrow
 * tiles, teleporters, walls and gates, plus the dream entrances and exits above and below the grid
 * and the nightmare exits and entrances to its left and right. Walls live in a dictionary keyed by
 * the pair of cells they separate; CanWalk reads it and CheckForOpeningGate removes entries when a
 * gate opens. MoveEntities moves every occupant before any grid tile resolves its arrivals, and
 * DeleteEverything tears the whole level down.
 */
using System.Collections.Generic;

using UnityEngine;

public class Map : MonoBehaviour
{

    /// <summary>
    /// Set by Init; tiles reach the game manager through this for merge prefabs, particles and the
    /// entity parent.
    /// </summary>
    public GameManager manager;

    /// <summary>
    /// Tile prefabs: tile is used for 'o', teleporter for '@', and fixedTile for every other tile
    /// character.
    /// </summary>
    public NormalTile tile;
    public NormalTile fixedTile;
    public Teleporter teleporter;

    /// <summary>
    /// Edge prefabs. Dream entrances sit in row -1 above the grid and dream exits in row height
    /// below it. Nightmare exits sit in column -1 and nightmare entrances in column width.
    /// </summary>
    public SpecialTile nightmareEntrance;
    public SpecialTile nightmareExit;
    public SpecialTile dreamEntrance;
    public SpecialTile dreamExit;

    /// <summary>
    /// Sizes the tile and edge arrays; the parser's fixed line layout fills columns 0 to 4 and rows
    /// 0 to 4.
    /// </summary>
    public int height;
    public int width;
    /// <summary>
    /// World spacing between neighbouring cells: column c sits at x = c * distX and row r at z = r
    /// * distY.
    /// </summary>
    public float distX;
    public float distY;

    /// <summary>
    /// Indexed [column, row]; row 0 borders the dream entrances and row numbers grow toward the
    /// dream exits.
    /// </summary>
    public NormalTile[,] map;

    public SpecialTile[] nightmareEntrances;
    public SpecialTile[] dreamEntrances;
    public SpecialTile[] nightmareExits;
    public SpecialTile[] dreamExits;

    public GameObject tileParent;
    public GameObject wallParent;
    public GameObject entranceExitParent;

    /// <summary>
    /// Corner prefabs; the *Inst fields below hold the clones Init places so DeleteEverything can
    /// destroy them.
    /// </summary>
    public GameObject topCorner;
    public GameObject leftCorner;
    public GameObject rightCorner;
    public GameObject bottomCorner;

    public GameObject topCornerInst;
    public GameObject leftCornerInst;
    public GameObject rightCornerInst;
    public GameObject bottomCornerInst;

    /// <summary>
    /// Each wall is stored twice, under (col1,row1,col2,row2) and under the reverse, so a lookup
    /// finds it whichever way an entity crosses.
    /// </summary>
    private Dictionary<Vector4, Wall> walls;
    /// <summary>
    /// Plain wall prefab; nightmareGate and dreamGate are used instead for '=' and '+' in the level
    /// string.
    /// </summary>
    public Wall wall;

    public Gate nightmareGate;
    public Gate dreamGate;

    public void Init(GameManager gm, string levelCode)
    {
        manager = gm;
        map = new NormalTile[width, height];

        int section = 0; //0 = top dream entrances, 1 = dream walls, 2 = nightmare + walls + normal tiles, 3 = bottom dream exits

        // curOnLine is the character's position within its 13-character line. curRow starts at -1
        // so the first wall line describes walls between the dream entrances (row -1) and row 0.
        int curOnLine = 0;
        int curRow = -1;

        walls = new Dictionary<Vector4, Wall>();
        nightmareEntrances = new SpecialTile[height];
        nightmareExits = new SpecialTile[height];
        dreamEntrances = new SpecialTile[width];
        dreamExits = new SpecialTile[width];

        // Each pass handles the first character and then drops it, so the loop runs once per
        // character. Characters after the dream-exit line land in section 4 and are ignored.
        while (levelCode.Length > 0)
        //first pass make tiles
        {
            if (section == 0)
            {
                // Only the even positions 2 to 10 carry data; (curOnLine - 2) / 2 maps them to
                // columns 0 to 4, e.g. position 6 gives column 2.
                if (curOnLine == 2 || curOnLine == 4 || curOnLine == 6 || curOnLine == 8 || curOnLine == 10)
                {
                    AddDreamEntrance((curOnLine - 2) / 2, levelCode.Substring(0, 1));
                }
            }

            if (section == 1)
            {
                // add line above tile
                if (curOnLine == 2 || curOnLine == 4 || curOnLine == 6 || curOnLine == 8 || curOnLine == 10)
                {
                    // A wall between row curRow and the row below it in one column; with curRow at
                    // -1 it sits between a dream entrance and row 0.
                    AddWall((curOnLine - 2) / 2, (curOnLine - 2) / 2, curRow, curRow + 1, levelCode.Substring(0, 1));
                }
            }

            if (section == 2)
            {
                // Position 0 is this row's left-edge nightmare exit and position 12 its right-edge
                // nightmare entrance.
                if (curOnLine == 0)
                {
                    AddNightmareExit(curRow, levelCode.Substring(0, 1));
                }
                else if (curOnLine == 12) // 0 to 12 = 13
                {
                    AddNightmareEntrance(curRow, levelCode.Substring(0, 1));
                }
                else if (curOnLine % 2 != 0) // if number is odd
                {
                    // Odd positions are walls between horizontal neighbours. Position 1 gives
                    // columns -1 and 0, since C# integer division turns -2/2 into -1. Position 5
                    // gives columns 1 and 2, and position 11 gives 4 and 5.
                    AddWall((curOnLine - 3) / 2, (curOnLine - 1) / 2, curRow, curRow, levelCode.Substring(0, 1));
                }
                else
                {
                    // Even positions 2 to 10 are the tiles of columns 0 to 4.
                    AddTile((curOnLine - 2) / 2, curRow, levelCode.Substring(0, 1));
                }
            }

            if (section == 3)
            {
                if (curOnLine == 2 || curOnLine == 4 || curOnLine == 6 || curOnLine == 8 || curOnLine == 10)
                {
                    AddDreamExit((curOnLine - 2) / 2, levelCode.Substring(0, 1));
                }
            }

            //next line

            curOnLine++;

            // At a line end the sections go 0, 1, then alternate 2 and 1 (3 is turned back to 1),
            // so wall lines and tile rows interleave. Entering section 2 advances the row, and
            // reaching row 5 switches to the dream-exit line. A full level is 13 lines: one
            // entrance line, six wall lines, five tile rows and one exit line, 169 characters in
            // all.
            if (curOnLine >= 13)
            {
                curOnLine = 0;
                section++;

                if (section == 2)
                {
                    curRow++;

                    if (curRow == 5)
                    {
                        section = 3;
                    }
                }
                else if (section == 3)
                {
                    section = 1;
                }


            }

            levelCode = levelCode.Substring(1);

        }

        // The corner pieces sit one spacing outside each grid corner, at cells (-1,-1),
        // (width,height), (-1,height) and (width,-1).
        leftCornerInst = (GameObject)Instantiate(leftCorner, new Vector3(-1 * distX, 0, -1 * distY), Quaternion.identity);
        rightCornerInst = (GameObject)Instantiate(rightCorner, new Vector3(width * distX, 0, height * distY), Quaternion.identity);
        bottomCornerInst = (GameObject)Instantiate(bottomCorner, new Vector3(-1 * distX, 0, height * distY), Quaternion.identity);
        topCornerInst = (GameObject)Instantiate(topCorner, new Vector3(width * distX, 0, -1 * distY), Quaternion.identity);

    }

    /// <summary>
    /// Destroys every tile, edge tile, corner and wall made by Init, and through
    /// Tile.DeleteEverything the entities on them. The arrays are nulled, so Init must run again
    /// before other Map methods are used.
    /// </summary>
    public void DeleteEverything()
    {

        foreach (NormalTile nt in map)
        {
            nt.DeleteEverything();
        }
        map = null;

        foreach (SpecialTile st in nightmareEntrances)
        {
            st.DeleteEverything();
        }
        nightmareEntrances = null;

        foreach (SpecialTile st in nightmareExits)
        {
            st.DeleteEverything();
        }
        nightmareExits = null;

        foreach (SpecialTile st in dreamEntrances)
        {
            st.DeleteEverything();
        }
        dreamEntrances = null;

        foreach (SpecialTile st in dreamExits)
        {
            st.DeleteEverything();
        }
        dreamExits = null;

        Destroy(topCornerInst);
        Destroy(leftCornerInst);
        Destroy(rightCornerInst);
        Destroy(bottomCornerInst);

        // The keys are copied first because removing entries while enumerating walls.Keys itself
        // would throw. Since each wall sits under two keys, the loop meets each wall object twice.
        List<Vector4> allWallKeys = new List<Vector4>(walls.Keys);

        foreach (Vector4 key in allWallKeys)
        {
            if (walls[key].gameObject != null)
            {
                Destroy(walls[key].gameObject);
            }

            walls.Remove(key);
        }

    }

    /// <summary>
    /// Places the wall or gate named by one level character between cells (col1,row1) and
    /// (col2,row2). '-' means an open passage and adds nothing.
    /// </summary>
    void AddWall(int col1, int col2, int row1, int row2, string code)
    {

        if (code == "-")
        {
            return;
        }

        Wall thisWall;

        if (code == "=")
        {
            thisWall = nightmareGate;
        }
        else if (code == "+")
        {
            thisWall = dreamGate;
        }
        else
        {
            thisWall = wall;
        }

        Vector2 item1 = new Vector2(col1, row1);
        Vector2 item2 = new Vector2(col2, row2);

        // The wall stands midway between the two cells at height 1; cells (0,2) and (1,2) give x =
        // 0.5 * distX, z = 2 * distY.
        Vector3 pos = new Vector3((col1 + col2) / 2f * distX, 1, (row1 + row2) / 2f * distY); 
        Vector4 wallKey = new Vector4(item1.x, item1.y, item2.x, item2.y);
        Vector4 wallKey2 = new Vector4(item2.x, item2.y, item1.x, item1.y);

        Wall w = (Wall)Instantiate(thisWall, pos, Quaternion.identity);

        // A wall between two columns is turned 90 degrees about the vertical axis; a wall between
        // rows keeps the prefab's orientation.
        if (col1 != col2)
        {
            w.transform.localEulerAngles = new Vector3(0, 90, 0);
        }

        // Dictionary.Add throws on an existing key, so one cell pair cannot be given a wall twice.
        walls.Add(wallKey, w);
        walls.Add(wallKey2, w);

        w.transform.parent = wallParent.transform;
    }

    /// <summary>
    /// Creates the tile for one level character at [col,row] and links it back to this map. 'o' and
    /// 'x' are blank and '&lt;', '&gt;', '^', 'v' are arrows, where '^' steps to row - 1 and 'v' to
    /// row + 1. '@' makes a teleporter and sets no direction.
    /// </summary>
    void AddTile(int col, int row, string code)
    {

        float horiz = col * distX;
        float vert = row * distY;

        NormalTile nt;

        if (code == "o")
        {
            nt = tile;
        }
        else if (code == "@")
        {
            nt = teleporter;
        }
        else
        {
            nt = fixedTile;
        }

        map[col, row] = (NormalTile)Instantiate(nt, new Vector3(horiz, 0, vert), Quaternion.identity);
        map[col, row].map = this;
        map[col, row].pos = new Vector2(col, row);

        if (code == "o" || code == "x")
        {
            map[col, row].MakeBlank();
        }
        else if (code == "<")
        {
            map[col, row].Rotate(new Vector2(-1, 0));
        }
        else if (code == ">")
        {
            map[col, row].Rotate(new Vector2(1, 0));
        }
        else if (code == "v")
        {
            map[col, row].Rotate(new Vector2(0, 1));
        }
        else if (code == "^")
        {
            map[col, row].Rotate(new Vector2(0, -1));
        }

        map[col, row].transform.parent = tileParent.transform;

    }

    /// <summary>
    /// A dream entrance sits above column col at row -1 and sends entities (0,1), into row 0. '!'
    /// makes it active and any other character inactive.
    /// </summary>
    void AddDreamEntrance(int col, string code)
    {
        float horiz = col * distX;
        float vert = -1 * distY;

        dreamEntrances[col] = (SpecialTile)Instantiate(dreamEntrance, new Vector3(horiz, 0, vert), Quaternion.identity);
        dreamEntrances[col].transform.parent = entranceExitParent.transform;

        dreamEntrances[col].spawnDirection = new Vector2(0, 1);
        dreamEntrances[col].isEntrance = true;
        dreamEntrances[col].isDream = true;
        dreamEntrances[col].map = this;
        dreamEntrances[col].pos = new Vector2(col, -1);

        if (code == "!")
        {
            dreamEntrances[col].SetSpecialTileActive(true);
        }
        else
        {
            dreamEntrances[col].SetSpecialTileActive(false);
        }
    }

    /// <summary>
    /// A dream exit sits below column col at row height and gives no movement, (0,0); only '!'
    /// activates it.
    /// </summary>
    void AddDreamExit(int col, string code)
    {
        float horiz = col * distX;
        float vert = height * distY;

        dreamExits[col] = (SpecialTile)Instantiate(dreamExit, new Vector3(horiz, 0, vert), Quaternion.identity);
        dreamExits[col].transform.parent = entranceExitParent.transform;

        dreamExits[col].spawnDirection = new Vector2(0, 0);
        dreamExits[col].isEntrance = false;
        dreamExits[col].isDream = true;
        dreamExits[col].map = this;
        dreamExits[col].pos = new Vector2(col, height);

        if (code == "!")
        {
            dreamExits[col].SetSpecialTileActive(true);
        }
        else
        {
            dreamExits[col].SetSpecialTileActive(false);
        }
    }

    /// <summary>
    /// A nightmare exit sits left of the grid at column -1 and gives no movement; only '!'
    /// activates it.
    /// </summary>
    void AddNightmareExit(int row, string code)
    {
        float horiz = -1 * distX;
        float vert = row * distY;

        nightmareExits[row] = (SpecialTile)Instantiate(nightmareExit, new Vector3(horiz, 0, vert), Quaternion.identity);
        nightmareExits[row].transform.parent = entranceExitParent.transform;

        nightmareExits[row].spawnDirection = new Vector2(0, 0);
        nightmareExits[row].isEntrance = false;
        nightmareExits[row].isDream = false;
        nightmareExits[row].map = this;
        nightmareExits[row].pos = new Vector2(-1, row);

        if (code == "!")
        {
            nightmareExits[row].SetSpecialTileActive(true);
        }
        else
        {
            nightmareExits[row].SetSpecialTileActive(false);
        }
    }

    /// <summary>
    /// A nightmare entrance sits right of the grid at column width and sends entities (-1,0), into
    /// column width - 1.
    /// </summary>
    void AddNightmareEntrance(int row, string code)
    {
        float horiz = width * distX;
        float vert = row * distY;

        nightmareEntrances[row] = (SpecialTile)Instantiate(nightmareEntrance, new Vector3(horiz, 0, vert), Quaternion.identity);
        nightmareEntrances[row].transform.parent = entranceExitParent.transform;

        nightmareEntrances[row].spawnDirection = new Vector2(-1, 0);
        nightmareEntrances[row].isEntrance = true;
        nightmareEntrances[row].isDream = false;
        nightmareEntrances[row].map = this;
        nightmareEntrances[row].pos = new Vector2(width, row);

        if (code == "!")
        {
            nightmareEntrances[row].SetSpecialTileActive(true);
        }
        else
        {
            nightmareEntrances[row].SetSpecialTileActive(false);
        }
    }

    /// <summary>
    /// Decides whether entity e may step from one tile to another. An entrance can never be
    /// entered, and an inactive edge tile is closed. Otherwise a wall between the two cells blocks
    /// the step, unless it is a gate of e's own realm; with no wall the step is allowed.
    /// </summary>
    public bool CanWalk(Tile from, Tile to, Entity e)
    {

        //entrances and exits
        if (to is SpecialTile)
        {
            SpecialTile st = (SpecialTile)to;

            if (st.isEntrance)
            {
                return false;
            }


            if (!st.isSpecialTileActive)
            {
                return false;
            }
        }

        Vector4 key = new Vector4(from.pos.x, from.pos.y, to.pos.x, to.pos.y);
        Vector4 key2 = new Vector4(to.pos.x, to.pos.y, from.pos.x, from.pos.y); //to switch to and from _walls_

        if (walls.ContainsKey(key))
        {
            return CheckForOpeningGate(key, key2, e);
            //otherwise, there is a wall and you can't get through!
        }

        return true;

    }

    /// <summary>
    /// v1 must be a key in walls, or the indexer throws. A gate whose isDream matches the entity's
    /// opens for good: both keys (v1 and its reverse v2) are removed and the gate object is
    /// destroyed, so later crossings either way find no wall. A plain wall, or a gate of the other
    /// realm, returns false.
    /// </summary>
    public bool CheckForOpeningGate (Vector4 v1, Vector4 v2, Entity e)
    {
        Wall w = walls[v1];

        if (w is Gate)
        {
            Gate g = (Gate)w;

            if (g.isDream == e.isDream)
            {
                walls.Remove(v1);
                walls.Remove(v2);

                Destroy(g.gameObject);

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs one step in two passes. First grid occupants, then entities on dream entrances and
    /// nightmare entrances, are told to Move. Only afterwards does each grid tile's
    /// FinalizeEntities settle what arrived there, so fights and merges see all of this step's
    /// arrivals together. Edge tiles are not finalized here.
    /// </summary>
    public void MoveEntities()
    {

        // nts, edges
        for (int col = 0; col < width; col++)
        {
            for (int row = 0; row < height; row++)
            {
                if (map[col, row].entity != null)
                {
                    map[col, row].entity.Move();
                }
            }
        }

        for (int col = 0; col < width; col++)
        {
            if (dreamEntrances[col].entity != null)
            {
                dreamEntrances[col].entity.Move();
            }
        }

        for (int row = 0; row < height; row++)
        {
            if (nightmareEntrances[row].entity != null)
            {
                nightmareEntrances[row].entity.Move();
            }
        }

        for (int col = 0; col < width; col++)
        {
            for (int row = 0; row < height; row++)
            {
               map[col, row].FinalizeEntities();
            }
        }
    }

    /// <summary>
    /// Returns the tile one step from pos along dir, mapping steps off the grid to edge tiles.
    /// Column -1 gives that row's nightmare exit and column width its nightmare entrance. Row -1
    /// gives that column's dream entrance and row height its dream exit. E.g. pos (0,2), dir (-1,0)
    /// gives nightmareExits[2]. Columns are tested before rows.
    /// </summary>
    public Tile AdjacentTile(Vector2 pos, Vector2 dir)
    {
        int col = (int)pos.x + (int)dir.x;
        int row = (int)pos.y + (int)dir.y;

        if (col < 0)
        {
            return nightmareExits[row];
        }
        else if (col >= width)
        {
            return nightmareEntrances[row];
        }
        else if (row < 0)
        {
            return dreamEntrances[col];
        }
        else if (row >= height)
        {
            return dreamExits[col];
        }
        else
        {
            return map[col, row];
        }
    }

}
