using SafeValue = UU.SafeValue;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class Profile
		{
			private static string EscapeJson(string s)
			{
				if (s == null) return s;
				var sb = new System.Text.StringBuilder(s.Length);
				foreach (char c in s)
				{
					switch (c)
					{
						case '"': sb.Append("\\\""); break;
						case '\\': sb.Append("\\\\"); break;
						case '\n': sb.Append("\\n"); break;
						case '\r': sb.Append("\\r"); break;
						case '\t': sb.Append("\\t"); break;
						default:
							if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
							else sb.Append(c);
							break;
					}
				}
				return sb.ToString();
			}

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
				public override string      json { get { return "{\"nickname\":\"" + EscapeJson(_nickName) +"\"}"; } }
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
				public override string      json { get { return "{\"comment\":\"" + EscapeJson(_comment) + "\"}"; } }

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
				public override string      json { get { return "{\"actorId\":\"" + _actorId + "\"}"; } }
			}
		}
	}
}
