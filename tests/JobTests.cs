using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps one scene for the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the start, as a player would: commands in, screens out.
/// </summary>
static class Play
{
    /// <summary>
    /// A level code from its first lines and its last; the lines between are open: no walls, and
    /// blank tiles that turn.
    /// </summary>
    public static string Level(string head, string exits = "..-.-.-.-.-..")
    {
        List<string> lines = head.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries).ToList();
        while (lines.Count < 12)
        {
            lines.Add(lines.Count % 2 == 1 ? "..-.-.-.-.-.." : "--o-o-o-o-o--");
        }
        lines.Add(exits);
        return string.Concat(lines);
    }

    /// <summary>
    /// The level code typed in and loaded with Return.
    /// </summary>
    public static Game Load(string code)
    {
        var game = new Game();
        game.Run("type " + code);
        game.Run("press Return");
        game.Run("wait 1");
        return game;
    }

    /// <summary>
    /// Space, then a second for each step: the screen shows the walkers that many steps on.
    /// </summary>
    public static string Walk(Game game, int steps)
    {
        string screen = game.Run("press Space");
        for (int i = 0; i < steps; i++)
        {
            screen = game.Run("wait 1");
        }
        return screen;
    }

    public static string[] Grid(string screen)
    {
        return screen.Split('\n').Take(13).ToArray();
    }

    public static char At(string screen, int col, int row)
    {
        return Grid(screen)[2 + 2 * row][2 + 2 * col];
    }

    public static string[] Walkers(string screen)
    {
        return screen.Split('\n').Where(line => line.StartsWith("dream") || line.StartsWith("nightmare")).ToArray();
    }

    public static Map Map()
    {
        return Object.FindObjectsOfType<Map>()[0];
    }
}

public class JobTests
{
    // A dream entrance over a fixed arrow to the right, and an open board.
    static readonly string Open = Play.Level("..!.-.-.-.-.. ..-.-.-.-.-.. -->-o-o-o-o--");

    [Fact]
    public void BoardIsBuiltFromTheLevelCodeWithAWalkerAtEachActiveEntrance()
    {
        string screen = new Game().Run("wait 0.1");

        Assert.Equal(new[]
        {
            "*.-.-.D.-.-.*",
            ".............",
            "-.o.o.v.o.o.-",
            ".............",
            "-.o.o.o.o.o.-",
            "......+......",
            "!.o.o.o.x=o.N",
            ".............",
            "-.@.o.o.o.@.-",
            ".............",
            "-.o.o.o#o.o.-",
            ".............",
            "*.-.-.!.-.-.*",
        }, Play.Grid(screen));
        Assert.Equal(2, Play.Walkers(screen).Length);
    }

    [Fact]
    public void TypedLevelReplacesTheWholeBoardOnReturn()
    {
        var game = new Game();
        game.Run("type " + Open);
        string screen = game.Run("press Return");

        Assert.Equal(new[]
        {
            "*.D.-.-.-.-.*",
            ".............",
            "-.>.o.o.o.o.-",
            ".............",
            "-.o.o.o.o.o.-",
            ".............",
            "-.o.o.o.o.o.-",
            ".............",
            "-.o.o.o.o.o.-",
            ".............",
            "-.o.o.o.o.o.-",
            ".............",
            "*.-.-.-.-.-.*",
        }, Play.Grid(screen));
        Assert.Single(Play.Walkers(screen));
        Assert.Equal(4, Object.FindObjectsOfType<GameObject>().Count(go => go.name == "*"));
    }

    [Fact]
    public void DragTurnsARotateableTileTowardTheNextAndLeavesAFixedOne()
    {
        var game = new Game();

        Assert.Equal('>', Play.At(game.Run("drag 1 1 2 1"), 1, 1));
        Assert.Equal('v', Play.At(game.Run("drag 2 0 1 0"), 2, 0));
    }

    [Fact]
    public void RightButtonBlanksARotateableTileOnly()
    {
        var game = new Game();
        game.Run("drag 1 1 1 2");

        Assert.Equal('o', Play.At(game.Run("erase 1 1"), 1, 1));
        Assert.Equal('v', Play.At(game.Run("erase 2 0"), 2, 0));
    }

    [Fact]
    public void SpaceStartsAStepAWaveAlongTheArrowsAndBlankTilesKeepTheHeading()
    {
        Game game = Play.Load(Open);

        Assert.Contains("dream at 0,-1 ", game.Run("wait 1"));
        Assert.Contains("dream at 0,0 ", Play.Walk(game, 1));
        Assert.Contains("dream at 1,0 ", game.Run("wait 1"));
        Assert.Contains("dream at 2,0 ", game.Run("wait 1"));
    }

