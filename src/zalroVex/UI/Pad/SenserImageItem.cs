/*
 * Tags an image with a skeleton type. On Start it fetches its Image through Common.GetComponet,
 * replacing any Inspector-assigned value.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Utils;

namespace zalroVex.UI.Pad
{
    public class SenserImageItem : MonoBehaviour
    {
        public SkeletonType skeletonType;

        public Image sprite;
	    // Use this for initialization
	    void Start () {

            sprite = Common.GetComponet<Image>(gameObject);

	    }
    }
}
