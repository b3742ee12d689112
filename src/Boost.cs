using UnityEngine;

//script to handle getting boost
public class Boost : MonoBehaviour
{


    //detect collision and also if it's done by player, then boost player
    void OnCollisionEnter(Collision other)
    {

        if (!other.gameObject.CompareTag("Player")) { return; }

        // Assigned rather than added, so repeated hits still leave it at 1.
        GameManager.verticalVelocity = 1f;

    }


}
