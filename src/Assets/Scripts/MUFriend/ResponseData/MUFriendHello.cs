/*
 * Holds a hello count and the money added, the amount before and the amount after. All four are
 * integers bound by key in PropertyProcess, with 0 passed alongside each, and exposed only through
 * read-only properties.
 */
namespace MUFriendJWData
{
    public class HelloData : UU.JWData
    {
        private int _helloCount ;
        private int _moneyAdd;
        private int _moneyBefore;
        private int _moneyAfter;

        public int helloCount
        {
            get
            {
                return this._helloCount;
            }
        }

        public int moneyAdd
        {
            get
            {
                return this._moneyAdd;
            }
        }

        public int moneyBefore
        {
            get
            {
                return this._moneyBefore;
            }
        }

        public int moneyAfter
        {
            get
            {
                return this._moneyAfter;
            }
        }

        /// <summary>
        /// No check is made that moneyBefore plus moneyAdd equals moneyAfter; each value is taken
        /// as it arrives.
        /// </summary>
        protected override void PropertyProcess( UU.JWData.PropertyProcessor proc , UU.JWData parent)
        {
            proc.Property("helloCount",    ref this. _helloCount,    0 );
            proc.Property("moneyAdd",    ref this. _moneyAdd,    0 );
            proc.Property("moneyBefore",    ref this. _moneyBefore,    0 );
            proc.Property("moneyAfter",    ref this. _moneyAfter,    0 );

        }
    }
}
