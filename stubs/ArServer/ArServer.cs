// Stand-in for the AR server: answers what HttpHelper, DownloadHelperEx and uploadHelper ask, on the
// address in Configs/config. Login is checked against data/users.json; target information
// (data/targets.json, by cloud target id) and theme resources (data/resources.json, by id) are
// answered as JSON; stored files are served from data/ARServer/..., a .lzma packed on the fly from
// the .assetbundle beside it and a .lua file in the client's encrypted line format; upload.php
// stores the file and answers its id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using LitJson;

public static class ArServer
{
    static string s_Data;
    static int s_NextId = 1;

    /// <summary>Starts listening on 127.0.0.1 at the port; requests are answered in the background.</summary>
    public static HttpListener Start(string dataDir, int port)
    {
        s_Data = dataDir;
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        listener.BeginGetContext(OnRequest, listener);
        return listener;
    }

    static void OnRequest(IAsyncResult ar)
    {
        HttpListener listener = (HttpListener)ar.AsyncState;
        HttpListenerContext ctx;
        try { ctx = listener.EndGetContext(ar); } catch { return; }
        listener.BeginGetContext(OnRequest, listener);
        try { Handle(ctx); }
        catch (Exception ex) { Console.WriteLine("server: " + ex.Message); ctx.Response.StatusCode = 500; }
        ctx.Response.Close();
    }

    static void Handle(HttpListenerContext ctx)
    {
        string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
        byte[] body;
        using (MemoryStream ms = new MemoryStream()) { ctx.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
        Console.WriteLine("server: " + ctx.Request.HttpMethod + " " + path);
        string page = path.StartsWith("ARServer/") && path.EndsWith(".php") ? path.Substring(9) : null;
        if (page != null)
        {
            string answer = page == "upload.php" ? Upload(ctx.Request.ContentType, body) : Answer(page, Form(Encoding.UTF8.GetString(body)));
            Send(ctx, Encoding.UTF8.GetBytes(answer));
            return;
        }
        string file = Path.GetFullPath(Path.Combine(s_Data, path));
        if (!file.StartsWith(Path.GetFullPath(s_Data)) || !path.StartsWith("ARServer/")) { ctx.Response.StatusCode = 404; return; }
        if (file.EndsWith(".lua") && File.Exists(file)) Send(ctx, Encoding.UTF8.GetBytes(EncryptLines(File.ReadAllLines(file))));
        else if (file.EndsWith(".lzma") && File.Exists(Path.ChangeExtension(file, ".assetbundle"))) Send(ctx, Pack(Path.ChangeExtension(file, ".assetbundle")));
        else if (File.Exists(file)) Send(ctx, File.ReadAllBytes(file));
        else ctx.Response.StatusCode = 404;
    }

    static void Send(HttpListenerContext ctx, byte[] data)
    {
        ctx.Response.ContentLength64 = data.Length;
        ctx.Response.OutputStream.Write(data, 0, data.Length);
    }

    static Dictionary<string, string> Form(string body)
    {
        return body.Split('&').Where(p => p.Contains('=')).Select(p => p.Split(new[] { '=' }, 2))
            .ToDictionary(kv => WebUtility.UrlDecode(kv[0]), kv => WebUtility.UrlDecode(kv[1]));
    }

    static string Get(Dictionary<string, string> form, string key) { string v; return form.TryGetValue(key, out v) ? v : ""; }

    static string Answer(string page, Dictionary<string, string> form)
    {
        JsonData answer = new JsonData();
        if (page == "login.php")
        {
            answer["option"] = 1;
            JsonData users = Load("users.json");
            JsonData user = null;
            for (int i = 0; i < users.Count; i++) if ((string)users[i]["user"] == Get(form, "user")) user = users[i];
            bool ok = user != null && (string)user["pass"] == Get(form, "pass");
            answer["result"] = ok;
            answer["error"] = user == null ? 1 : ok ? 0 : 2;
            if (ok) answer["userid"] = (int)user["userid"];
        }
        else if (page == "target.php" || page == "resource.php")
        {
            bool target = page == "target.php";
            answer["option"] = target ? 2 : 3;
            JsonData all = Load(target ? "targets.json" : "resources.json");
            string key = Get(form, target ? "id" : "lid");
            bool ok = ((System.Collections.IDictionary)all).Contains(key);
            answer["result"] = ok;
            answer["error"] = ok ? 0 : target ? 3 : 4;
            if (ok && target) answer["target"] = all[key];
            if (ok && !target) { answer["lid"] = int.Parse(key); answer["subs"] = all[key]; }
        }
        else
        {
            answer["result"] = false;
            answer["error"] = 99;
        }
        return answer.ToJson();
    }

    static JsonData Load(string name) { return JsonMapper.ToObject(File.ReadAllText(Path.Combine(s_Data, name))); }

    static string Upload(string contentType, byte[] body)
    {
        string boundary = "--" + contentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
        string text = Encoding.Latin1.GetString(body);
        int start = text.IndexOf("\r\n\r\n", text.IndexOf("filename=", StringComparison.Ordinal), StringComparison.Ordinal) + 4;
        int end = text.IndexOf("\r\n" + boundary, start, StringComparison.Ordinal);
        string dir = Path.Combine(Path.GetTempPath(), "arserver-uploads");
        Directory.CreateDirectory(dir);
        int id = s_NextId++;
        File.WriteAllBytes(Path.Combine(dir, id + ".mp4"), body.Skip(start).Take(end - start).ToArray());
        return "{\"result\":true,\"id\":" + id + "}";
    }

    static byte[] Pack(string bundle)
    {
        string packed = Path.GetTempFileName();
        MyHelper.CompressFileLZMA(bundle, packed);
        byte[] data = File.ReadAllBytes(packed);
        File.Delete(packed);
        return data;
    }

    /// <summary>The client's Lua file format: each line AES-encrypted, Base64 of IV and cipher text.</summary>
    public static string EncryptLines(IEnumerable<string> lines)
    {
        StringBuilder sb = new StringBuilder();
        using (Aes aes = Aes.Create())
        {
            aes.Key = Encoding.UTF8.GetBytes(GlobalDefine.luaKey);
            foreach (string line in lines)
            {
                aes.GenerateIV();
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(line), aes.IV);
                sb.Append(Convert.ToBase64String(aes.IV.Concat(cipher).ToArray())).Append('\n');
            }
        }
        return sb.ToString();
    }

    public static int ConfiguredPort()
    {
        string config = Path.Combine(AppContext.BaseDirectory, "Resources", "Configs", "config.json");
        return (int)JsonMapper.ToObject(File.ReadAllText(config))["server_port"];
    }

    public static void Main(string[] args)
    {
        int port = ConfiguredPort();
        Start(Path.Combine(AppContext.BaseDirectory, "data"), port);
        Console.WriteLine("AR server stand-in on http://127.0.0.1:" + port + "/");
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
    }
}
