/*
 * Requests voice entries by one or more ids for a given purpose, and the situation list for a
 * purpose. Both List constructors end with an id list, so json has a single path that joins the
 * ids into a comma-separated string.
 */
using System;
using System.Collections.Generic;
using SafeValue  = UU.SafeValue;
using JWData     = UU.JWData;

namespace Weltavan.ServerApi
{

	public static partial class SApis
	{
		/// <summary>ボイス再生を指定するAPI</summary>
		public static partial class Voice
		{
			/// <summary>規定のprefix。</summary>
			const string Prefix = "voice/";
			/// <summary>ボイスの一覧を取得する用API。</summary>
			public class List : SApi
			{
				List<int> _voiceIds;
				string _purpose;
				/// <summary>初期化。</summary>
				/// <param name="voiceId">ボイスのid。</param>
				/// <param name="purpose">ボイスの種類ごとの識別子。</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public List(int voiceId, string purpose, OnResponse onResponce_) : base(onResponce_)
				{
					// The single id becomes a one-element list, so id 10 is sent as "10".
					_voiceIds = new List<int>(){voiceId};
					_purpose = purpose;
				}

				/// <summary>初期化。</summary>
				/// <param name="voiceIds">ボイスのidのリスト。</param>
				/// <param name="purpose">ボイスの種類ごとの識別子。</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public List(List<int> voiceIds, string purpose, OnResponse onResponce_) : base(onResponce_)
				{
					// The caller's list is kept by reference, so changes to it before json is read
					// are sent.
					_voiceIds = voiceIds;
					_purpose = purpose;
				}

				public override string      name { get { return "voice/list"; } }
				/// <summary>
				/// Ids [10,11] with purpose "p" give {"voiceids":"10,11","purpose":"p"}; the key is
				/// written in lowercase as voiceids.
				/// </summary>
				public override string      json { get { return "{\"voiceids\":\"" + JWData.ToJson(_voiceIds).Replace("[", string.Empty).Replace("]", string.Empty) + "\",\"purpose\":\"" + _purpose + "\"}"; } }
			}

			public class SituationList : SApi
			{
				string _purpose;
				public SituationList(string purpose, OnResponse onResponce_) : base(onResponce_)
				{ 
					_purpose = purpose;
				}

				public override string name { get { return "voice/situationList"; } }
				public override string json { get { return "{\"purpose\":\"" + _purpose + "\"}"; } }
			}
		}
	}
}
