/*
 * Clickable grid cell. A mouse release forwards its coordinates to BattleController.SelectTile,
 * and Highlight or Reset toggle its colour and its isWalkable flag.
 */
using UnityEngine;


public class Tile : MonoBehaviour
{

    private SpriteRenderer rend;

    public Color highlightColor;

    public bool isOccupied;

    public bool isWalkable;

    public int tileX;

    public int tileY;

    public Tile(int x, int y)
    {
        tileX = x;
        tileY = y;
    }
    // Start is called before the first frame update
    void Start()
    {
        // rend is assigned here, so Highlight and Reset need Start to have run.
        rend = GetComponent<SpriteRenderer>();
    }

    public void Highlight()
    {
        rend.color = highlightColor;
        isWalkable = true;
    }

    public void Reset()
    {
        rend.color = Color.white;
        isWalkable = false;
    }

    void OnMouseUp()
    {
        BattleController.instance.SelectTile(tileX, tileY);
    }

}
