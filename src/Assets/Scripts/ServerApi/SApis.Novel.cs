/*
 * Builds request objects for the novel endpoints: listing an actor's novels, and starting or
 * finishing a user story. Each class stores the id from its constructor and hands the response
 * callback to SApi. It overrides name with the endpoint path and json with a one-field body built
 * by string concatenation each time it is read.
 */
namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class Novel
		{
			/// <summary>Novel(新ナビ)関連のAPI。</summary>
			public static partial class Actor
			{
				/// <summary>アクターが持つノベルの一覧を取得。</summary>
				public class List : SApi
				{
					int _id;
					/// <summary>初期化。</summary>
					/// <param name="id">アクターのid</param>
					/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
					public List(int id, OnResponse onResponce_) : base(onResponce_)
					{
						_id = id;
					}

					public override string      name { get { return "novel/actor/list"; } }
					/// <summary>
					/// The int id is written inside quotes, so the server receives it as a JSON
					/// string: id 12 gives {"actorId":"12"}.
					/// </summary>
					public override string      json { get { return "{\"actorId\":\"" + _id + "\"}"; } }
				}
			}

			/// <summary>ノベル開始。</summary>
			public class Start : SApi
			{
				int _userStoryId;

				/// <param name="userStoryId">UserStoryテーブルのID。ユーザー別ストーリーID。</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Start(int userStoryId, OnResponse onResponce_) : base(onResponce_)
				{
					_userStoryId = userStoryId;
				}

				public override string      name { get { return "novel/start"; } }
				/// <summary>
				/// Start and Finish send the same body shape and differ only in the path;
				/// userStoryId 7 yields {"userStoryId":"7"} for both.
				/// </summary>
				public override string      json { get { return "{\"userStoryId\":\"" + _userStoryId + "\"}"; } }
			}

			/// <summary>ノベル終了。</summary>
			public class Finish : SApi
			{
				int _userStoryId;

				/// <param name="userStoryId">UserStoryテーブルのID。ユーザー別ストーリーID。</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Finish(int userStoryId, OnResponse onResponce_) : base(onResponce_)
				{
					_userStoryId = userStoryId;
				}

				public override string      name { get { return "novel/finish"; } }
				public override string      json { get { return "{\"userStoryId\":\"" + _userStoryId + "\"}"; } }
			}
		}
	}
}
