/*
 * Base for Alliance and Enemy units. It holds team, movement and attack stats, the current tile,
 * and the lists of reachable tiles and attackable units. FindValidTiles runs a cost-bounded search
 * over Tilemap.instance.graph to fill validMoves, and HighlightTiles and ResetHighlights paint the
 * tiles. GetAttackRange and FindValidAttacks pick out opposing units within reach. Mouse handlers
 * route clicks to BattleController.instance or, in PlayerActionState, to the state's Attack, and
 * Update keeps the shared cursor on a selected unit during move states.
 */
using Cinemachine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



public class Unit : MonoBehaviour
{
    public bool selected = false;
    public enum Team {Alliance, Enemy, Neutral}

    public Team team;

    public List<Tile> validMoves;

    public List<Unit> validAttacks;

    public int attackRange;
    public int movementSpeed;

    /// <summary>
    /// movePriority rises by 10 each turn in NextTurn and resets to baseMovePriority when the unit
    /// acts.
    /// </summary>
    public float baseMovePriority;
    public float movePriority;

    /// <summary>
    /// A single scene-wide SelectedUnitCursor object shared by all units and found in Start.
    /// </summary>
    public GameObject selectedCursor;

    /// <summary>
    /// Set by BattleController and Tilemap. Many lookups here start from it, so it must be set
    /// before they run.
    /// </summary>
    public Tile currentTile;

    /// <summary>
    /// Cache of all scene tiles, refreshed by several methods before their lookups.
    /// </summary>
    public List<Tile> tileList = new List<Tile>();

    // Start is called before the first frame update
    void Start()
    {
        selectedCursor = FindObjectOfType<SelectedUnitCursor>().gameObject;
    }

    void Update()
    {
        // The cursor follows the unit only while it is selected and the battle is in a move state.
        if (selected && BattleController.instance.GetState().GetType() == typeof(PlayerMoveState) ||
            selected && BattleController.instance.GetState().GetType() == typeof(EnemyMoveState))
        {
            selectedCursor.SetActive(true);
            selectedCursor.transform.position = transform.position;
        }
        
    }

    Vector3 CurrentLocation()
    {
        return new Vector3(currentTile.tileX, currentTile.tileY, -1);
    }




    void OnMouseDown()
    {
        // Clicking an Alliance unit selects it and, in PlayerActionState, also finds attack
        // targets. Clicking any other unit listed in the selected unit's validAttacks calls the
        // action state's Attack.
        if (GetComponent<Alliance>())
        {
            BattleController.instance.SelectUnit(this);
            if (BattleController.instance.GetState().GetType() == typeof(PlayerActionState))
            {
                Debug.Log("Finding Enemies in range");
                FindValidAttacks(GetAttackRange());
            }
        }
        else if (BattleController.instance.GetState().GetType() == typeof(PlayerActionState) && BattleController.instance.selectedUnit.validAttacks.Contains(this))
        {
            ((PlayerActionState)BattleController.instance.GetState()).Attack();
        }
        


    }

    private void OnMouseEnter()
    {


        // Shows the cursor over a hovered unit only when it is a valid attack target of a
        // different class from the selected unit.
        if (BattleController.instance.GetState().GetType() == typeof (PlayerActionState) && BattleController.instance.selectedUnit.validAttacks.Contains(this) && !SameTeam(BattleController.instance.selectedUnit, this))
        {
            selectedCursor.SetActive(true);
            selectedCursor.transform.position = transform.position;
        }

        else return;
    }


