// Server stand-in (plain, not the game's server): the gallery's pictures (SApis.MUServerApisGallery). data/gallery.json
// "costume" (the idols' figures: kind, actorId, displayOrder, resourceId, name, and costumeId when the figure wears a
// costume the user must have), "background" and "stamp" (kind, displayOrder, resourceId, name; a stamp's resourceId ends
// in _l for a logo, _i for an emote).
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Gallery
	{
		static readonly int[] s_actorIds = { 1, 2, 3, 4, 5, 6, 7, 8, 11, 12, 13, 14, 15 };

		/// <summary>{} → {galleryList: {costume: {"&lt;actorId&gt;": [...]}, background: [...], stamp: [...]}}, each in display
		/// order; a figure of a costume the user lacks is left out.</summary>
		[Api("actor/galleryList")]
		static Answer GalleryList(Call call)
		{
			var gallery = call.State.Section("gallery");
			var owned = call.User["costumes"].AsArray().Select(c => (int)c["costumeId"]).ToHashSet();
			var costume = new JsonObject();
			foreach (int actorId in s_actorIds) {
				var list = new JsonArray();
				foreach (var c in Ordered(gallery["costume"].AsArray().Where(c => (int)c["actorId"] == actorId
					&& (c["costumeId"] == null || owned.Contains((int)c["costumeId"]))))) {
					list.Add(c);
				}
				costume[actorId.ToString()] = list;
			}
			var background = new JsonArray();
			foreach (var b in Ordered(gallery["background"].AsArray())) {
				background.Add(b);
			}
			var stamp = new JsonArray();
			foreach (var s in Ordered(gallery["stamp"].AsArray())) {
				stamp.Add(s);
			}
			return Answer.Ok(new JsonObject { ["galleryList"] = new JsonObject {
				["costume"] = costume,
				["background"] = background,
				["stamp"] = stamp,
			} });
		}

		static System.Collections.Generic.IEnumerable<JsonNode> Ordered(System.Collections.Generic.IEnumerable<JsonNode> nodes)
		{
			return nodes.OrderBy(n => (int)n["displayOrder"]).Select(n => n.DeepClone());
		}
	}
}
