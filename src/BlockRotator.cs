/*
 * Spins its object about z at rotateSpeed degrees per second, and in the editor draws a sphere
 * showing the space it sweeps.
 */
using UnityEngine;

public class BlockRotator : MonoBehaviour 
{
    public float rotateSpeed = 1;

    void Update ()
    {
        float angle = rotateSpeed * Time.deltaTime;
        transform.Rotate(Vector3.forward, angle, Space.Self);
    }

    void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            return;
        }

        Gizmos.color = Color.magenta;
        // Takes the collider bounds' maximum x as the radius, so the object needs a Collider.
        Gizmos.DrawWireSphere(transform.position, GetComponent<Collider>().bounds.max.x);
    }
}
