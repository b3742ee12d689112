/*
 * Spins its object each frame at per-axis turns per minute about its local axes, like SpinMe, but
 * first gives it a random starting angle about its up axis.
 */
using UnityEngine;

public class WorldDisk : MonoBehaviour
{
    [SerializeField]
    public float xRotationsPerMinute = 1.0f;

    [SerializeField]
    public float yRotationsPerMinute = 1.0f;

    [SerializeField]
    public float zRotationsPerMinute = 1.0f;

    void Start()
    {
        // The random start turn of 0 to 360 degrees is applied only when the disk spins about its
        // up axis.
        if(yRotationsPerMinute != 0)
        {
            transform.RotateAround(transform.position, transform.up, 360 * Random.value);
        }
    }


    // Update is called once per frame
    void Update()
    {
        float xdegrees = Time.deltaTime / 60.0f * 360.0f * xRotationsPerMinute;
        transform.RotateAround(transform.position, transform.right, xdegrees);
        
        float ydegrees = Time.deltaTime / 60.0f * 360.0f * yRotationsPerMinute;
        transform.RotateAround(transform.position, transform.up, ydegrees);

        float zdegrees = Time.deltaTime / 60.0f * 360.0f * zRotationsPerMinute;
        transform.RotateAround(transform.position, transform.forward, zdegrees);
    }
}
