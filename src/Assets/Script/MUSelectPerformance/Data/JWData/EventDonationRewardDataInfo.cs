/*
 * Describes one donation reward row, filled as an element of the lists in
 * EventDonationRewardDataBlock. Its seven fields are bound by name to incoming keys and exposed
 * read-only.
 */
using UnityEngine;
using UU;

namespace MUSelectPerformanceJWData
{
  public class EventDonationRewardDataInfo : JWData
  {
    int _point;
    /// <summary>
    /// The field and property keep the spelling conttentkind, but the key they bind to is
    /// "contentKind"; likewise contentid and resourceid bind to camel-case keys.
    /// </summary>
    string _conttentkind;
    int _contentid;
    string _resourceid;
    string _name;
    string _summary;
    int _num;


    public int point { get { return _point; } }
    public string conttentkind { get { return _conttentkind; } }
    public int contentid { get { return _contentid; } }
    public string resourceid { get { return _resourceid; } }
    public string name { get { return _name; } }
    public string summary { get { return _summary; } }
    public int num { get { return _num; } }

    protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
    {
      proc.Property("point", ref _point);
      proc.Property("contentKind", ref _conttentkind);
      proc.Property("contentId", ref _contentid);
      proc.Property("resourceId", ref _resourceid);
      proc.Property("name", ref _name);
      proc.Property("summary", ref _summary);
      proc.Property("num", ref _num);
    }
  }
}
