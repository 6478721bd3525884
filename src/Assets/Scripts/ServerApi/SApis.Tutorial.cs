
/*
 * Checks the tutorial currently taken on, updates its progress, and marks it cleared. None of the
 * three requests overrides json, so no progress value or other field is sent from these classes.
 * Each one only names its endpoint and passes its callback to the SApi base.
 */
namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class Tutorial
		{
			const string Prefix = "tutorial/";	// 参考用のprefix。


			/// <summary>受注中のチュートリアル情報を取得するAPI。</summary>
			public class Check : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Check(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string      name { get { return "tutorial/check"; } }
			}

			/// <summary>チュートリアルの進捗率を更新するAPI。</summary>
			public class UpdateProgress : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public UpdateProgress(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string      name { get { return "tutorial/updateProgress"; } }
			}

			/// <summary>チュートリアル終了時のセットAPI。</summary>
			public class SetClear : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public SetClear(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string      name { get { return "tutorial/setClear"; } }
			}
		}
	}
}
