using UnityEngine;

/// <summary>
/// A 3D box marking where a body part stood: GetPos moves it to the part's current position,
/// where it stays while the part moves on.
/// </summary>
public class Box3D : MonoBehaviour
{
    public Transform target;

    public void GetPos()
    {
        if (target != null)
        {
            transform.position = target.position;
        }
    }
}
