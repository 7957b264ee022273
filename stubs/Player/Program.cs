// Stand-in for the Unity player: loads the start scene's view, then plays the typed commands.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // [--scene NAME] [commands file]: the scene view to start (Assets/Scenes/NAME.view, default Main).
            string scene = "Main";
            int first = 0;
            if (args.Length > 1 && args[0] == "--scene")
            {
                scene = args[1];
                first = 2;
            }
            TextReader input = args.Length > first ? new StreamReader(args[first]) : Console.In;
            Settings.EnterRunDir();
            LoadStartScene(scene);
            return Commands.Run(input);
        }

        // The start scene is a view (Assets/Scenes/Main.view): the entry (clientType WINPAD, log level INFO), the
        // managers, the EventSystem and the 3D parts the code finds in the scene.
        public static void LoadStartScene(string scene = "Main")
        {
            Views.LoadScene(scene);
        }
    }
}
