// Server stand-in (plain, not the game's server): settings and day-change endpoints (SApis.Config, SApis.Conversion).
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Config
	{
		/// <summary>The server settings ConfigByServerData reads.</summary>
		[Api("config/get")]
		static Answer Get(Call call)
		{
			return Answer.Ok(new JsonObject { ["stamina_recovery_sec"] = (int)call.State.Config["staminaRecoverySec"] });
		}

		/// <summary>0, or 700 once when the server day changed since the user's last check; root field assetBundleIncludeNumber.</summary>
		[Api("conversion/check")]
		static Answer Check(Call call)
		{
			var user = call.User;
			string last = (string)user["conversionDay"];
			string today = call.State.Today;
			int code = last != null && last != today ? Codes.DateChanged : Codes.Ok;
			if (last != today) {
				user["conversionDay"] = today;
				call.Changed();
			}
			return Answer.Error(code).With("assetBundleIncludeNumber", (int)call.State.Config["assetBundleIncludeNumber"]);
		}
	}
}
