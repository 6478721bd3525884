/*
 * Holds follow and follower counts together with the maximum for each, bound to four integer keys
 * with 0 passed alongside each in PropertyProcess. Nothing in the class ties a count to its
 * maximum, so a count above its maximum is kept as given.
 */
using UnityEngine;

namespace MUFriendJWData
{
    public class FriendTopData : UU.JWData
    {
        private int  _followCount;
        private int  _followerCount;
        private int  _followMax;
        private int  _followerMax;
        public int followCount
        {
            get
            {
                return this._followCount;
            }
        }

        public int followerCount
        {
            get
            {
                return this._followerCount;
            }
        }

        public int followMax
        {
            get
            {
                return this._followMax;
            }
        }

        public int followerMax
        {
            get
            {
                return this._followerMax;
            }
        }

        protected override void PropertyProcess( UU.JWData.PropertyProcessor proc , UU.JWData parent)
        {
            proc.Property("followCount",    ref this. _followCount,    0                  );
            proc.Property("followerCount",  ref this. _followerCount,  0                  );
            proc.Property("followMax",      ref this. _followMax,      0                  );
            proc.Property("followerMax",    ref this. _followerMax,    0                  );

        }
    }
}
