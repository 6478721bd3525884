/*
 * Debug requests that change server-side state for the current user: granting items or costumes,
 * resetting login bonus records, conversion and tutorial state, or deleting the user. The two
 * grant requests take their body from GetJson on the send data. The reset and delete requests
 * override json to return an empty string, so their body carries no fields.
 */
using DebugData     = Weltavan.ServerApi.DebugData;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		/// <summary>デバッグ用API</summary>
		public static partial class DebugApis
		{
			/// <summary>アイテム追加 </summary>
			public class AddItem: SApi
			{
				/// <summary>アイテムデータ</summary>
				DebugData.AddItemSendData _data;

				/// <summary>初期化。</summary>
				/// <param name="data_">アイテムデータ</param>
				/// <param name="onResponce_">レスポンスが返ってきた時に呼ばれる関数</param>
				public AddItem(DebugData.AddItemSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					// The send data is kept by reference and serialized only when json is read, so
					// changes made to it after construction are still sent.
					_data = data_;
				}

				public override string name { get { return "item/addItem"; } }
				public override string json { get { return _data.GetJson(); } }
			}

			/// <summary>コスチューム追加 </summary>
			public class AddCostume : SApi
			{	
				/// <summary>コスチューム</summary>
				DebugData.AddCostumeSendData _data;

				/// <summary>初期化。</summary>
				/// <param name="data_">コスチュームデータ</param>
				/// <param name="onResponce_">レスポンスが返ってきた時に呼ばれる関数</param>
				public AddCostume( DebugData.AddCostumeSendData data_, OnResponse onResponce_) : base (onResponce_)
				{
					// As with AddItem, serialization waits until json is read, so the data object
					// must stay valid until then.
					_data = data_;
				}

				public override string name { get { return "costume/addCostume"; } }
				public override string json { get { return _data.GetJson(); } }
			}

			/// <summary> ログインボーナス情報リセットする用API。</summary>
			public class LoginBonusReset : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public LoginBonusReset(OnResponse onResponce_) : base(onResponce_)
				{}

				public override string      name { get { return "loginbonus/reset"; } }
				/// <summary>
				/// Returns an empty string here instead of relying on the base json, the same as
				/// the other reset requests in this group.
				/// </summary>
				public override string      json { get { return string.Empty; } }
			}

			/// <summary> ログインボーナス集約状態更新する用API。</summary>
			public class LoginBonusResetAggregateResult : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public LoginBonusResetAggregateResult(OnResponse onResponce_) : base(onResponce_)
				{}

				public override string      name { get { return "loginbonus/resetAggregateResult"; } }
				public override string      json { get { return string.Empty; } }
			}

			/// <summary>ログインボーナス受け取り済みフラグ更新</summary>
			public class LoginBonusResetNewsInfoFlg : SApi
			{
				public LoginBonusResetNewsInfoFlg(OnResponse onResponce_) : base(onResponce_)
				{ 
				}

				/// <summary>
				/// The name and empty body follow the same pattern as the other login bonus resets;
				/// only the endpoint differs.
				/// </summary>
				public override string name { get { return "loginbonus/resetNewsInfoFlg"; } }
				public override string json { get { return string.Empty; } }
			}

			/// <summary>コンバージョン状態をリセット</summary>
			public class ConversionReset : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public ConversionReset(OnResponse onResponce_) : base(onResponce_)
				{}

				public override string      name { get { return "conversion/reset"; } }
				public override string      json { get { return string.Empty; } }
			}

			/// <summary>ユーザー状態をリセット</summary>
			public class UserDelete : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public UserDelete(OnResponse onResponce_) : base(onResponce_)
				{}

				/// <summary>
				/// Deleting the user uses the same empty-body pattern, so no user id appears in the
				/// body.
				/// </summary>
				public override string      name { get { return "user/delete"; } }
				public override string      json { get { return string.Empty; } }
			}

			/// <summary>チュートリアル状態をリセット</summary>
			public class TutorialReset : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public TutorialReset(OnResponse onResponce_) : base(onResponce_)
				{}

				/// <summary>
				/// Resets tutorial state with an empty body, whereas Tutorial.SetClear leaves its
				/// body to the base json.
				/// </summary>
				public override string      name { get { return "tutorial/reset"; } }
				public override string      json { get { return string.Empty; } }
			}
		}
	}
}
