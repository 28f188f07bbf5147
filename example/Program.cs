using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cinemachine;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part for the scripts of src/: builds the scene, takes mouse input from
/// standard input and prints what the screen would show.
/// </summary>
public static class Scene
{
    public static void Main()
    {
        Build();
        Console.Write(Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Do(line);
            Console.Write(Show());
        }
    }

    /// <summary>
    /// Builds the battle scene anew and runs it until it waits for input.
    /// </summary>
    public static void Build()
    {
        Engine.Reset();
        BattleController.instance = null;
        Tilemap.instance = null;

        BattleController controller = new GameObject("BattleController").AddComponent<BattleController>();
        controller.vcam = new GameObject("Camera").AddComponent<CinemachineVirtualCamera>();

        new GameObject("Cursor").AddComponent<SelectedUnitCursor>().transform.position = new Vector3(1000, 1000, -1);

        TeamControlller teams = new GameObject("Teams").AddComponent<TeamControlller>();
        Alliance knight = Prefab<Alliance>("Knight", Unit.Team.Alliance, 4, 1, 50);
        knight.battleClass = BattleClass.Knight;
        Alliance mage = Prefab<Alliance>("Mage", Unit.Team.Alliance, 3, 3, 40);
        mage.battleClass = BattleClass.Mage;
        teams.playerTeam = new List<GameObject> { knight.gameObject, mage.gameObject };
        Enemy goblin = Prefab<Enemy>("Goblin", Unit.Team.Enemy, 5, 1, 45);
        goblin.attackWeight = 5;
        Enemy orc = Prefab<Enemy>("Orc", Unit.Team.Enemy, 3, 1, 30);
        orc.attackWeight = 5;
        teams.enemyTeam.Add(new EnemyRoster { enemyObject = goblin.gameObject, enemyPosition = new Vector3(6, 8, -1) });
        teams.enemyTeam.Add(new EnemyRoster { enemyObject = orc.gameObject, enemyPosition = new Vector3(8, 1, -1) });

        new GameObject("Tilemap").AddComponent<Tilemap>().tileTypes = new[] { Ground("Grass", 1), Ground("Forest", 2), Ground("Mountain", 3) };

        Do("");
    }

    /// <summary>
    /// Takes one line of input (click X Y, hover X Y or right) and runs frames until the battle
    /// waits for input again.
    /// </summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int x = 0, y = 0;
        bool cell = words.Length == 3 && int.TryParse(words[1], out x) && int.TryParse(words[2], out y);
        if (cell && (words[0] == "click" || words[0] == "hover"))
        {
            Engine.Point(x, y);
        }
        if (cell && words[0] == "click")
        {
            Engine.Press(0);
        }
        if (words.Length == 1 && words[0] == "right")
        {
            Engine.Press(1);
        }
        do
        {
            Engine.Frame();
        }
        while (Engine.Busy);
    }

    /// <summary>
    /// The state, active unit, camera target and cursor, then the board from row 9 down: a unit's
    /// first letter, * on a highlighted tile, else the first letter of the tile's type.
    /// </summary>
    public static string Show()
    {
        BattleController battle = BattleController.instance;
        StringBuilder screen = new StringBuilder();
        screen.AppendLine(battle.GetState().GetType().Name + ", active: " + battle.selectedUnit?.name
            + ", camera follows: " + battle.vcam.Follow?.name
            + ", cursor: " + Object.FindObjectOfType<SelectedUnitCursor>().transform.position);
        Unit[] units = Object.FindObjectsOfType<Unit>();
        Tile[] tiles = Object.FindObjectsOfType<Tile>();
        for (int y = 9; y >= 0; y--)
        {
            for (int x = 0; x < 10; x++)
            {
                Unit unit = units.FirstOrDefault(u => At(u, x, y));
                Tile tile = tiles.First(t => At(t, x, y));
                screen.Append(unit ? unit.name[0] : tile.GetComponent<SpriteRenderer>().color != Color.white ? '*' : char.ToLower(tile.name[0]));
            }
            screen.AppendLine();
        }
        return screen.ToString();
    }

    static bool At(Component c, int x, int y)
    {
        return Math.Round(c.transform.position.x) == x && Math.Round(c.transform.position.y) == y;
    }

    static T Prefab<T>(string name, Unit.Team team, int movementSpeed, int attackRange, float baseMovePriority) where T : Unit
    {
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        T unit = prefab.AddComponent<T>();
        unit.team = team;
        unit.movementSpeed = movementSpeed;
        unit.attackRange = attackRange;
        unit.baseMovePriority = baseMovePriority;
        return unit;
    }

    /// <summary>
    /// A tile type whose prefab is a blank sprite, highlighted in yellow.
    /// </summary>
    static TileType Ground(string name, float movementCost)
    {
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<Tile>().highlightColor = new Color(1, 1, 0, 1);
        return new TileType { name = name, tilePrefab = prefab, movementCost = movementCost };
    }
}
