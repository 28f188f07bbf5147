using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the player's unit objects and the enemy rosters for a battle. Start is empty.
/// </summary>
public class TeamControlller : MonoBehaviour
{
    public List<GameObject> playerTeam;
    public List<EnemyRoster> enemyTeam;

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
