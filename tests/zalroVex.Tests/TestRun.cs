using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Client.Utils;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace zalroVex.Tests
{
    // Every test process plays in a run folder of its own; each test starts from an empty scene.
    public static class TestRun
    {
        public static string RunDir;

        [ModuleInitializer]
        internal static void Init()
        {
            if (Environment.GetEnvironmentVariable("ZALROVEX_ROOT") == null)
                Environment.SetEnvironmentVariable("ZALROVEX_ROOT", Path.GetFullPath(Path.Combine(SourceDir(), "../..")));
            RunDir = Path.Combine(Path.GetTempPath(), "zalroVex-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("ZALROVEX_RUN_DIR", RunDir);
            Settings.EnterRunDir();
        }

        static string SourceDir([CallerFilePath] string file = "")
        {
            return Path.GetDirectoryName(file);
        }

        public static void NewScene()
        {
            PlayerLoop.Reset();
            // PlayerUI.OnDestroy leaves its FreezeAvatorSwingDate listener (the app never destroys the panel): the
            // panels of earlier scenes are gone and must not hear this one's swings.
            const string swingChange = "m_evt_people_current_swingclubdata_change";
            Type table = typeof(Messenger).Assembly.GetType("Client.Utils.MessengerTable`1").MakeGenericType(typeof(Callback<People>));
            Callback<People> listeners;
            ((Dictionary<string, Callback<People>>)table.GetField("eventTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).TryGetValue(swingChange, out listeners);
            foreach (Delegate listener in listeners == null ? new Delegate[0] : listeners.GetInvocationList())
            {
                if (listener.Target is UnityEngine.Object && (UnityEngine.Object)listener.Target == null)
                    Messenger<People>.RemoveListener(swingChange, (Callback<People>)listener);
            }
        }
    }
}
