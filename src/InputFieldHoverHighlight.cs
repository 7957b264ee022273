using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// InputField that changes its highlight colour by hand only under the Normal skin.
/// </summary>
public class InputFieldHoverHighlight : InputField
{
	private Image background;

	/// <summary>
	/// Does not call base.Awake, so the InputField's own Awake setup is skipped.
	/// </summary>
	protected override void Awake() {
		background = GetComponent<Image>();
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);
		if (interactable && Client.Utils.ClientConfig.skinType == zalroVex.EnumSkinSetting.Normal)
			targetGraphic.color = colors.highlightedColor;
	}
	
	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		// On exit the colour returns to the normal colour; the null check covers a missing
		// Image.
		if (background != null && interactable && Client.Utils.ClientConfig.skinType == zalroVex.EnumSkinSetting.Normal)
			targetGraphic.color = colors.normalColor;
	}
}
