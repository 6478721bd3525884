/*
 * Builds the friend requests: listing followed users and followers within a range, following,
 * unfollowing, and greeting one user or all. The ranged lists turn two indices into a text range.
 * The single-user requests send the id as a quoted string. The greet-all and info requests send
 * otherUserId as an empty string instead of an id.
 */
using SafeValue  = UU.SafeValue;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class Friend
		{
			public class FriendFollowing : SApi
			{
				string _range;
				public FriendFollowing(int startIndex, int lastIndex, OnResponse onResponce_) : base(onResponce_)
				{
					// Indices 0 and 19 give the range "0-19"; nothing checks that startIndex does
					// not exceed lastIndex, so 19 and 0 are sent as "19-0".
					_range = startIndex.ToString() + "-" + lastIndex.ToString();
				}

				public override string      name { get { return "friend/following"; } }
				public override string      json { get { return "{\"range\":\"" + _range + "\"}"; } }
			}

			public class FriendFollowers : SApi
			{
				string _range;
				public FriendFollowers(int startIndex, int lastIndex, OnResponse onResponce_) : base(onResponce_)
				{
					// Same range format as FriendFollowing, so 20 and 39 give "20-39".
					_range = startIndex.ToString() + "-" + lastIndex.ToString();
				}

				public override string      name { get { return "friend/followers"; } }
				public override string      json { get { return "{\"range\":\"" + _range + "\"}"; } }
			}

			public class FriendFollow : SApi
			{
				int _otherUserId;

				public FriendFollow(int otherUserId, OnResponse onResponce_) : base(onResponce_)
				{
					_otherUserId = otherUserId;
				}

				public override string      name { get { return "friend/follow"; } }
				/// <summary>
				/// An id of 1001 is sent as {"otherUserId":"1001"}; follow, unfollow and hello all
				/// use this body shape.
				/// </summary>
				public override string      json { get { return "{\"otherUserId\":\"" + _otherUserId + "\"}"; } }
			}

			public class FriendUnFollow : SApi
			{
				int _otherUserId;

				public FriendUnFollow(int otherUserId, OnResponse onResponce_) : base(onResponce_)
				{
					_otherUserId = otherUserId;
				}

				public override string      name { get { return "friend/unfollow"; } }
				public override string      json { get { return "{\"otherUserId\":\"" + _otherUserId + "\"}"; } }
			}

			public class FriendHello : SApi
			{
				int _otherUserId;

				public FriendHello(int otherUserId, OnResponse onResponce_) : base(onResponce_)
				{
					_otherUserId = otherUserId;
				}

				public override string      name { get { return "friend/hello"; } }
				public override string      json { get { return "{\"otherUserId\":\"" + _otherUserId + "\"}"; } }
			}
			public class FriendHelloAll : SApi
			{
				public FriendHelloAll(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string      name { get { return "friend/helloAll"; } }
				/// <summary>
				/// Sends the otherUserId key with an empty value instead of leaving it out;
				/// FriendInfo does the same.
				/// </summary>
				public override string      json { get { return "{\"otherUserId\":\"\"}"; } }
			}
			public class FriendInfo : SApi
			{
				public FriendInfo(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string      name { get { return "friend/info"; } }
				public override string      json { get { return "{\"otherUserId\":\"\"}"; } }
			}
		}
	}
}
