using UnityEngine;

/// <summary>
/// Placement and style of the application window on Windows, set up by DependencyInjection.
/// </summary>
public class WindowMod : MonoBehaviour
{
    public enum zDepth
    {
        Normal,
    }

    public enum appStyle
    {
        FullScreen,
    }

    public int windowLeft;
    public int windowTop;
    public int windowWidth;
    public int windowHeight;
    public zDepth ScreenDepth = zDepth.Normal;
    public appStyle AppWindowStyle = appStyle.FullScreen;
}
