using UnityEngine;
using Client.Skin;

/// <summary>
/// Named UI colours of the current skin (SkinColor table rows "UIColor.*").
/// </summary>
public class UIColor
{
    private static UIColor _this;

    public static UIColor This
    {
        get
        {
            if (_this == null)
            {
                _this = new UIColor();
            }
            return _this;
        }
    }

    public Color ButtonColor
    {
        get { return SkinManager.instance.GetColorFromExcel("UIColor.ButtonColor"); }
    }
}