    public bool SameTeam(Unit unit, Unit target)
    {
        // Team membership is judged by runtime class, not by the team field. Two Alliance
        // instances match; an Alliance and an Enemy do not.
        if (unit.GetType() == target.GetType())
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void OnMouseExit()
    {
        if (BattleController.instance.GetState().GetType() == typeof(PlayerActionState))
        {
            // Moves the cursor far off the map instead of deactivating it.
            selectedCursor.transform.position = new Vector3(1000, 1000, -1);
        }
}

    public void ResetHighlights()
    {
        // Resets every tile in the scene, not just this unit's moves, and refreshes tileList.
        tileList = FindObjectsOfType<Tile>().ToList();
        foreach (Tile t in tileList)
        {
            t.Reset();
        }

    }


    public void FindValidAttacks(List<Tile> tiles)
    {
        // Rebuilt on each call. Every tile in range is highlighted, and each occupied tile other
        // than the unit's own adds its occupant when that occupant is of another class.
        validAttacks = new List<Unit>();
        foreach (Tile tile in tiles)
        {
            tile.Highlight();
            if (currentTile != tile && tile.isOccupied)
            {
                // Finds the occupant by currentTile coordinates, so every Unit in the scene needs
                // a currentTile for this lookup.
                Unit unit = FindObjectsOfType<Unit>().Where(w => w.currentTile.tileX == tile.tileX && w.currentTile.tileY == tile.tileY).FirstOrDefault();
                if (!validAttacks.Contains(unit) && !SameTeam(this, unit))
                    {
                        validAttacks.Add(unit);
                    }
            }
        }
    }

    public void HighlightTiles()
    {
        foreach (Tile t in FindObjectsOfType<Tile>())
        {
            if (validMoves.Contains(t))
            {
                t.Highlight();
            }
        }
        // The unit's own tile is highlighted too, though it is not in validMoves.
        currentTile.Highlight();
    }

    /// <summary>
    /// Collects tiles in a plus shape out to attackRange and, from distance 2 on, diagonal tiles at
    /// distance i - 1. Example: attackRange 2 from (5,5) gives (4,5), (6,5), (5,4), (5,6), then
    /// (3,5), (7,5), (5,3), (5,7), then (4,4), (4,6), (6,6), (6,4). Tiles off the map are skipped.
    /// </summary>
    public List<Tile> GetAttackRange()
    {
        List<Tile> attackRange = new List<Tile>();
        tileList = FindObjectsOfType<Tile>().ToList();
        Tile tile;
        for (int i = 1; i < this.attackRange + 1; i++)
        {

            tile = tileList.Where(w => w.tileX == currentTile.tileX - i && w.tileY == currentTile.tileY).FirstOrDefault();
            if (tile != null)
            attackRange.Add(tile);

            tile = tileList.Where(w => w.tileX == currentTile.tileX + i && w.tileY == currentTile.tileY).FirstOrDefault();
            if (tile != null)
            attackRange.Add(tile);

            tile = tileList.Where(w => w.tileX == currentTile.tileX && w.tileY == currentTile.tileY - i).FirstOrDefault();
            if (tile != null)
            attackRange.Add(tile);

            tile = tileList.Where(w => w.tileX == currentTile.tileX && w.tileY == currentTile.tileY + i).FirstOrDefault();
            if (tile != null)
            attackRange.Add(tile);

            if (i>1)
            {

                tile = tileList.Where(w => w.tileX == currentTile.tileX - (i - 1) && w.tileY == currentTile.tileY - (i - 1)).FirstOrDefault();
                if (tile != null)
                    attackRange.Add(tile);

                tile = tileList.Where(w => w.tileX == currentTile.tileX - (i - 1) && w.tileY == currentTile.tileY + (i - 1)).FirstOrDefault();
                if (tile != null)
                    attackRange.Add(tile);

                tile = tileList.Where(w => w.tileX == currentTile.tileX + (i - 1) && w.tileY == currentTile.tileY + (i - 1)).FirstOrDefault();
                if (tile != null)
                    attackRange.Add(tile);

                tile = tileList.Where(w => w.tileX == currentTile.tileX + (i - 1) && w.tileY == currentTile.tileY - (i - 1)).FirstOrDefault();
                if (tile != null)
                    attackRange.Add(tile);

            }
        }
        return attackRange;
    }


    /// <summary>
    /// The search starts from the argument unit's tile, but movementSpeed and the resulting
    /// validMoves belong to this unit.
    /// </summary>
    public void FindValidTiles(Unit unit)
    {
        validMoves = new List<Tile>();


        Dictionary<Node, float> dist = new Dictionary<Node, float>();
        Dictionary<Node, Node> prev = new Dictionary<Node, Node>();
        List<Node> unvisited = new List<Node>();


        Node source = Tilemap.instance.graph[
            unit.currentTile.tileX,
            unit.currentTile.tileY
            ];

        dist[source] = 0;
        prev[source] = null;

        foreach (Node n in Tilemap.instance.graph)
        {
            if (n != source)
            {
                // Nodes other than the source start at movementSpeed, so a neighbour is only
                // relaxed and accepted when its cost is below movementSpeed. Example:
                // movementSpeed 3 on tiles with movementCost 1 admits orthogonal tiles at cost 1
                // and 2 and diagonal tiles first reached at cost 2.
                dist[n] = movementSpeed;
                prev[n] = null;
            }
            unvisited.Add(n);
        }

        while (unvisited.Count > 0)
        {
            Node u = null;
            foreach (Node possibleU in unvisited)
            {
                if (u == null || dist[possibleU] < dist[u])
                {
                    u = possibleU;
                }
            }

            // Refreshed on every iteration, before the tile lookups below.
            tileList = FindObjectsOfType<Tile>().ToList();

            unvisited.Remove(u);

            foreach (Node v in u.neighbors)
            {
                float alt = dist[u] + Tilemap.instance.CostToEnterTile(u.x, u.y, v.x, v.y);
                if (alt < dist[v])
                {
                    dist[v] = alt;
                    prev[v] = u;

                    // A tile can appear in validMoves again when a later node lowers its cost
                    // again. First throws if no Tile matches the node.
                    Tile tile = tileList.Where(w => w.tileX == v.x && w.tileY == v.y).First();
                    // Occupied tiles are left out of the moves, but the search still passes
                    // through them.
                    if (tile != null && tile.isOccupied == false)
                    {
                        validMoves.Add(tile);
                    }

                }
            }
        }

    }


}
