// Server stand-in (plain, not the game's server): fixed pages (SApis.Page, base path "page/": the game reads "url" and opens
// it in a web view). data/pages.json maps a page's name to a file of data/files/, served over this server's HTTP.
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Page
	{
		/// <summary>{os} → {url} of the 特定商取引法 page.</summary>
		[Api("page/fixed/tokushoho")]
		static Answer Tokushoho(Call call) { return Url(call, "fixed/tokushoho"); }

		/// <summary>{os} → {url} of the 資金決済法 page.</summary>
		[Api("page/fixed/shikin")]
		static Answer Shikin(Call call) { return Url(call, "fixed/shikin"); }

		static Answer Url(Call call, string name)
		{
			call.Os();
			string file = (string)call.State.Section("pages")[name];
			return Answer.Ok(new JsonObject { ["url"] = call.Origin + Server.FilesPath.Substring(1) + file });
		}
	}
}
