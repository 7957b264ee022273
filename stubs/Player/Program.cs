// Stand-in for the Unity player: builds what the start scene holds, then plays the typed commands.
using System;
using System.IO;
using Client.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using zalroVex;

namespace UnityPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            Settings.EnterRunDir();
            LoadStartScene();
            return Commands.Run(input);
        }

        // The scene's objects exist before any of them wakes, as when Unity loads a scene; then they wake in order.
        public static void LoadStartScene()
        {
            GameObject entryObject = new GameObject("zalroVexEntry");
            entryObject.SetActive(false);
            zalroVexEntry entry = entryObject.AddComponent<zalroVexEntry>();
            entry.clientType = EnumClientType.WINPAD;
            entry.logLevel = LogManager.LOGLEVEL.INFO;

            GameObject baseObject = new GameObject("Base");
            baseObject.SetActive(false);
            baseObject.AddComponent<DependencyInjection>();
            baseObject.AddComponent<Base>();
            baseObject.AddComponent<PritaTix.client.BgNetManagerSimple>();

            GameObject eventSystemObject = new GameObject("EventSystem");
            eventSystemObject.SetActive(false);
            eventSystemObject.AddComponent<EventSystem>();

            entryObject.SetActive(true);
            baseObject.SetActive(true);
            eventSystemObject.SetActive(true);
        }
    }
}
