/*
 * Holds four speed toggles; OnSpeedToggleChange checks whether a switched-on toggle is one of
 * them, and that branch is empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class SpeedButtonUI : MonoBehaviour
{

    public Toggle toggle1x;
    public Toggle toggle1_2x;
    public Toggle toggle1_4x;
    public Toggle toggle1_8x;


	public void OnSpeedToggleChange(Toggle toggle)
	{
		if (toggle.isOn)
		{
			if (toggle == toggle1x || toggle == toggle1_2x || toggle == toggle1_4x || toggle == toggle1_8x)
			{
			}
		}
	}
}
}
