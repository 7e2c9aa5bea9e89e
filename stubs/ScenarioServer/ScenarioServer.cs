// Stands in for the servers the game reaches, which can't be had here: the scenario host, which
// answers a folder's listing and its files, and the score database's server. Serves a folder of
// scenario files on 127.0.0.1: GET contents/ gives the listing as a JSON array of objects with a
// "name", GET <file> gives the file's text (404 when there is none), and POST score prints the
// form's score. Usage: dotnet run --project stubs/ScenarioServer -- PORT FOLDER
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public static class ScenarioServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1], Console.Out);
        Console.WriteLine("Serving " + args[1] + " at http://127.0.0.1:" + args[0] + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Serves the folder until the listener is stopped, writing each score posted to the log.
    /// </summary>
    public static HttpListener Start(int port, string folder, TextWriter log)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(listener.GetContext(), folder, log);
                }
                catch (Exception e) when (listener.IsListening)
                {
                    log.WriteLine("error: " + e.Message);
                }
                catch (Exception)
                {
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    private static void Answer(HttpListenerContext context, string folder, TextWriter log)
    {
        string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
        string body;
        if (context.Request.HttpMethod == "POST" && path == "score")
        {
            string form = new StreamReader(context.Request.InputStream).ReadToEnd();
            body = "score: " + HttpUtility.ParseQueryString(form)["score"];
            log.WriteLine(body);
        }
        else if (path == "contents/")
        {
            body = JsonSerializer.Serialize(Directory.GetFiles(folder).OrderBy(f => f).Select(f => new { name = Path.GetFileName(f) }));
        }
        else if (path == Path.GetFileName(path) && File.Exists(Path.Combine(folder, path)))
        {
            body = File.ReadAllText(Path.Combine(folder, path));
        }
        else
        {
            context.Response.StatusCode = 404;
            body = "Not Found";
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
