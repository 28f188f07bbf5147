/*
 * The state a player unit enters after moving. Its start ends at once, and calling Attack hands
 * control to the next turn.
 */
using System.Collections;
using UnityEngine;

public class PlayerActionState : State
{
    public PlayerActionState(BattleController battleController) : base(battleController) { }

    public override IEnumerator Start()
    {
        return base.Start();
    }

    public void Attack()
    {
        battleController.SetState(new NextTurnState(battleController));
    }
}
