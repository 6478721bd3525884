// Server stand-in (plain, not the game's server): the monthly fan ranking (SApis.MUServerApisRanking).
// data/rankings.json: "fans" by user id {thisMonth: {actorId: points}, lastMonth: {...}} and "month" ("yyyy-MM"), the month
// thisMonth belongs to; it is set to the current month at the first call, and when the month has changed thisMonth
// becomes lastMonth (or both start empty after a longer gap). The section is kept in the state file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Ranking
	{
		/// <summary>{actorId, range} → this month's ranking (actorId 0: all idols): {rankingInfo, myRank, list}.</summary>
		[Api("rankingMonthly/thisMonth")]
		static Answer ThisMonth(Call call)
		{
			return Answer.Ok(Board(call, "thisMonth", 0));
		}

		/// <summary>{actorId, range} → last month's ranking, as rankingMonthly/thisMonth.</summary>
		[Api("rankingMonthly/lastMonth")]
		static Answer LastMonth(Call call)
		{
			return Answer.Ok(Board(call, "lastMonth", -1));
		}

		/// <summary>The ranking of the month (MURankingJWData.RankingData): rankingInfo {rankingMonthlyId, title, byActor,
		/// startDate, endDate, resultDate, actorId}, myRank {point, rank} (0 when unranked) and list [{idx, userId, rank, point,
		/// nickename, level, favoriteActor {actorId}}] of the range ("1-10": the first ten; idx counts from 0); the players
		/// with points, most first, equal points sharing a rank.</summary>
		static JsonObject Board(Call call, string period, int monthOffset)
		{
			int actorId = call.Int("actorId");
			var fans = Fans(call);
			var board = Rows(call, fans.Select(f => new KeyValuePair<int, int>(int.Parse(f.Key, CultureInfo.InvariantCulture), Points(f.Value[period].AsObject(), actorId))));

			var now = call.Now;
			var start = new DateTime(now.Year, now.Month, 1).AddMonths(monthOffset);
			board["rankingInfo"] = new JsonObject {
				["rankingMonthlyId"] = start.Year * 100 + start.Month,
				["title"] = start.Month + "月のファン数ランキング",
				["byActor"] = actorId != 0,
				["startDate"] = State.Date(start),
				["endDate"] = State.Date(start.AddMonths(1).AddSeconds(-1)),
				["resultDate"] = State.Date(start.AddMonths(1)),
				["actorId"] = actorId,
			};
			return board;
		}

		/// <summary>{myRank {point, rank} (0 when unranked), list [{idx, userId, rank, point, nickename, level, favoriteActor
		/// {actorId}}]} of the call's range ("1-10": the first ten; idx counts from 0): the players (user id, points) with
		/// points, most first, equal points sharing a rank.</summary>
		internal static JsonObject Rows(Call call, IEnumerable<KeyValuePair<int, int>> points)
		{
			int from, to;
			call.Range("range", out from, out to);
			var ranked = points.Where(r => r.Value > 0).OrderByDescending(r => r.Value).ThenBy(r => r.Key).ToList();
			var list = new JsonArray();
			var myRank = new JsonObject { ["point"] = 0, ["rank"] = 0 };
			for (int i = 0; i < ranked.Count; i++) {
				int rank = ranked.FindIndex(r => r.Value == ranked[i].Value) + 1;
				if (ranked[i].Key == (int)call.User["userId"]) {
					myRank = new JsonObject { ["point"] = ranked[i].Value, ["rank"] = rank };
				}
				if (i + 1 < from || i + 1 > to) {
					continue;
				}
				var player = Friend.Player(call.State, ranked[i].Key);
				list.Add(new JsonObject {
					["idx"] = i,
					["userId"] = ranked[i].Key,
					["rank"] = rank,
					["point"] = ranked[i].Value,
					["nickename"] = (string)player["name"],
					["level"] = (int)player["userRank"],
					["favoriteActor"] = new JsonObject { ["actorId"] = (int)player["favoriteActorId"] },
				});
			}
			return new JsonObject { ["myRank"] = myRank, ["list"] = list };
		}

		static int Points(JsonObject byActor, int actorId)
		{
			if (actorId != 0) {
				var points = byActor[actorId.ToString(CultureInfo.InvariantCulture)];
				return points != null ? (int)points : 0;
			}
			return byActor.Sum(p => (int)p.Value);
		}

		/// <summary>The fans by user id, rolled over to the current month.</summary>
		static JsonObject Fans(Call call)
		{
			var section = call.State.Section("rankings");
			string month = call.Now.ToString("yyyy-MM", CultureInfo.InvariantCulture);
			string kept = (string)section["month"];
			if (kept != month) {
				string previous = call.Now.AddMonths(-1).ToString("yyyy-MM", CultureInfo.InvariantCulture);
				if (kept != null) {
					foreach (var f in section["fans"].AsObject()) {
						f.Value["lastMonth"] = kept == previous ? f.Value["thisMonth"].DeepClone() : new JsonObject();
						f.Value["thisMonth"] = new JsonObject();
					}
				}
				section["month"] = month;
				call.State.Keep("rankings");
				call.Changed();
			}
			return section["fans"].AsObject();
		}
	}
}
