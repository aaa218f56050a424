/*
 * Checks the map rules that the walk rests on by calling Map and Tile members directly: where a
 * level code puts walls, who may step from one tile to another, and how walkers that meet on one
 * tile are merged. Each test first builds a scene with a new Game or Play.Load and then takes its
 * single Map through Play.Map. Walker adds extra walkers to that scene for the merge tests.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The rules that the walk rests on, called on the map and tiles of a scene that the start built.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Clones the manager's dream or nightmare template and sets the map, point value and heading
    /// that the tile's merge code reads.
    /// </summary>
    static Entity Walker(Map map, bool isDream, int pointValue, Vector2 heading)
    {
        var entity = (Entity)Object.Instantiate(isDream ? map.manager.dream : map.manager.nightmare, Vector3.zero, Quaternion.identity);
        entity.map = map;
        entity.pointValue = pointValue;
        entity.previousDirection = heading;
        return entity;
    }

    [Fact]
    public void InitPutsWallsBetweenTheColumnsAndRowsThatTheCodeNames()
    {
        // Walls under an entrance, beside a nightmare exit and entrance, between columns and rows.
        Play.Load(Play.Level(@"
            ..-.-.-.-.-..
            ..-.#.-.-.-..
            !#o-o-o-o-o--
            ..-.-.-.-.-..
            --o-o-o-o-o--
            ..-.-.-.-.-..
            --o-o#o-o-o--
            ..-.-.-.#.-..
            --o-o-o-o-o--
            ..-.-.-.-.-..
            --o-o-o-o-o#-"));
        Map map = Play.Map();
        Entity e = map.manager.dream;

        // Wall rows fall between board rows and wall columns between board columns, so a '#' at
        // index 2 + 2 * col + 1 lies between col and col + 1. For example, index 5 in the third
        // board row splits map[1,2] from map[2,2] in both directions.
        Assert.False(map.CanWalk(map.dreamEntrances[1], map.map[1, 0], e));
        Assert.True(map.CanWalk(map.dreamEntrances[0], map.map[0, 0], e));
        Assert.False(map.CanWalk(map.map[0, 0], map.nightmareExits[0], e));
        Assert.False(map.CanWalk(map.map[1, 2], map.map[2, 2], e));
        Assert.False(map.CanWalk(map.map[2, 2], map.map[1, 2], e));
        Assert.True(map.CanWalk(map.map[1, 3], map.map[2, 3], e));
        Assert.False(map.CanWalk(map.map[3, 2], map.map[3, 3], e));
        Assert.True(map.CanWalk(map.map[2, 2], map.map[2, 3], e));
        // The '#' at index 11 of the last board row sits between column 4 and the right-hand
        // nightmare entrance of that row, so entrance 4 is shut and entrance 3 stays open.
        Assert.False(map.CanWalk(map.nightmareEntrances[4], map.map[4, 4], e));
        Assert.True(map.CanWalk(map.nightmareEntrances[3], map.map[4, 3], e));
    }

    [Fact]
    public void CanWalkKeepsOutOfEntrancesAndInactiveExitsAndOpensOnlyOwnGatesForGood()
    {
        new Game();
        Map map = Play.Map();
        Entity dream = map.manager.dream;
        Entity nightmare = map.manager.nightmare;

        // On the default board only bottom exit 2 is active. Exit 0 is inactive, so it turns the
        // dream away.
        Assert.False(map.CanWalk(map.map[2, 0], map.dreamEntrances[2], dream));
        Assert.False(map.CanWalk(map.map[0, 4], map.dreamExits[0], dream));
        Assert.True(map.CanWalk(map.map[2, 4], map.dreamExits[2], nightmare));
        // The order matters here: the nightmare is stopped at the dream gate until the dream's
        // call passes it, and after that the gate lets the nightmare through either way.
        Assert.False(map.CanWalk(map.map[2, 1], map.map[2, 2], nightmare));
        Assert.True(map.CanWalk(map.map[2, 1], map.map[2, 2], dream));
        Assert.True(map.CanWalk(map.map[2, 1], map.map[2, 2], nightmare));
        Assert.True(map.CanWalk(map.map[2, 2], map.map[2, 1], nightmare));
    }

    [Fact]
    public void FinalizeEntitiesPairsTheWeakestFirstAndMergesWhatIsLeft()
    {
        Game game = new Game();
        Map map = Play.Map();
        Tile tile = map.map[1, 3];
        Entity strongest = Walker(map, true, 4, new Vector2(0, 1));
        Entity weakest = Walker(map, true, 1, new Vector2(0, 1));
        Entity middle = Walker(map, true, 2, new Vector2(0, 1));
        Entity foe = Walker(map, false, 1, new Vector2(-1, 0));
        game.Run("wait 0.1");

        tile.WalkedOn(strongest);
        tile.WalkedOn(weakest);
        tile.WalkedOn(middle);
        tile.WalkedOn(foe);
        tile.FinalizeEntities();

        // The weakest dream and the nightmare (1 and 1) pair off first, and the 4 and the 2 that
        // are left merge into 6.
        Assert.Equal(6, Assert.IsType<SuperEntity>(tile.entity).pointValue);
        game.Run("wait 1");
        // Unity's == null holds for destroyed objects, so this checks that all four originals are
        // gone after a second.
        Assert.True(weakest == null && foe == null && strongest == null && middle == null);
        Assert.False(tile.entity == null);
    }

    [Fact]
    public void SpawnSuperTakesTheStrongerHeadingAndOnATieItsSidesOwn()
    {
        new Game();
        Map map = Play.Map();
        Tile tile = map.map[1, 3];
        Entity strong = Walker(map, true, 2, new Vector2(1, 0));
        Entity weak = Walker(map, true, 1, new Vector2(0, -1));

        // The stronger walker's heading (1,0) wins in either order.
        Assert.Equal(new Vector2(1, 0), tile.SpawnSuper(strong, weak).previousDirection);
        Assert.Equal(new Vector2(1, 0), tile.SpawnSuper(weak, strong).previousDirection);
        // On a tie the result takes its side's own heading, (0,1) for dreams and (-1,0) for
        // nightmares, not the heading of the walkers passed in.
        Assert.Equal(new Vector2(0, 1), tile.SpawnSuper(weak, weak).previousDirection);
        Entity nightmare = Walker(map, false, 1, new Vector2(0, 1));
        Assert.Equal(new Vector2(-1, 0), tile.SpawnSuper(nightmare, nightmare).previousDirection);
    }
}
