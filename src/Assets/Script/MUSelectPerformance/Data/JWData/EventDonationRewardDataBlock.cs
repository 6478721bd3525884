/*
 * Groups donation reward rows into two lists of EventDonationRewardDataInfo, each bound as nested
 * data with this block as its parent.
 */
using UnityEngine;
using UU;
using System.Collections.Generic;

namespace MUSelectPerformanceJWData
{
  public class EventDonationRewardDataBlock : JWData
  {
    private List<EventDonationRewardDataInfo> _self;
    private List<EventDonationRewardDataInfo> _other;

    public List<EventDonationRewardDataInfo> self { get { return _self; } }
    public List<EventDonationRewardDataInfo> other { get { return _other; } }

    protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
    {
      // The incoming key is "user", not "self", yet it fills the self list.
      proc.DataProperty("user", ref _self, this);
      proc.DataProperty("other", ref _other, this);
    }
  }
}
