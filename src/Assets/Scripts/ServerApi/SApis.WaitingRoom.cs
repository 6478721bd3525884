/*
 * Requests the room list for one actor and sends the actor id as a quoted string, so 3 becomes
 * {"actorId":"3"}.
 */
using SafeValue  = UU.SafeValue;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class WaitingRoom
		{
			public class ActorRoomList : SApi
			{
				int _actorId;

				public ActorRoomList(int actorId, OnResponse onResponce_) : base(onResponce_)
				{
					_actorId = actorId;
				}

				public override string      name { get { return "actor/roomList"; } }
				public override string      json { get { return "{\"actorId\":\"" + _actorId + "\"}"; } }
			}
		}
	}
}
