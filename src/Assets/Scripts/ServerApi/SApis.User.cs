/*
 * Builds request objects for the user account endpoints: creating, checking, deleting and
 * unbanning a user by device id, fetching general and home data, recording policy agreement, and
 * adjusting stamina. Most classes format their whole JSON body once in the constructor, and json
 * returns that cached string. GeneralInfo and HomeData override only name and leave the body to
 * SApi. Exists also overrides Completion to switch the call's sequence mode when the server
 * answers with code 9103.
 */
using System;
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class User
		{
			const string Prefix = "user/";	// 参考用のprefix。


			/// <summary>ユーザーを新規に作成するAPI。</summary>
			public class Create : SApi
			{
				string _json;

				/// <summary>初期化。</summary>
				/// <param name="deviceId">デバイスのユニークID。</param>
				/// <param name="platform">プラットフォームの種別。</param>
				/// <param name="playerName">プレイヤー名。</param>
				/// <param name="pnsToken">Push通知デバイストークン。</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Create(string deviceId, DeviceInfo.Platform platform, string playerName, string pnsToken, OnResponse onResponse_) : base(onResponse_)
				{
					// Doubled braces in the format string emit literal { and }. deviceId and
					// pnsToken are placed between fixed quotes as given, while playerName is
					// inserted without added quotes as the output of JsonText.Write. os is the
					// platform enum member's name in lower case.
					_json = string.Format("{{\"deviceId\":\"{0}\",\"os\":\"{1}\",\"playerName\":{2},\"pnsToken\":\"{3}\"}}", deviceId, platform.ToString().ToLower(), JsonText.Write(playerName), pnsToken);
				}

				public override string      name { get { return "user/create"; } }
				public override string      json { get { return _json; } }
			}

			/// <summary>ユーザー存在確認用API。</summary>
			public class Exists : SApi
			{
				string _json;

				/// <summary>初期化。</summary>
				/// <param name="deviceId">デバイスのユニークID。</param>
				/// <param name="platform">プラットフォームの種別。</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Exists(string deviceId, DeviceInfo.Platform platform, OnResponse onResponse_) : base(onResponse_)
				{
					// Same deviceId and os fields as Create, without a name or token.
					_json = string.Format("{{\"deviceId\":\"{0}\",\"os\":\"{1}\"}}", deviceId, platform.ToString().ToLower());
				}

				public override string      name { get { return "user/exists"; } }
				public override string      json { get { return _json; } }

				/// <summary>
				/// Runs when the response arrives. Code 9103, marked as the BAN state, sets
				/// _sequenceMode to PassThrough, and every other code leaves the mode as it was.
				/// The switch comes before base.Completion so the changed mode is already in place
				/// when the base handling runs.
				/// </summary>
				public override void Completion(UUServerApi.Response responseData, Action completion)
				{
					switch(responseData.code)
					{
						// BAN状態。
						case 9103:
						_sequenceMode = UUServerApi.InvokeSequenceMode.PassThrough;
						break;
					}
					base.Completion(responseData, completion);
				}
			}

			/// <summary>ユーザー削除用API。</summary>
			public class Delete : SApi
			{
				string _json;

				/// <summary>初期化。</summary>
				/// <param name="deviceId">デバイスのユニークID。</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Delete(string deviceId, OnResponse onResponse_) : base(onResponse_)
				{
					_json = string.Format("{{\"deviceId\":\"{0}\"}}", deviceId);
				}

				public override string      name { get { return "user/delete"; } }
				public override string      json { get { return _json; } }
			}

			/// <summary>ユーザーの基本情報を取得するAPI。</summary>
			public class GeneralInfo : SApi
			{
				/// <summary>
				/// A public constant, so other code can refer to this endpoint path without
				/// creating a request.
				/// </summary>
				public const string Name = "user/generalInfo";
				/// <summary>初期化。</summary>
				public GeneralInfo(OnResponse onResponse_) : base(onResponse_)
				{
				}

				/// <summary>
				/// With no json override, the request body is whatever SApi supplies.
				/// </summary>
				public override string   name { get { return Name; } }
			}

			/// <summary>ホーム画面表示用のデータAPI。</summary>
			public class HomeData : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public HomeData(OnResponse onResponse_) : base(onResponse_)
				{
				}

				/// <summary>
				/// Like GeneralInfo, this class sends no body of its own.
				/// </summary>
				public override string      name { get { return "user/homeData"; } }
			}

			/// <summary>プライバシーポリシーへの同意処理用API。</summary>
			public class PolicyAgree : SApi
			{
				string _json;

				/// <summary>初期化。</summary>
				/// <param name="deviceId">デバイスのユニークID。</param>
				/// <param name="policyVersion">バージョン。</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public PolicyAgree(string deviceId, int policyVersion, OnResponse onResponse_) : base(onResponse_)
				{
					// policyVersion is quoted like the ids in other requests: version 2 gives
					// "policyVersion":"2" after the deviceId field.
					_json = string.Format("{{\"deviceId\":\"{0}\",\"policyVersion\":\"{1}\"}}", deviceId, policyVersion);
				}

				public override string      name { get { return "user/policyAgree"; } }
				public override string      json { get { return _json; } }
			}

			/// <summary>スタミナ加算の送信。</summary>
			public class AddStamina : SApi
			{
				string _json;

				/// <summary>初期化。</summary>
				/// <param name="num">加算値</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public AddStamina(int num, OnResponse onResponse_) : base(onResponse_)
				{
					// Unlike the ids elsewhere, num is written as a bare JSON number: num 5 gives
					// {"num":5}. SubStamina formats the same body and differs only in its path.
					_json = string.Format("{{\"num\":{0}}}", num);
				}

				public override string      name { get { return "user/addStamina"; } }
				public override string      json { get { return _json; } }
			}

			/// <summary>スタミナ減算の送信。</summary>
			public class SubStamina : SApi
			{
				string _json;

				/// <summary>初期化。</summary>
				/// <param name="num">減算値</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public SubStamina(int num, OnResponse onResponse_) : base(onResponse_)
				{
					_json = string.Format("{{\"num\":{0}}}", num);
				}

				public override string      name { get { return "user/subStamina"; } }
				public override string      json { get { return _json; } }
			}

			/// <summary>BAN解除用API。</summary>
			public class CancelBan : SApi
			{
				string _json;

				/// <summary>初期化。</summary>
				/// <param name="deviceId">デバイスのユニークID。</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public CancelBan(string deviceId, OnResponse onResponse_) : base(onResponse_)
				{
					// Same body as Delete; only the endpoint path differs.
					_json = string.Format("{{\"deviceId\":\"{0}\"}}", deviceId);
				}

				public override string      name { get { return "user/cancelBan"; } }
				public override string      json { get { return _json; } }
			}
		}
	}
}
