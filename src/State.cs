/*
 * Base for battle states. Each state keeps the battle controller it was built with, and Move and
 * Start default to coroutines that end immediately.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class State : MonoBehaviour
{
    protected BattleController battleController;

    public State(BattleController battleController)
    {
        this.battleController = battleController;
    }

    /// <summary>
    /// Move states override this to animate a unit along a path.
    /// </summary>
    public virtual IEnumerator Move(Transform transform, List<Node> path)
    {
        yield break;
    }

    public virtual IEnumerator Start()
    {
        yield break;
    }
}
