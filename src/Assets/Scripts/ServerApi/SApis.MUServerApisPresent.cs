/*
 * Lists presents and receives one or all of them, with each body coming from GetJson(true) on the
 * send data when json is read. PresentRecieve and PresentRecieveAll post to the same endpoint and
 * differ only in the send-data type, so only the body separates them.
 */
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class MUServerApisPresent
		{
			public class PresentList : SApi
			{
				MUPresentJWData.PresentListSendData data;

				public PresentList(MUPresentJWData.PresentListSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					data = data_;
				}

				public override string name { get { return "present/list"; } }
				/// <summary>
				/// The true argument is passed through to GetJson unchanged; what it changes is
				/// decided inside the send-data class.
				/// </summary>
				public override string json { get { return data.GetJson(true); } }
			}

			public class PresentRecieve : SApi
			{
				MUPresentJWData.PresentRecieveSendData data;

				public PresentRecieve(MUPresentJWData.PresentRecieveSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					data = data_;
				}

				public override string name { get { return "present/recieve"; } }
				public override string json { get { return data.GetJson(true); } }
			}

			public class PresentRecieveAll : SApi
			{
				MUPresentJWData.PresentAllRecieveSendData data;

				public PresentRecieveAll(MUPresentJWData.PresentAllRecieveSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					data = data_;
				}

				public override string name { get { return "present/recieve"; } }
				public override string json { get { return data.GetJson(true); } }
			}
		}
	}
}
