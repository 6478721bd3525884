/*
 * Data models for a profile response. ProfileData holds a nickname, a comment, two follow flags, a
 * costume list and a nested favorite actor, each read from a keyed field by its PropertyProcess
 * override. FavoriteActorData holds an actor id, four integer stats and a list of costume ids.
 * Fields are filled through ref parameters handed to the property processor, and only getters are
 * exposed, so outside code cannot set these values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MUProfileJWData
{
		public class ProfileData : UU.JWData
		{
			//---------------------------------------------------------------------
			// プロパティ
			//---------------------------------------------------------------------
			string                          _nickName;
			public string                   nickName { get {return _nickName;} }
			//---------------------------------------------------------------------
			string                          _comment;
			public string                   comment { get {return _comment;} }
			//---------------------------------------------------------------------
			bool                            _follow;
			public bool                     follow { get {return _follow;} }
			//---------------------------------------------------------------------
			bool                            _follower;
			public bool                     follower { get {return _follower;} }
			//---------------------------------------------------------------------
			List<MUCostumeMasterData>      _costumeDataList;
			public List<MUCostumeMasterData> costumeDataList	{ get { return _costumeDataList; }	}
			//---------------------------------------------------------------------
			FavoriteActorData              _favoriteActor;
			public FavoriteActorData favoriteActor	{ get { return _favoriteActor; }	}
			/// <summary>
			/// Keys differ from property names here: following fills follow and followed fills
			/// follower, so renaming either side breaks the mapping.
			/// </summary>
			protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
			{
					proc.Property("nickname", ref _nickName, "");
					proc.Property("comment", ref _comment, "");
					proc.Property("following", ref _follow, false);
					proc.Property("followed", ref _follower, false);
					// Nested entries go through DataProperty and pass this instance as their
					// parent, unlike the scalar Property calls above.
					proc.DataProperty<MUCostumeMasterData>("costumes", ref _costumeDataList, this);
					proc.DataProperty<FavoriteActorData>("favoriteActor", ref _favoriteActor, this);
			}
		}
		
		
		
		/// <summary>
		/// Favorite actor block. The profile manager casts actorId to a chara ID to update the
		/// user's stored favorite.
		/// </summary>
		public class FavoriteActorData : UU.JWData
		{
			//---------------------------------------------------------------------
			// プロパティ
			//---------------------------------------------------------------------
			int                          _actorId;
			public int                   actorId { get {return _actorId;} }
			//---------------------------------------------------------------------
			int                          _rhythm;
			public int                   rhythm { get {return _rhythm;} }
			//---------------------------------------------------------------------
			int                          _technique;
			public int                   technique { get {return _technique;} }
			//---------------------------------------------------------------------
			int                          _physical;
			public int                   physical { get {return _physical;} }
			//---------------------------------------------------------------------
			int                          _charisma;
			public int                   charisma { get {return _charisma;} }
		
			//---------------------------------------------------------------------
			//着せ替え
			List<int>                    _costumes;
			public List<int>          costumes { get { return _costumes; } }
			/// <summary>
			/// Each of the five integer keys passes 0 as its third argument. Costumes is a plain
			/// integer list read through Property rather than DataProperty, and it passes no third
			/// argument.
			/// </summary>
			protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
			{
				proc.Property ("actorId", ref _actorId, 0);
				proc.Property ("rhythm", ref _rhythm, 0);
				proc.Property ("technique", ref _technique, 0);
				proc.Property ("physical", ref _physical, 0);
				proc.Property ("charisma", ref _charisma, 0);
				proc.Property("costumes", ref _costumes);
			}
			

		}
}
