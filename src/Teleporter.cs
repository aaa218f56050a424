using UnityEngine;

public class Teleporter : NormalTile
{

    /// <summary>
    /// Returns the first other teleporter found on the board, or null if there is none.
    /// </summary>
    public NormalTile FindOtherTeleporter()
    {
        NormalTile[,] allTiles = map.map;
        foreach (NormalTile nt in allTiles)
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

    /// <summary>
    /// Teleporters do not turn an entity; it keeps its last direction.
    /// </summary>
    public override Vector2 GetPosChange(Entity e)
    {
        return e.GetPreviousDirection();
    }

    void UpdateVisuals()
    {

    }
}
