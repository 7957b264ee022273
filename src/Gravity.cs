/*
 * On every Update, moves target to this object's x and z, at grass's local y plus offsize.
 */
using UnityEngine;

public class Gravity : MonoBehaviour
{
    [SerializeField]
    Transform target;
    [SerializeField]
    Transform grass;
    [SerializeField]
    float offsize=0.2f;
    [SerializeField]
    float y=0.1f;

    void Update()
    {
        Vector3 pos = new Vector3(transform.position.x, grass.transform.localPosition.y + offsize, transform.position.z);
        target.transform.position = pos;
    }
}
