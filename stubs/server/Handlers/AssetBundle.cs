// Server stand-in (plain, not the game's server): asset bundle index (SApis.AssetBundle) and the pack files.
// data/assetbundles.json lists packs: { category, filename (*.uupk), includeNumber, os: [...], bundles: [{ name, mainAssetName }] }.
// A bundle's bytes are the file data/assetbundles/<category>/<name> (placeholder bytes: the engine stand-in hands out
// placeholder bundles). A pack's file is its bundles' bytes one after another, served by GET /assetbundle/files/<category>/<filename>.
// Its manifest in the list is what UU.AssetBundle.AssetBundlePack reads (crc and size of the pack file, and each bundle's
// name, main asset, crc and size), as JSON, zlib-compressed, in base64; CRCs are CRC-32 (IEEE), computed from the files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class AssetBundle
	{
		public const string FilesPath = "/assetbundle/files/";

		/// <summary>{includeNumber, os} → the packs of data/assetbundles.json newer than includeNumber for that os, and the latest include number.</summary>
		[Api("assetbundle/list")]
		static Answer List(Call call)
		{
			int includeNumber = call.Int("includeNumber");
			string os = call.Os();
			var list = new JsonArray();
			foreach (var pack in Packs(call.State).Where(p => (int)p["includeNumber"] > includeNumber && p["os"].AsArray().Any(o => (string)o == os))) {
				list.Add(new JsonObject {
					["path"] = call.Origin + FilesPath.Substring(1) + (string)pack["category"] + "/" + (string)pack["filename"],
					["includeNumber"] = (int)pack["includeNumber"],
					["filename"] = (string)pack["filename"],
					["manifest"] = Manifest(call.State, pack),
					["category"] = (string)pack["category"],
				});
			}
			return Answer.Ok(new JsonObject {
				["latestIncludeNumber"] = (int)call.State.Config["assetBundleIncludeNumber"],
				["list"] = list,
			});
		}

		/// <summary>The pack file at "&lt;category&gt;/&lt;filename&gt;", or null.</summary>
		public static byte[] PackFile(State state, string path)
		{
			var pack = Packs(state).FirstOrDefault(p => (string)p["category"] + "/" + (string)p["filename"] == path);
			return pack != null ? PackBytes(state, pack) : null;
		}

		static IEnumerable<JsonObject> Packs(State state)
		{
			return state.List("assetbundles").Select(p => p.AsObject());
		}

		static byte[] BundleBytes(State state, JsonObject pack, JsonNode bundle)
		{
			return File.ReadAllBytes(Path.Combine(state.DataDir, "assetbundles", (string)pack["category"], (string)bundle["name"]));
		}

		static byte[] PackBytes(State state, JsonObject pack)
		{
			return pack["bundles"].AsArray().SelectMany(b => BundleBytes(state, pack, b)).ToArray();
		}

		static string Manifest(State state, JsonObject pack)
		{
			var bundles = new JsonArray();
			foreach (var bundle in pack["bundles"].AsArray()) {
				byte[] bytes = BundleBytes(state, pack, bundle);
				bundles.Add(new JsonObject {
					["assetBundleName"] = (string)bundle["name"],
					["mainAssetName"] = (string)bundle["mainAssetName"],
					["crc"] = Crc32(bytes),
					["size"] = bytes.Length,
				});
			}
			byte[] packBytes = PackBytes(state, pack);
			var manifest = new JsonObject { ["crc"] = Crc32(packBytes), ["size"] = packBytes.Length, ["assetBundleManifests"] = bundles };
			byte[] json = Encoding.UTF8.GetBytes(manifest.ToJsonString());
			using (var buffer = new MemoryStream()) {
				using (var zlib = new ZLibStream(buffer, CompressionLevel.Optimal, true)) {
					zlib.Write(json, 0, json.Length);
				}
				return Convert.ToBase64String(buffer.ToArray());
			}
		}

		/// <summary>CRC-32 (IEEE 802.3, reflected, as zlib and Ionic.Crc.CRC32 compute it).</summary>
		static uint Crc32(byte[] bytes)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in bytes) {
				crc ^= b;
				for (int k = 0; k < 8; ++k) {
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return ~crc;
		}
	}
}
