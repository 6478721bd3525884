/*
 * Holds an event's reward tables: feature rewards, point rewards, rank rewards, a donation block
 * and an all-donation count. Each is bound as nested data under its own key, with this object as
 * parent, and the nested classes define the row types. After EventFeatureData is processed, it
 * builds a costume id list and a list of costume parameter blocks, and its stat getters sum over
 * that list. GetFeature searches the feature list by reward type. Each feature's lists are set
 * only inside its PropertyProcess, so readers need that to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using UU;

namespace MUSelectPerformanceJWData
{
  public class EventRewardData : JWData
  {
    private List<EventFeatureData> _featureList;
    private List<EventPointRewardData> _pointRewardList;
    private List<EventRankRewardData> _rankRewardList;
    private EventDonationRewardDataBlock _donationRewardList;
    private AllDonationCount _alldonationcount;


    public List<EventFeatureData> featureList {  get { return _featureList; } }
    public List<EventPointRewardData> pointRewardList { get { return _pointRewardList; } }
    public List<EventRankRewardData> rankRewardList {  get { return _rankRewardList; } }

    public EventDonationRewardDataBlock donationRewardList { get { return _donationRewardList; } }

    public AllDonationCount alldonationcount {get{ return _alldonationcount;}}

    protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
    {
      proc.DataProperty("feature", ref _featureList, this);
      proc.DataProperty("point", ref _pointRewardList, this);
      proc.DataProperty("rank", ref _rankRewardList, this);
      // Despite the property name donationRewardList, this is a single
      // EventDonationRewardDataBlock holding self and other lists, not a list itself.
      proc.DataProperty("donation",ref _donationRewardList,this);
      proc.DataProperty("allDonationCnt",ref _alldonationcount,this);
    }

    /// <summary>
    /// Scans in list order and returns the first feature whose rewardType equals fType by ordinal
    /// string comparison, or null when none matches; with duplicate types, the later entries are
    /// never returned.
    /// </summary>
    public EventFeatureData GetFeature(string fType)
    {
      foreach (EventFeatureData feature in _featureList)
      {
        if (feature.rewardType == fType)
        {
          return feature;
        }
      }

      return null;
    }

    /// <summary>
    /// One featured costume reward for an actor. The fields tops, bottoms and outfits are costume
    /// ids where 0 means absent; PropertyProcess uses them to decide which parameter blocks to read
    /// and what GetCostumes and the stat sums cover.
    /// </summary>
    public class EventFeatureData : JWData
    {
      private int _actorResourceId;

      private int _tops;
      private int _bottoms;
      private int _outfits;

      private string _rewardType;
      private string _summary;

      private EventCostumeData _topsData;
      private EventCostumeData _bottomsData;
      private EventCostumeData _outfitsData;

      /// <summary>
      /// Both lists are assigned only in PropertyProcess and are null until it runs.
      /// </summary>
      private List<EventCostumeData> _eventCostumeDataList;
      private List<int> _costumes;

      public int actorResourceId { get { return _actorResourceId; } }
      public string rewardType { get { return _rewardType; } }
      public string summary { get { return _summary; } }
      public int tops { get { return _tops; } }
      public int bottoms { get { return _bottoms; } }
      public int outfits { get { return _outfits; } }

      public EventCostumeData topsData { get { return _topsData; } }
      public EventCostumeData bottomsData { get { return _bottomsData; } }
      public EventCostumeData outfitsData { get { return _outfitsData; } }

      protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
      {
        proc.Property("actorResourceId", ref _actorResourceId);
        proc.Property("rewardType", ref _rewardType);

        proc.Property("summary", ref _summary);

        proc.Property("tops", ref _tops);
        proc.Property("bottoms", ref _bottoms);
        proc.Property("outfits", ref _outfits);

        // These are cleared first so that when a costume id is 0, the matching parameter block
        // stays null rather than keeping an object from an earlier pass.
        _topsData = null;
        _bottomsData = null;
        _outfitsData = null;

        // A parameter block is read only for a nonzero id; a zero id skips that key entirely.
        if (_tops != 0) { proc.DataProperty("topsParameters", ref _topsData, this); }
        if (_bottoms != 0) { proc.DataProperty("bottomsParameters", ref _bottomsData, this); }
        if (_outfits != 0) { proc.DataProperty("outfitsParameters", ref _outfitsData, this); }

        // With no outfit, the costume is a top and bottom pair. For example, tops 12 and bottoms 0
        // give costume ids [12, 0], while the data list ends up holding only topsData.
        if (_outfits == 0)
        {
          _costumes = new List<int>()
          {
            _tops,
            _bottoms,
          };
          _eventCostumeDataList = new List<EventCostumeData>()
          {
            _topsData,
            _bottomsData,
          };
          // Drops the null block of any missing piece, so the stat getters never step on it; the
          // id list keeps its zeros.
          _eventCostumeDataList.RemoveAll(d => d == null);
        }
        else
        {
          // A nonzero outfit takes precedence: tops and bottoms are left out of both lists even
          // when nonzero, though their parameter blocks were still read above.
          _costumes = new List<int>()
          {
            _outfits,
          };
          _eventCostumeDataList = new List<EventCostumeData>()
          {
            _outfitsData,
          };
        }
      }

      /// <summary>
      /// Sums rhythm over the parameter blocks chosen in PropertyProcess. For example, top rhythm
      /// 30 and bottom rhythm 20 give 50; with an outfit only its value counts, and an empty list
      /// gives 0.
      /// </summary>
      public int GetRhythm()
      {
        int cnt = 0;

        foreach( EventCostumeData data in _eventCostumeDataList )
        {
          cnt += data.rhythm;
        }

        return cnt;
      }

      /// <summary>
      /// Same summation as GetRhythm, taken over technique.
      /// </summary>
      public int GetTechnique()
      {
        int cnt = 0;

        foreach (EventCostumeData data in _eventCostumeDataList)
        {
          cnt += data.technique;
        }

        return cnt;
      }

      /// <summary>
      /// Same summation over physical; each getter walks the list again, since nothing is cached.
      /// </summary>
      public int GetPhysical()
      {
        int cnt = 0;

        foreach (EventCostumeData data in _eventCostumeDataList)
        {
          cnt += data.physical;
        }

        return cnt;
      }

      /// <summary>
      /// Same summation over charisma.
      /// </summary>
      public int GetCharisma()
      {
        int cnt = 0;

        foreach (EventCostumeData data in _eventCostumeDataList)
        {
          cnt += data.charisma;
        }

        return cnt;
      }

      /// <summary>
      /// Returns the internal list itself, so any change a caller makes shows up in this object.
      /// The list may contain 0 for a missing top or bottom.
      /// </summary>
      public List<int> GetCostumes()
      {
        return _costumes;
      }
    }

    /// <summary>
    /// Holds the level and stat values for one costume, read from a feature's topsParameters,
    /// bottomsParameters or outfitsParameters key.
    /// </summary>
    public class EventCostumeData : JWData
    {
      private int _costumeId;
      private int _maxLevel;

      private int _rhythm;
      private int _technique;
      private int _physical;
      private int _charisma;

      private string _resourceId;

      public int costumeId { get { return _costumeId; } }
      public int maxLevel { get { return _maxLevel; } }

      public int rhythm { get { return _rhythm; } }
      public int technique { get { return _technique; } }
      public int physical { get { return _physical; } }
      public int charisma { get { return _charisma; } }

      public string resourceId { get { return _resourceId; } }

      protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
      {

        proc.Property("costumeId", ref _costumeId);
        proc.Property("maxLevel", ref _maxLevel);

        proc.Property("rhythm", ref _rhythm);
        proc.Property("technique", ref _technique);
        proc.Property("physical", ref _physical);
        proc.Property("charisma", ref _charisma);

        proc.Property("resourceId", ref _resourceId);
      }
    }

    /// <summary>
    /// One point reward row; its fields match EventDonationRewardDataInfo, except that the kind
    /// field here is spelled contentKind.
    /// </summary>
    public class EventPointRewardData : JWData
    {
      private int _point;
      private int _contentId;
      private int _num;

      private string _contentKind;
      private string _resourceId;
      private string _name;
      private string _summary;

      public int point { get { return _point; } }
      public int contentId { get { return _contentId; } }
      public int num { get { return _num; } }

      public string contentKind { get { return _contentKind; } }
      public string resourceId { get { return _resourceId; } }
      public string name { get { return _name; } }
      public string summary { get { return _summary; } }

      protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
      {
        proc.Property("point", ref _point);
        proc.Property("contentId", ref _contentId);
        proc.Property("num", ref _num);

        proc.Property("contentKind", ref _contentKind);
        proc.Property("resourceId", ref _resourceId);
        proc.Property("name", ref _name);
        proc.Property("summary", ref _summary);
      }
    }

    /// <summary>
    /// A reward tier for the rank span rankFrom to rankTo, with a display color and a nested list
    /// of RewardData read from the "reward" key.
    /// </summary>
    public class EventRankRewardData : JWData
    {
      private int _rankFrom;
      private int _rankTo;
      private string _color;
      private List<RewardData> _rewardList;

      public int rankFrom { get { return _rankFrom; } }
      public int rankTo { get { return _rankTo; } }
      public string color { get { return _color; } }
      public List<RewardData> rewardList { get { return _rewardList; } }

      protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
      {
        proc.Property("rankFrom", ref _rankFrom);
        proc.Property("rankTo", ref _rankTo);
        proc.Property("color", ref _color);

        proc.DataProperty("reward", ref _rewardList, this);
      }
    }

  }
}
