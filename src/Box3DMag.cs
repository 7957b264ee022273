/*
 * Calls GetPos on every Box3D in the inspector-assigned array, in array order, whenever ReSet is
 * invoked.
 */
using UnityEngine;

public class Box3DMag : MonoBehaviour
{

    [SerializeField]
    private Box3D[] box3ds;

    public Box3DMag()
    {
    }

    public void ReSet()
    {
        for (int i = 0; i < box3ds.Length; i++)
        {
            box3ds[i].GetPos();
        }
    }

}
