// Stand-in for the lab platform server that CloudPlatform talks to (the real one cannot be had here):
// loopback only, accounts given at start, records and steps kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace LabPlatform
{
    public class LabPlatformServer : IDisposable
    {
        private readonly object gate = new object();
        private readonly HttpListener listener = new HttpListener();
        private readonly List<string[]> accounts = new List<string[]>();   // name, password, id
        private readonly Dictionary<string, Dictionary<string, string>> records = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, List<Dictionary<string, string>>> steps = new Dictionary<string, List<Dictionary<string, string>>>();
        private int nextRecord = 1;

        public LabPlatformServer(string prefix, IEnumerable<string> accounts)
        {
            if (!prefix.EndsWith("/"))
            {
                prefix += "/";
            }
            string host = new Uri(prefix).Host;
            IPAddress address;
            bool loopback = host == "localhost" || (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
            if (!loopback)
            {
                throw new ArgumentException("prefix host must be a loopback address: " + host);
            }
            listener.Prefixes.Add(prefix);
            foreach (string account in accounts)
            {
                int colon = account.IndexOf(':');
                string name = colon < 0 ? account : account.Substring(0, colon);
                string password = colon < 0 ? "" : account.Substring(colon + 1);
                this.accounts.Add(new[] { name, password, (1001 + this.accounts.Count).ToString() });
            }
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

        private void Serve()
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
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            string last = path.Substring(path.LastIndexOf('/') + 1);
            Dictionary<string, string> query = ParseQuery(context.Request.Url.Query);
            int status = 200;
            string body;
            lock (gate)
            {
                if (last == "login")
                {
                    body = Login(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd());
                }
                else if (last == "start.do")
                {
                    body = StartRecord(query);
                }
                else if (last == "expStep.do")
                {
                    body = AddStep(query);
                }
                else
                {
                    status = 404;
                    body = "error: not found";
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = body.StartsWith("{") ? "application/json;charset=utf-8" : "text/plain;charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string Login(string json)
        {
            Dictionary<string, string> login;
            try
            {
                login = JsonSerializer.Deserialize<Dictionary<string, string>>(json);
            }
            catch (Exception)
            {
                return JsonSerializer.Serialize(new { error = "bad request" });
            }
            string name, password;
            if (login == null || !login.TryGetValue("userName", out name) || !login.TryGetValue("password", out password))
            {
                return JsonSerializer.Serialize(new { error = "bad request" });
            }
            foreach (string[] account in accounts)
            {
                if (account[0] == name && account[1] == password)
                {
                    return JsonSerializer.Serialize(new { result = new { userInfo = new { id = account[2] } } });
                }
            }
            return JsonSerializer.Serialize(new { error = "wrong user name or password" });
        }

        private string StartRecord(Dictionary<string, string> query)
        {
            string user = Get(query, "userAutoid");
            if (!accounts.Exists(a => a[2] == user))
            {
                return "error: unknown user";
            }
            string id = (nextRecord++).ToString();
            records[id] = new Dictionary<string, string> { ["itemID"] = Get(query, "itemID"), ["subID"] = Get(query, "subID"), ["user"] = user };
            steps[id] = new List<Dictionary<string, string>>();
            return id;
        }

        private string AddStep(Dictionary<string, string> query)
        {
            string id = Get(query, "recordid");
            if (!records.ContainsKey(id))
            {
                return "error: unknown record";
            }
            var step = new Dictionary<string, string>();
            foreach (string key in new[] { "recordid", "stepnum", "stepscore", "stepdesc", "totalScore", "mode", "type" })
            {
                step[key] = Get(query, key);
            }
            steps[id].Add(step);
            var answer = new Dictionary<string, object>();
            foreach (KeyValuePair<string, string> pair in step)
            {
                answer[pair.Key] = pair.Value;
            }
            answer["steps"] = steps[id].Count;
            return JsonSerializer.Serialize(answer);
        }

        private static string Get(Dictionary<string, string> query, string key)
        {
            string value;
            return query.TryGetValue(key, out value) ? value : "";
        }

        private static Dictionary<string, string> ParseQuery(string query)
        {
            var result = new Dictionary<string, string>();
            foreach (string pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = equals < 0 ? pair : pair.Substring(0, equals);
                result[Uri.UnescapeDataString(key)] = equals < 0 ? "" : Uri.UnescapeDataString(pair.Substring(equals + 1));
            }
            return result;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args[0].EndsWith("/") ? args[0] : args[0] + "/";
            var server = new LabPlatformServer(prefix, args[1..]);
            server.Start();
            Console.WriteLine("lab platform stand-in listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
