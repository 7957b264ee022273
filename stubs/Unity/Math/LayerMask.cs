// Stand-in for UnityEngine.LayerMask (Unity engine, not available here).
// Unity's built-in layers plus the two the code fixes (people1 = 10, people2 = 9, see PeopleShowCoordinate/ShowBodyLine);
// other names are not defined here, so they give -1 as an unknown layer does in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "people2", 9 }, { "people1", 10 },
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}
