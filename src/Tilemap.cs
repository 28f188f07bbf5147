/*
 * Builds a 10 by 10 battlefield on start. LoadMapData fills an int grid of tile-type indices,
 * GenerateGraph creates a Node per cell linked to up to eight neighbours, and GenerateMapVisual
 * spawns one tile prefab per cell before placing the enemy roster. The map then registers itself
 * with BattleController. BattleController.FindPathTo and Unit.FindValidTiles use graph and
 * CostToEnterTile for path costs. Tiles must exist before PlaceEnemies looks them up, which is why
 * enemy placement runs at the end of GenerateMapVisual.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Tilemap : MonoBehaviour
{

    public static Tilemap instance;

    public TileType[] tileTypes;

    public TeamControlller teamControlller;

    int mapSizeX = 10;

    int mapSizeY = 10;

    /// <summary>
    /// Tile-type index per cell. Each value must be a valid index into tileTypes.
    /// </summary>
    int[,] tiles;

    public Node[,] graph;


    // Start is called before the first frame update
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        teamControlller = FindObjectOfType<TeamControlller>();

        tiles = new int[mapSizeX, mapSizeY];

        LoadMapData();

        GenerateGraph();

        GenerateMapVisual();

        BattleController.instance.SetMap(this);
    }

    public float CostToEnterTile(int sourceX, int sourceY,int targetX, int targetY)
    {
        // Cost is the entered tile's movementCost, plus 1 when both coordinates change. Example:
        // entering a tile with movementCost 1 diagonally costs 2.
        float cost = tileTypes[tiles[targetX, targetY]].movementCost;

        if (sourceX != targetX && sourceY != targetY)
        {
            cost++;
        }


        return cost;
    }

    /// <summary>
    /// Returns 1 when both coordinates differ and 0 otherwise, regardless of distance. Example:
    /// (0,0) to (3,3) gives 1, and (0,0) to (3,0) gives 0.
    /// </summary>
    public float CalculateAttackRange(int sourceX, int sourceY, int targetX, int targetY)
    {
        float cost = 0;

        if (sourceX != targetX && sourceY != targetY)
        {
            cost++;
        }

        return cost;
    }

    void PlaceEnemies()
    {
        List<Tile> tileList = FindObjectsOfType<Tile>().ToList();

        foreach (EnemyRoster enemy in teamControlller.enemyTeam)
        {
            GameObject enemyGameObject = Instantiate(enemy.enemyObject, enemy.enemyPosition, Quaternion.identity);
            Unit enemyUnit = enemyGameObject.GetComponent<Unit>();
            enemyUnit.movePriority = enemyUnit.baseMovePriority;
            // Enemies join moveOrder here; player units join it later in SelectTile.
            BattleController.instance.moveOrder.Add(enemyUnit);


            // The roster position is cast to int for the lookup, and First throws when it matches
            // no tile.
            enemyUnit.currentTile = tileList.Where(w => w.tileX == (int)enemyGameObject.transform.position.x && w.tileY == (int)enemyGameObject.transform.position.y).First();
            // Marking the tile occupied makes SelectTile placement and FindValidTiles skip it.
            enemyUnit.currentTile.isOccupied = true;
        }
    }


    void LoadMapData()
    {
        for (int x = 0; x < mapSizeX; x++)
        {
            for (int y = 0; y < mapSizeY; y++)
            {
                // Every cell starts as type 0.
                tiles[x, y] = 0;
            }
        }


        // Columns 3 to 5 in rows 0 to 3 become type 1.
        for (int x = 3; x <= 5; x++)
        {
            for (int y = 0; y < 4; y++)
            {
                tiles[x, y] = 1;
                
            }
        }

        // Type 2 cells cover row 4 from x 4 to 8, plus x 4 and x 8 in rows 5 and 6.
        tiles[4, 4] = 2;
        tiles[5, 4] = 2;
        tiles[6, 4] = 2;
        tiles[7, 4] = 2;
        tiles[8, 4] = 2;
        tiles[4, 5] = 2;
        tiles[4, 6] = 2;
        tiles[8, 5] = 2;
        tiles[8, 6] = 2;

    }

    void GenerateGraph()
    {
        graph = new Node[mapSizeX, mapSizeY];

        for (int x = 0; x < mapSizeX; x++)
        {
            for (int y = 0; y < mapSizeY; y++)
            {
                graph[x,y] = new Node();
                graph[x, y].x = x;
                graph[x, y].y = y;
            }
        }
        //then calculate neighbors

        for (int x = 0; x < mapSizeX; x++)
        {
            for (int y = 0; y < mapSizeY; y++)
            {

                // Links up to eight neighbours, and the edge checks keep indices in range. A
                // corner node gets 3 neighbours and an interior node gets 8.
                if (x > 0)
                {
                    graph[x, y].neighbors.Add(graph[x - 1, y]);
                    if (y>0)
                    {
                        graph[x, y].neighbors.Add(graph[x - 1, y-1]);
                    }
                    if (y < mapSizeY - 1)
                    {
                        graph[x, y].neighbors.Add(graph[x - 1, y+1]);
                    }

                }
                if (x < mapSizeX-1)
                {
                    graph[x, y].neighbors.Add(graph[x + 1, y]);
                    if (y > 0)
                    {
                        graph[x, y].neighbors.Add(graph[x + 1, y - 1]);
                    }
                    if (y < mapSizeY - 1)
                    {
                        graph[x, y].neighbors.Add(graph[x + 1, y + 1]);
                    }


                }
                if (y>0)
                {
                    graph[x, y].neighbors.Add(graph[x, y-1]);
                }
                if (y < mapSizeY-1)
                {
                    graph[x, y].neighbors.Add(graph[x, y+1]);
                }
            }
        }
    }

    void GenerateMapVisual()
    {
        for (int x=0; x<mapSizeX;x++)
        {
            for (int y = 0; y < mapSizeY; y++)
            {
                // Each tile's position equals its grid coordinates at z = 0, and the coordinate
                // lookups elsewhere depend on this.
                GameObject tile = Instantiate(tileTypes[tiles[x, y]].tilePrefab, new Vector2(x, y), Quaternion.identity);
                Tile tileComponent = tile.GetComponent<Tile>();
                tileComponent.tileX = x;
                tileComponent.tileY = y;
            }
        }

        // Runs after all tiles exist, because PlaceEnemies finds them with FindObjectsOfType.
        PlaceEnemies();
    }
}
