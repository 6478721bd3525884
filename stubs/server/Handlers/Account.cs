// Server stand-in (plain, not the game's server): data take-over (SApis.MUServerApisInheritingData).
// Per user: "takeover" { id, password } — the code the user issued last (a new one replaces it) and the password set for
// it (null until set). Taking over binds the user to the new device (the users' key) and voids the code.
using System;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Account
	{
		const int AlreadyRegistered = 9109;	// user/takeoverData: the device already has a user (a registered player name)
		const int TakeoverFailed = 9110;	// user/takeoverData: no user has that code with that password
		const int CodeLength = 16;			// the game's input accepts a code of 16 characters or more
		const int PasswordMinLength = 8;	// the game's input asks for 8 characters or more
		const string CodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

		/// <summary>The session's user → 0 with {id}: a new take-over code (the old one, if any, is void; no password yet).</summary>
		[Api("user/createId")]
		static Answer CreateId(Call call)
		{
			var user = call.User;
			string id;
			do {
				var code = new StringBuilder();
				for (int i = 0; i < CodeLength; ++i) {
					code.Append(CodeLetters[Random.Shared.Next(CodeLetters.Length)]);
				}
				id = code.ToString();
			} while (UserByCode(call.State, id) != null);
			user["takeover"] = new JsonObject { ["id"] = id, ["password"] = null };
			call.Changed();
			return Answer.Ok(new JsonObject { ["id"] = id });
		}

		/// <summary>{id, password} → 0: the password of the session user's current code; 400 for another code or a
		/// password shorter than 8 characters or not of letters and digits.</summary>
		[Api("user/setIdAndPassword")]
		static Answer SetIdAndPassword(Call call)
		{
			var user = call.User;
			string id = call.Str("id");
			string password = call.Str("password");
			var takeover = user["takeover"] as JsonObject;
			if (takeover == null || (string)takeover["id"] != id) {
				return Answer.Error(Codes.BadRequest, new JsonObject { ["message"] = "not the user's current code" });
			}
			if (password.Length < PasswordMinLength || !password.All(c => c < 128 && char.IsLetterOrDigit(c))) {
				return Answer.Error(Codes.BadRequest, new JsonObject { ["message"] = "password of 8 or more letters and digits" });
			}
			takeover["password"] = password;
			call.Changed();
			return Answer.Ok(new JsonObject { ["id"] = id });
		}

		/// <summary>{deviceId, os, id, password} → 0 with {userId}: the code's user moves to this device (the old device has
		/// no user any more, its session ends) and the code is void; 9109 when this device already has a user, 9110 when no
		/// user has that code with that password.</summary>
		[Api("user/takeoverData")]
		static Answer TakeoverData(Call call)
		{
			string deviceId = call.Str("deviceId");
			string os = call.Os();
			string id = call.Str("id");
			string password = call.Str("password");
			if (deviceId.Length == 0) {
				throw new CallError(Codes.BadRequest, "empty deviceId");
			}
			if (call.State.UserByDevice(deviceId) != null) {
				return Answer.Error(AlreadyRegistered);
			}
			var user = UserByCode(call.State, id);
			var takeover = user != null ? user["takeover"].AsObject() : null;
			if (takeover == null || (string)takeover["password"] == null || (string)takeover["password"] != password) {
				return Answer.Error(TakeoverFailed);
			}
			string oldDevice = call.State.Users.First(u => u.Value == user).Key;
			call.State.Users.Remove(oldDevice);
			user.Remove("takeover");
			user.Remove("session");
			user["os"] = os;
			call.State.Users[deviceId] = user;
			call.Changed();
			return Answer.Ok(new JsonObject { ["userId"] = (int)user["userId"] });
		}

		static JsonObject UserByCode(State state, string id)
		{
			return state.Users.Select(u => u.Value as JsonObject).FirstOrDefault(u => u["takeover"] != null && (string)u["takeover"]["id"] == id);
		}
	}
}
