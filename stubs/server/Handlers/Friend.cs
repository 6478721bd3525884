// Server stand-in (plain, not the game's server): friend endpoints (SApis.Friend) and the players a user meets.
// A player is a device user (data/users.json) or one of the other players of data/friends.json "players" (userId,
// name, userRank, comment, lastLogin, favoriteActor {actorId, rhythm, technique, physical, charisma, costumes}, following).
// Who follows whom is each one's "following"; the followers of X are those whose "following" holds X. data/friends.json
// also holds the limits: followMax, followerMax (friend/info; 11001/11002), helloMoney (Enne for a cheer, for the first
// helloRewardMax cheers of a day; 11005 after) and helloedMoney (Enne a cheered device user gets, in its friend bonus).
// A user's cheers of the day: "hello" {day, done: [userId], rewarded}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Friend
	{
		const int FollowLimit = 11001;		// the user follows followMax players
		const int FollowerLimit = 11002;	// the other player has followerMax followers
		const int AlreadyFollowing = 11003;
		const int UserNotFound = 11004;		// no player of that id (the game only tests for a code other than 0)
		const int HelloRewardLimit = 11005;	// cheered, but the day's cheer rewards are used up

		/// <summary>{} → {followCount, followerCount, followMax, followerMax}.</summary>
		[Api("friend/info")]
		static Answer Info(Call call)
		{
			return Answer.Ok(Counts(call.State, call.User));
		}

		/// <summary>{range: "from-to"} → the players the user follows, in the order followed, from–to (1-based) as {followMax, list}.</summary>
		[Api("friend/following")]
		static Answer Following(Call call)
		{
			var user = call.User;
			var ids = user["following"].AsArray().Select(i => (int)i);
			return Answer.Ok(new JsonObject {
				["followMax"] = (int)Limits(call.State)["followMax"],
				["list"] = Page(call, user, ids),
			});
		}

		/// <summary>{range: "from-to"} → the user's followers by user id, from–to (1-based) as {followerMax, list}.</summary>
		[Api("friend/followers")]
		static Answer Followers(Call call)
		{
			var user = call.User;
			return Answer.Ok(new JsonObject {
				["followerMax"] = (int)Limits(call.State)["followerMax"],
				["list"] = Page(call, user, FollowersOf(call.State, Id(user))),
			});
		}

		/// <summary>{otherUserId} → follows that player; friend/info's counts. 11003 already followed, 11001 the user follows
		/// followMax, 11002 the player has followerMax followers, 11004 no such player.</summary>
		[Api("friend/follow")]
		static Answer Follow(Call call)
		{
			var user = call.User;
			int other = call.Int("otherUserId");
			var limits = Limits(call.State);
			if (Player(call.State, other) == null) {
				return Answer.Error(UserNotFound);
			}
			if (other == Id(user)) {
				throw new CallError(Codes.BadRequest, "a user cannot follow itself");
			}
			var following = user["following"].AsArray();
			if (Follows(user, other)) {
				return Answer.Error(AlreadyFollowing);
			}
			if (following.Count >= (int)limits["followMax"]) {
				return Answer.Error(FollowLimit);
			}
			if (FollowersOf(call.State, other).Count >= (int)limits["followerMax"]) {
				return Answer.Error(FollowerLimit);
			}
			following.Add(other);
			call.Changed();
			return Answer.Ok(Counts(call.State, user));
		}

		/// <summary>{otherUserId} → no longer follows that player; friend/info's counts. 400 when not followed.</summary>
		[Api("friend/unfollow")]
		static Answer Unfollow(Call call)
		{
			var user = call.User;
			int other = call.Int("otherUserId");
			var following = user["following"].AsArray();
			var entry = following.FirstOrDefault(i => (int)i == other);
			if (entry == null) {
				throw new CallError(Codes.BadRequest, "not following " + other);
			}
			following.Remove(entry);
			call.Changed();
			return Answer.Ok(Counts(call.State, user));
		}

		/// <summary>{otherUserId} → cheers a followed player (once a day): {helloCount, moneyAdd, moneyBefore, moneyAfter};
		/// 11005 when the day's rewards are used up (cheered without Enne); 400 not followed or cheered today.</summary>
		[Api("friend/hello")]
		static Answer Hello(Call call)
		{
			var user = call.User;
			int other = call.Int("otherUserId");
			if (!Follows(user, other)) {
				throw new CallError(Codes.BadRequest, "not following " + other);
			}
			if (HelloDone(call.State, user, other)) {
				throw new CallError(Codes.BadRequest, "cheered " + other + " today");
			}
			return Cheer(call, user, new[] { other });
		}

		/// <summary>{} → cheers every followed player not cheered today, as friend/hello (helloCount 0 when none is left);
		/// 11005 when the day's rewards were used up before.</summary>
		[Api("friend/helloAll")]
		static Answer HelloAll(Call call)
		{
			var user = call.User;
			var others = user["following"].AsArray().Select(i => (int)i).Where(i => !HelloDone(call.State, user, i)).ToList();
			return Cheer(call, user, others);
		}

		static Answer Cheer(Call call, JsonObject user, IList<int> others)
		{
			var limits = Limits(call.State);
			var hello = Hello(call.State, user);
			int rewardedBefore = (int)hello["rewarded"];
			int moneyBefore = (int)user["money"];
			int rewards = Math.Min(others.Count, Math.Max(0, (int)limits["helloRewardMax"] - rewardedBefore));
			foreach (int other in others) {
				hello["done"].AsArray().Add(other);
				var cheered = call.State.UserById(other);
				if (cheered != null) {
					var bonus = cheered["friendBonus"];
					bonus["halloCount"] = (int)bonus["halloCount"] + 1;
					bonus["getMoney"] = (int)bonus["getMoney"] + (int)limits["helloedMoney"];
					cheered["money"] = (int)cheered["money"] + (int)limits["helloedMoney"];
				}
			}
			hello["rewarded"] = rewardedBefore + rewards;
			user["money"] = moneyBefore + rewards * (int)limits["helloMoney"];
			if (others.Count > 0) {
				call.Changed();
			}
			if (others.Count > 0 && rewards == 0) {
				return Answer.Error(HelloRewardLimit);
			}
			return Answer.Ok(new JsonObject {
				["helloCount"] = others.Count,
				["moneyAdd"] = (int)user["money"] - moneyBefore,
				["moneyBefore"] = moneyBefore,
				["moneyAfter"] = (int)user["money"],
			});
		}

		// ---- players ----

		static JsonObject Limits(State state) { return state.Section("friends"); }

		static int Id(JsonObject player) { return (int)player["userId"]; }

		internal static IEnumerable<JsonObject> Players(State state)
		{
			return state.Users.Select(u => u.Value as JsonObject).Concat(Limits(state)["players"].AsArray().Select(p => p as JsonObject));
		}

		/// <summary>A device user or another player by user id; null when none.</summary>
		public static JsonObject Player(State state, int userId)
		{
			return Players(state).FirstOrDefault(p => Id(p) == userId);
		}

		static bool Follows(JsonObject player, int userId)
		{
			return player["following"].AsArray().Any(i => (int)i == userId);
		}

		static List<int> FollowersOf(State state, int userId)
		{
			return Players(state).Where(p => Follows(p, userId)).Select(Id).OrderBy(i => i).ToList();
		}

		static JsonObject Counts(State state, JsonObject user)
		{
			var limits = Limits(state);
			return new JsonObject {
				["followCount"] = user["following"].AsArray().Count,
				["followerCount"] = FollowersOf(state, Id(user)).Count,
				["followMax"] = (int)limits["followMax"],
				["followerMax"] = (int)limits["followerMax"],
			};
		}

		/// <summary>The user's cheers of today (yesterday's are cleared).</summary>
		static JsonObject Hello(State state, JsonObject user)
		{
			var hello = user["hello"].AsObject();
			if ((string)hello["day"] != state.Today) {
				hello["day"] = state.Today;
				hello["done"] = new JsonArray();
				hello["rewarded"] = 0;
			}
			return hello;
		}

		static bool HelloDone(State state, JsonObject user, int userId)
		{
			var hello = user["hello"];
			return (string)hello["day"] == state.Today && hello["done"].AsArray().Any(i => (int)i == userId);
		}

		/// <summary>The players of ids from–to of the call's "range" ("1-8", 1-based, inclusive), as the viewer sees them.</summary>
		static JsonArray Page(Call call, JsonObject viewer, IEnumerable<int> ids)
		{
			int from, to;
			call.Range("range", out from, out to);
			var list = new JsonArray();
			foreach (int id in ids.Skip(from - 1).Take(Math.Max(0, to - from + 1))) {
				list.Add(Profile(call.State, viewer, Player(call.State, id)));
			}
			return list;
		}

		/// <summary>A player as the viewer sees it (MUFriendJWData.FollowData/FollowerData, MUProfileJWData.ProfileData): {userId,
		/// level, nickname, comment, lastLogin, following (the viewer follows it), followed (it follows the viewer), helloDone
		/// (the viewer cheered it today), favoriteActor {actorId, rhythm, technique, physical, charisma, costumes}, costumes
		/// (the favourite idol's costumes, master data)}.</summary>
		public static JsonObject Profile(State state, JsonObject viewer, JsonObject player)
		{
			var favorite = FavoriteActor(player);
			var costumes = new JsonArray();
			foreach (var id in favorite["costumes"].AsArray()) {
				costumes.Add(state.CostumeMaster((int)id).DeepClone());
			}
			return new JsonObject {
				["userId"] = Id(player),
				["level"] = (int)player["userRank"],
				["nickname"] = (string)player["name"],
				["comment"] = (string)player["comment"] ?? string.Empty,
				["lastLogin"] = (string)player["lastLogin"] ?? string.Empty,
				["following"] = Follows(viewer, Id(player)),
				["followed"] = Follows(player, Id(viewer)),
				["helloDone"] = HelloDone(state, viewer, Id(player)),
				["favoriteActor"] = favorite,
				["costumes"] = costumes,
			};
		}

		/// <summary>The player's favourite idol: its base status and the costumes it wears.</summary>
		static JsonObject FavoriteActor(JsonObject player)
		{
			if (player["favoriteActor"] != null) {
				return player["favoriteActor"].DeepClone().AsObject();
			}
			int actorId = (int)player["favoriteActorId"];
			var actor = player["actors"].AsArray().First(a => (int)a["actorId"] == actorId);
			var worn = new JsonArray();
			foreach (var id in actor["costumes"].AsArray().Where(i => (int)i != 0)) {
				worn.Add((int)id);
			}
			return new JsonObject {
				["actorId"] = actorId,
				["rhythm"] = (int)actor["rhythm"]["param"],
				["technique"] = (int)actor["technique"]["param"],
				["physical"] = (int)actor["physical"]["param"],
				["charisma"] = (int)actor["charisma"]["param"],
				["costumes"] = worn,
			};
		}
	}
}
