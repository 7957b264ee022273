// Stand-in for the product's web service (not available here), reached at http://127.0.0.1:<port>/ only.
// Web service B (service/client, NetSynchronization): preLogin, getKey, login, syncUserInfo, chkVersion and the
// installer download. Web service A (myswservice/client, WebAccessManager): login, userDataCheck, uploadFileCheck,
// uploadSwingData, uploadComment, uploadSnapShot, and loadSwingData with the swing and radar files of the web player.
// Accounts (email and password) come from the users file given; what the client sends is kept in the data folder:
//   users/<account>.json                  the users an account synced, newest version of each email
//   swings/<id>/record.json               the swing's record as uploadFileCheck sent it (title, time, radar type)
//   swings/<id>/swing.json, .swingData    uploadSwingData's fields and the swing's data (SwingClubData JSON)
//   swings/<id>/comments/<cid>.json, .commentData       uploadComment's fields and the comment file
//   swings/<id>/snapshots/<sid>.json, .imageData        uploadSnapShot's fields and the picture
//   swings/<id>/radar.hs                  the swing's radar file in the client's own file form (no request
//                                         uploads one: put there by hand)
// getKey, the licence request, always refuses; so does service B's login, which admits only a security key that
// getKey granted.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace WebService
{
    public class WebServer : IDisposable
    {
        // SyncDataProcesState values the client reads.
        const int ADD = 1, EDIT = 2, DELETE = 3, SYNC = 5;

        readonly HttpListener listener = new HttpListener();
        readonly string root, dataDir, usersFile, versionFile, installerFile;
        readonly Dictionary<string, string> tokens = new Dictionary<string, string>();

        public WebServer(int port, string dataDir, string usersFile, string versionFile, string installerFile)
        {
            root = "http://127.0.0.1:" + port + "/";
            this.dataDir = dataDir;
            this.usersFile = usersFile;
            this.versionFile = versionFile;
            this.installerFile = installerFile;
            listener.Prefixes.Add(root);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    try
                    {
                        Answer(context, 500, e.Message);
                    }
                    catch (ObjectDisposedException)
                    {
                        // A request still in hand when the server closed has no one left to answer.
                        return;
                    }
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            Form form = Form.Read(context.Request);
            Console.WriteLine("[web] " + context.Request.HttpMethod + " " + path);
            switch (path)
            {
                // A fresh key a session; getKey and login refuse before reading what the client encrypted with it.
                case "/service/client/preLogin":
                    using (RSA rsa = RSA.Create(2048))
                    {
                        Reply(context, new JsonObject { ["sessionid"] = Guid.NewGuid().ToString("N"), ["public_key"] = rsa.ExportSubjectPublicKeyInfoPem() });
                    }
                    return;
                case "/service/client/getKey":
                    Answer(context, 403, "no licence is granted here");
                    return;
                case "/service/client/login":
                    Answer(context, 403, "the security key was not granted by getKey");
                    return;
                case "/service/client/chkVersion":
                    Reply(context, NewVersion(form.Text("sw_version")));
                    return;
                case "/myswservice/client/login":
                    Reply(context, Login(form.Text("email"), form.Text("password")));
                    return;
                case "/myswservice/client/loadSwingData":
                    LoadSwingData(context, form.Text("swing_id"));
                    return;
            }
            if (path.StartsWith("/files/"))
            {
                Download(context, path.Substring("/files/".Length));
                return;
            }
            string account;
            if (!tokens.TryGetValue(form.Text("token"), out account))
            {
                Answer(context, 403, "unknown token");
                return;
            }
            switch (path)
            {
                case "/service/client/syncUserInfo":
                    JsonObject data = (JsonObject)JsonNode.Parse(form.Text("data"));
                    Reply(context, new JsonObject { ["DataVersionCode"] = data["DataVersionCode"]?.DeepClone(), ["userList"] = KeepUsers(account, (JsonArray)data["userList"]) });
                    return;
                case "/myswservice/client/userDataCheck":
                    KeepUsers(account, (JsonArray)JsonNode.Parse(form.Text("jsonData")));
                    Reply(context, new JsonObject { ["status"] = 1 });
                    return;
                case "/myswservice/client/uploadFileCheck":
                    Reply(context, CheckSwing((JsonObject)JsonNode.Parse(form.Text("jsonData"))));
                    return;
                case "/myswservice/client/uploadSwingData":
                    JsonObject version = Version(form.Text("syncVersion"));
                    string swing = SwingDir(version["id"].GetValue<string>());
                    Keep(swing, "swing", form);
                    if (version["state"].GetValue<int>() == DELETE)
                    {
                        File.Delete(Path.Combine(swing, "swing.swingData"));
                    }
                    Reply(context, new JsonObject { ["status"] = 1 });
                    return;
                case "/myswservice/client/uploadComment":
                    KeepPart(form, "comments");
                    Reply(context, new JsonObject { ["status"] = 1 });
                    return;
                case "/myswservice/client/uploadSnapShot":
                    KeepPart(form, "snapshots");
                    Reply(context, new JsonObject { ["status"] = 1 });
                    return;
            }
            Answer(context, 404, "no such request");
        }

        #region accounts and users
        // The users file: one account a line, "email password".
        JsonObject Login(string email, string password)
        {
            bool known = usersFile != null && File.Exists(usersFile) && File.ReadAllLines(usersFile)
                .Select(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                .Any(words => words.Length == 2 && words[0] == email && words[1] == password);
            if (!known)
            {
                return new JsonObject { ["status"] = 0 };
            }
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = email;
            return new JsonObject { ["status"] = 1, ["coachID"] = email, ["token"] = token };
        }

        // Takes in the users sent where their version is newer than the one kept (kept as SYNC unless deleted) and
        // returns all users the account keeps.
        JsonArray KeepUsers(string account, JsonArray sent)
        {
            string file = Path.Combine(dataDir, "users", account + ".json");
            JsonArray kept = File.Exists(file) ? (JsonArray)JsonNode.Parse(File.ReadAllText(file)) : new JsonArray();
            foreach (JsonNode user in sent)
            {
                string email = user["userBaseInfo"]["email"].GetValue<string>();
                JsonNode old = kept.FirstOrDefault(u => u["userBaseInfo"]["email"].GetValue<string>() == email);
                if (old != null && VersionNumber(old["userBaseInfo"]["syncVersion"]) >= VersionNumber(user["userBaseInfo"]["syncVersion"]))
                {
                    continue;
                }
                JsonNode copy = user.DeepClone();
                JsonNode version = copy["userBaseInfo"]["syncVersion"];
                if (version["state"].GetValue<int>() != DELETE)
                {
                    version["state"] = SYNC;
                }
                kept.Remove(old);
                kept.Add(copy);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, kept.ToJsonString());
            return (JsonArray)kept.DeepClone();
        }
        #endregion

        #region swings
        string SwingDir(string id)
        {
            return Path.Combine(dataDir, "swings", Name(id));
        }

        // An id the client sent, as a file name of its own.
        static string Name(string id)
        {
            if (id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || id.Trim('.').Length == 0)
            {
                throw new ArgumentException("bad id " + id);
            }
            return id;
        }

        static JsonObject Version(string text)
        {
            return (JsonObject)JsonNode.Parse(text);
        }

        static long VersionNumber(JsonNode version)
        {
            return version?["versionNumber"]?.GetValue<long>() ?? 0;
        }

        // The version of a part this server keeps (-1 when it keeps none), from the fields kept with it.
        static long KeptVersion(string fieldsFile)
        {
            return File.Exists(fieldsFile) ? VersionNumber(Version(JsonNode.Parse(File.ReadAllText(fieldsFile))["syncVersion"].GetValue<string>())) : -1;
        }

        // ADD when the part is not kept, EDIT when the kept one is older, SYNC when it is as new.
        static JsonNode WithState(JsonNode version, string fieldsFile)
        {
            long kept = KeptVersion(fieldsFile);
            JsonNode copy = version.DeepClone();
            copy["state"] = kept < 0 ? ADD : kept < VersionNumber(version) ? EDIT : SYNC;
            return copy;
        }

        // The swing's record as sent, its versions carrying this server's states; the comment file's version
        // (swingCommentVersion) is listed with the other comment versions.
        JsonObject CheckSwing(JsonObject record)
        {
            string dir = SwingDir(record["swingVersion"]["id"].GetValue<string>());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "record.json"), record.ToJsonString());
            JsonObject reply = (JsonObject)record.DeepClone();
            reply["swingVersion"] = WithState(record["swingVersion"], Path.Combine(dir, "swing.json"));
            JsonArray comments = new JsonArray();
            foreach (JsonNode version in new[] { record["swingCommentVersion"] }.Concat((JsonArray)record["commentVersionList"]))
            {
                if (version != null && !comments.Any(c => c["id"].GetValue<string>() == version["id"].GetValue<string>()))
                {
                    comments.Add(WithState(version, Path.Combine(dir, "comments", Name(version["id"].GetValue<string>()) + ".json")));
                }
            }
            reply["commentVersionList"] = comments;
            reply["snapShotVersionList"] = new JsonArray(((JsonArray)record["snapShotVersionList"])
                .Select(v => WithState(v, Path.Combine(dir, "snapshots", Name(v["id"].GetValue<string>()) + ".json"))).ToArray());
            return reply;
        }

        // A comment or snapshot of a swing, named by its own version id.
        void KeepPart(Form form, string folder)
        {
            string swing = SwingDir(Version(form.Text("swingSyncVersion"))["id"].GetValue<string>());
            Keep(Path.Combine(swing, folder), Name(Version(form.Text("syncVersion"))["id"].GetValue<string>()), form);
        }

        // The text fields into <name>.json, each file part into <name>.<field>.
        static void Keep(string dir, string name, Form form)
        {
            Directory.CreateDirectory(dir);
            JsonObject fields = new JsonObject();
            foreach (KeyValuePair<string, byte[]> field in form.Fields)
            {
                if (form.FileParts.Contains(field.Key))
                {
                    File.WriteAllBytes(Path.Combine(dir, name + "." + field.Key), field.Value);
                }
                else if (field.Key != "token")
                {
                    fields[field.Key] = form.Text(field.Key);
                }
            }
            File.WriteAllText(Path.Combine(dir, name + ".json"), fields.ToJsonString());
        }

        // The web player's look-up: where the swing's data and radar files are, and what the record says of it.
        void LoadSwingData(HttpListenerContext context, string id)
        {
            string dir = SwingDir(id);
            if (!File.Exists(Path.Combine(dir, "swing.swingData")))
            {
                Answer(context, 404, "no swing " + id);
                return;
            }
            string recordFile = Path.Combine(dir, "record.json");
            JsonNode record = File.Exists(recordFile) ? JsonNode.Parse(File.ReadAllText(recordFile)) : new JsonObject();
            Reply(context, new JsonObject
            {
                ["swingdata_url"] = root + "files/swing/" + id,
                ["radar_url"] = File.Exists(Path.Combine(dir, "radar.hs")) ? root + "files/radar/" + id : string.Empty,
                ["create_time"] = record["swingDataCreateTime"]?.GetValue<long>() ?? 0,
                ["title"] = record["swingDescTitle"]?.GetValue<string>() ?? string.Empty,
                ["description"] = record["swingDesc"]?.GetValue<string>() ?? string.Empty,
                ["radar_type"] = record["radarType"]?.GetValue<int>() ?? 0,
            });
        }
        #endregion

        #region files
        // The version file: {"sw_version": newest version, "version_name": installer's name without .exe,
        // "version_info": lines joined by "EOF"}. An older sw_version gets these with the installer's url; else {}.
        JsonObject NewVersion(string current)
        {
            Version have, newest;
            if (versionFile == null || !File.Exists(versionFile))
            {
                return new JsonObject();
            }
            JsonNode file = JsonNode.Parse(File.ReadAllText(versionFile));
            if (!System.Version.TryParse(current, out have) || !System.Version.TryParse(file["sw_version"].GetValue<string>(), out newest) || have >= newest)
            {
                return new JsonObject();
            }
            return new JsonObject
            {
                ["url"] = root + "files/" + Path.GetFileName(installerFile),
                ["version_name"] = file["version_name"].DeepClone(),
                ["version_info"] = file["version_info"].DeepClone(),
            };
        }

        // The installer by its file name; a swing's data (swing/<id>) and radar file (radar/<id>) in the form the
        // client reads its own files (FileManager.ReadEncryptZipJsonObjectBytes).
        void Download(HttpListenerContext context, string name)
        {
            string[] parts = name.Split('/');
            string file = null;
            byte[] data = null;
            if (parts.Length == 1 && installerFile != null && name == Path.GetFileName(installerFile))
            {
                file = installerFile;
            }
            else if (parts.Length == 2 && parts[0] == "radar")
            {
                file = Path.Combine(SwingDir(parts[1]), "radar.hs");
            }
            else if (parts.Length == 2 && parts[0] == "swing" && File.Exists(Path.Combine(SwingDir(parts[1]), "swing.swingData")))
            {
                data = ClientFileForm(File.ReadAllBytes(Path.Combine(SwingDir(parts[1]), "swing.swingData")));
            }
            if (data == null && (file == null || !File.Exists(file)))
            {
                Answer(context, 404, "no file " + name);
                return;
            }
            Send(context, 200, data ?? File.ReadAllBytes(file));
        }

        // The client's encrypted-zip file form (Client.Utils.FileManager): deflated, then AES-256-CBC with PKCS7
        // padding under the key and IV FileManager derives.
        static byte[] ClientFileForm(byte[] data)
        {
            MemoryStream packed = new MemoryStream();
            using (DeflateStream deflate = new DeflateStream(packed, CompressionLevel.Optimal))
            {
                deflate.Write(data, 0, data.Length);
            }
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(SHA256.HashData(Encoding.UTF8.GetBytes("zalroVex.FileManager.key")), MD5.HashData(Encoding.UTF8.GetBytes("zalroVex.FileManager.iv"))))
            {
                byte[] plain = packed.ToArray();
                return encryptor.TransformFinalBlock(plain, 0, plain.Length);
            }
        }
        #endregion

        static void Reply(HttpListenerContext context, JsonNode json)
        {
            Send(context, 200, Encoding.UTF8.GetBytes(json.ToJsonString()));
        }

        static void Answer(HttpListenerContext context, int status, string text)
        {
            Console.WriteLine("[web]   -> " + status + " " + text);
            Send(context, status, Encoding.UTF8.GetBytes(text));
        }

        static void Send(HttpListenerContext context, int status, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
