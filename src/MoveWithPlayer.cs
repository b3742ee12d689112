/*
 * Starts moving along z at the game manager's movement speed, then each frame follows the player
 * at the offset captured when a PlayerMovement is first found.
 */
using UnityEngine;

public class MoveWithPlayer : MonoBehaviour {

    [SerializeField]
    bool centerLocked = true;
    private Rigidbody myrb;
    private PlayerMovement player;
    private Vector3 distanceFromPlayer = Vector3.zero;

	// Use this for initialization
	void Start ()
    {
        float moveSpeed = GameManager.QueryMovementSpeed();

        myrb = GetComponent<Rigidbody>();
        myrb.velocity = new Vector3(0, 0, moveSpeed);
    }
	
	// Update is called once per frame
	void Update ()
    {
		if (!player)
        {
            player = GameObject.FindObjectOfType<PlayerMovement>();

            if (!player)
            {
                return;
            }

            distanceFromPlayer = transform.position - player.transform.position;
            return;
        }

        Vector3 newpos = player.transform.position + distanceFromPlayer;

        // When centerLocked, x is pinned to 0; otherwise the current x is kept, so only y and z
        // track the player.
        if (centerLocked)
        {
            newpos.x = 0;
        }
        else
        {
            newpos.x = transform.position.x;
        }

        transform.position = newpos;
    }
}