    [Fact]
    public void WallBlocksOwnGateOpensAndOtherSidesGateBlocks()
    {
        // Three dreams over fixed down arrows; below them a wall, a dream gate and a nightmare gate.
        string screen = Play.Walk(Play.Load(Play.Level("..!.!.!.-.-.. ..-.-.-.-.-.. --v-v-v-o-o-- ..#.+.=.-.-..")), 2);

        Assert.Contains("dream at 0,0 ", screen);
        Assert.Contains("dream at 1,1 ", screen);
        Assert.Contains("dream at 2,0 ", screen);
        Assert.Equal("..#...=......", Play.Grid(screen)[3]);
    }

    [Fact]
    public void TeleporterSendsTheWalkerOutOfTheOtherOne()
    {
        // A dream over a fixed down arrow, then a teleporter paired with one in the far column.
        Game game = Play.Load(Play.Level("..!.-.-.-.-.. ..-.-.-.-.-.. --v-o-o-o-o-- ..-.-.-.-.-.. --@-o-o-o-@--"));
        Assert.Contains("heard: teleport", Play.Walk(game, 1));
        Assert.Contains("dream at 4,1 ", game.Run("wait 1"));
        Assert.Contains("dream at 4,2 ", game.Run("wait 1"));
    }

    [Fact]
    public void WalkerWinsAtAnActiveExitAndAnInactiveExitBlocks()
    {
        // Two dreams walk down to the exits below them; only the first is active.
        string screen = Play.Walk(Play.Load(Play.Level("..!.!.-.-.-.. ..-.-.-.-.-.. --v-v-o-o-o--", "..!.-.-.-.-..")), 6);

        Assert.Contains("dream at 0,5 size 1 crowns 0 playing Dream_Exit_Correct_Door", screen);
        Assert.Contains("dream at 1,4 ", screen);
    }

    [Fact]
    public void DreamAndNightmareOnOneTileBothDieAndGo()
    {
        var game = new Game();
        game.Run("wait 1");
        Play.Walk(game, 2);

        string dying = game.Run("wait 0.8");
        Assert.Contains("dream at 2,2 size 1 crowns 0 playing Dream_Exit_Wrong_Door_Dead", dying);
        Assert.Contains("nightmare at 2,2 size 1 crowns 0 playing Monster_Exit_Wrong_Door_Dead", dying);
        Assert.Empty(Play.Walkers(game.Run("wait 0.2")));
    }

    [Fact]
    public void TwoOfOneSideOnOneTileMergeIntoACrownedSuperEntity()
    {
        Game game = Play.Load(Game.Levels["Level2"]);
        Assert.Contains("heard: combine", Play.Walk(game, 4));
        string[] walkers = Play.Walkers(game.Run("wait 1"));

        Assert.StartsWith("dream at 2,2 size 1 crowns 2 ", Assert.Single(walkers));
        Assert.Equal(2, Object.FindObjectsOfType<SuperEntity>().Single().pointValue);

        // Three dreams reach (2,2) on the fifth step: a 2 is made, then merged with the third.
        game = Play.Load(Play.Level("..!.-.!.-.!.. ..-.-.-.-.-.. --v-o->-v-v-- ..-.-.-.-.-.. --v-o-v-<-v-- ..-.-.-.-.-.. -->->-o-<-<--"));
        Play.Walk(game, 4);
        Assert.StartsWith("dream at 2,2 size 1 crowns 3 ", Assert.Single(Play.Walkers(game.Run("wait 1"))));
    }

    [Fact]
    public void SceneButtonLoadsTheNamedSceneAndAnUnknownNameLeavesIt()
    {
        var game = new Game();
        string screen = game.Run("scene Level2");
        Assert.Contains("loaded: Level2", screen);
        Assert.Equal("*.D.-.-.-.D.*", Play.Grid(screen)[0]);

        screen = game.Run("scene Nowhere");
        Assert.Contains("reported: Scene 'Nowhere' couldn't be loaded", screen);
        Assert.Equal("*.D.-.-.-.D.*", Play.Grid(screen)[0]);
    }

    [Fact]
    public void RandomDirectionAvoidsTheExcludedAndPointsTowardOnlyTheFacedNeighbour()
    {
        new Game();
        NormalTile tile = Play.Map().map[1, 1];
        var notAllowed = new List<NormalTile.TileType> { NormalTile.TileType.Up, NormalTile.TileType.Down, NormalTile.TileType.Left };

        for (int i = 0; i < 20; i++)
        {
            tile.RandomDirection(notAllowed);
            Assert.True(tile.PointsToward(tile.pos + new Vector2(1, 0)));
        }
        Assert.False(tile.PointsToward(tile.pos + new Vector2(-1, 0)));
        Assert.False(tile.PointsToward(tile.pos + new Vector2(0, 1)));
        Assert.False(tile.PointsToward(tile.pos + new Vector2(0, -1)));
        Assert.False(tile.PointsToward(tile.pos + new Vector2(2, 0)));
    }
}
