// Server stand-in (plain, not the game's server): fixed pages (SApis.Page, base path "page/": the game reads "url" and opens
// it in a web view; MUWebPage names a page's URL itself, <api path>page/<name>, fetched with GET). data/pages.json maps a
// page's name to a file of data/files/, served over this server's HTTP.
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Page
	{
		/// <summary>{os} → {url} of the news page (Home's お知らせ).</summary>
		[Api("page/info")]
		static Answer Info(Call call) { return Url(call, "info"); }

		/// <summary>{os} → {url} of the 特定商取引法 page.</summary>
		[Api("page/fixed/tokushoho")]
		static Answer Tokushoho(Call call) { return Url(call, "fixed/tokushoho"); }

		/// <summary>{os} → {url} of the 資金決済法 page.</summary>
		[Api("page/fixed/shikin")]
		static Answer Shikin(Call call) { return Url(call, "fixed/shikin"); }

		static Answer Url(Call call, string name)
		{
			call.Os();
			return Answer.Ok(new JsonObject { ["url"] = call.Origin + Server.FilesPath.Substring(1) + File(call.State, name) });
		}

		/// <summary>The file under data/files/ of a page's name (data/pages.json), or null.</summary>
		public static string File(State state, string name)
		{
			return (string)state.Section("pages")[name];
		}
	}
}
