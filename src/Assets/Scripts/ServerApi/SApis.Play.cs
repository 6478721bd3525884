/*
 * Gathers the play requests: listing plays, rehearsals and limited-time events, event info,
 * rewards, novel stories, item lists, donations, boost items and rankings, plus mission, start and
 * finish requests. Most classes store constructor arguments and format them into a flat JSON
 * object each time json is read, with numbers sent as quoted strings. Start fixes its body at
 * construction, Finish passes a caller string through, and Event.List changes the sequence mode
 * for one response code. Several classes under Event post to item or novel endpoints rather than
 * play/event ones.
 */
using System;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		/// <summary>アーシア関連。</summary>
		public static partial class Play
		{
			const string Prefix = "play/";	// 参考用のprefix。

			/// <summary>プレイ（アーシア）リスト取得用API。</summary>
			public class List : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public List(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string      name { get { return "play/list"; } }
				/// <summary>
				/// Sends the list key with an empty value; the rehearsal list, event list and event
				/// info requests use the same fixed body.
				/// </summary>
				public override string      json { get { return "{\"list\":\"\"}"; } }
			}

			/// <summary>持参ライブ歌手リストのAPI 。</summary>
			public class SingerList : SApi
			{
				int _actorId;
				/// <summary>初期化。 </summary>
				/// <param name="actorId">アクターID</param>
				/// <param name="onResponce_">レスポンスが返ってきた時に呼ばれる関数</param>
				public SingerList(int actorId, OnResponse onResponce_) : base(onResponce_)
				{
					_actorId = actorId;
				}

				public override string      name { get { return "play/singerList"; } }
				/// <summary>
				/// Actor id 3 gives {"actorId":"3"}.
				/// </summary>
				public override string      json { get { return "{\"actorId\":\"" + _actorId + "\"}"; } }
			}

			public static partial class Rehearsal
			{
				const string RehearsalPrefix = "play/rehearsal/";	// 参考用のprefix。

				/// <summary>プレイ（アーシア）リハーサルリスト取得用API。</summary>
				public class List : SApi
				{
					/// <summary>初期化。</summary>
					/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
					public List(OnResponse onResponce_) : base(onResponce_)
					{
					}

					/// <summary>
					/// Same empty-list body as Play.List, sent to the rehearsal endpoint.
					/// </summary>
					public override string      name { get { return "play/rehearsal/list"; } }
					public override string      json { get { return "{\"list\":\"\"}"; } }
				}
			}

			//Eventフォルダと被ったので名前空間修正
			public static partial class Event 
			{
				const string EventPrefix = "play/event/";	// 参考用のprefix。

				/// <summary>プレイ（アーシア）リスト取得用API。</summary>
				public class List : SApi
				{
					/// <summary>初期化。</summary>
					/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
					public List(OnResponse onResponce_) : base(onResponce_)
					{
					}

					public override string      name { get { return "play/event/list"; } }
					public override string      json { get { return "{\"list\":\"\"}"; } }
					/// <summary>
					/// Response code 1012 sets the sequence mode to PassThrough before the base
					/// Completion runs, so the base handles that response under the changed mode;
					/// other codes leave the mode as it was.
					/// </summary>
					public override void Completion(UUServerApi.Response responseData, Action completion)
					{
						switch(responseData.code)
						{
							case 1012:
							_sequenceMode = UUServerApi.InvokeSequenceMode.PassThrough;
							break;
						}
						base.Completion(responseData, completion);
					}
				}

				/// <summary>期間限定イベント情報取得用API。</summary>
				public class Info : SApi
				{
					/// <summary>初期化。</summary>
					/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
					public Info(OnResponse onResponce_) : base(onResponce_)
					{
					}

					public override string      name { get { return "play/event/info"; } }
					public override string      json { get { return "{\"list\":\"\"}"; } }
				}

				/// <summary>報酬受け取り用API。</summary>
				public class Reward : SApi
				{
					int _eventRenditionid;
					/// <summary>初期化。</summary>
					public Reward(int eventRenditionId, OnResponse onResponce_) : base(onResponce_)
					{
						_eventRenditionid = eventRenditionId;
					}

					public override string      name { get { return "play/event/reward"; } }
					/// <summary>
					/// The rendition id is sent quoted, so 7 gives {"eventRenditionId":"7"}.
					/// </summary>
					public override string      json { get { return "{\"eventRenditionId\":\"" + _eventRenditionid + "\"}"; } }
				}

				public class EventNovelStory : SApi
				{
					/// <summary> 話数 </summary>
					int _eventRenditionid;
					/// <summary>初期化。 </summary>
					/// <param name="eventRenditionId">話数</param>
					/// <param name="onResponce_">レスポンスが返ってきた時に呼ばれる関数</param>
					public EventNovelStory(int eventRenditionId, OnResponse onResponce_) : base(onResponce_)
					{
						_eventRenditionid = eventRenditionId;
					}

					/// <summary>
					/// Although nested under Event, this posts to the novel endpoint, using the
					/// same eventRenditionId body shape as Reward.
					/// </summary>
					public override string      name { get { return "novel/event/list"; } }
					public override string      json { get { return "{\"eventRenditionId\":\"" + _eventRenditionid + "\"}"; } }
				}

				/// <summary> アイテムの種別ごとの一覧を取得 </summary>
				public class ItemTypeList : SApi
				{
					/// <summary> アイテムの種別 </summary>
					string _itemType;

					/// <summary>初期化。</summary>
					/// <param name="itemType">アイテムの種別</param>
					/// <param name="onResponce_">レスポンスが返ってきた時に呼ばれる関数</param>
					public ItemTypeList(string itemType, OnResponse onResponce_) : base(onResponce_)
					{
						_itemType = itemType;
					}

					public override string      name { get { return "item/itemTypeList"; } }
					/// <summary>
					/// The item type text is inserted between quotes as given, under the key
					/// itemType.
					/// </summary>
					public override string      json { get { return "{\"itemType\":\"" + _itemType + "\"}"; } }
				}

				/// <summary>期間限定イベント貢献値送信API。</summary>
				public class EventDonation : SApi
				{
					int _devoteValue;
					/// <summary>初期化。</summary>
					public EventDonation(int devoteValue, OnResponse onResponce_) : base(onResponce_)
					{
						_devoteValue = devoteValue;
					}

					public override string      name { get { return "play/event/donation"; } }
					/// <summary>
					/// The constructor value goes out under the key giveCount, so devoteValue 50 is
					/// sent as {"giveCount":"50"}.
					/// </summary>
					public override string      json { get { return "{\"giveCount\":\"" + _devoteValue + "\"}"; } }
				}

				/// <summary>燃えろ魂ギフト一覧</summary>
				public class BoostItemList : SApi
				{
					string _effectType;	// "fever"固定?

					public BoostItemList(OnResponse onResponce_) : base(onResponce_)
					{
						// The effect type is set here and never changed, so every instance sends
						// {"effectType":"fever"}; UsedBoostItem does the same.
						_effectType = "fever";
					}

					public override string      name { get { return "item/useList"; } }
					public override string      json { get { return "{\"effectType\":\"" + _effectType + "\"}"; } }
				}

				/// <summary>燃えろ魂ギフト使用状況取得</summary>
				public class UsedBoostItem : SApi
				{
					string _effectType;	// "fever"固定?

					public UsedBoostItem(OnResponse onResponce_) : base(onResponce_)
					{
						_effectType = "fever";
					}

					public override string      name { get { return "item/itemInUse"; } }
					public override string      json { get { return "{\"effectType\":\"" + _effectType + "\"}"; } }
				}

				/// <summary>燃えろ魂ギフト使用</summary>
				public class UseBoostItem : SApi
				{
					int _itemId;

					public UseBoostItem(int itemid, OnResponse onResponce_) : base(onResponce_)
					{
						// Unlike the two fever lists, no effect type is sent; the body holds only
						// the chosen item id, so 12 gives {"itemId":"12"}.
						_itemId = itemid;
					}

					public override string      name { get { return "item/itemUse"; } }
					public override string      json { get { return "{\"itemId\":\"" + _itemId + "\"}"; } }
				}

				/// <summary>アーシアランキング取得</summary>
				public class EventRanking : SApi
				{
					/// <summary> 範囲</summary>
					string _range;   
					public EventRanking(string range, OnResponse onResponce_) : base(onResponce_)
					{
						_range = range;
					}

					public override string      name { get { return "play/event/ranking"; } }
					/// <summary>
					/// The range is sent exactly as passed, unlike the Friend lists, which build it
					/// from two integers; text such as "1-50" goes out unchanged.
					/// </summary>
					public override string      json { get { return "{\"range\":\"" + _range + "\"}"; } }
				}
			}

			/// <summary>ミッション用API。</summary>
			public class Mission : SApi
			{
				int _repertoireMissionId;
				/// <summary>
				/// The difficulty is stored as the enum value, and its conversion to key text waits
				/// until json is read.
				/// </summary>
				MUStageDifficulty.Type _difficulty;

				/// <summary>初期化。</summary>
				/// <param name="repertoireMissionId">挑戦するミッションのID。</param>
				/// <param name="difficulty">難易度。available差はMUStageDifficultyを変換してください</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Mission(int repertoireMissionId, MUStageDifficulty.Type difficulty, OnResponse onResponce_) : base(onResponce_)
				{
					_repertoireMissionId = repertoireMissionId;
					_difficulty = difficulty;
				}

				public override string   name { get { return "play/mission"; } }
				/// <summary>
				/// MUStageDifficulty.Infos is looked up with the stored difficulty each time json
				/// is read, and that entry's key text is sent instead of the enum's name or number.
				/// </summary>
				public override string   json { get { return "{\"repertoireMissionId\":\"" + _repertoireMissionId + "\",\"difficulty\":\"" + MUStageDifficulty.Infos[_difficulty].key + "\"}"; } }
			}

			/// <summary>ノーマル、ハードミッション開始。</summary>
			public class Start : SApi
			{
				string _json;
				/// <summary>初期化。</summary>
				/// <param name="playStartData_">curl用データ</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Start(MUPlayStartData playStartData_, OnResponse onResponse_) : base(onResponse_)
				{
					// GetJson(true) is called only here, so changes to the play start data after
					// construction do not reach the request.
					_json = playStartData_.GetJson(true);
				}

				public override string      name { get { return "play/start"; } }
				public override string      json { get { return _json; } }
			}

			/// <summary>ノーマル、ハードミッション終了。</summary>
			public class Finish : SApi
			{
				string _json;
				/// <summary>初期化。</summary>
				/// <param name="json_">curl用データ</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Finish(string json_, OnResponse onResponse_) : base(onResponse_)
				{
					// The finish body is supplied fully formed by the caller and returned
					// unchanged.
					_json = json_;
				}

				public override string      name { get { return "play/finish"; } }
				public override string      json { get { return _json; } }
			}
		}
	}
}
