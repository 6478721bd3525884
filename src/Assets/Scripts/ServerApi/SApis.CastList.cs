/*
 * Groups the requests used by the cast list. The actor list and novel event list each send a fixed
 * body with an empty list value. The novel unlock request takes its whole body from GetJson on the
 * send data passed in. The actor list here uses the same endpoint as Actor.List but always
 * supplies a body.
 */
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class CastList
		{
			public class ActorMainList : SApi
			{
				public ActorMainList(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string name { get { return "actor/list"; } }
				public override string json { get { return "{\"list\":\"\"}"; } }
			}

			public class NovelEvents : SApi
			{
				public NovelEvents(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string name { get { return "novel/events"; } }
				public override string json { get { return "{\"list\":\"\"}"; } }
			}

			public class NovelUnlock : SApi
			{
				MUCastListJWData.UnlockSendData data;

				public NovelUnlock(MUCastListJWData.UnlockSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					data = data_;
				}

				public override string name { get { return "novel/unlock"; } }
				public override string json { get { return data.GetJson(); } }
			}
		}
	}
}
