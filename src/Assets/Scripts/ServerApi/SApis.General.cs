/*
 * Performs the login request that identifies the device, and stops the request sequence for
 * certain login results.
 */
using System;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		/// <summary>最低限使用する、汎用的なAPI。</summary>
		public class General
		{
			public General()
			{
			}

			/// <summary>ログイン用のAPI。サーバ通信の最初に行う。</summary>
			public class Login : SApi
			{
				/// <summary>初期化。</summary>
				public Login(OnResponse onResponse_) : base(onResponse_)
				{
				}

				public override string   name { get { return"login"; } }
				/// <summary>
				/// The device id is read from MUDeviceId each time json is read, not stored at
				/// construction.
				/// </summary>
				public override string   json { get { return "{\"deviceId\":\"" + MUDeviceId.id + "\"}"; } }

				/// <summary>
				/// Codes 204, USER_POLICY_AGREE_NEEDED and 9103 set the sequence mode to
				/// Uncontinued before the base Completion runs; any other code keeps the current
				/// mode.
				/// </summary>
				public override void Completion(UUServerApi.Response responseData, Action completion)
				{
					switch(responseData.code)
					{
						case 204:
						case (int)UUServerApi.ErrorCode.USER_POLICY_AGREE_NEEDED:
						case 9103:
						_sequenceMode = UUServerApi.InvokeSequenceMode.Uncontinued;
						break;
					}
					base.Completion(responseData, completion);
				}
			}
		}
	}
}
