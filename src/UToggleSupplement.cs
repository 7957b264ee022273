using UnityEngine;
using UnityEngine.UI;
using ALROVO;
/// <summary>
/// Add this script to the Toggle button for switching between ActiveObject and UnactiveObject object when changing Toggle status
/// </summary>

public class UToggleSupplement : MonoBehaviour 
{
	/**
	 * Ensure the two, otherwise there will be an exception
	 */
	public bool isSpecial;
	public Toggle tog;
	public EToggle etog;

	public GameObject ActiveObject;

	public GameObject Invalidation;

	/**
     * Decide whether or not to change the tint color of the toggle button 
     */
	public bool isShowColor;

	public Color _ActiveColor = Color.white;
	public Color _DisactiveColor = Color.grey;
	
	public Color ActiveColor
	{
		set
		{
			_ActiveColor = value;
			// The active color is applied right away without checking isShowColor, unlike
			// DisactiveColor.
			if(tog && tog.isOn)
			{
				tog.gameObject.GetComponent<Image>().color = _ActiveColor;
			}
		}
	}
	
	public Color DisactiveColor
	{
		set
		{
			_DisactiveColor = value;
			if(isShowColor)
			{
				if(tog && !tog.isOn)
				{
					tog.gameObject.GetComponent<Image>().color = _DisactiveColor;
				}           
			}
		}
	}

	void Awake()
	{
		tog = gameObject.GetComponent<Toggle>();
		etog = gameObject.GetComponent<EToggle>();
		// Both Toggle and EToggle may be present. Each gets the listener, and when both exist the
		// EToggle state sets the objects last.
		if(tog != null || etog != null)
		{
			if(tog != null){
				tog.onValueChanged.AddListener(OnValueChange);
				if (ActiveObject)
				{     
					ActiveObject.SetActive(tog.isOn);
				}
				if (Invalidation) 
				{
					Invalidation.SetActive(!tog.isOn);
				}
			}
			if(etog != null){
				etog.onValueChanged.AddListener(OnValueChange);
				if (ActiveObject)
				{     
					ActiveObject.SetActive(etog.isOn);
				}
				if (Invalidation) 
				{
					Invalidation.SetActive(!etog.isOn);
				}

			}
			

            
        }
	}

	public void OnValueChange(bool value)
	{
		// With isSpecial set, the objects are left alone and only the tint is updated.
		if(!isSpecial)
		{
			if(ActiveObject != null)
			{                     
				ActiveObject.gameObject.SetActive(value);
			}
			
			if(Invalidation != null)
			{                     
				Invalidation.gameObject.SetActive(!value);
			}
		}

		// The tint follows only the Toggle's Image. EToggle changes recolor nothing unless a
		// Toggle is also present.
		if(isShowColor && tog)
		{
			Color color = value ? _ActiveColor : _DisactiveColor;
			tog.gameObject.GetComponent<Image>().color = color;
		}
	}
}
