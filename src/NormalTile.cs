/*
 * Grid tile that shows one of four arrows or a blank face and tells an entity which way to move
 * next. The private dir value drives both the visible child object, swapped by UpdateVisuals, and
 * the step GetPosChange returns. Rotate, MakeBlank and RandomDirection are the ways to change it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NormalTile : Tile
{

    public GameObject upTile;
    public GameObject rightTile;
    public GameObject leftTile;
    public GameObject downTile;
    public GameObject blankTile;

    /// <summary>
    /// Up steps to row - 1 and Down to row + 1, matching the vectors Rotate and GetPosChange use.
    /// </summary>
    public enum TileType { Up = 0, Down = 1, Left = 2, Right = 3, Blank = 4 };

    private TileType dir;

    public bool rotateable;

    void Start()
    {
        
    }

    void Update()
    {

    }

    public bool IsBlank()
    {
        if (dir == TileType.Blank)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only when p is the orthogonal neighbour the arrow points at; e.g. a Down tile at (2,3)
    /// points toward (2,4). A blank tile points nowhere.
    /// </summary>
    public override bool PointsToward(Vector2 p)
    {
        Vector2 diff = p - pos;

        if (diff.x == -1 && diff.y == 0 && dir == TileType.Left)
        {
            return true;
        }
        if (diff.x == 1 && diff.y == 0 && dir == TileType.Right)
        {
            return true;
        }
        if (diff.x == 0 && diff.y == 1 && dir == TileType.Down)
        {
            return true;
        }
        if (diff.x == 0 && diff.y == -1 && dir == TileType.Up)
        {
            return true;
        }

       return false;
    }

    /// <summary>
    /// Turns the arrow to match a unit step. Any other vector, such as zero or a diagonal, leaves
    /// direction and visuals unchanged, so Rotate never makes a tile blank.
    /// </summary>
    public void Rotate(Vector2 diff)
    {

        TileType newDir;

        if (diff.x == 1 && diff.y == 0)
        {
            newDir = TileType.Right;
        }
        else if (diff.x == -1 && diff.y == 0)
        {
            newDir = TileType.Left;
        }
        else if (diff.x == 0 && diff.y == -1)
        {
            newDir = TileType.Up;
        }
        else if (diff.x == 0 && diff.y == 1)
        {
            newDir = TileType.Down;
        }
        else
        {
            newDir = TileType.Blank;
        }

        if (newDir == TileType.Blank)
        {
            return;
        }

        dir = newDir;

        UpdateVisuals();
    }

    public void MakeBlank()
    {
        dir = TileType.Blank;

        UpdateVisuals();
    }

    /// <summary>
    /// All five faces are switched off first so exactly one stays on; Right is the fallback branch.
    /// </summary>
    void UpdateVisuals()
    {
        blankTile.SetActive(false);
        leftTile.SetActive(false);
        rightTile.SetActive(false);
        upTile.SetActive(false);
        downTile.SetActive(false);

        if (dir == TileType.Blank)
        {
            blankTile.SetActive(true);
        }
        else if (dir == TileType.Up)
        {
            upTile.SetActive(true);
        }
        else if (dir == TileType.Down)
        {
            downTile.SetActive(true);
        }
        else if (dir == TileType.Left)
        {
            leftTile.SetActive(true);
        }
        else
        {
            rightTile.SetActive(true);
        }
    }

    /// <summary>
    /// Draws uniformly among the four arrows until one is not in notAllowed; Random.Range with int
    /// arguments excludes 4, so Blank is never drawn. The list must leave at least one arrow free,
    /// or the loop never ends.
    /// </summary>
    public void RandomDirection(List<TileType> notAllowed)
    {

        bool newDir = false;

        while (!newDir)
        {
            int newInt = Random.Range(0, 4);

            if (newInt == 0)
            {
                dir = TileType.Up;
            }
            else if (newInt == 1)
            {
                dir = TileType.Down;
            }
            else if (newInt == 2)
            {
                dir = TileType.Left;
            }
            else if (newInt == 3)
            {
                dir = TileType.Right;
            }

            if (!notAllowed.Contains(dir))
            {
                newDir = true;
            }


        }

        UpdateVisuals();
    }

    /// <summary>
    /// A blank tile keeps the entity going the way it last moved; an arrow gives a unit step, e.g.
    /// Left returns (-1,0).
    /// </summary>
    public override Vector2 GetPosChange(Entity e)
    {
        if (dir == TileType.Blank)
        {
            return e.GetPreviousDirection();
        }
        else if (dir == TileType.Up)
        {
            return new Vector2(0, -1);
        }
        else if (dir == TileType.Down)
        {
            return new Vector2(0, 1);
        }
        else if (dir == TileType.Left)
        {
            return new Vector2(-1, 0);
        }
        else
        {
            return new Vector2(1, 0);
        }
    }
}
