/*
 * Defines the data for a ranking screen. There is a request payload that carries an actor id and a
 * rank range, and a response made of ranking info, the viewer's own rank and a list of entries,
 * each with a nested favorite actor. Each JWData subclass binds its private fields to named keys
 * in PropertyProcess after calling the base first, and nested objects and lists go through
 * DataProperty with the owner as parent. RankingListItemInfo wraps one entry for a UI list row and
 * adds the display state that MURankingPointListItem reads and updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UU;

public class MURankingJWData : MonoBehaviour {
  /// <summary>
  /// Display state for one ranking row. The row view fills root from its button on first update and
  /// uses islast with addItem to trigger one callback when the last row is shown.
  /// </summary>
  public class RankingListItemInfo : MUUIListItemView.Info {
    private MURankingJWData.RankingList _info;
    private Sprite _actoricon;
    /// <summary>
    /// MURankingPointListItem.UpdateStatus checks this flag, clears it and then calls addItem, so
    /// each flagged info fires addItem once.
    /// </summary>
    public bool islast;
    public bool ismyrank;
    /// <summary>
    /// Invoked without a null check whenever islast is true, so it must be assigned on every info
    /// that sets islast.
    /// </summary>
    public Action addItem;
    public RectTransform root;

    public Sprite actoricon {
      get {
        return this._actoricon;
      }
      set {
        this._actoricon = value;
      }
    }

    public MURankingJWData.RankingList info {
      get {
        return this._info;
      }
      set {
        this._info = value;
      }
    }
  }

  /// <summary>
  /// Request payload: the fields have no getters and leave the object only through PropertyProcess.
  /// </summary>
  public class ApiSendData : JWData {
    private int _actorid;
    private string _range;

    public ApiSendData() {
    }

    public int actorid {
      set {
        this._actorid = value;
      }
    }

    /// <summary>
    /// Joins the two bounds with a hyphen, so SetRange(1, 50) stores "1-50".
    /// </summary>
    public void SetRange(int from, int to) {
      this._range = from.ToString() + "-" + to.ToString();
    }

    /// <summary>
    /// Defaults are 0 for the actor id and an empty string for the range.
    /// </summary>
    protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent) {
      base.PropertyProcess(proc, parent);
      proc.Property("actorId", ref this._actorid, 0);
      proc.Property("range", ref this._range, string.Empty);
    }
  }

  /// <summary>
  /// Response root. The getters expose whatever PropertyProcess bound under rankingInfo, myRank and
  /// list.
  /// </summary>
  public class RankingData : JWData {
    private MURankingJWData.RankingInfo _rankinginfo;
    private MURankingJWData.MyRank _myrank;
    private List<MURankingJWData.RankingList> _list;

    public MURankingJWData.RankingInfo rankinginfo {
      get {
        return this._rankinginfo;
      }
    }

    public MURankingJWData.MyRank myrank {
      get {
        return this._myrank;
      }
    }

    public List<MURankingJWData.RankingList> list {
      get {
        return this._list;
      }
    }

    protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent) {
      base.PropertyProcess(proc, parent);
      proc.DataProperty<MURankingJWData.RankingInfo>("rankingInfo", ref this._rankinginfo, this);
      proc.DataProperty<MURankingJWData.MyRank>("myRank", ref this._myrank, this);
      // The list overload binds a List of entries, each processed with this object as parent.
      proc.DataProperty<MURankingJWData.RankingList>("list", ref this._list, this);
    }
  }

  /// <summary>
  /// Header of one ranking: its id, title, flag, three dates and an actor id.
  /// </summary>
  public class RankingInfo : JWData {
    private int _rankingid;
    private string _title;
    private bool _byactor;
    private DateTime _startdate;
    private DateTime _enddate;
    private DateTime _resultdate;
    private int _actorid;

    public int rankingid {
      get {
        return this._rankingid;
      }
    }

    public string title {
      get {
        return this._title;
      }
    }

    public bool byactor {
      get {
        return this._byactor;
      }
    }

    public DateTime startdate {
      get {
        return this._startdate;
      }
    }

    public DateTime enddate {
      get {
        return this._enddate;
      }
    }

    public DateTime resultdate {
      get {
        return this._resultdate;
      }
    }

    public int actorid {
      get {
        return this._actorid;
      }
    }

    protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent) {
      base.PropertyProcess(proc, parent);
      // The id property is bound to the key rankingMonthlyId, so the key name differs from the
      // property name.
      proc.Property("rankingMonthlyId", ref this._rankingid, 0);
      proc.Property("title", ref this._title, string.Empty);
      proc.Property("byActor", ref this._byactor, false);
      // Each date defaults to new DateTime(), which equals DateTime.MinValue.
      proc.Property("startDate", ref this._startdate, new DateTime());
      proc.Property("endDate", ref this._enddate, new DateTime());
      proc.Property("resultDate", ref this._resultdate, new DateTime());
      proc.Property("actorId", ref this._actorid, 0);
    }
  }

  /// <summary>
  /// Point and rank bound under the response key myRank, both defaulting to 0.
  /// </summary>
  public class MyRank : JWData {
    private int _point;
    private int _rank;

    public int point {
      get {
        return this._point;
      }
    }

    public int rank {
      get {
        return this._rank;
      }
    }

    protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent) {
      base.PropertyProcess(proc, parent);
      proc.Property("point", ref this._point, 0);
      proc.Property("rank", ref this._rank, 0);
    }
  }

  /// <summary>
  /// A single ranking entry, despite the type name; RankingData.list holds many of them.
  /// </summary>
  public class RankingList : JWData {
    private int _index;
    private int _userid;
    private int _rank;
    private int _point;
    private string _username;
    private int _userlevel;
    private MURankingJWData.FavoriteActorData _favactordata;

    public int index {
      get {
        return this._index;
      }
    }

    public int userid {
      get {
        return this._userid;
      }
    }

    public int rank {
      get {
        return this._rank;
      }
    }

    public int point {
      get {
        return this._point;
      }
    }

    public string username {
      get {
        return this._username;
      }
    }

    public int userlevel {
      get {
        return this._userlevel;
      }
    }

    public MURankingJWData.FavoriteActorData favactordata {
      get {
        return this._favactordata;
      }
    }

    protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent) {
      base.PropertyProcess(proc, parent);
      proc.Property("idx", ref this._index, 0);
      proc.Property("userId", ref this._userid, 0);
      proc.Property("rank", ref this._rank, 0);
      proc.Property("point", ref this._point, 0);
      // username is read from the key written nickename, not from a key named username.
      proc.Property("nickename", ref this._username, string.Empty);
      proc.Property("level", ref this._userlevel, 0);
      // The nested favorite actor is bound as a child object with this entry as parent.
      proc.DataProperty<MURankingJWData.FavoriteActorData>("favoriteActor", ref this._favactordata, this);
    }
  }

  public class FavoriteActorData : JWData {
    private int _actorid;

    public int actorid {
      get {
        return this._actorid;
      }
    }

    protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent) {
      base.PropertyProcess(proc, parent);
      proc.Property("actorId", ref this._actorid, 0);
    }
  }
}
