/*
 * Describes one event story entry. Text and unlock fields are bound by name, and the status key is
 * turned from a string into a BUTTON_STATE through a fixed lookup table. Callers read everything
 * through read-only properties.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UU;

namespace MUSelectPerformanceJWData
{
  [Serializable]
  public class EventNovelData : JWData
  {
    /// <summary>
    /// NEW is an alias of YET, so both names hold the same value and compare equal; a switch cannot
    /// list them as separate cases.
    /// </summary>
    public enum BUTTON_STATE
    {
      YET,
      UNLOCK,
      PLAYING,
      FINISHED,
      NEW = YET,
    }

    int _novelNo;
    int _userStoryId;
    int _unlockValue;
    string _scriptId;
    string _name;
    string _summary;
    string _unlockType;
    string _unlockTarget;
    string _unlockText;
    BUTTON_STATE _status;

    public int novelNo { get { return _novelNo; } }
    public int userStoryId { get { return _userStoryId; } }
    public int unlockValue { get { return _unlockValue; } }
    public string scriptId { get { return _scriptId; } }
    public string name { get { return _name; } }
    public string summary { get { return _summary; } }
    public string unlockType { get { return _unlockType; } }
    public string unlockTarget { get { return _unlockTarget; } }
    public string unlockText { get { return _unlockText; } }

    public BUTTON_STATE status { get { return _status; } }

    protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
    {
      proc.Property("novelNo", ref _novelNo);
      proc.Property("userStoryId", ref _userStoryId);
      proc.Property("unlockValue", ref _unlockValue);
      proc.Property("scriptId", ref _scriptId);
      proc.Property("name", ref _name);
      proc.Property("summary", ref _summary);
      proc.Property("unlockType", ref _unlockType);
      proc.Property("unlockTarget", ref _unlockTarget);
      proc.Property("unlockText", ref _unlockText);

      // A new table is built on every call, and only these four strings have an entry; the
      // incoming string "locked" becomes UNLOCK.
      proc.ValueFromStringProperty("status", ref _status, new Dictionary<string, EventNovelData.BUTTON_STATE>()
      {
        { "yet",      BUTTON_STATE.YET },
        { "locked",   BUTTON_STATE.UNLOCK },
        { "playing",  BUTTON_STATE.PLAYING },
        { "finished", BUTTON_STATE.FINISHED },
      });
    }
  }
}
