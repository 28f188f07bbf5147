/*
 * Inspector-editable tile definition. Tilemap indexes tileTypes by the ints in its tiles array.
 */
using UnityEngine;

[System.Serializable]
public class TileType 
{
    public string name;
    public GameObject tilePrefab;
    public float movementCost = 1;

    public bool isAccessible = true;
}
