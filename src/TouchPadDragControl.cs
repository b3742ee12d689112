/*
 * Turns pointer events on a touch pad into input for the player's car: drags go to the
 * PlayerMovement found in the scene, a drag begins only when the press lands on the car, and a tap
 * elsewhere toggles pause through LevelManager. The player is looked up lazily and each handler
 * returns quietly while none exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchPadDragControl : EventTrigger
{
    private PlayerMovement player;
    private LevelManager levelManager;

    float minMovement = 0.5f;

    public void Start()
    {
        levelManager = FindObjectOfType<LevelManager>();
    }

    // The on drag delegate for the player
    public override void OnDrag(PointerEventData eventData)
    {
        if (!player)
        {
            player = FindObjectOfType<PlayerMovement>();

            if (!player)
            {
                return;
            }
        }

        // We want to send this to the player
        player.OnDragDelegate(eventData);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (!IsPlayerTouchingCar(eventData))
        {
            return;
        }

        // The player is set here, since IsPlayerTouchingCar returns true only after finding it.
        player.OnBeginDragDelegate(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (!player)
        {
            player = FindObjectOfType<PlayerMovement>();

            if (!player)
            {
                return;
            }
        }

        // we want to send this to the player
        player.OnEndDragDelegate(eventData);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);

        if (IsPlayerTouchingCar(eventData))
        {
            return; // if the player was pressed, do not allow paused this round, touch controls
        }

        levelManager.TogglePause();
    }

    private bool IsPlayerTouchingCar(PointerEventData eventData)
    {
        if (!player)
        {
            player = FindObjectOfType<PlayerMovement>();

            if (!player)
            {
                return false;
            }
        }

        // Only the world x from the screen point survives: y and z are then taken from the player,
        // so the ray starts 5 units behind the car and 0.3 above it and is cast forward against
        // the ShadowControl layer alone.
        Vector3 point = eventData.position;
        point.z = 5;

        point = Camera.main.ScreenToWorldPoint(point);

        RaycastHit hit;

        LayerMask lm = LayerMask.GetMask("ShadowControl");
        int layerMask = lm.value;

        point.y = player.transform.position.y + 0.3f;
        point.z = player.transform.position.z - 5;

        if(!Physics.Raycast(point, Vector3.forward, out hit, Mathf.Infinity, layerMask))
        {
            return false;
        }

        return true;
    }
}
