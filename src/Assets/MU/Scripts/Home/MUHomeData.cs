/*
 * Holds the home screen summary read through JWData.PropertyProcess. It covers mission and present
 * counts, the new-info and limited-mission flags, the next mission date and a list of carousel
 * entries. Each Property call binds a key to a field and passes a default value, and carousel
 * entries are built as nested Carousel records.
 */
using UU;

public class MUHomeData : UU.JWData {
    public int mission {
        get { return _mission; }
    }

    public int present {
        get { return _present; }
    }

    public UU.JWDataList<Carousel> carousel {
        get { return _carousel; }
    }

    public bool newInfoFlg {
        get { return _newInfoFlg; }
    }

    public bool missionLimited {
        get { return _missionLimited; }
    }

    public System.DateTime nextMissionDate {
        get { return _nextMissionDate; }
    }

    /// <summary>
    /// The default passed for nextMissionDate is new DateTime(), which equals default(DateTime), so
    /// this is false when that default was kept.
    /// </summary>
    public bool hasNextMissionDate {
        get { return _nextMissionDate != default(System.DateTime); }
    }

    public class Carousel : UU.JWData {
        public int carouselId {
            get { return _carouselId; }
        }

        public string category {
            get { return _category; }
        }

        public string imageUrl {
            get { return _imageUrl; }
        }

        public System.DateTime startDate {
            get { return _startDate; }
        }

        public System.DateTime endDate {
            get { return _endDate; }
        }

        private int _carouselId;
        private string _category;
        private string _imageUrl;
        private System.DateTime _startDate;
        private System.DateTime _endDate;

        /// <summary>
        /// The defaults passed are zero, empty strings and new DateTime(), so an entry with no
        /// dates reads as the minimum DateTime.
        /// </summary>
        protected override void PropertyProcess(PropertyProcessor proc, UU.JWData parent) {
            proc.Property("carouselId", ref _carouselId, 0);
            proc.Property("category", ref _category, string.Empty);
            proc.Property("imageUrl", ref _imageUrl, string.Empty);
            proc.Property("startDate", ref _startDate, new System.DateTime());
            proc.Property("endDate", ref _endDate, new System.DateTime());
        }
    }

    private int _mission;
    private int _present;
    private UU.JWDataList<Carousel> _carousel;
    private bool _newInfoFlg;
    private bool _missionLimited;
    private System.DateTime _nextMissionDate;

    protected override void PropertyProcess(PropertyProcessor proc, UU.JWData parent) {
        proc.Property("mission", ref _mission, 0);
        proc.Property("present", ref _present, 0);
        // A nested list rather than a plain value: DataProperty builds Carousel items and passes
        // this object as their parent.
        proc.DataProperty("carousel", ref _carousel, this);
        proc.Property("newInfoFlg", ref _newInfoFlg, false);
        proc.Property("missionLimited", ref _missionLimited, false);
        proc.Property("nextMissionDate", ref _nextMissionDate, new System.DateTime());
    }
}
