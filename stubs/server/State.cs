// Server stand-in (plain, not the game's server): its one state.
//
// Where to add an area:
// - master data: a new file stubs/server/data/<area>.json; it is loaded as the section State.Section("<area>")
//   (or State.List("<area>") for a list), in the shape the game's data classes read;
// - per-user data: a new key in each user of data/users.json and in "newUser" of data/config.json (a user created
//   by user/create starts from that), read as call.User["<key>"];
// - endpoints: a new file Handlers/<Area>.cs with static methods marked [Api("<name>")] (see Handlers/User.cs);
//   a handler that changes the state calls call.Changed().
// The seed sections are read at start; the runtime state file holds the sections that changed ("users", ...) and
// overrides them on the next start, so a run continues where the last one ended. Delete it to start afresh.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace MUServerStandIn
{
	public sealed class State
	{
		public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
		public const string DayFormat = "yyyy-MM-dd";
		internal static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static readonly JsonSerializerOptions s_fileOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true };

		readonly JsonObject _root = new JsonObject();
		readonly HashSet<string> _mutable = new HashSet<string> { "users" };
		readonly string _stateFile;

		/// <summary>The seed folder (data/): asset bundle files are read from data/assetbundles/.</summary>
		public string DataDir { get; private set; }

		public Func<DateTime> Clock = () => DateTime.Now;

		State(string stateFile)
		{
			_stateFile = stateFile;
		}

		public static State Load(string dataDir, string stateFile)
		{
			var state = new State(stateFile) { DataDir = dataDir };
			foreach (var file in Directory.GetFiles(dataDir, "*.json").OrderBy(f => f, StringComparer.Ordinal)) {
				state._root[Path.GetFileNameWithoutExtension(file)] = JsonNode.Parse(File.ReadAllText(file));
			}
			if (File.Exists(stateFile)) {
				var saved = JsonNode.Parse(File.ReadAllText(stateFile)).AsObject();
				foreach (var section in saved.ToList()) {
					saved.Remove(section.Key);
					state._root[section.Key] = section.Value;
					state._mutable.Add(section.Key);
				}
			}
			return state;
		}

		/// <summary>Writes the changing sections to the state file.</summary>
		public void Save()
		{
			var saved = new JsonObject();
			foreach (var name in _mutable.OrderBy(n => n, StringComparer.Ordinal)) {
				if (_root[name] != null) {
					saved[name] = _root[name].DeepClone();
				}
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(_stateFile));
			Directory.CreateDirectory(dir);
			string temp = _stateFile + ".tmp";
			File.WriteAllText(temp, saved.ToJsonString(s_fileOptions));
			File.Move(temp, _stateFile, true);
		}

		/// <summary>A section kept in the state file, for an area whose non-user data changes (e.g. rankings).</summary>
		public void Keep(string section) { _mutable.Add(section); }

		public JsonObject Section(string name) { return _root[name] as JsonObject ?? new JsonObject(); }
		public JsonArray List(string name) { return _root[name] as JsonArray ?? new JsonArray(); }
		public JsonObject Config { get { return Section("config"); } }
		/// <summary>Users keyed by device id.</summary>
		public JsonObject Users { get { return Section("users"); } }

		// ---- time ----

		public DateTime Now { get { return Clock(); } }
		/// <summary>The server day ("yyyy-MM-dd").</summary>
		public string Today { get { return Now.ToString(DayFormat, CultureInfo.InvariantCulture); } }
		public static string Date(DateTime time) { return time.ToString(DateFormat, CultureInfo.InvariantCulture); }
		public static DateTime ParseDate(JsonNode node, DateTime def)
		{
			DateTime d;
			var s = node != null ? (string)node : null;
			return s != null && DateTime.TryParseExact(s, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : def;
		}
		/// <summary>An entry with optional "startDate"/"endDate" that is open now.</summary>
		public bool IsOpen(JsonNode entry)
		{
			var now = Now;
			return ParseDate(entry["startDate"], DateTime.MinValue) <= now && now < ParseDate(entry["endDate"], DateTime.MaxValue);
		}

		// ---- users ----

		public JsonObject UserByDevice(string deviceId) { return Users[deviceId] as JsonObject; }
		public JsonObject UserBySession(string session) { return Users.Select(u => u.Value as JsonObject).FirstOrDefault(u => (string)u["session"] == session); }
		public JsonObject UserById(int userId) { return Users.Select(u => u.Value as JsonObject).FirstOrDefault(u => (int)u["userId"] == userId); }
		public int NextUserId() { return Users.Select(u => (int)u.Value["userId"]).DefaultIfEmpty(0).Max() + 1; }

		/// <summary>The exp at which the user's next rank starts (config "rankExp": exp needed for rank 2, 3, ...).</summary>
		public int NextExp(JsonObject user)
		{
			var table = Config["rankExp"].AsArray();
			int rank = (int)user["userRank"];
			return (int)table[Math.Clamp(rank - 1, 0, table.Count - 1)];
		}

		/// <summary>Recovers stamina up to its max, one per config "staminaRecoverySec" since "staminaLastRecovery". True when it changed.</summary>
		public bool RecoverStamina(JsonObject user)
		{
			int sec = (int)Config["staminaRecoverySec"];
			int stamina = (int)user["stamina"], max = (int)user["staminaMax"];
			var last = ParseDate(user["staminaLastRecovery"], Now);
			if (stamina >= max) {
				return false;
			}
			int steps = (int)Math.Min((Now - last).TotalSeconds / sec, max - stamina);
			if (steps <= 0) {
				return false;
			}
			user["stamina"] = stamina + steps;
			user["staminaLastRecovery"] = Date(stamina + steps >= max ? Now : last.AddSeconds((double)steps * sec));
			return true;
		}

		/// <summary>The user as MUOwnUserData reads it (login, user/generalInfo).</summary>
		public JsonObject UserInfo(JsonObject user)
		{
			return new JsonObject {
				["userId"] = (int)user["userId"],
				["name"] = (string)user["name"],
				["userRank"] = (int)user["userRank"],
				["favoriteActorId"] = (int)user["favoriteActorId"],
				["userExp"] = (int)user["userExp"],
				["nextExp"] = NextExp(user),
				["freeGem"] = (int)user["freeGem"],
				["paidGem"] = (int)user["paidGem"],
				["money"] = (int)user["money"],
				["stamina"] = (int)user["stamina"],
				["staminaMax"] = (int)user["staminaMax"],
				["staminaLastRecovery"] = (string)user["staminaLastRecovery"],
			};
		}

		// ---- items and rewards (data/items.json: money, gem and ticket are items too) ----

		public JsonObject Item(int itemId)
		{
			return List("items").Select(i => i as JsonObject).FirstOrDefault(i => (int)i["itemId"] == itemId);
		}

		/// <summary>Puts num of itemId into the user's present box (received later with present/recieve).</summary>
		public void AddPresent(JsonObject user, int itemId, int num, string message)
		{
			var presents = user["presents"].AsArray();
			int id = presents.Select(p => (int)p["presentId"]).DefaultIfEmpty(0).Max() + 1;
			presents.Add(new JsonObject {
				["presentId"] = id,
				["itemId"] = itemId,
				["num"] = num,
				["message"] = message,
				["createdAt"] = Date(Now),
				["receiveLimit"] = Date(Now.AddDays(30)),
				["received"] = false,
			});
		}

		/// <summary>Gives num of itemId: money, gem (free) and ticket (stamina) to the user's counters, other items to "items".</summary>
		public void Grant(JsonObject user, int itemId, int num)
		{
			var item = Item(itemId);
			if (item == null) {
				throw new InvalidOperationException("no item " + itemId + " in data/items.json");
			}
			switch ((string)item["itemType"]) {
			case "money": user["money"] = (int)user["money"] + num; break;
			case "gem": user["freeGem"] = (int)user["freeGem"] + num; break;
			case "ticket": user["stamina"] = (int)user["stamina"] + num; break;
			default:
				var items = user["items"].AsObject();
				int have = items[itemId.ToString(CultureInfo.InvariantCulture)] != null ? (int)items[itemId.ToString(CultureInfo.InvariantCulture)] : 0;
				int limit = (int?)item["limitNum"] ?? 0;
				items[itemId.ToString(CultureInfo.InvariantCulture)] = limit > 0 ? Math.Min(have + num, limit) : have + num;
				break;
			}
		}

		/// <summary>An item as MUItemData reads it.</summary>
		public JsonObject ItemInfo(int itemId, int num)
		{
			var item = Item(itemId);
			return new JsonObject {
				["itemId"] = itemId,
				["limitNum"] = (int?)item["limitNum"] ?? 0,
				["resourceId"] = (string)item["resourceId"],
				["have"] = num,
				["num"] = num,
				["value1"] = (int?)item["value1"] ?? 0,
				["name"] = (string)item["name"],
				["summary"] = (string)item["summary"],
				["itemType"] = (string)item["itemType"],
			};
		}

		/// <summary>A reward as MUGeneralItemData and the mission ItemRewardData read it ("contentKind" calls gem "takaratto").</summary>
		public JsonObject RewardInfo(int itemId, int num)
		{
			var item = Item(itemId);
			string type = (string)item["itemType"];
			return new JsonObject {
				["contentKind"] = type == "gem" ? "takaratto" : type,
				["contentId"] = itemId,
				["resourceId"] = (string)item["resourceId"],
				["name"] = (string)item["name"],
				["summary"] = (string)item["summary"],
				["num"] = num,
			};
		}

		// ---- costumes (data/costumes.json: master data as MUCostumeMasterData reads it) ----

		public JsonObject CostumeMaster(int costumeId)
		{
			return List("costumes").Select(c => c as JsonObject).FirstOrDefault(c => (int)c["costumeId"] == costumeId);
		}

		/// <summary>Adds a costume at level 1 with its master's status (a user holds each costume once). False when held.</summary>
		public bool GrantCostume(JsonObject user, int costumeId)
		{
			var costumes = user["costumes"].AsArray();
			if (costumes.Any(c => (int)c["costumeId"] == costumeId)) {
				return false;
			}
			var master = CostumeMaster(costumeId);
			if (master == null) {
				throw new InvalidOperationException("no costume " + costumeId + " in data/costumes.json");
			}
			costumes.Add(new JsonObject {
				["costumeId"] = costumeId,
				["level"] = 1,
				["maxLevel"] = (int)master["maxLevel"],
				["exp"] = 0,
				["nextExp"] = (int)Config["costumeNextExp"],
				["rhythm"] = (int)master["rhythm"],
				["technique"] = (int)master["technique"],
				["physical"] = (int)master["physical"],
				["charisma"] = (int)master["charisma"],
			});
			return true;
		}
	}
}
