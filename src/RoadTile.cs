using UnityEngine;

// The road tile object to keep track of road tiles
public class RoadTile : MonoBehaviour
{

    /// <summary>
    /// Stays 0 until SetTileNumber is called.
    /// </summary>
    int tileNumber;

    public void SetTileNumber(int t)
    {
        tileNumber = t;
    }

    public int QueryTileNumber()
    {
        return tileNumber;
    }
}
