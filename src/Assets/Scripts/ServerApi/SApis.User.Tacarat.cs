/*
 * Request for the held free and paid gems, sent to the general info API. The body is the given
 * data's JSON, or SApi's empty object {} when no data is given.
 */
using System;
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class User
		{
			/// <summary>所持タカラット (freeGem, paidGem) を取得するAPI。ユーザーの基本情報から読む。</summary>
			public class TacaratInfo : SApi
			{
				JWData _data;

				/// <summary>初期化。</summary>
				/// <param name="data_">送信データ。null なら空。</param>
				public TacaratInfo(OnResponse onResponse_, JWData data_) : base(onResponse_)
				{
					_data = data_;
				}

				public override string   name { get { return GeneralInfo.Name; } }
				public override string   json { get { return _data != null ? _data.GetJson() : base.json; } }
			}
		}
	}
}
