/*
 * Holds per-obstacle state: a pit flag, a dead flag and a tile it replaces. SetPit hides that
 * tile, and FixPit hides this obstacle and shows the tile again. SetObstacle turns the child
 * rotation point, and SetIsDay toggles an optional object.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    private GameObject originalGameTile;

    [SerializeField]
    private bool isPit = false;

    [SerializeField]
    private GameObject daynightObject;

    [SerializeField]
    bool isOnAtDay = false;

    bool isDead = false;

    public bool QueryIsPit()
    {
        return isPit;
    }
    public void SetPit(GameObject ob)
    {
        if (!ob)
        {
            return;
        }

        originalGameTile = ob;
        originalGameTile.SetActive(false);
    }

    public void FixPit()
    {
        if (!originalGameTile)
        {
            return;
        }

        gameObject.SetActive(false);
        originalGameTile.SetActive(true);

    }
    public void SetIsDead()
    {
       isDead = true;
    }
    public bool QueryIsDead()
    {
        return isDead;
    }

    public void SetObstacle () {
		SetRotate();
	}

    private void SetRotate()
    {
        MyRotationPoint mrp = GetComponentInChildren<MyRotationPoint>();
        if (mrp)
        {
            Vector3 rot = Vector3.zero;

            // The integer Range excludes 8, giving one of eight 45-degree steps from 0 to 315.
            rot.y = 45 * Random.Range(0, 8);

            mrp.transform.localRotation = Quaternion.Euler(rot);
        }
    }

    public void SetIsDay(bool isDay)
    {
        if (!daynightObject)
        {
            return;
        }

        // Active when isDay matches isOnAtDay; with isOnAtDay false, the object shows only at
        // night.
        daynightObject.SetActive(isDay == isOnAtDay);
    }
}
