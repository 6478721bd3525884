/*
 * Builds request objects for reading a profile and for changing the nickname, comment or favourite
 * actor. Each constructor keeps its argument in a field and passes the callback to SApi, and json
 * rebuilds the body from that field on every read. Integer ids are sent as quoted strings, while
 * the two text values go through UU.JsonText.Write.
 */
using SafeValue = UU.SafeValue;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class Profile
		{
			/// <summary>プロフィール取得。</summary>
			public class ProfileGet : SApi
			{
				public int _userid;
				/// <summary>初期化。</summary>
				/// <param name="userId">ユーザーのあいでいー</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public ProfileGet(int  userId, OnResponse onResponce_) : base(onResponce_)
				{
					_userid = userId;
				}

				public override string      name { get { return "profile/get"; } }
				/// <summary>
				/// The stored id is sent under the key otherUserId, so userId 42 becomes
				/// {"otherUserId":"42"}.
				/// </summary>
				public override string      json { get { return "{\"otherUserId\":\"" + _userid + "\"}"; } }
			}

			/// <summary>プロフィール名変更</summary>
			public class SetNickName : SApi
			{
				/// <summary>名前 </summary>
				string _nickName;
				/// <summary>初期化。</summary>
				/// <param name="nickName">名前。</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public SetNickName(string nickName , OnResponse onResponce_) : base(onResponce_)
				{
					_nickName = nickName;
				}

				public override string      name { get { return "profile/setNickname"; } }
				/// <summary>
				/// No quotes are added around the nickname here, so whatever JsonText.Write returns
				/// forms the whole JSON value; SetComment builds its body the same way.
				/// </summary>
				public override string      json { get { return "{\"nickname\":" + UU.JsonText.Write(_nickName) + "}"; } }
			}

			/// <summary>コメント変更</summary>
			public class SetComment : SApi
			{
				/// <summary>コメント </summary>
				string _comment;
				/// <summary>初期化。</summary>
				/// <param name="comment">コメント</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public SetComment(string comment , OnResponse onResponce_) : base(onResponce_)
				{
					_comment = comment;
				}

				public override string      name { get { return "profile/setComment"; } }
				public override string      json { get { return "{\"comment\":" + UU.JsonText.Write(_comment) + "}"; } }

			}

			/// <summary>アクター変更</summary>
			public class SetFavoriteActor : SApi
			{
				/// <summary>アクターID </summary>
				int _actorId;

				/// <summary>初期化。</summary>
				/// <param name="actorId">アクターID</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public SetFavoriteActor(int actorId , OnResponse onResponce_) : base(onResponce_)
				{
					_actorId = actorId;
				}

				public override string      name { get { return "profile/setFavoriteActor"; } }
				/// <summary>
				/// actorId 3 yields {"actorId":"3"}, the same body shape as the novel actor list
				/// request.
				/// </summary>
				public override string      json { get { return "{\"actorId\":\"" + _actorId + "\"}"; } }
			}
		}
	}
}
