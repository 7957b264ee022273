/*
 * Checks FileManager and the JsonHelper extensions without DataManager. A small JSON dictionary is
 * written to one .ts file in the run folder, read back by path and from raw bytes, then read again
 * through the async API, whose callbacks wait for a player-loop frame. The second test calls the
 * extensions on a null dictionary and on numbers stored as long, double and string.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Client.MiniJson.Extension;
using Client.Utils;
using UnityEngine.StandIn;
using Xunit;

namespace zalroVex.Tests
{
    // The encrypted-zip data format both ways, the async calls answering on the main thread, and JsonHelper's
    // tolerance of missing data.
    public class FileManagerTests
    {
        [Fact]
        public void EncryptZipRoundTripAndAsyncCallbacks()
        {
            TestRun.NewScene();
            FileManager files = MonoSingleton<FileManager>.Instance;
            string path = Path.Combine(TestRun.RunDir, "fm", "data.ts");
            var json = new Dictionary<string, object>();
            json.SetInteger("n", 7);
            json.SetString("s", "Bat");
            json.SetVector3String("p", new UnityEngine.Vector3(1.5f, -2f, 0.25f));
            Assert.True(files.WriteEncryptZipJsonObject(path, json));
            // The string value is absent from the file's text, so the bytes are not stored as
            // plain JSON.
            Assert.DoesNotContain("Bat", File.ReadAllText(path));

            Dictionary<string, object> back = files.ReadEncryptZipJsonObject(path);
            Assert.Equal(7, back.GetInteger("n"));
            Assert.Equal("Bat", back.GetString("s"));
            Assert.Equal(new UnityEngine.Vector3(1.5f, -2f, 0.25f), back.GetVector3FromString("p"));
            // Reading from the raw bytes must give the same dictionary as reading by path.
            Assert.Equal(7, files.ReadEncryptZipJsonObjectBytes(File.ReadAllBytes(path)).GetInteger("n"));

            var results = new List<FileTaskStatus>();
            int mainThread = Thread.CurrentThread.ManagedThreadId;
            FileReadTaskEventHandler handler = (name, type, status, data) =>
            {
                Assert.Equal(mainThread, Thread.CurrentThread.ManagedThreadId);
                results.Add(status);
            };
            files.AsyncReadEncryptZipJsonObject(path, handler);
            // A path that does not exist must be answered with Failed rather than an exception.
            files.AsyncReadEncryptZipJsonObject(path + ".missing", handler);
            files.Flush();
            // After the flush the work is done, but no callback has run: answers wait for the
            // player loop.
            Assert.Empty(results);
            PlayerLoop.RunFrame();
            // One frame delivers both answers in call order, each on the thread that started the
            // test, which the handler asserts.
            Assert.Equal(new[] { FileTaskStatus.Success, FileTaskStatus.Failed }, results);
        }

        [Fact]
        public void JsonHelperToleratesMissingData()
        {
            // Extension methods can be called on a null reference, so every getter has to handle a
            // null dictionary and give 0, null or an empty list.
            Dictionary<string, object> none = null;
            Assert.Equal(0, none.GetInteger("a"));
            Assert.Null(none.GetString("a"));
            Assert.Empty(none.GetIntegerList("a"));
            // Integers are stored as long and fractions as double, so the getters must convert
            // them. The string "4" is read as 4 and a list of 1L and 2.0 as the ints 1 and 2.
            var json = new Dictionary<string, object> { { "i", 3L }, { "f", 2.5 }, { "t", "4" }, { "l", new List<object> { 1L, 2.0 } } };
            Assert.Equal(3, json.GetInteger("i"));
            Assert.Equal(2.5f, json.GetFloat("f"));
            Assert.Equal(4, json.GetInteger("t"));
            Assert.Equal(new List<int> { 1, 2 }, json.GetIntegerList("l"));
            Assert.False(json.GetBoolean("missing"));
        }
    }
}
