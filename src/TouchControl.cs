using UnityEngine;

public class TouchControl : MonoBehaviour
{
    private PlayerMovement player;

    // Start is called before the first frame update
    void Start() { }

    // Update is called once per frame
    void Update()
    {
        // The player is looked up on the first touch and retried on later touches until a
        // PlayerMovement exists.
        if(Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);

            if (!player)
            {
                player = FindObjectOfType<PlayerMovement>();

                if (!player)
                {
                    return;
                }
            }

            if (t.phase == TouchPhase.Began) { player.StartSteering(); }
            player.HandleTouchControls(t.position);
            if (t.phase == TouchPhase.Ended) { player.StopSteering(); }
        }
    }
}
