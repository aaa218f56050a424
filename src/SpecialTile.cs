/*
 * Edge tile for entrances and exits that can be switched on or off, showing one of two child forms
 * to match. An entity on it moves along spawnDirection, and stepping onto an active exit of the
 * entity's own realm makes that entity win.
 */
using UnityEngine;

public class SpecialTile : Tile
{

    public bool isSpecialTileActive;
    public bool isEntrance;
    public bool isDream;

    public Vector2 spawnDirection;

    public GameObject activeForm;
    public GameObject inactiveForm;

    void Start()
    {

    }

    void Update()
    {

    }

    public override bool PointsToward(Vector2 p)
    {
        return false;
    }

    public void SetSpecialTileActive(bool b)
    {
        isSpecialTileActive = b;

        UpdateVisuals();
    }

    void UpdateVisuals()
    {

        if (isSpecialTileActive)
        {
            activeForm.SetActive(true);
            inactiveForm.SetActive(false);
        }
        else
        {
            activeForm.SetActive(false);
            inactiveForm.SetActive(true);
        }
    }

    public override Vector2 GetPosChange(Entity e)
    {
        return spawnDirection;
    }

    public override void WalkedOn(Entity e)
    {
        base.WalkedOn(e);

        // An entrance, an inactive exit, or an exit of the other realm only records the entity and
        // awards no win.
        if (!isEntrance && isSpecialTileActive && (isDream == e.isDream))
        {
            e.Win();
        }
    }
}
