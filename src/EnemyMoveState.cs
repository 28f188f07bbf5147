/*
 * Runs an enemy unit's turn. After a one-second pause, it asks the battle controller for moves for
 * the enemy chosen by the selected unit. It then walks the unit along a node path and passes
 * control to the next-turn state when the unit arrives.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EnemyMoveState : State
{
    private float gameSpeed = 2.5f;

    public EnemyMoveState(BattleController battleController) : base(battleController) { }

    public override IEnumerator Start()
    {
        Debug.Log("Enemy Move State");
        yield return new WaitForSeconds(1.0f);

        battleController.EnemyFindMoves(battleController.selectedUnit.GetComponent<Enemy>().SelectEnemy());
    }

    public override IEnumerator Move(Transform transform, List<Node> path)
    {
        if (path == null)
            yield break;

        float t = 0;

        // The tile is freed before the walk and is marked again only on the destination tile.
        battleController.selectedUnit.currentTile.isOccupied = false;

        // The first node is dropped and never walked to, so a path needs at least two nodes or
        // path[0] below fails.
        path.RemoveAt(0);

        while (path != null)
        {
            while (t < 1)
            {
                // At 2.5, t reaches 1 after about 0.4 seconds per node. Lerp clamps t, so the unit
                // ends exactly on the node, which lets the tile lookup below match coordinates by
                // equality.
                t += Time.deltaTime * gameSpeed;
                transform.position = Vector3.Lerp(transform.position, new Vector3(path[0].x, path[0].y, -1.0f), t);
                yield return null;
            }

            path.RemoveAt(0);
            t = 0;

            if (path.Count == 0)
            {
                // First throws if no tile in the list sits exactly at the final position.
                battleController.selectedUnit.currentTile = battleController.selectedUnit.tileList.Where(w => w.tileX == transform.position.x && w.tileY == transform.position.y).First();
                battleController.selectedUnit.currentTile.isOccupied = true;

                path = null;

                transform.GetComponent<Unit>().ResetHighlights();

                // The state switch happens inside the arrival branch, so a null path never
                // advances the turn.
                battleController.SetState(new NextTurnState(battleController));
            }
        }
    }

}
