/*
 * Covers the takeover flow. CreateId sends an empty body to obtain a takeover id. SetIdAndPassword
 * and TakeOverData serialize their send data each time json is read and add no fields of their
 * own.
 */
using UU;

namespace Weltavan.ServerApi
{
	/// <summary>引き継ぎ用。</summary>
	public static partial class SApis
	{
		public static partial class MUServerApisInheritingData
		{
			/// <summary>引き継ぎIDを発行する。</summary>
			public class CreateId : SApi
			{
				public CreateId(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string name { get { return "user/createId"; } }
				public override string json { get { return string.Empty; } }
			}

			/// <summary>引き継ぎID設定と引き継ぎパスワード。</summary>
			public class SetIdAndPassword : SApi
			{
				SetIdAndPasswordSendData _data;

				public SetIdAndPassword(SetIdAndPasswordSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					_data = data_;
				}

				public override string name { get { return "user/setIdAndPassword"; } }
				/// <summary>
				/// The body is whatever GetJson on the send data produces at the moment json is
				/// read; later edits to the data object therefore change what is sent.
				/// </summary>
				public override string json { get { return _data.GetJson(); } }
			}
			/// <summary>引き継ぎデータを引き継ぐ。</summary>
			public class TakeOverData : SApi
			{
				TakeOverSendData _data;

				public TakeOverData(TakeOverSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					_data = data_;
				}

				public override string name { get { return "user/takeoverData"; } }
				public override string json { get { return _data.GetJson(); } }
			}
		}
	}
}
