/*
 * Gives this transform a random yaw of 0 to 359 whole degrees, keeping its x and z angles.
 */
using UnityEngine;

public class MyRotationPoint : MonoBehaviour {

    public void SetRotate()
    {
        Vector3 rot = transform.rotation.eulerAngles;

        rot.y = Random.Range(0, 360);

        Debug.Log("Setting " + transform + " to rotation of " + rot.y);
        transform.rotation = Quaternion.Euler(rot);
    }
}
