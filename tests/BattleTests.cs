using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The scene lives in statics, so the tests run one at a time, each on a scene of its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the battle through the scene and the input lines of the start.
/// </summary>
public class BattleTests
{
    /// <summary>
    /// The cursor sits here when it marks nothing, off the 10 by 10 grid.
    /// </summary>
    static readonly Vector3 parked = new Vector3(1000, 1000, -1);

    public BattleTests()
    {
        // xUnit makes a new instance for every test, so each test builds its own scene.
        Scene.Build();
    }

    static BattleController Battle => BattleController.instance;

    /// <summary>
    /// Units are clones of prefabs, so their names end in "(Clone)"; Single fails unless exactly
    /// one unit matches.
    /// </summary>
    static Unit Named(string name) => Object.FindObjectsOfType<Unit>().Single(u => u.name == name + "(Clone)");

    static Tile At(int x, int y) => Object.FindObjectsOfType<Tile>().Single(t => t.tileX == x && t.tileY == y);

    static Vector3 Cursor => Object.FindObjectOfType<SelectedUnitCursor>().transform.position;

    /// <summary>
    /// Sorted so that the comparison ignores the order the range is built in.
    /// </summary>
    static IEnumerable<(int, int)> Cells(IEnumerable<Tile> tiles) => tiles.Select(t => (t.tileX, t.tileY)).OrderBy(c => c);

