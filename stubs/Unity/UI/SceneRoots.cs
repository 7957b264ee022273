// Stand-in for the Unity editor's hierarchy view, for the console player: the root objects of the running scene.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class SceneRoots
    {
        public static List<GameObject> Get()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in PlayerLoop.sceneObjects.ToArray())
            {
                if (go != null && go.transform.parent == null)
                    roots.Add(go);
            }
            return roots;
        }
    }
}
