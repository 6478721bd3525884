/*
 * Requests the mission list for a display type, accepts one or more missions, accepts all of them,
 * and fetches the intensive-month missions. AcceptAll and Intensive name only their endpoints and
 * leave the body to the SApi base json.
 */
using System.Collections.Generic;
using SafeValue  = UU.SafeValue;
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class Mission
		{
			const string Prefix = "mission/";	// 参考用のprefix。

			/// <summary>ミッション一覧取得用API。</summary>
			public class List : SApi
			{
				public string _displayType;
				/// <summary>初期化。</summary>
				/// <param name="displayType">表示種別。</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public List(string displayType, OnResponse onResponce_) : base(onResponce_)
				{
					_displayType = displayType;
				}

				public override string      name { get { return "mission/list"; } }
				/// <summary>
				/// The display type is inserted between quotes as given, so "daily" yields
				/// {"displayType":"daily"}.
				/// </summary>
				public override string      json { get { return "{\"displayType\":\"" + _displayType + "\"}"; } }
			}

			/// <summary>ミッション受注用API。</summary>
			public class Accept : SApi
			{
				public List<int> _missionIdList;
				/// <summary>初期化。</summary>
				/// <param name="missionId">現在受注中のミッションのid。</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Accept(int missionId, OnResponse onResponce_) : base(onResponce_)
				{
					// The single id is wrapped in a new list so that both constructors produce the
					// same body shape.
					_missionIdList = new List<int>(){missionId};
				}

				/// <summary>初期化。</summary>
				/// <param name="missionIdList">受注中のmissionIdリスト</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Accept(List<int> missionIdList, OnResponse onResponce_) : base(onResponce_)
				{
					_missionIdList = missionIdList;
				}

				public override string      name { get { return "mission/accept"; } }
				/// <summary>
				/// Unlike the comma-string id fields elsewhere, the serialized list is inserted
				/// with its brackets intact, so the ids go out as a JSON array value rather than a
				/// quoted string.
				/// </summary>
				public override string      json { get { return "{\"missionIds\":" + JWData.ToJson(_missionIdList) + "}"; } }

			}

			/// <summary>ミッション一括受注用API。</summary>
			public class AcceptAll : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public AcceptAll(OnResponse onResponce_) : base(onResponce_)
				{}

				public override string      name { get { return "mission/acceptAll"; } }
			}

			/// <summary>強化月間ミッション取得</summary>
			public class Intensive : SApi
			{
				public Intensive(OnResponse onResponce_) : base(onResponce_)
				{}

				public override string      name { get { return "mission/intensive"; } }
			}
		}
	}
}
