// Server stand-in (plain, not the game's server): asset bundle index (SApis.AssetBundle).
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class AssetBundle
	{
		/// <summary>{includeNumber, os} → the bundles of data/assetbundles.json newer than includeNumber for that os, and the latest include number.</summary>
		[Api("assetbundle/list")]
		static Answer List(Call call)
		{
			int includeNumber = call.Int("includeNumber");
			string os = call.Os();
			var list = new JsonArray();
			foreach (var bundle in call.State.List("assetbundles").Where(b => (int)b["includeNumber"] > includeNumber && (string)b["os"] == os)) {
				list.Add(new JsonObject {
					["path"] = (string)bundle["path"],
					["includeNumber"] = (int)bundle["includeNumber"],
					["filename"] = (string)bundle["filename"],
					["manifest"] = (string)bundle["manifest"],
					["category"] = (string)bundle["category"],
				});
			}
			return Answer.Ok(new JsonObject {
				["latestIncludeNumber"] = (int)call.State.Config["assetBundleIncludeNumber"],
				["list"] = list,
			});
		}
	}
}
