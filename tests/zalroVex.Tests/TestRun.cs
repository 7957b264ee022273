/*
 * Sets up, once per test process, the environment the client code reads. A module initializer
 * fills ZALROVEX_ROOT unless it is already set, and then ZALROVEX_RUN_DIR, before any test runs.
 * NewScene resets the player loop between tests.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace zalroVex.Tests
{
    // Every test process plays in a run folder of its own; each test starts from an empty scene.
    public static class TestRun
    {
        public static string RunDir;

        /// <summary>
        /// Runs when the test assembly is loaded, before any test touches Settings.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            if (Environment.GetEnvironmentVariable("ZALROVEX_ROOT") == null)
                Environment.SetEnvironmentVariable("ZALROVEX_ROOT", Path.GetFullPath(Path.Combine(SourceDir(), "../..")));
            // The N format gives 32 hex digits without dashes, so every process gets a new folder
            // under the temp path.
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
        }
    }
}
