// Stand-in for UnityEngine.WWW and WWWForm (Unity engine, not available here): real HTTP through HttpClient, file:// from disk.
// A coroutine that yields a WWW waits until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        volatile float downloadProgress;
        readonly string url;
        byte[] result;
        string failure;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                ReadFile(url.Substring("file://".Length));
                return;
            }
            Task.Run(() => Send(postData, headers));
        }

        void ReadFile(string path)
        {
            path = Uri.UnescapeDataString(path);
            if (path.Length > 2 && path[0] == '/' && path[2] == ':')
            {
                path = path.Substring(1);
            }
            try
            {
                result = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                failure = "Couldn't open file " + path + ": " + e.Message;
            }
            downloadProgress = 1f;
            done = true;
        }

        async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }
                using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                using (Stream body = await response.Content.ReadAsStreamAsync(cancel.Token))
                {
                    long? length = response.Content.Headers.ContentLength;
                    MemoryStream buffer = new MemoryStream();
                    byte[] chunk = new byte[81920];
                    int read;
                    while ((read = await body.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
                    {
                        buffer.Write(chunk, 0, read);
                        if (length > 0)
                        {
                            downloadProgress = Math.Min(1f, (float)buffer.Length / length.Value);
                        }
                    }
                    result = buffer.ToArray();
                    if ((int)response.StatusCode >= 400)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e is OperationCanceledException ? "Request aborted" : e.GetBaseException().Message;
                result = new byte[0];
            }
            downloadProgress = 1f;
            done = true;
        }

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            get { return downloadProgress; }
        }

        public string error
        {
            get { return done ? failure : null; }
        }

        byte[] Result
        {
            get
            {
                if (!done)
                {
                    throw new InvalidOperationException("WWW is not ready downloading yet");
                }
                return result ?? new byte[0];
            }
        }

        public byte[] bytes
        {
            get { return Result; }
        }

        public string text
        {
            // Always decodes the body as UTF-8 and ignores any charset given in the response's
            // Content-Type header, whereas Unity's WWW uses that charset to pick the encoding and
            // falls back to UTF-8.
            get { return Encoding.UTF8.GetString(Result).TrimStart('\uFEFF'); }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                if (!tex.LoadImage(Result))
                {
                    tex = new Texture2D(8, 8);
                }
                return tex;
            }
        }

        public void Dispose()
        {
            if (!done)
            {
                cancel.Cancel();
            }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }
    }

    public class WWWForm
    {
        readonly List<string> names = new List<string>();
        readonly List<byte[]> values = new List<byte[]>();
        readonly List<string> fileNames = new List<string>();
        readonly string boundary = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N").Substring(0, 8);
        bool multipart;

        public void AddField(string fieldName, string value)
        {
            names.Add(fieldName);
            values.Add(Encoding.UTF8.GetBytes(value ?? ""));
            fileNames.Add(null);
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            names.Add(fieldName);
            values.Add(contents);
            fileNames.Add("file.dat");
            multipart = true;
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream stream = new MemoryStream();
                if (!multipart)
                {
                    for (int i = 0; i < names.Count; i++)
                    {
                        Write(stream, (i > 0 ? "&" : "") + WebUtility.UrlEncode(names[i]) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(values[i])));
                    }
                    return stream.ToArray();
                }
                for (int i = 0; i < names.Count; i++)
                {
                    Write(stream, "--" + boundary + "\r\n");
                    if (fileNames[i] == null)
                    {
                        Write(stream, "Content-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + names[i] + "\"\r\n\r\n");
                    }
                    else
                    {
                        Write(stream, "Content-Type: application/octet-stream\r\nContent-disposition: form-data; name=\"" + names[i] + "\"; filename=\"" + fileNames[i] + "\"\r\n\r\n");
                    }
                    stream.Write(values[i], 0, values[i].Length);
                    Write(stream, "\r\n");
                }
                Write(stream, "--" + boundary + "--\r\n");
                return stream.ToArray();
            }
        }

        static void Write(Stream stream, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            stream.Write(b, 0, b.Length);
        }
    }
}
