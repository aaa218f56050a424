/*
 * Base for every square an entity can stand on, holding its grid position, its settled occupant
 * and the entities that arrived during the current step. WalkedOn queues arrivals in newEntities.
 * FinalizeEntities later makes opposite-realm arrivals destroy each other pairwise and merges the
 * rest into one super entity, which becomes the occupant. Subclasses decide where an arrow points
 * and which way an entity moves next.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Tile : MonoBehaviour
{

    public Entity entity;
    public List<Entity> newEntities;

    public Map map;
    public Vector2 pos;

    // Use this for initialization
    void Start ()
    {
        // newEntities exists only after Start, so WalkedOn, DeleteEverything and FinalizeEntities
        // rely on Start having run.
        newEntities = new List<Entity>();
    }

    /// <summary>
    /// Clears the occupant whichever entity is passed.
    /// </summary>
    public void WalkedOff (Entity e)
    {
        entity = null;
    }

    public virtual void WalkedOn (Entity e)
    {
        newEntities.Add(e);
    }

    public void DeleteEverything()
    {
        foreach (Entity e in newEntities)
        {
            if (e != null)
            {
                e.DeleteEverything();
            }
        }

        if (entity != null)
        {
            entity.DeleteEverything();
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Settles the arrivals of one step. Dream and nightmare arrivals are each sorted by ascending
    /// pointValue and paired off smallest with smallest, and both of each pair die. Dream [1,3]
    /// against nightmare [2] kills dream 1 and nightmare 2, leaving dream 3. If nothing is left the
    /// tile becomes empty.
    /// </summary>
    public void FinalizeEntities()
    {
        List<Entity> dreamNewEntities = new List<Entity>();
        List<Entity> nightmareNewEntities = new List<Entity>();

        for (int i = 0; i < newEntities.Count; ++i)
        {
            if (newEntities[i].isDream)
            {
                dreamNewEntities.Add(newEntities[i]);
            }
            else
            {
                nightmareNewEntities.Add(newEntities[i]);
            }
        }

        newEntities = new List<Entity>();

        //destroy smaller/equal size entities immediately
        dreamNewEntities.Sort((a, b) => a.pointValue.CompareTo(b.pointValue));
        nightmareNewEntities.Sort((a, b) => a.pointValue.CompareTo(b.pointValue));

        while (dreamNewEntities.Count > 0 && nightmareNewEntities.Count > 0)
        {
            dreamNewEntities[0].Die();
            dreamNewEntities.RemoveAt(0);
            nightmareNewEntities[0].Die();
            nightmareNewEntities.RemoveAt(0);
        }

        if (dreamNewEntities.Count == 0 && nightmareNewEntities.Count == 0)
        {
            entity = null;
            return;
        }

        List<Entity> allEntities;
        if (dreamNewEntities.Count > 0)
        {
            allEntities = dreamNewEntities;
        }
        else
        {
            allEntities = nightmareNewEntities;
        }

        // Survivors of one realm merge two at a time from the front, and each new super entity
        // goes to the back, until one remains: [1,1,2] becomes [2,2] and then a single 4. Both
        // merged originals get LevelUp, and one particle effect plays per tile.
        bool merged = false;

        while (allEntities.Count > 1)
        {
            merged = true;

            Entity e1 = allEntities[0];
            allEntities.RemoveAt(0);

            Entity e2 = allEntities[0];
            allEntities.RemoveAt(0);

            Entity newSuper = SpawnSuper(e1, e2);

            e1.LevelUp();
            e2.LevelUp();

            allEntities.Add(newSuper);
        }

        if (merged)
        {
            GameObject mergeParticle = (GameObject)Instantiate(map.manager.combineParticles, transform.position + new Vector3(0, 1.5f, 0), Quaternion.identity);
            Destroy(mergeParticle, map.manager.combineParticlesLifespan);

        }

        // The survivor becomes the occupant and is activated, since a new super entity is created
        // inactive; moved is reset for the next step.
        entity = allEntities[0];
        entity.gameObject.SetActive(true);

        if (entity != null)
        {
            entity.moved = false;
        }
    }

    /// <summary>
    /// Creates an inactive super entity of e1's realm on this tile, worth e1.pointValue +
    /// e2.pointValue. pointValue is set before MakeCrowns reads it, and the crowns are parented so
    /// GoToPos carries them along. It inherits the direction of the higher-valued parent; on a tie
    /// dream supers take (0,1) and nightmare supers (-1,0), the directions entrances give.
    /// </summary>
    public SuperEntity SpawnSuper (Entity e1, Entity e2)
    {
        SuperEntity superPrefab;

        if (e1.isDream)
        {
            superPrefab = map.manager.superDream;
        }
        else
        {
            superPrefab = map.manager.superNightmare;
        }

        SuperEntity se = (SuperEntity)Instantiate(superPrefab, Vector3.zero, Quaternion.identity);
        se.gameObject.SetActive(false);
        se.pointValue = e1.pointValue + e2.pointValue;
        se.transform.parent = map.manager.entityParent.transform;

        se.map = map;

        se.currentTile = this;
        se.moved = false;

        se.MakeCrowns();

        se.pos = pos;
        se.previousPos = pos;

        if (e1.pointValue > e2.pointValue)
        {
            se.previousDirection = e1.previousDirection;
        }
        else if (e2.pointValue > e1.pointValue)
        {
            se.previousDirection = e2.previousDirection;
        }
        else
        {
            if (se.isDream)
            {
                se.previousDirection = new Vector2(0, 1);
            }
            else
            {
                se.previousDirection = new Vector2(-1, 0);
            }
        }

        se.GoToPos();
        se.RotateBasedOnDir(GetPosChange(se));

        return se;
    }

    public abstract bool PointsToward(Vector2 p);

    public abstract Vector2 GetPosChange(Entity e);
}
