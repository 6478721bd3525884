// Server stand-in (plain, not the game's server): the how-to list (SApis.Tips, read as MUDCHowtoItemView.HowtoInfo).
// data/tips.json: [{title, tips (a tutorial slide type, MUTutorialSlide.SlideType, or ""), movieUrl (or "")}].
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Tips
	{
		/// <summary>→ {list: [{title, tips, movieUrl}]}, in the order of data/tips.json.</summary>
		[Api("tips/list")]
		static Answer List(Call call)
		{
			return Answer.Ok(new JsonObject { ["list"] = call.State.List("tips").DeepClone() });
		}
	}
}
