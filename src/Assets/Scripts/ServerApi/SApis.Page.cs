/*
 * Sends a request for a caller-chosen page path under the page/ base path, with the device
 * platform as the body.
 */
using System;
using UU;
using SafeValue      = UU.SafeValue;

namespace Weltavan.ServerApi
{

	public static partial class SApis
	{
		/// <summary>各ページのURL指定用API。</summary>
		public partial class Page : SApi
		{
			string _path;
			string _json;

			/// <summary>初期化。</summary>
			/// <param name="path">ページのパス。</param>
			/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
			public Page(string path, OnResponse onResponce_) : base(onResponce_)
			{
				_path = path;
				// The body is built once from the lowercased DeviceInfo.platform name, so the os
				// value is fixed for this instance; CostumeGacha.GachaPage builds the same body
				// under a different base path.
				_json = "{\"os\":\"" + DeviceInfo.platform.ToString().ToLower() + "\"}";
			}

			/// <summary>API名取得</summary>
			public override string   name { get { return _path; } }
			/// <summary>ベースパス取得</summary>
			public override string   basePath { get { return "page/"; } }
			public override string   json { get { return _json; } }
		}
	}
}
