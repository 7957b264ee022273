// Stand-in for the web service's form reading (part of the product's server, not available here): the fields of a
// POST as the client's WWWForm sends them, url-encoded when it holds only AddField values, multipart/form-data when
// it holds AddBinaryData parts (those come with a file name).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace WebService
{
    public class Form
    {
        public readonly Dictionary<string, byte[]> Fields = new Dictionary<string, byte[]>();
        public readonly HashSet<string> FileParts = new HashSet<string>();

        public static Form Read(HttpListenerRequest request)
        {
            Form form = new Form();
            MemoryStream body = new MemoryStream();
            request.InputStream.CopyTo(body);
            byte[] data = body.ToArray();
            string type = request.ContentType ?? string.Empty;
            int at = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (at < 0)
            {
                foreach (string pair in Encoding.UTF8.GetString(data).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                    form.Fields[name] = Encoding.UTF8.GetBytes(eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1)));
                }
                return form;
            }
            byte[] boundary = Encoding.UTF8.GetBytes("--" + type.Substring(at + "boundary=".Length).Trim('"'));
            int start = IndexOf(data, boundary, 0);
            while (start >= 0)
            {
                int headStart = start + boundary.Length + 2;
                int next = IndexOf(data, boundary, headStart);
                if (next < 0)
                {
                    break;
                }
                int headEnd = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), headStart);
                string head = Encoding.UTF8.GetString(data, headStart, headEnd - headStart);
                string name = Attribute(head, "name");
                byte[] value = new byte[next - 2 - (headEnd + 4)];
                Array.Copy(data, headEnd + 4, value, 0, value.Length);
                form.Fields[name] = value;
                if (Attribute(head, "filename") != null)
                {
                    form.FileParts.Add(name);
                }
                start = next;
            }
            return form;
        }

        public string Text(string name)
        {
            byte[] value;
            return Fields.TryGetValue(name, out value) ? Encoding.UTF8.GetString(value) : string.Empty;
        }

        // name="..." in a part's Content-disposition line; null when absent.
        static string Attribute(string head, string key)
        {
            string mark = "; " + key + "=\"";
            int at = head.IndexOf(mark, StringComparison.OrdinalIgnoreCase);
            if (at < 0)
            {
                return null;
            }
            at += mark.Length;
            return head.Substring(at, head.IndexOf('"', at) - at);
        }

        static int IndexOf(byte[] data, byte[] part, int from)
        {
            for (int i = from; i <= data.Length - part.Length; i++)
            {
                int k = 0;
                while (k < part.Length && data[i + k] == part[k])
                {
                    k++;
                }
                if (k == part.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
