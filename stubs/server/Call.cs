// Server stand-in (plain, not the game's server): one request as a handler sees it, its answer, and the codes.
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace MUServerStandIn
{
	/// <summary>Marks a static method <c>static Answer X(Call call)</c> as the handler of an endpoint name, e.g. "user/create".</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ApiAttribute : Attribute
	{
		public readonly string Name;
		public ApiAttribute(string name) { Name = name; }
	}

	/// <summary>Answer codes (the envelope's "code"). The game's own: UUServerApi.ErrorCode and the literals its callbacks test.</summary>
	public static class Codes
	{
		public const int Ok = 0;
		public const int NotLoggedIn = 203;          // no session: "login" first (the game never sees it on its own path)
		public const int AuthUserNotExist = 204;     // UUServerApi.ErrorCode.AUTH_USER_NOT_EXIST
		public const int PolicyAgreeNeeded = 205;    // UUServerApi.ErrorCode.USER_POLICY_AGREE_NEEDED
		public const int BadRequest = 400;           // the body lacks a field or has one of the wrong form
		public const int NameInvalid = 402;          // UUServerApi.ErrorCode.AUTH_USER_NAME_INVALID
		public const int UserExists = 403;           // user/create for a device that has a user
		public const int DateChanged = 700;          // conversion/check: the server day changed
		public const int None = 800;                 // loginbonus/get, mission/intensive: nothing to give or show
		public const int NoAggregate = 801;          // loginbonus/aggregateResult: nothing to report
		public const int IntensiveEmpty = 1011;      // mission/intensive: the period has no missions
		public const int Banned = 9103;              // MUGameManager.UserBlockadeResponseCode
	}

	/// <summary>A refusal: the handler stops and the envelope carries Code.</summary>
	public sealed class CallError : Exception
	{
		public readonly int Code;
		public CallError(int code, string message) : base(message) { Code = code; }
	}

	public sealed class Answer
	{
		public int Code;
		public JsonNode Data;
		public readonly JsonObject Root = new JsonObject();

		public static Answer Ok(JsonNode data = null) { return new Answer { Code = Codes.Ok, Data = data }; }
		public static Answer Error(int code, JsonNode data = null) { return new Answer { Code = code, Data = data }; }

		/// <summary>Adds a field beside "code" and "data", e.g. "assetBundleIncludeNumber".</summary>
		public Answer With(string key, JsonNode value)
		{
			Root[key] = value;
			return this;
		}
	}

	public sealed class Call
	{
		public readonly string Name;
		public readonly State State;
		public JsonObject Body;
		/// <summary>This server's root URL as the game reached it, e.g. http://127.0.0.1:18080/ (for URLs the answer names).</summary>
		public readonly string Origin;
		readonly string _session;
		internal bool changed;
		internal string newSession;

		internal Call(string name, State state, string session, string origin)
		{
			Name = name;
			State = state;
			_session = session;
			Origin = origin;
		}

		public DateTime Now { get { return State.Now; } }

		/// <summary>The user of the session that "login" started (the session cookie the game's WWW sends back).</summary>
		public JsonObject User {
			get {
				var user = _session != null ? State.UserBySession(_session) : null;
				if (user == null) {
					throw new CallError(Codes.NotLoggedIn, "not logged in");
				}
				return user;
			}
		}

		/// <summary>The state changed: it is written to the state file after this call.</summary>
		public void Changed() { changed = true; }

		/// <summary>Starts a session for user; the answer sets its cookie.</summary>
		public void StartSession(JsonObject user)
		{
			newSession = Guid.NewGuid().ToString("N");
			user["session"] = newSession;
			changed = true;
		}

		public bool Has(string key) { return Body[key] != null; }

		/// <summary>A string field (a number is taken as its text); missing → BadRequest.</summary>
		public string Str(string key)
		{
			var value = Body[key] as JsonValue;
			if (value == null) {
				throw new CallError(Codes.BadRequest, "missing " + key);
			}
			if (value.GetValueKind() == JsonValueKind.String) {
				return value.GetValue<string>();
			}
			if (value.GetValueKind() == JsonValueKind.Number) {
				return value.ToJsonString();
			}
			throw new CallError(Codes.BadRequest, key + " is not a string");
		}

		/// <summary>An int field, sent as a number or as a quoted number; missing or not a number → BadRequest.</summary>
		public int Int(string key)
		{
			int n;
			if (!int.TryParse(Str(key), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out n)) {
				throw new CallError(Codes.BadRequest, key + " is not an integer");
			}
			return n;
		}

		/// <summary>A "from-to" field (1-based, inclusive, e.g. "1-10"); not of that form, or from below 1 → BadRequest.</summary>
		public void Range(string key, out int from, out int to)
		{
			string range = Str(key);
			var parts = range.Split('-');
			if (parts.Length != 2 || !int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out from)
				|| !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out to) || from < 1) {
				throw new CallError(Codes.BadRequest, key + ": " + range);
			}
		}

		/// <summary>"os" as UU.DeviceInfo.Platform sends it (lower case).</summary>
		public string Os()
		{
			string os = Str("os");
			if (os != "editor" && os != "android" && os != "ios") {
				throw new CallError(Codes.BadRequest, "unknown os " + os);
			}
			return os;
		}
	}
}