    static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Scene.Do(line);
        }
    }

    [Fact]
    public void SetUpLaysTheGridAndPlacesTheEnemies()
    {
        Tile[] tiles = Object.FindObjectsOfType<Tile>();
        // Each cell gives x * 10 + y, so (6, 8) gives 68; 0 to 99 once each means every cell has
        // exactly one tile.
        Assert.Equal(Enumerable.Range(0, 100), tiles.Select(t => t.tileX * 10 + t.tileY).OrderBy(i => i));
        Assert.All(tiles, t => Assert.Equal(new Vector3(t.tileX, t.tileY, 0), t.transform.position));
        // A corner has 3 neighbours, an edge cell 5 and an inner cell 8, so diagonals count as
        // neighbours.
        Assert.Equal(3, Tilemap.instance.graph[0, 0].neighbors.Count);
        Assert.Equal(5, Tilemap.instance.graph[0, 5].neighbors.Count);
        Assert.Equal(8, Tilemap.instance.graph[5, 5].neighbors.Count);
        Assert.Equal(new[] { Named("Goblin"), Named("Orc") }, Battle.moveOrder);
        Assert.Equal(new Vector3(6, 8, -1), Named("Goblin").transform.position);
        Assert.Same(At(6, 8), Named("Goblin").currentTile);
        Assert.Same(At(8, 1), Named("Orc").currentTile);
        Assert.True(At(6, 8).isOccupied && At(8, 1).isOccupied);
        Assert.IsType<PreBattleState>(Battle.GetState());
    }

    [Fact]
    public void DeploymentPlacesKnightThenMageAndStartsTheTurns()
    {
        Play("click 2 2");
        Assert.Equal(new Vector3(2, 2, -1), Named("Knight").transform.position);
        Assert.True(At(2, 2).isOccupied);
        Assert.IsType<PreBattleState>(Battle.GetState());
        // A click that reaches the occupied tile itself, past the Knight, places nothing.
        Battle.SelectTile(2, 2);
        Assert.IsType<PreBattleState>(Battle.GetState());
        Play("click 6 6");
        Assert.Same(At(6, 6), Named("Mage").currentTile);
        Assert.Same(Named("Knight"), Battle.selectedUnit);
        Assert.IsType<PlayerMoveState>(Battle.GetState());
    }

    [Fact]
    public void TurnsGoByPriorityAndAnEnemyTurnRunsInEnemyMoveState()
    {
        Play("click 2 2", "click 6 6");
        Assert.Equal(new[] { "Goblin", "Mage", "Orc", "Knight" }, Battle.moveOrder.Select(u => u.name.Replace("(Clone)", "")));
        Assert.Equal(new[] { 55f, 50f, 40f, 50f }, Battle.moveOrder.Select(u => u.movePriority));
        // Button 1, held for one frame, ends the Knight's turn as the "right" line does.
        Engine.Press(1);
        Engine.Frame();
        Assert.Same(Named("Goblin"), Battle.selectedUnit);
        Assert.IsType<EnemyMoveState>(Battle.GetState());
        Assert.Equal(new[] { 60f, 60f, 50f, 45f }, Battle.moveOrder.Select(u => u.movePriority));
    }

    [Fact]
    public void PlayerMovesOnlyToAHighlightedTile()
    {
        // The Knight goes to (7, 8) and the Mage to (2, 2); the last click, outside the highlight,
        // moves nothing.
        Play("click 7 8", "click 2 2", "click 7 8", "click 0 0");
        Assert.Same(Named("Knight").transform, Battle.vcam.Follow);
        // A budget of 4: Grass costs 1, Mountain 3, a diagonal step 1 more; occupied tiles are left out.
        Assert.Equal(new[]
        {
            "ggggg*****",
            "gggg**GK**",
            "ggggg*****",
            "ggggmg**mg",
            "ggggmgg*mg",
            "ggggmmmmmg",
            "gggfffgggg",
            "ggMfffgggg",
            "gggfffggOg",
            "gggfffgggg",
        }, Scene.Show().Split(Environment.NewLine)[1..11]);
        // White means the Goblin's tile is not highlighted, because an occupied tile is left out.
        Assert.Equal(Color.white, At(6, 8).GetComponent<SpriteRenderer>().color);
        Play("click 7 5");
        Assert.Equal(new Vector3(7, 5, -1), Named("Knight").transform.position);
        Assert.Same(At(7, 5), Named("Knight").currentTile);
        Assert.True(At(7, 5).isOccupied);
        Assert.False(At(7, 8).isOccupied);
        Assert.IsType<PlayerActionState>(Battle.GetState());
    }

    [Fact]
    public void RightClickEndsThePlayersTurn()
    {
        Play("click 7 8", "click 2 2", "click 7 8", "click 7 5", "right");
        Assert.Same(Named("Mage"), Battle.selectedUnit);
        Assert.IsType<PlayerMoveState>(Battle.GetState());
    }

    [Fact]
    public void EnemyWalksNextToAPlayerUnitInReachElsePasses()
    {
        Play("click 2 2", "click 6 6", "right");
        // The tile above a player unit scores highest.
        Assert.Same(At(6, 7), Named("Goblin").currentTile);
        Assert.Equal(new Vector3(6, 7, -1), Named("Goblin").transform.position);
        Assert.True(At(6, 7).isOccupied);
        Assert.False(At(6, 8).isOccupied);
        Assert.Same(Named("Mage"), Battle.selectedUnit);
        // The Orc has no player unit in reach, so it stays put and play comes back to the Knight.
        Play("right", "right");
        Assert.Equal(new Vector3(8, 1, -1), Named("Orc").transform.position);
        Assert.IsType<PlayerMoveState>(Battle.GetState());
    }

    [Fact]
    public void AClickOnAnEnemyInRangeAttacks()
    {
        // The Knight stands at (6, 7), next to the Goblin at (6, 8).
        Play("click 6 6", "click 2 2", "click 6 6", "click 6 7", "click 6 7");
        Assert.Equal(new[] { Named("Goblin") }, Named("Knight").validAttacks);
        Play("hover 6 8");
        Assert.Equal(new Vector3(6, 8, -1), Cursor);
        Play("hover 5 5");
        Assert.Equal(parked, Cursor);
        // The Orc is out of range, so neither hovering nor clicking marks or attacks it.
        Play("hover 8 1", "click 8 1");
        Assert.Equal(parked, Cursor);
        Assert.IsType<PlayerActionState>(Battle.GetState());
        // The attack on the Goblin ends the Knight's turn, so the Goblin moves next.
        Engine.Point(6, 8);
        Engine.Press(0);
        Engine.Frame();
        Assert.Same(Named("Goblin"), Battle.selectedUnit);
        Assert.IsType<EnemyMoveState>(Battle.GetState());
    }

    [Fact]
    public void PathGoesRoundForestWhereThatIsCheaper()
    {
        Play("click 2 2", "click 6 6", "click 2 2");
        Engine.Point(3, 4);
        Engine.Press(0);
        HashSet<(int, int)> visited = new HashSet<(int, int)>();
        // Rounding each frame's position records the cells passed through while the walk lasts.
        do
        {
            Engine.Frame();
            Vector3 p = Named("Knight").transform.position;
            visited.Add(((int)Math.Round(p.x), (int)Math.Round(p.y)));
        }
        while (Engine.Busy);
        // Going by (2, 3) costs 1 + 2 = 3; going by the forest at (3, 3) costs 3 + 1 = 4.
        Assert.Contains((2, 3), visited);
        Assert.DoesNotContain((3, 3), visited);
        Assert.Same(At(3, 4), Named("Knight").currentTile);
    }

    [Fact]
    public void AttackRangeIsALineForRangeOneAndADiamondForRangeThree()
    {
        Play("click 2 2", "click 6 6");
        Assert.Equal(new[] { (1, 2), (2, 1), (2, 3), (3, 2) }, Cells(Named("Knight").GetAttackRange()));
        (int, int)[] mage =
        {
            (3, 6), (4, 6), (5, 6), (7, 6), (8, 6), (9, 6), (6, 3), (6, 4), (6, 5), (6, 7), (6, 8), (6, 9),
            (5, 5), (5, 7), (7, 5), (7, 7), (4, 4), (4, 8), (8, 4), (8, 8),
        };
        Assert.Equal(mage.OrderBy(c => c), Cells(Named("Mage").GetAttackRange()));
    }

    [Fact]
    public void ADiagonalStepCostsOneMore()
    {
        // Grass straight costs 1, grass diagonally 2, and forest at (3, 3) diagonally 3, so forest
        // costs 2.
        Assert.Equal(1, Tilemap.instance.CostToEnterTile(2, 2, 2, 3));
        Assert.Equal(2, Tilemap.instance.CostToEnterTile(2, 2, 1, 1));
        Assert.Equal(3, Tilemap.instance.CostToEnterTile(2, 2, 3, 3));
    }
}
