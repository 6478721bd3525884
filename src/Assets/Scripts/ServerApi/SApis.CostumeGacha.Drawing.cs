/*
 * Request that draws from the costume gacha. It posts to gacha/drawCostume with the button ID sent
 * as a JSON string value, e.g. 3 is sent as {"different":"3"}.
 */
using System;
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class CostumeGacha
		{
			/// <summary>衣装ガチャを引く。different はガチャボタンの ID。</summary>
			public class CostumeDrawing : SApi
			{
				int _different;

				/// <summary>初期化。</summary>
				public CostumeDrawing(OnResponse onResponce_, int different) : base(onResponce_)
				{
					_different = different;
				}

				public override string      name { get { return "gacha/drawCostume"; } }
				public override string      json { get { return "{\"different\":\"" + _different + "\"}"; } }
			}
		}
	}
}
