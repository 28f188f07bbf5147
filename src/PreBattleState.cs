/*
 * A battle state whose start only waits one frame and does nothing else.
 */
using System.Collections;
using UnityEngine;

public class PreBattleState : State
{
    public PreBattleState(BattleController battleController) : base(battleController) { }

    public override IEnumerator Start()
    {
        
        yield return null;
    }
}
