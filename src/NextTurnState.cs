/*
 * A battle state that, once started, asks the battle controller to advance the turn and then
 * yields one frame.
 */
using System.Collections;
using UnityEngine;

public class NextTurnState : State
{
    public NextTurnState(BattleController battleController) : base(battleController) { }

    public override IEnumerator Start()
    {
        Debug.Log("Next Turn State");
        battleController.NextTurn();
        yield return null;
    }
}
