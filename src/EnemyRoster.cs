/*
 * Serializable pair of an enemy prefab and its spawn position, read by Tilemap.PlaceEnemies.
 */
using UnityEngine;

[System.Serializable]
public class EnemyRoster 
{
    public GameObject enemyObject;
    public Vector3 enemyPosition;
}
