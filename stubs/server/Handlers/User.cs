// Server stand-in (plain, not the game's server): account endpoints (SApis.User, SApis.General.Login).
// Each endpoint: a static method [Api("name")] taking the Call and returning the Answer (see State.cs, "Where to add an area").
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class User
	{
		/// <summary>{deviceId, os} → 0 with {exists}; 9103 for a banned user.</summary>
		[Api("user/exists")]
		static Answer Exists(Call call)
		{
			string deviceId = call.Str("deviceId");
			call.Os();
			var user = call.State.UserByDevice(deviceId);
			if (user != null && (bool)user["banned"]) {
				return Answer.Error(Codes.Banned);
			}
			return Answer.Ok(new JsonObject { ["exists"] = user != null });
		}

		/// <summary>{deviceId} → 0 with the user (MUOwnUserData) and a session, the day's login counted for missions; 204 unknown device, 205 policy not agreed (both with policyVersion), 9103 banned.</summary>
		[Api("login")]
		static Answer Login(Call call)
		{
			var user = call.State.UserByDevice(call.Str("deviceId"));
			int policyVersion = (int)call.State.Config["policyVersion"];
			if (user == null) {
				return Answer.Error(Codes.AuthUserNotExist, new JsonObject { ["policyVersion"] = policyVersion });
			}
			if ((bool)user["banned"]) {
				return Answer.Error(Codes.Banned);
			}
			if ((int)user["policyVersion"] < policyVersion) {
				return Answer.Error(Codes.PolicyAgreeNeeded, new JsonObject { ["policyVersion"] = policyVersion });
			}
			call.State.RecoverStamina(user);
			user["lastLogin"] = State.Date(call.Now);
			Mission.CountLogin(call.State, user);
			call.StartSession(user);
			return Answer.Ok(call.State.UserInfo(user));
		}

		/// <summary>{deviceId, os, playerName, pnsToken} → 0 with the new user's id; 402 for an empty or invalid name.
		/// The title shows the policy before asking the name, so the new user has agreed to the current policy.</summary>
		[Api("user/create")]
		static Answer Create(Call call)
		{
			string deviceId = call.Str("deviceId");
			string os = call.Os();
			string name = call.Str("playerName").Trim();
			string pnsToken = call.Str("pnsToken");
			if (deviceId.Length == 0) {
				throw new CallError(Codes.BadRequest, "empty deviceId");
			}
			if (call.State.UserByDevice(deviceId) != null) {
				return Answer.Error(Codes.UserExists);
			}
			if (!IsValidName(call.State, name)) {
				return Answer.Error(Codes.NameInvalid);
			}

			var user = call.State.Config["newUser"].DeepClone().AsObject();
			var now = call.Now;
			user["userId"] = call.State.NextUserId();
			user["name"] = name;
			user["os"] = os;
			user["pnsToken"] = pnsToken;
			user["policyVersion"] = (int)call.State.Config["policyVersion"];
			user["staminaLastRecovery"] = State.Date(now);
			user["createdAt"] = State.Date(now);
			call.State.Users[deviceId] = user;
			call.Changed();
			return Answer.Ok(new JsonObject { ["userId"] = (int)user["userId"], ["name"] = name });
		}

		/// <summary>A player name: not empty, at most config "playerNameMaxLength" characters, no control characters, no word of config "ngWords".</summary>
		public static bool IsValidName(State state, string name)
		{
			int length = new StringInfo(name).LengthInTextElements;
			if (length == 0 || length > (int)state.Config["playerNameMaxLength"] || name.Any(char.IsControl)) {
				return false;
			}
			return !state.Config["ngWords"].AsArray().Any(w => name.Contains((string)w, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>{deviceId, policyVersion} → 0; the user has agreed to that version (it must be the current one).</summary>
		[Api("user/policyAgree")]
		static Answer PolicyAgree(Call call)
		{
			var user = call.State.UserByDevice(call.Str("deviceId"));
			int version = call.Int("policyVersion");
			int current = (int)call.State.Config["policyVersion"];
			if (user == null) {
				return Answer.Error(Codes.AuthUserNotExist, new JsonObject { ["policyVersion"] = current });
			}
			if (version != current) {
				throw new CallError(Codes.BadRequest, "policyVersion " + version + " is not the current " + current);
			}
			user["policyVersion"] = version;
			call.Changed();
			return Answer.Ok(new JsonObject { ["policyVersion"] = version });
		}

		/// <summary>The session's user as MUOwnUserData reads it (without costumes and actors: costume/userList, actor/status).</summary>
		[Api("user/generalInfo")]
		static Answer GeneralInfo(Call call)
		{
			var user = call.User;
			if (call.State.RecoverStamina(user)) {
				call.Changed();
			}
			return Answer.Ok(call.State.UserInfo(user));
		}
	}
}
