/*
 * Holds the costume gacha requests for fetching gacha info, drawing, and opening a gacha page.
 * DrawCostume sends its four integers as quoted strings. GachaPage sends a caller-given page name
 * under its own base path, with a platform body fixed at construction.
 */
using System;
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class CostumeGacha
		{
			/// <summary>Gacha(コスチュームガシャ)関連のAPI。</summary>
			public class GachaInfo : SApi
			{
				/// <summary>初期化。</summary>
				public GachaInfo(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string      name { get { return "gacha/info"; } }
				public override string      json { get { return "{\"list\":\"\"}"; } }
			}

			/// <summary>コスチュームガシャ実行。</summary>
			public class DrawCostume : SApi
			{
				int _gachaId;
				int _drawCnt;
				int _timestamp;
				int _actorId;

				/// <summary>初期化。</summary>
				public DrawCostume(int gachaId, int drawCnt, int timestamp, int actorId, OnResponse onResponce_) : base(onResponce_)
				{
					_gachaId = gachaId;
					_drawCnt = drawCnt;
					_timestamp = timestamp;
					_actorId = actorId;
				}

				public override string      name { get { return "gacha/drawCostume"; } }
				/// <summary>
				/// For example gachaId 5, drawCnt 10, timestamp 100 and actorId 2 give
				/// {"gachaId":"5","drawCnt":"10","timestamp":"100","actorId":"2"}.
				/// </summary>
				public override string      json { get { return "{\"gachaId\":\"" + _gachaId + "\",\"drawCnt\":\"" + _drawCnt + "\",\"timestamp\":\"" + _timestamp + "\",\"actorId\":\"" + _actorId + "\"}"; } }
			}

			public class GachaPage : SApi
			{
				string _path;
				string _json;

				public GachaPage(string path, OnResponse onResponce_) : base(onResponce_)
				{
					_path = path;
					// The body is built once here from the lowercased name of DeviceInfo.platform,
					// so every read of json on this instance returns the same os value.
					_json = "{\"os\":\"" + DeviceInfo.platform.ToString().ToLower() + "\"}";
				}

				public override string      name { get { return _path; } }
				public override string      basePath { get { return "page/infogacha/";} }
				public override string      json { get { return _json; } }
			}
		}
	}
}
