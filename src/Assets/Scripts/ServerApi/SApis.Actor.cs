/*
 * Defines the request classes for the actor endpoints. Each one passes its response callback to
 * the SApi base and names its endpoint. None of them overrides json, so the request body is
 * whatever the base json returns.
 */
namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		/// <summary>アクター関連のAPI。</summary>
		public static partial class Actor
		{
			const string Prefix = "actor/";	// 参考用のprefix。

			/// <summary>アクター一覧取得用API。</summary>
			public class List : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public List(OnResponse onResponse_) : base(onResponse_)
				{
				}

				public override string      name { get { return "actor/list"; } }
			}

			/// <summary>アクター状態取得用API。</summary>
			public class Status : SApi
			{
				/// <summary>
				/// Public so other code can match this endpoint name without building a request;
				/// the name property below returns this same constant.
				/// </summary>
				public const string Name = "actor/status";

				/// <summary>初期化。</summary>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Status(OnResponse onResponse_) : base(onResponse_)
				{
				}

				public override string      name { get { return Name; } }
			}

			/// <summary>コスチューム設定用API。</summary>
			public class SetCostume : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public SetCostume(OnResponse onResponse_) : base(onResponse_)
				{
				}

				public override string      name { get { return "actor/setCostume"; } }
			}
		}
	}
}
