using UnityEngine;
using UnityEngine.UI;

public class PDFProgressUI : MonoBehaviour
{
    [SerializeField]
    private Image circle;
    private float _angle;

	// Use this for initialization
	void Start ()
	{
	    
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Turns 3 degrees per frame, so the spin speed follows the frame rate: 60 fps gives 180
	    // degrees per second.
	    _angle += 3f;
	    if (_angle > 360f)
	    {
	        _angle = 0f;
	    }
        // The negative angle makes the spin clockwise.
        circle.rectTransform.localRotation = Quaternion.Euler(0f, 0f, -_angle);
	}
}
