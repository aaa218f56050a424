/*
 * Tile that lets entities keep their last direction and can find another teleporter on the same
 * map.
 */
using UnityEngine;

public class Teleporter : NormalTile
{

    /// <summary>
    /// Returns the first Teleporter other than this one met while scanning map.map, or null when
    /// there is none.
    /// </summary>
    public NormalTile FindOtherTeleporter()
    {
        foreach (NormalTile nt in map.map)
        {
            if (nt is Teleporter)
            {
                if (nt != this)
                {
                    return nt;
                }
            }
        }

        return null;

    }

    public override Vector2 GetPosChange(Entity e)
    {
        return e.GetPreviousDirection();
    }

    void UpdateVisuals()
    {

    }
}
