using UnityEngine;

/// <summary>
/// Switches single layers in a camera's culling mask by layer name.
/// </summary>
public static class UnityExtends
{
    public static void LayerCullingShow(Camera camera, string layerName)
    {
        int layer = LayerMask.NameToLayer(layerName);
        if (layer >= 0)
        {
            camera.cullingMask |= 1 << layer;
        }
    }

    public static void LayerCullingHide(Camera camera, string layerName)
    {
        int layer = LayerMask.NameToLayer(layerName);
        if (layer >= 0)
        {
            camera.cullingMask &= ~(1 << layer);
        }
    }
}
