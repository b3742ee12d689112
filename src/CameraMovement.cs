/*
 * Starts moving forward along z at the game manager's movement speed, then each frame sits at the
 * player's position plus a fixed offset, with x pinned to 0.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    private Rigidbody myrb;
    private PlayerMovement player;
    private Vector3 distanceFromPlayer = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        float moveSpeed = GameManager.QueryMovementSpeed();

        myrb = GetComponent<Rigidbody>();
        myrb.velocity = new Vector3(0, 0, moveSpeed);
    }

    // Update is called once per frame
    void Update()
    {
        if (!player)
        {
            player = GameObject.FindObjectOfType<PlayerMovement>();

            if (!player)
            {
                return;
            }

            // The offset is measured only once, when the player is first found, so later frames
            // keep this gap; this frame does not move.
            distanceFromPlayer = transform.position - player.transform.position;
            return;
        }

        Vector3 newpos = player.transform.position + distanceFromPlayer;

        newpos.x = 0;

        transform.position = newpos;
    }
}
