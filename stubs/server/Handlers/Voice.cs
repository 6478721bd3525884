// Server stand-in (plain, not the game's server): voices (SApis.Voice, read by MUVoiceJWData.VoiceSituationDataList).
// data/voices.json "situations": situationId, voiceId, purpose, situationType (random / normal), startTime, endTime and
// "desc" (the voice: voiceId, actorId, resourceId, message, purposeList).
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Voice
	{
		/// <summary>The situations of the body's purpose (e.g. "cast") as {result: [...]}.</summary>
		[Api("voice/situationList")]
		static Answer SituationList(Call call)
		{
			string purpose = call.Str("purpose");
			var result = new JsonArray();
			foreach (var situation in call.State.Section("voices")["situations"].AsArray().Where(s => (string)s["purpose"] == purpose)) {
				result.Add(situation.DeepClone());
			}
			return Answer.Ok(new JsonObject { ["result"] = result });
		}
	}
}
