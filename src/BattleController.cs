/*
 * Runs the battle turn loop as a state machine. It starts in PreBattleState, where tile clicks
 * place player units, and then cycles through NextTurnState and the player or enemy move states.
 * Tile and Unit mouse handlers reach it through the static instance with SelectTile and
 * SelectUnit, and Tilemap registers itself through SetMap. NextTurn picks the active unit from
 * moveOrder by priority. FindPathTo runs a shortest-path search over Tilemap.instance.graph and
 * passes the path to the current state's Move coroutine, while enemy turns go through
 * EnemyFindMoves, which asks the Enemy component for a target tile.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Cinemachine;

public class BattleController : StateManager
{
    /// <summary>
    /// Singleton set in Start. Tile and Unit reach the controller through it, and a second
    /// controller destroys its own GameObject.
    /// </summary>
    public static BattleController instance;

    public Unit selectedUnit;

    public CinemachineVirtualCamera vcam;

    /// <summary>
    /// Turn queue filled by Tilemap.PlaceEnemies and SelectTile. NextTurn re-sorts it and moves the
    /// acting unit to the end.
    /// </summary>
    public List<Unit> moveOrder;

    bool movement;

    /// <summary>
    /// Last path built by FindPathTo, ordered from source to target; null until a search reaches
    /// its target.
    /// </summary>
    List<Node> currentPath;

    TeamControlller teamControlller;

    Vector3 lastPoint = new Vector3(0,0,0);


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

        // Battle begins in pre-battle placement, the state SelectTile checks before spawning
        // player units.
        SetState(new PreBattleState(this));

        teamControlller = FindObjectOfType<TeamControlller>();
    }

    public void SetCameraTarget(Transform target)
    {
        vcam.Follow = target;
    }

    // Update is called once per frame
    void Update()
    {
        // A right-click during the player's move or action phase ends the turn. Because && binds
        // tighter than ||, each half needs both the click and one of the two states.
        if(Input.GetMouseButtonDown(1) && GetState().GetType() == typeof (PlayerActionState) ||
            Input.GetMouseButtonDown(1) && GetState().GetType() == typeof(PlayerMoveState))
        {
            SetState(new NextTurnState(this));
        }

        if (currentPath != null)
        {
            int currNode = 0;
            // Steps through consecutive node pairs of the current path, building the segment
            // endpoints at z = 0.
            while (currNode < currentPath.Count - 1)
            {
                Vector3 start = new Vector3(currentPath[currNode].x, currentPath[currNode].y, 0);
                Vector3 end = new Vector3(currentPath[currNode + 1].x, currentPath[currNode + 1].y, 0);

                currNode++;
            }
        }

    }

    public void SetActiveUnit(Unit unit)
    {
        selectedUnit = unit;
        // The selected flag drives Unit.Update, which puts the shared cursor on this unit during
        // move states.
        selectedUnit.selected = true;
        Debug.Log(selectedUnit.name + " is now active");
    }


    /// <summary>
    /// In pre-battle each click on a free tile places the next player unit; afterwards a click on a
    /// reachable tile moves the selected unit.
    /// </summary>
    public void SelectTile(int tileX, int tileY)
    {
        List<Tile> tileList = FindObjectsOfType<Tile>().ToList();
        // First throws InvalidOperationException when no Tile has these coordinates.
        Tile tile = tileList.Where(w => w.tileX == tileX && w.tileY == tileY).First();

        if (GetState().GetType() == typeof(PreBattleState))

        {
            if (tile != null && !tile.isOccupied)
            {
                tile.isOccupied = true;
                // Spawns the front prefab of the player team at z = -1; tiles sit at z = 0.
                GameObject unitObj = Instantiate(teamControlller.playerTeam[0], new Vector3(tileX, tileY, -1), Quaternion.identity);

                Unit unit = unitObj.GetComponent<Unit>();
                unit.movePriority = unit.baseMovePriority;

                unit.currentTile = tile;
                Debug.Log(unit.GetType());
                moveOrder.Add(unit);

                // Consumes the prefab list. Once it is empty, placement ends and the first turn
                // starts.
                teamControlller.playerTeam.RemoveAt(0);
                if (teamControlller.playerTeam.Count == 0)
                {
                    SetState(new NextTurnState(this));
                }
            }
        }

        // Moves only to tiles that FindValidTiles collected for the selected unit.
        if (GetState().GetType() == typeof(PlayerMoveState) && selectedUnit != null && selectedUnit.validMoves.Contains(tile))
        {
            FindPathTo(selectedUnit,tile);
            selectedUnit.ResetHighlights();

        }




        else return;

    }
    public void SelectUnit(Unit unit)
    {
        // Acts only when the clicked unit is already the selected one during PlayerMoveState.
        if (GetState().GetType() == typeof(PlayerMoveState) && selectedUnit == unit)
        {
            // A selected unit is first cleared and unhighlighted. The lines after it still
            // reselect the unit, refresh its tile and recompute its reachable tiles.
            if (unit.selected == true)
            {
                unit.selected = false;
                selectedUnit = null;
                unit.ResetHighlights();
            }
            else selectedUnit.selected = false;
            unit.selected = true;
            SetActiveUnit(unit);
            SetCameraTarget(unit.transform);
            unit.tileList = FindObjectsOfType<Tile>().ToList();
            // Re-derives currentTile from the transform, with x and y cast to int, because
            // movement changes the position.
            unit.currentTile = unit.tileList.Where(w => w.tileX == (int)unit.gameObject.transform.position.x && w.tileY == (int)unit.gameObject.transform.position.y).First();
            unit.ResetHighlights();
            unit.FindValidTiles(selectedUnit);
            unit.HighlightTiles();
        }
        else return;


    }

    public void NextTurn()
    {
        // The highest movePriority acts first, and every unit then gains 10. Example: A at 5 and B
        // at 3, both at base, sort as A, B and rise to 15 and 13. A acts, resets to 5 and goes
        // last, so on the next turn B, now at 13, leads.
        moveOrder = moveOrder.OrderByDescending(o => o.movePriority).ToList();
        foreach (Unit unit in moveOrder)
        {
            unit.movePriority = unit.movePriority + 10;
        }

        if (selectedUnit != null)
        {
            selectedUnit.selected = false;
        }

        // moveOrder must hold at least one unit here, or the indexing throws.
        SetActiveUnit(moveOrder[0]);
        moveOrder.RemoveAt(0);
        selectedUnit.movePriority = selectedUnit.baseMovePriority;
        moveOrder.Add(selectedUnit);

        List<Tile> tileList = FindObjectsOfType<Tile>().ToList();

        // FirstOrDefault yields null when the unit's float position does not equal any tile's
        // coordinates exactly.
        selectedUnit.currentTile = tileList.Where(w => w.tileX == selectedUnit.transform.position.x && w.tileY == selectedUnit.transform.position.y).FirstOrDefault();

        // The team decides whether the player or the enemy move state drives the turn.
        if (selectedUnit.team == Unit.Team.Alliance)
        {
            SetState(new PlayerMoveState(this));
        }
        else
        {
            SetState(new EnemyMoveState(this));
        }


    }


    public void FindPathTo(Unit unit, Tile destinationTile)
    {
        // Cleared first so that a search which fails leaves no earlier path behind.
        currentPath = null;

        lastPoint = new Vector3(unit.currentTile.tileX, unit.currentTile.tileY, -2);

        // Fresh tables on each call. The linear minimum scan below makes each search quadratic in
        // the node count.
        Dictionary<Node, float> dist = new Dictionary<Node, float>();
        Dictionary<Node, Node> prev = new Dictionary<Node, Node>();
        List<Node> unvisited = new List<Node>();



        //dist contains each node and how far they are from source.
        //Prev is each nodes previous node in the shortest route.

        Node source = Tilemap.instance.graph[
            unit.currentTile.tileX,
            unit.currentTile.tileY
            ];

        // The graph is indexed by tile coordinates, so both tiles must lie within the map size.
        Node target = Tilemap.instance.graph[
            destinationTile.tileX,
            destinationTile.tileY
            ];
        dist[source] = 0;
        prev[source] = null;


        // Initialize everything to have infinity distance
        foreach (Node n in Tilemap.instance.graph)
        {
            if (n != source)
            {
                dist[n] = Mathf.Infinity;
                prev[n] = null;
            }
            unvisited.Add(n);
        }

        while (unvisited.Count > 0)
        {
            // notes an u that contains the shortest route of all the unvisited nodes
            Node u = null;

            // Linear scan that picks the unvisited node with the smallest dist.
            foreach (Node possibleU in unvisited)
            {
                if (u == null || dist[possibleU] < dist[u])
                {
                    u = possibleU;
                }
            }
            // Stops once the target is the cheapest unvisited node, because its distance is final
            // at that point.
            if (u == target)
            {
                break;
            }
            unvisited.Remove(u);

            foreach (Node v in u.neighbors)
            {
                // The edge weight is the entered tile's movement cost, plus one for a diagonal
                // step.
                float alt = dist[u] + Tilemap.instance.CostToEnterTile(u.x, u.y, v.x, v.y);
                if (alt < dist[v])
                {
                    dist[v] = alt;
                    prev[v] = u;
                }
            }
        }

        // prev[target] stays null when the target is unreachable or is the source, and in that
        // case no path is built.
        if (prev[target] == null)
        {
            return;
        }
        currentPath = new List<Node>();

        Node currentPathNode = target;

        // Walks predecessors back to the source, whose prev is null, then reverses the list to get
        // source-to-target order.
        while (currentPathNode != null)
        {
            currentPath.Add(currentPathNode);
            currentPathNode = prev[currentPathNode];
        }

        currentPath.Reverse();


        // The current state's Move coroutine animates selectedUnit's transform along the path.
        StartCoroutine(currentState.Move(selectedUnit.transform, currentPath));

    }

    public void SetMap(Tilemap map)
    {
        Tilemap.instance = map;
    }



    /// <summary>
    /// Enemy turn. It computes reachable tiles and lets the Enemy component choose a target. If the
    /// enemy stays put the turn ends; otherwise the enemy follows a path to the target.
    /// </summary>
    public void EnemyFindMoves(Unit unit)
    {
        unit.ResetHighlights();
        unit.FindValidTiles(unit);
        unit.HighlightTiles();
        unit.selected = true;
        // Requires an Enemy component on the unit. WeighActions returns currentTile when no tile
        // scores above zero.
        Tile moveTarget = unit.GetComponent<Enemy>().WeighActions(unit);
        if (moveTarget == unit.currentTile)
        {
            unit.ResetHighlights();
            SetState(new NextTurnState(this));
        }
        else
        {
            FindPathTo(unit,moveTarget);
            
        }
    }


}
