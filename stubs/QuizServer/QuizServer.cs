// Stand-in of the game's server at quizstudio.example: the question files of FOLDER and the question form.
// dotnet run --project stubs/QuizServer -- FOLDER [PORT]; the game reaches it through http_proxy.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class QuizServer {
	public static void Main(string[] args) {
		Start(args[0], args.Length > 1 ? int.Parse(args[1]) : 8080);
		Console.WriteLine("Quiz server stand-in serving " + args[0]);
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(string folder, int port) {
		var listener = new HttpListener();
		listener.Prefixes.Add("http://*:" + port + "/");
		listener.Start();
		Task.Run(async () => {
			while (listener.IsListening) Answer(await listener.GetContextAsync(), folder);
		});
		return listener;
	}

	static void Answer(HttpListenerContext context, string folder) {
		string path = context.Request.Url.AbsolutePath, list = "/area51/testsoal";
		byte[] body = null;
		if (context.Request.HttpMethod == "POST" && path == "/area51/telu/simpanAnime.php") {
			string fields = new StreamReader(context.Request.InputStream).ReadToEnd();
			File.AppendAllText(Path.Combine(folder, "submitted.txt"), WebUtility.UrlDecode(fields) + "\n");
			body = Encoding.UTF8.GetBytes("OK");
		} else if (path == list) {
			body = Encoding.UTF8.GetBytes(string.Join("\n", Directory.GetFiles(folder, "soal*.xml").Select(Path.GetFileName)));
		} else if (path.StartsWith(list + "/") && File.Exists(Path.Combine(folder, Path.GetFileName(path)))) {
			body = File.ReadAllBytes(Path.Combine(folder, Path.GetFileName(path)));
		} else {
			context.Response.StatusCode = 404;
		}
		if (body != null) context.Response.OutputStream.Write(body);
		context.Response.Close();
	}
}
