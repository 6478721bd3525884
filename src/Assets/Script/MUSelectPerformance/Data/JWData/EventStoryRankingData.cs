/*
 * Holds an event story ranking: the player's own point and rank, and a list of other players'
 * entries read from the "list" key. Each entry in that list reads its scalar fields directly and
 * then parses a nested favoriteActor object only to copy its actorId into a plain int, so the
 * nested object is not kept. All three levels are UU.JWData types filled through PropertyProcess,
 * each passing itself as parent to the next.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MUSelectPerformanceJWData
{
	/// <summary>
	/// イベントストーリーランキング
	/// </summary>
	public class EventStoryRankingData : UU.JWData
	{
		public EventStoryRankingData()
		{
		}
		
		private MUSelectPerformanceJWData.EventStoryRankingData.MyRank _myRank;
		/// <summary>
		/// Other players' entries in array order; this type does not sort them by rank.
		/// </summary>
		private System.Collections.Generic.List<MUSelectPerformanceJWData.EventStoryRankingData.OtherRank> _otherRank;
		
		public MUSelectPerformanceJWData.EventStoryRankingData.MyRank myRank
		{
			get
			{
				return _myRank;
			}
		}
		public System.Collections.Generic.List<MUSelectPerformanceJWData.EventStoryRankingData.OtherRank> otherRank
		{
			get
			{
				return _otherRank;
			}
		}
		protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			proc.DataProperty<MUSelectPerformanceJWData.EventStoryRankingData.MyRank>("myRank", ref _myRank, this);
			// Other entries come from the "list" key, not a key named after the otherRank
			// property.
			proc.DataProperty<MUSelectPerformanceJWData.EventStoryRankingData.OtherRank>("list", ref _otherRank, this);
		}
		/// <summary>
		/// MyRank とれた
		/// </summary>
		public class MyRank : UU.JWData
		{
			private int _point;
			private int _rank;
			
			public MyRank()
			{
			}

			public int point
			{
				get
				{
					return _point;
				}
			}

			public int rank
			{
				get
				{
					return _rank;
				}
			}

			protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
			{
				proc.Property("point", ref _point, 0);
				proc.Property("rank", ref _rank, 0);
			}
		}
		/// <summary>
		/// 自分以外のとれた
		/// </summary>
        public class OtherRank : UU.JWData
        {

			private int _userId;
			private int _level;
			private int _point;
			private int _rank;
			private int _idx;
			private int _actorId;
			private string _nickname;
			
			public OtherRank()
			{
			}
			public int userId
			{
				get
				{
					return _userId;
				}
			}
			public int level
			{
				get
				{
					return _level;
				}
			}
			public int point
			{
				get
				{
					return _point;
				}
			}
			public int rank
			{
				get
				{
					return _rank;
				}
			}
			public int idx
			{
				get
				{
					return _idx;
				}
			}
			public int actorId
			{
				get
				{
					return _actorId;
				}
			}
			public string nickname
			{
				get
				{
					return _nickname;
				}
			}
			protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
			{
				proc.Property("userId", ref _userId, 0);
				proc.Property("level", ref _level, 0);
				proc.Property("point", ref _point, 0);
				proc.Property("rank", ref _rank, 0);
				proc.Property("idx", ref _idx, 0);
				proc.Property("nickename", ref _nickname, string.Empty);
				
				// Parsed into a local so only actorid survives; the nested object is dropped once
				// _actorId is copied.
				FavoriteActorData f = new FavoriteActorData();
				proc.DataProperty<FavoriteActorData>("favoriteActor", ref f, this);
				// If the favoriteActor object has no actorId key, FavoriteActorData's default of 0
				// ends up here.
				_actorId = f.actorid;
			}
			
			/// <summary>
			/// お気に入りを取ってくる
			/// </summary>
			public class FavoriteActorData : UU.JWData
			{
				private int _actorid;
				
				public FavoriteActorData()
				{
				}
				public int actorid
				{
					get
					{
						return _actorid;
					}
				}
				protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
				{
					// Base keys are read first, then actorId with a default of 0.
					base.PropertyProcess(proc, parent);
					proc.Property("actorId", ref _actorid, 0);
				}
			}
		}
	}
}
