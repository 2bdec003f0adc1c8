using UnityEngine;

/// <summary>
/// Debug arrow left where a bug collided (GamePrefs.DEBUG); drawn in the editor only.
/// </summary>
public class DbgVector : MonoBehaviour
{
    public Vector3 vector;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(transform.position, vector);
    }
}
