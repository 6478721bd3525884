/*
 * Lists exchange items for a display type and actor, and buys from the exchange with a body built
 * by the send data.
 */
using System;
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class Trade
		{
			public class ExchangeList : SApi
			{
				MUTradeData.ExchangeListSendData _data;

				public ExchangeList(MUTradeData.ExchangeListSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					_data = data_;
				}

				public override string name { get { return "exchange/list"; } }
				/// <summary>
				/// The type is sent as its lowercased name and the actor id as a quoted value, so a
				/// type named Abc with actor 3 gives {"displayType":"abc","actorId":"3"}.
				/// </summary>
				public override string json { get { return "{\"displayType\":\"" + _data.type.ToString().ToLower() + "\",\"actorId\":\"" + _data.actorid + "\"}"; } }
			}

			public class Buy : SApi
			{
				MUTradeData.BuySendData _data;
				public Buy(MUTradeData.BuySendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					_data = data_;
				}

				public override string name { get { return "exchange/buy"; } }
				public override string json { get { return _data.GetJson(); } }
			}
		}
	}
}
