using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using MUServerStandIn;
using UnityEngine;
using Xunit;

/// A start answer the stage cannot play: no "playing" status, no play id, or a rank border of B, A or S missing (the
/// answers pass through a relay that drops that field from play/start's data). The loading stays up; only an error is
/// logged, and no finish is sent.
public class RhythmStartTests : RhythmTest
{
	[Theory]
	[InlineData("playStatus", null)]
	[InlineData("playTransactionId", null)]
	[InlineData("rankBorderList", "S")]
	public void StartAnswerLackingAFieldLeavesTheLoadingUp(string field, string border)
	{
		ReachHome();
		var log = new StringWriter();
		Engine.Log = log;
		using (var relay = new Relay(Server.ApiUrl, "play/start", data => {
			// A null border means the whole field is dropped; otherwise only that rank's entry
			// leaves rankBorderList and the other borders stay.
			if (border == null) data.Remove(field);
			else data[field] = new JsonArray(data[field].AsArray().Where(b => (string)b["rank"] != border).Select(b => b.DeepClone()).ToArray());
		})) {
			PointGameAt(relay.ApiUrl);
			MUGameManager.instance.ChangeScene(MUSceneID.ActionPart, StartData(), MUSceneTransitionType.ActionPart);
			// The start request must have gone through the relay, so the edited answer is the one
			// the game saw.
			Assert.True(StepUntil(() => relay.Relayed, 600), "play/start sent");
			// Stepped inside the using, so any later requests still pass through the relay.
			Frames(100);
		}
		Assert.True(MUGameManager.instance.isTransitioningScene);
		Assert.NotNull(Engine.Find("LoadingActionPart"));
		Assert.Contains("[MUACScene] SetupScene : Error", log.ToString());
		// No finish was sent, so the server still holds the open play.
		Assert.NotNull(User()["play"]);
	}

	/// Passes each request on to the server stand-in and its answer back, dropping what `edit` drops from one API's data.
	sealed class Relay : IDisposable
	{
		readonly HttpListener _listener = new HttpListener();
		readonly HttpClient _client = new HttpClient(new HttpClientHandler { UseCookies = false });
		readonly Uri _target;
		public readonly string ApiUrl;
		/// <summary>
		/// Set on the relay's thread and read by the test's.
		/// </summary>
		public volatile bool Relayed;

		public Relay(string apiUrl, string api, Action<JsonObject> edit)
		{
			_target = new Uri(apiUrl);
			int port = Server.FreePort();
			// The target's path is kept, so the game's API names append to it as they would to the
			// server's URL.
			ApiUrl = "http://127.0.0.1:" + port + _target.AbsolutePath;
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			_listener.Start();
			new Thread(() => {
				while (_listener.IsListening) {
					HttpListenerContext context;
					// Dispose closes the listener; GetContext then throws and the thread ends.
					try { context = _listener.GetContext(); } catch (Exception) { return; }
					var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), new Uri(_target, context.Request.RawUrl));
					var body = new MemoryStream();
					context.Request.InputStream.CopyTo(body);
					request.Content = new ByteArrayContent(body.ToArray());
					foreach (string name in context.Request.Headers) {
						// HttpClient sets these itself; copied, they would clash with the relayed
						// body.
						if (name == "Host" || name == "Content-Length" || name == "Connection" || name == "Expect") continue;
						// Headers such as Content-Type are refused on the request itself and
						// belong on its content.
						if (!request.Headers.TryAddWithoutValidation(name, context.Request.Headers[name])) request.Content.Headers.TryAddWithoutValidation(name, context.Request.Headers[name]);
					}
					var answer = _client.Send(request);
					var bytes = answer.Content.ReadAsByteArrayAsync().Result;
					// Only the one API is edited, matched by the URL's end; every other answer
					// passes byte for byte.
					if (context.Request.RawUrl.EndsWith(api)) {
						var json = JsonNode.Parse(bytes).AsObject();
						edit(json["data"].AsObject());
						bytes = Encoding.UTF8.GetBytes(json.ToJsonString());
						Relayed = true;
					}
					context.Response.StatusCode = (int)answer.StatusCode;
					foreach (var h in answer.Headers.Concat(answer.Content.Headers)) {
						// The body may have been rewritten, so its length and chunking are left to
						// HttpListener.
						if (h.Key != "Content-Length" && h.Key != "Transfer-Encoding") context.Response.Headers.Add(h.Key, string.Join(",", h.Value));
					}
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			_listener.Close();
			_client.Dispose();
		}
	}
}
