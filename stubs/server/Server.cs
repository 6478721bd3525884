// A plain stand-in of the game's server: it is not the game's server and does not rebuild it.
// It answers the endpoints the game calls (POST <apiDirection.path><basePath><name>, basic auth from
// src/Assets/Resources/GameSetting.json) with the envelope the game reads ({ "code", "data", root fields }),
// computed from one state (State.cs) loaded from stubs/server/data/ and kept in a runtime state file.
// HTTP on 127.0.0.1 only, through System.Net.HttpListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace MUServerStandIn
{
	public sealed class Server
	{
		public const int DefaultPort = 18080;
		public const string SessionCookie = "MUSESSION";
		/// <summary>GET /files/&lt;path&gt;: the file data/files/&lt;path&gt; (no auth: the game's WWW downloads it plainly).</summary>
		public const string FilesPath = "/files/";

		static readonly Dictionary<string, Func<Call, Answer>> s_handlers = FindHandlers();

		readonly HttpListener _listener = new HttpListener();
		readonly State _state;
		readonly string _basePath;
		readonly string _authorization;
		Thread _thread;

		/// <summary>Port listened on (127.0.0.1).</summary>
		public int Port { get; }
		/// <summary>The API root the game's GameSetting.json points at, with this port, e.g. http://127.0.0.1:18080/api/.</summary>
		public string ApiUrl { get { return "http://127.0.0.1:" + Port + _basePath; } }
		/// <summary>The server's clock (local time); the server day is its date.</summary>
		public Func<DateTime> Clock { get { return _state.Clock; } set { _state.Clock = value; } }
		/// <summary>Gets one line per request ("login -> 0").</summary>
		public Action<string> Log { get; set; }

		Server(int port, State state, string basePath, string authorization)
		{
			Port = port;
			_state = state;
			_basePath = basePath;
			_authorization = authorization;
		}

		/// <summary>
		/// Loads the seed data (dataDir, default stubs/server/data) and the runtime state file (created on the first
		/// change), reads the api path and basic auth from GameSetting.json (default src/Assets/Resources/), and listens.
		/// </summary>
		public static Server Start(int port, string stateFile, string dataDir = null, string gameSettingFile = null)
		{
			string root = RepositoryRoot();
			dataDir = dataDir ?? Path.Combine(root, "stubs", "server", "data");
			gameSettingFile = gameSettingFile ?? Path.Combine(root, "src", "Assets", "Resources", "GameSetting.json");

			var setting = JsonNode.Parse(File.ReadAllText(gameSettingFile))["_serverApiInfo"];
			var direction = setting["_apiDirections"][(int)setting["_selectedApiDirection"]];
			string basePath = new Uri((string)direction["path"]).AbsolutePath;
			string authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes((string)direction["id"] + ":" + (string)direction["pass"]));

			var server = new Server(port, State.Load(dataDir, stateFile), basePath, authorization);
			server._listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			server._listener.Start();
			server._thread = new Thread(server.Run) { IsBackground = true, Name = "MUServerStandIn" };
			server._thread.Start();
			return server;
		}

		/// <summary>A loopback port that is free now.</summary>
		public static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>The checkout's root: the first folder above this program that holds stubs/server/data.</summary>
		public static string RepositoryRoot()
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent) {
				if (Directory.Exists(Path.Combine(dir.FullName, "stubs", "server", "data"))) {
					return dir.FullName;
				}
			}
			throw new DirectoryNotFoundException("stubs/server/data not found above " + AppContext.BaseDirectory);
		}

		public void Stop()
		{
			_listener.Stop();
			_listener.Close();
			_thread.Join();
		}

		void Run()
		{
			while (true) {
				HttpListenerContext context;
				try {
					context = _listener.GetContext();
				}
				catch (Exception) when (!_listener.IsListening) {
					return;
				}
				catch (HttpListenerException) {
					continue;
				}
				try {
					Handle(context);
				}
				catch (Exception e) {
					Write("error: " + e);
					try {
						context.Response.StatusCode = 500;
						context.Response.Close();
					}
					catch (Exception) {
					}
				}
			}
		}

		void Handle(HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			string path = request.Url.AbsolutePath;
			if (request.HttpMethod == "GET" && path.StartsWith(Handlers.AssetBundle.FilesPath, StringComparison.Ordinal)) {
				SendFile(response, path, Handlers.AssetBundle.PackFile(_state, path.Substring(Handlers.AssetBundle.FilesPath.Length)));
				return;
			}
			if (request.HttpMethod == "GET" && path.StartsWith(FilesPath, StringComparison.Ordinal)) {
				SendFile(response, path, DataFile(path.Substring(FilesPath.Length)));
				return;
			}
			if (request.HttpMethod == "GET" && path.StartsWith(_basePath + "page/", StringComparison.Ordinal)) {
				// a page by its name, as MUWebPage.GetUrl names it for a web view
				var file = Handlers.Page.File(_state, path.Substring(_basePath.Length + "page/".Length));
				SendFile(response, path, file != null ? DataFile(file) : null);
				return;
			}
			if (request.HttpMethod != "POST") {
				Close(response, 405);
				return;
			}
			if (request.Headers["Authorization"] != _authorization) {
				response.AddHeader("WWW-Authenticate", "Basic realm=\"MU\"");
				Close(response, 401);
				Write(path + " -> 401");
				return;
			}
			Func<Call, Answer> handler;
			string name = path.StartsWith(_basePath, StringComparison.Ordinal) ? path.Substring(_basePath.Length) : null;
			if (name == null || !s_handlers.TryGetValue(name, out handler)) {
				Close(response, 404);
				Write(path + " -> 404");
				return;
			}

			string text;
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) {
				text = reader.ReadToEnd();
			}
			var cookie = request.Cookies[SessionCookie];
			var call = new Call(name, _state, cookie != null ? cookie.Value : null, "http://" + request.Url.Authority + "/");
			Answer answer;
			try {
				call.Body = ParseBody(text);
				answer = handler(call);
			}
			catch (CallError e) {
				answer = Answer.Error(e.Code, new JsonObject { ["message"] = e.Message });
			}
			if (call.changed) {
				_state.Save();
			}

			var envelope = new JsonObject { ["code"] = answer.Code, ["data"] = answer.Data ?? new JsonObject() };
			foreach (var field in answer.Root) {
				envelope[field.Key] = field.Value != null ? field.Value.DeepClone() : null;
			}
			if (call.newSession != null) {
				response.Headers.Add("Set-Cookie", SessionCookie + "=" + call.newSession + "; Path=/");
			}
			byte[] bytes = Encoding.UTF8.GetBytes(envelope.ToJsonString(State.JsonOptions));
			response.StatusCode = 200;
			response.ContentType = "application/json; charset=utf-8";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
			Write(name + " -> " + answer.Code);
		}

		static JsonObject ParseBody(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) {
				return new JsonObject();
			}
			JsonNode node;
			try {
				node = JsonNode.Parse(text);
			}
			catch (JsonException) {
				throw new CallError(Codes.BadRequest, "the body is not JSON");
			}
			var body = node as JsonObject;
			if (body == null) {
				throw new CallError(Codes.BadRequest, "the body is not a JSON object");
			}
			return body;
		}

		/// <summary>A file's bytes (GET, no auth: the game's WWW downloads them plainly), or 404 when bytes is null.</summary>
		void SendFile(HttpListenerResponse response, string path, byte[] bytes)
		{
			if (bytes == null) {
				Close(response, 404);
				Write(path + " -> 404");
				return;
			}
			response.StatusCode = 200;
			response.ContentType = "application/octet-stream";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
			Write(path + " -> 200");
		}

		/// <summary>A file of data/files/ (shop banners, fixed pages), or null.</summary>
		byte[] DataFile(string relative)
		{
			string folder = Path.GetFullPath(Path.Combine(_state.DataDir, "files"));
			string file = Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(relative)));
			return file.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.Ordinal) && File.Exists(file) ? File.ReadAllBytes(file) : null;
		}

		static void Close(HttpListenerResponse response, int status)
		{
			response.StatusCode = status;
			response.ContentLength64 = 0;
			response.Close();
		}

		void Write(string line)
		{
			var log = Log;
			if (log != null) {
				log(line);
			}
		}

		/// <summary>Every static method marked [Api("name")] in this assembly (Handlers/*.cs).</summary>
		static Dictionary<string, Func<Call, Answer>> FindHandlers()
		{
			var handlers = new Dictionary<string, Func<Call, Answer>>();
			foreach (var type in typeof(Server).Assembly.GetTypes()) {
				foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
					var api = method.GetCustomAttribute<ApiAttribute>();
					if (api != null) {
						handlers.Add(api.Name, (Func<Call, Answer>)method.CreateDelegate(typeof(Func<Call, Answer>)));
					}
				}
			}
			return handlers;
		}
	}
}
