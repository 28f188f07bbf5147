/*
 * Enemy unit that chooses where to move by scoring the tiles it can reach. WeighActions reads
 * validMoves and tileList, which BattleController.EnemyFindMoves fills first through
 * ResetHighlights and FindValidTiles on the same unit. For each reachable tile it checks the four
 * orthogonal neighbours for an Alliance unit. It returns the highest-scoring tile, or the current
 * tile when nothing scores.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class Enemy : Unit
{

    public int HP;

    public int MP;

    public int Agility;

    public int Movement;

    public int Defense;

    /// <summary>
    /// Score for a tile next to an Alliance unit. An Alliance unit directly below the tile scores
    /// 10 more.
    /// </summary>
    public int attackWeight;

    public int healWeight;

    public int chaseWeight;


    /// <summary>
    /// Reused between calls and cleared at the start of WeighActions.
    /// </summary>
    List<WeightedAction> actions = new List<WeightedAction>();
    /// <summary>
    /// Candidate destination tile paired with its score.
    /// </summary>
    private class WeightedAction
    {
        public Tile tile;

        public int priority;

        public WeightedAction(Tile _tile, int _priority)
        {
            tile = _tile;
            priority = _priority;
        }
    }

    public Unit SelectEnemy()
    {
        return this;
    }


    public Tile WeighActions(Unit unit)
    {
        // Alliance units found in the scene at the moment of the call.
        List<Alliance> activeAlliances = FindObjectsOfType<Alliance>().ToList();
        actions.Clear();

        foreach (Tile t in validMoves)
        {
            Tile tileUp = tileList.Where(w => w.tileX == t.tileX && w.tileY == t.tileY + 1).FirstOrDefault();
            Tile tileDown = tileList.Where(w => w.tileX == t.tileX && w.tileY == t.tileY - 1).FirstOrDefault();
            Tile tileLeft = tileList.Where(w => w.tileX == t.tileX - 1 && w.tileY == t.tileY).FirstOrDefault();
            Tile tileRight = tileList.Where(w => w.tileX == t.tileX + 1 && w.tileY == t.tileY).FirstOrDefault();
            if (tileUp != null)
            {
                // Adds one entry per Alliance unit for each side. Non-matching entries get
                // priority zero and are dropped by the filter below.
                foreach (Alliance a in activeAlliances)
                {
                    if (a.GetComponent<Unit>().currentTile == tileUp)
                    {
                        actions.Add(new WeightedAction(t, attackWeight));
                    }
                    else
                    {
                        actions.Add(new WeightedAction(t, 0));
                    }
                }
                
            }
            if (tileDown != null)
            {
                foreach (Alliance a in activeAlliances)
                {
                    if (a.GetComponent<Unit>().currentTile == tileDown)
                    {
                        // Example: with attackWeight 5, an Alliance unit below the tile gives 15,
                        // and one beside or above it gives 5.
                        actions.Add(new WeightedAction(t, attackWeight + 10));
                    }
                    else
                    {
                        actions.Add(new WeightedAction(t, 0));
                    }
                }
                
            }
            if (tileLeft != null)
            {
                foreach (Alliance a in activeAlliances)
                {
                    if (a.GetComponent<Unit>().currentTile == tileLeft)
                    {
                        actions.Add(new WeightedAction(t, attackWeight ));
                    }
                    else
                    {
                        actions.Add(new WeightedAction(t, 0));
                    }
                }
                
            }
            if (tileRight != null)
            {
                foreach (Alliance a in activeAlliances)
                {
                    if (a.GetComponent<Unit>().currentTile == tileRight)
                    {
                        actions.Add(new WeightedAction(t, attackWeight));
                    }
                    else
                    {
                        actions.Add(new WeightedAction(t, 0));
                    }
                }
                
            }
        }
        // Keeps only positive scores, highest first. OrderByDescending is stable, so ties keep the
        // order of validMoves. If attackWeight is zero or less, nothing survives.
        actions = actions.Where(w => w.priority > 0).OrderByDescending(w => w.priority).ToList();

        if (actions.Count > 0)
        {
            WeightedAction bestAction = actions[0];
            Debug.Log("Enemy Moves to: " + bestAction.tile.tileX + ", " + bestAction.tile.tileY);
            return bestAction.tile;
        }
        Debug.Log("Enemy doesn't move");
        // Returning currentTile tells EnemyFindMoves to skip movement and end the turn.
        return unit.currentTile;


    }

}
