/*
 * Stores the client's files either as plain UTF-8 text or as compressed and encrypted bytes,
 * through direct calls or through a single background worker. The Async calls wrap the direct ones
 * in tasks that Enqueue puts on a shared queue. Work runs those tasks in order, and their
 * completion handlers wait in finished until Update runs them on the main thread. The queue, the
 * finished list and the working flag are all guarded by taskLock, whose monitor also wakes the
 * worker and any Flush waiter. Read failures are logged and returned as null, write failures as
 * false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// Reads and writes the client's data files: plain UTF-8 JSON/text, and the encrypted-zip form
    /// used by .ts/.hs/.sk files (UTF-8 text, deflated, then AES-256-CBC with PKCS7 padding under
    /// the fixed key and IV below). The Async* calls run one after another on a worker thread, in
    /// the order they were made, and their handlers are called on the main thread in Update.
    /// </summary>
    public class FileManager : MonoSingleton<FileManager>
    {
        /// <summary>
        /// SHA-256 gives 32 bytes, the key size AES-256 needs. Reading and writing must use the
        /// same derivation, or existing files no longer decrypt.
        /// </summary>
        private static readonly byte[] CryptKey = SHA256.HashData(Encoding.UTF8.GetBytes("zalroVex.FileManager.key"));
        /// <summary>
        /// MD5 gives 16 bytes, the AES block size that an IV must have.
        /// </summary>
        private static readonly byte[] CryptIV = MD5.HashData(Encoding.UTF8.GetBytes("zalroVex.FileManager.iv"));

        /// <summary>
        /// Tasks waiting for the worker, first in, first out.
        /// </summary>
        private readonly Queue<Action> tasks = new Queue<Action>();
        /// <summary>
        /// Completion handlers that are ready to run on the main thread.
        /// </summary>
        private readonly List<Action> finished = new List<Action>();
        private readonly object taskLock = new object();
        /// <summary>
        /// Started by the first Enqueue and then kept for the rest of the run.
        /// </summary>
        private Thread worker;
        /// <summary>
        /// True while a dequeued task runs, so Flush can tell an empty queue from finished work.
        /// </summary>
        private bool working;

        #region sync
        public Dictionary<string, object> ReadJsonObject(string fileName)
        {
            return ParseJson(ReadText(fileName));
        }

        public Dictionary<string, object> ReadEncryptZipJsonObject(string fileName)
        {
            return ParseJson(ReadEncryptZipString(fileName));
        }

        public Dictionary<string, object> ReadEncryptZipJsonObjectBytes(byte[] bytes)
        {
            try
            {
                // Any decryption, inflate or decoding error is caught and turned into null, like
                // an unreadable file.
                return ParseJson(Encoding.UTF8.GetString(DecryptAndDecompress(bytes)));
            }
            catch (Exception e)
            {
                Debug.LogError("ReadEncryptZipJsonObjectBytes: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Null when the file is missing or is not in the encrypted-zip form.
        /// </summary>
        public string ReadEncryptZipString(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            try
            {
                return Encoding.UTF8.GetString(DecryptAndDecompress(File.ReadAllBytes(fileName)));
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("ReadEncryptZipString {0}: {1}", fileName, e.Message));
                return null;
            }
        }

        public bool WriteEncryptZipJsonObject(string fileName, Dictionary<string, object> json)
        {
            return WriteEncryptZipString(fileName, MiniJSON.Json.Serialize(json));
        }

        public bool WriteEncryptZipString(string fileName, string text)
        {
            // Null text is written as an empty string, which still gives a valid encrypted file
            // that reads back as empty text.
            return WriteBytes(fileName, CompressAndEncrypt(Encoding.UTF8.GetBytes(text ?? string.Empty)));
        }

        public bool WriteJsonObject(string fileName, Dictionary<string, object> json)
        {
            return WriteString(fileName, MiniJSON.Json.Serialize(json));
        }

        public bool WriteString(string fileName, string text)
        {
            return WriteBytes(fileName, Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        public byte[] DecryptAndDecompress(byte[] data)
        {
            // The streams are chained in the reverse order of CompressAndEncrypt: the bytes are
            // decrypted first, and the decrypted stream is inflated. Wrong or truncated data
            // throws here, typically as a padding error, and the exception reaches the caller.
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(CryptKey, CryptIV))
            using (var input = new MemoryStream(data))
            using (var crypto = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
            using (var inflate = new DeflateStream(crypto, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                inflate.CopyTo(output);
                return output.ToArray();
            }
        }

        private static byte[] CompressAndEncrypt(byte[] data)
        {
            var packed = new MemoryStream();
            // The deflate stream must be disposed before ToArray, because only then does it write
            // its final block; MemoryStream.ToArray still works after the stream is closed.
            using (var deflate = new DeflateStream(packed, CompressionLevel.Optimal))
            {
                deflate.Write(data, 0, data.Length);
            }
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(CryptKey, CryptIV))
            {
                byte[] plain = packed.ToArray();
                // TransformFinalBlock adds PKCS7 padding, so the output length is the next
                // multiple of 16 above the compressed length: 20 bytes become 32, and 32 become
                // 48.
                return encryptor.TransformFinalBlock(plain, 0, plain.Length);
            }
        }
        #endregion

        #region async
        public void AsyncReadJsonObject(string fileName, FileReadTaskEventHandler handler)
        {
            Enqueue(() =>
            {
                var json = ReadJsonObject(fileName);
                // The status is Failed both when the file is missing and when it does not hold a
                // JSON object, since both give null.
                Finish(() => handler(fileName, FileDataType.DataJsonObject, json != null ? FileTaskStatus.Success : FileTaskStatus.Failed, json), handler != null);
            });
        }

        public void AsyncReadEncryptZipJsonObject(string fileName, FileReadTaskEventHandler handler)
        {
            Enqueue(() =>
            {
                var json = ReadEncryptZipJsonObject(fileName);
                Finish(() => handler(fileName, FileDataType.DataEncryptZipJsonObject, json != null ? FileTaskStatus.Success : FileTaskStatus.Failed, json), handler != null);
            });
        }

        public void AsyncWriteEncryptZipJsonObject(string fileName, Dictionary<string, object> json, FileWriteTaskEventHandler handler = null)
        {
            // Serialized now, so later changes to the dictionary do not reach the file.
            string text = MiniJSON.Json.Serialize(json);
            Enqueue(() =>
            {
                bool ok = WriteEncryptZipString(fileName, text);
                Finish(() => handler(fileName, FileDataType.DataEncryptZipJsonObject, ok ? FileTaskStatus.Success : FileTaskStatus.Failed), handler != null);
            });
        }

        /// <summary>
        /// Appends text as one line (the simulated serial device reads these files line by line).
        /// </summary>
        public void AsyncAppendString(string fileName, string text)
        {
            Enqueue(() =>
            {
                try
                {
                    FileHelper.CreateDirectoryOf(fileName);
                    // UTF8Encoding(false) writes no byte-order mark, so a newly created file
                    // starts directly with the first line's text.
                    File.AppendAllText(fileName, text + "\n", new UTF8Encoding(false));
                }
                catch (Exception e)
                {
                    Debug.LogError(string.Format("AsyncAppendString {0}: {1}", fileName, e.Message));
                }
            });
        }

        /// <summary>
        /// Blocks until every queued task has run.
        /// </summary>
        public void Flush()
        {
            lock (taskLock)
            {
                // Monitor.Wait releases taskLock while waiting, which lets the worker run. Work
                // pulses after every task, so this loop rechecks until the queue is empty and no
                // task is running.
                while (tasks.Count > 0 || working)
                {
                    Monitor.Wait(taskLock);
                }
            }
        }

        void Update()
        {
            Action[] callbacks;
            lock (taskLock)
            {
                if (finished.Count == 0)
                {
                    return;
                }
                // Handlers are copied and the list is cleared under the lock, then run outside it.
                // This way the worker is not held up by handlers, and a handler may start new
                // Async calls.
                callbacks = finished.ToArray();
                finished.Clear();
            }
            foreach (Action callback in callbacks)
            {
                callback();
            }
        }

        void OnDestroy()
        {
            // Waits for queued tasks so that pending writes reach disk before the object goes
            // away.
            Flush();
        }

        private void Enqueue(Action task)
        {
            lock (taskLock)
            {
                tasks.Enqueue(task);
                if (worker == null)
                {
                    // Marked as a background thread, so it does not keep the application from
                    // exiting.
                    worker = new Thread(Work);
                    worker.IsBackground = true;
                    worker.Name = "FileManager";
                    worker.Start();
                }
                // Wakes the worker if it is waiting in Work on an empty queue.
                Monitor.PulseAll(taskLock);
            }
        }

        private void Work()
        {
            while (true)
            {
                Action task;
                lock (taskLock)
                {
                    while (tasks.Count == 0)
                    {
                        Monitor.Wait(taskLock);
                    }
                    task = tasks.Dequeue();
                    // Set in the same locked section as the dequeue, so Flush never sees an empty
                    // queue and an idle worker while a task is still about to run.
                    working = true;
                }
                try
                {
                    task();
                }
                catch (Exception e)
                {
                    // Caught so that one failing task does not end the only worker thread and
                    // stall every later task.
                    Debug.LogError("FileManager task: " + e);
                }
                lock (taskLock)
                {
                    working = false;
                    // Wakes Flush waiters so they recheck the queue.
                    Monitor.PulseAll(taskLock);
                }
            }
        }
        #endregion

        private void Finish(Action callback, bool hasHandler)
        {
            // Without a handler nothing is queued, so the lambda that calls handler never runs
            // with a null handler.
            if (!hasHandler)
            {
                return;
            }
            lock (taskLock)
            {
                finished.Add(callback);
            }
        }

        private static string ReadText(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            try
            {
                return File.ReadAllText(fileName, Encoding.UTF8);
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Read {0}: {1}", fileName, e.Message));
                return null;
            }
        }

        private static Dictionary<string, object> ParseJson(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                // Text whose top level is an array or a plain value is not a Dictionary and also
                // gives null.
                return MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
            }
            catch (Exception e)
            {
                Debug.LogError("ParseJson: " + e.Message);
                return null;
            }
        }

        private static bool WriteBytes(string fileName, byte[] bytes)
        {
            try
            {
                // Missing parent folders are created first, and an existing file is replaced.
                FileHelper.CreateDirectoryOf(fileName);
                File.WriteAllBytes(fileName, bytes);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Write {0}: {1}", fileName, e.Message));
                return false;
            }
        }
    }
}
