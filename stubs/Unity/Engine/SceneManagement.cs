// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine, not available here).
// Scenes are engine assets: loading one unloads the old scene (all but DontDestroyOnLoad) and adds nothing; OnLevelWasLoaded follows.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Build indices in order of first load; 0 is the start scene the player builds.
        static readonly List<string> scenes = new List<string> { "" };

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            int index = scenes.IndexOf(sceneName);
            if (index < 0)
            {
                scenes.Add(sceneName);
                index = scenes.Count - 1;
            }
            PlayerLoop.UnloadScene();
            PlayerLoop.RaiseLevelWasLoaded(index);
            return new AsyncOperation();
        }
    }
}
