/*
 * A battle state whose start logs a message and then finishes through the empty base start.
 */
using System.Collections;
using UnityEngine;

public class EndTurnState : State
{
    public EndTurnState(BattleController battleController) : base(battleController) { }

    public override IEnumerator Start()
    {
        Debug.Log("End Turn State Set");
        return base.Start();
    }

}
