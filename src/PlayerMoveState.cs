/*
 * Walks the selected player unit along a node path. It steps one node at a time with the same
 * timing as the enemy move. It then records the destination tile and switches to the player action
 * state.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PlayerMoveState : State
{
    private float gameSpeed = 2.5f;

    public PlayerMoveState(BattleController battleController) : base(battleController) { }

    public override IEnumerator Start()
    {
        Debug.Log("Player Move State: " + battleController.selectedUnit.name + "'s turn");
        yield return null;
    }

    public override IEnumerator Move(Transform transform, List<Node> path)
    {
        // Tiles are gathered up front, and the arrival lookup throws if none sits exactly at the
        // final position.
        List<Tile> tileList = FindObjectsOfType<Tile>().ToList();

        if (path == null)
            yield break;

        float t = 0;

        battleController.selectedUnit.currentTile.isOccupied = false;

        // The first node is skipped, so the path must hold at least two nodes.
        path.RemoveAt(0);

        while (path != null)
        {
            while (t < 1)
            {
                // Each node takes about 0.4 seconds. Once t reaches 1, Lerp places the unit
                // exactly on the node.
                t += Time.deltaTime * gameSpeed;
                transform.position = Vector3.Lerp(transform.position, new Vector3(path[0].x, path[0].y, -1.0f), t); //-1.0f z so it appears above ground but still move with highter z
                yield return null;
            }

            path.RemoveAt(0);
            t = 0;

            if (path.Count == 0)
            {
                battleController.selectedUnit.currentTile = tileList.Where(w => w.tileX == transform.position.x && w.tileY == transform.position.y).First();
                battleController.selectedUnit.currentTile.isOccupied = true;

                path = null;
            }
        }

        // This is reached only after arrival. A null path exits earlier and leaves the state
        // unchanged.
        battleController.SetState(new PlayerActionState(battleController));
        yield return 0;
    }
}
