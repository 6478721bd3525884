/*
 * Data models for follower responses. FollowerDataList holds a maximum and a list of FollowerData
 * entries. Each FollowerData carries one user's profile, follow flags, a nested FavoriteActor and
 * costume entries. Each class binds its private fields to keys in PropertyProcess, which the
 * UU.JWData base calls. The public properties are read-only, so values come in only through that
 * binding. MUFriendFollower reads the list to fill its actor slots.
 */
using System.Collections.Generic;

namespace MUFriendJWData
{
    public class FollowerData : UU.JWData
    {
        /// <summary>
        /// Stats and costume IDs of the actor a user has picked as favourite.
        /// </summary>
        public class FavoriteActor : UU.JWData
        {
            private int  _actorId;
            private int  _rhythm;
            private int  _technique;
            private int  _physical;
            private int  _charisma;

            /// <summary>
            /// Plain integer IDs, unlike the costume entries one level up, which are read as
            /// MUCostumeMasterData.
            /// </summary>
            private List<int> _costumes;

            public int actorId
            {
                get
                {
                    return this._actorId;
                }
            }

            public int rhythm
            {
                get
                {
                    return this._rhythm;
                }
            }
        
            public int technique
            {
                get
                {
                    return this._technique;
                }
            }
        
            public int physical
            {
                get
                {
                    return this._physical;
                }
            }

            public int charisma
            {
                get
                {
                    return this._charisma;
                }
            }

            public List<int> costumes
            {
                get
                {
                    return this._costumes;
                }
            }

            /// <summary>
            /// Each scalar key is bound with 0 as the third argument; costumes is bound without
            /// one.
            /// </summary>
            protected override void PropertyProcess( UU.JWData.PropertyProcessor proc , UU.JWData parent)
            {
                proc.Property("actorId",    ref this. _actorId,    0                  );
                proc.Property("rhythm",     ref this. _rhythm,     0                  );
                proc.Property("technique",  ref this. _technique,  0                  );
                proc.Property("physical",   ref this. _physical,   0                  );
                proc.Property("charisma",   ref this. _charisma,   0                  );
                proc.Property("costumes",   ref this. _costumes);
            }

        }


        private int  _userId;
        private int  _otherUserId;
        private int  _level;
        private int  _crown;
        /// <summary>
        /// Bound to the key "nickname" in lower case, so the key differs in case from the property
        /// name.
        /// </summary>
        private string  _nickName;
        /// <summary>
        /// lastLogin and since are kept as text; nothing here parses them as times.
        /// </summary>
        private string  _lastLogin;
        private string _since;
        private string _comment;
        /// <summary>
        /// Together with _following, flags both directions of the follow link between the two
        /// users.
        /// </summary>
        private bool _followed;
        private bool _following;
        private FavoriteActor _favoriteActor;
        /// <summary>
        /// Filled from the key "costumes", the same key name that FavoriteActor uses for its
        /// integer list.
        /// </summary>
        private List<MUCostumeMasterData> _costumeInfoList;

        public int userId
        {
            get
            {
                return this._userId;
            }
        }

        public int otherUserId
        {
            get
            {
                return this._otherUserId;
            }
        }

        public int level
        {
            get
            {
                return this._level;
            }
        }

        public int crown
        {
            get
            {
                return this._crown;
            }
        }

        public string nickName
        {
            get
            {
                return this._nickName;
            }
        }
       
        public string lastLogin
        {
            get
            {
                return this._lastLogin;
            }
        }
       
        public string since
        {
            get
            {
                return this._since;
            }
        }
       
        public string comment
        {
            get
            {
                return this._comment;
            }
        }
       
        public bool followed
        {
            get
            {
                return this._followed;
            }
        }
       
        public bool following
        {
            get
            {
                return this._following;
            }
        }
       
        public FavoriteActor favoriteActor
        {
            get
            {
                return this._favoriteActor;
            }
        }
        public List<MUCostumeMasterData> costumeInfoList
        {
            get
            {
                return this._costumeInfoList;
            }
        }

        protected override void PropertyProcess( UU.JWData.PropertyProcessor proc , UU.JWData parent)
        {
            proc.Property("userId",         ref this. _userId,         0                  );
            proc.Property("otherUserId",    ref this. _otherUserId,    0                  );
            proc.Property("level",          ref this. _level,          0                  );
            proc.Property("crown",          ref this. _crown,          0                  );
            proc.Property("nickname",       ref this. _nickName,       string.Empty       );
            proc.Property("lastLogin",      ref this. _lastLogin,      string.Empty       );
            proc.Property("comment",        ref this. _comment,        string.Empty       );
            proc.Property("since",          ref this. _since,          string.Empty       );
            proc.Property("followed",       ref this. _followed,       false              );
            proc.Property("following",      ref this. _following,      false              );
            // Nested objects and lists of objects go through DataProperty with this as the parent,
            // rather than through Property as the scalars do.
            proc.DataProperty<FavoriteActor>("favoriteActor",   ref this. _favoriteActor,       this);
            proc.DataProperty<MUCostumeMasterData>("costumes",  ref this. _costumeInfoList,     this);
        }

    }

    public class FollowerDataList : UU.JWData
    {
        /// <summary>
        /// Upper bound on followers, read alongside the list. MUFriendFollower takes its total as a
        /// separate SetUp argument instead.
        /// </summary>
        private int    _followerMax;
        private List<FollowerData> _followerDataList;

        public int followerMax
        {
            get
            {
                return this._followerMax;
            }
        }

        public List<FollowerData> followerDataList
        {
            get
            {
                return this._followerDataList;
            }
        }

        protected override void PropertyProcess( UU.JWData.PropertyProcessor proc , UU.JWData parent)
        {
            proc.Property(      "followerMax",  ref this. _followerMax, 0 );
            // The follower entries come from the key "list".
            proc.DataProperty<FollowerData>("list",ref this._followerDataList ,this );
       }

    }
}
