/*
 * Spins its object every frame about its own local right, up and forward axes in turn, at a rate
 * per axis given in full turns per minute.
 */
using UnityEngine;

public class SpinMe : MonoBehaviour
{
    [SerializeField]
    public float xRotationsPerMinute = 1.0f;

    [SerializeField]
    public float yRotationsPerMinute = 1.0f;

    [SerializeField]
    public float zRotationsPerMinute = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Degrees this frame equal seconds elapsed divided by 60, times 360, times the rate; at 60
        // frames per second and 1 rotation per minute that is 0.1 degree.
        float xdegrees = Time.deltaTime / 60.0f * 360.0f * xRotationsPerMinute;
        transform.RotateAround(transform.position, transform.right, xdegrees);
        
        float ydegrees = Time.deltaTime / 60.0f * 360.0f * yRotationsPerMinute;
        transform.RotateAround(transform.position, transform.up, ydegrees);

        float zdegrees = Time.deltaTime / 60.0f * 360.0f * zRotationsPerMinute;
        transform.RotateAround(transform.position, transform.forward, zdegrees);
    }
}
