/*
 * Holds the music-select data for three list types (normal, event and rehearsal): raw repertoire
 * lists and the music units built from them, exposed as plain properties so that other screens can
 * store and reuse them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUSelectPerformanceTopMenu : MUBaseCanvas
{
	[SerializeField]
	private MUUIButton _eventTopLabel = null;
	[SerializeField]
	private RawImage _eventLabel = null;

	/// <summary>
	/// Write-only; setting a texture also makes the event label button interactable.
	/// </summary>
	public Texture eventTopLabel
	{
		set
		{
			_eventLabel.texture = value;
			_eventTopLabel.interactable = true;
		}
	}

	private System.Collections.Generic.List<MUSelectPerformanceJWData.RepertoireData> _repertoireList = null;

	/// <summary>
	/// No copying happens here; the getter hands back the same list the setter received, and the
	/// other list properties behave the same way.
	/// </summary>
	public System.Collections.Generic.List<MUSelectPerformanceJWData.RepertoireData> repertoireList
	{
		get {
			return _repertoireList;
		}
		set {
			_repertoireList = value;
		}
	}

	private System.Collections.Generic.List<MUSelectPerformanceJWData.RepertoireData> _eventRepertoireList = null;

	public System.Collections.Generic.List<MUSelectPerformanceJWData.RepertoireData> eventRepertoireList
	{
		get {
			return _eventRepertoireList;
		}
		set {
			_eventRepertoireList = value;
		}
	}

	private System.Collections.Generic.List<MUSelectPerformanceJWData.RepertoireData> _rehearsalRepertoireList = null;

	public System.Collections.Generic.List<MUSelectPerformanceJWData.RepertoireData> rehearsalRepertoireList
	{
		get {
			return _rehearsalRepertoireList;
		}
		set {
			_rehearsalRepertoireList = value;
		}
	}

	/// <summary>
	/// Music units for the normal list, kept alongside the repertoire data they come from.
	/// </summary>
	private System.Collections.Generic.List<MUSelectPerformanceMusicUnit> _musicUnit = null;

	public System.Collections.Generic.List<MUSelectPerformanceMusicUnit> musicUnit
	{
		get {
			return _musicUnit;
		} set {
			_musicUnit = value;
		}
	}

	private System.Collections.Generic.List<MUSelectPerformanceMusicUnit> _eventMusicUnit = null;

	public System.Collections.Generic.List<MUSelectPerformanceMusicUnit> eventMusicUnit
	{
		get {
			return _eventMusicUnit;
		} set {
			_eventMusicUnit = value;
		}
	}

	private System.Collections.Generic.List<MUSelectPerformanceMusicUnit> _rehearsalMusicUnit = null;

	public System.Collections.Generic.List<MUSelectPerformanceMusicUnit> rehearsalMusicUnit
	{
		get {
			return _rehearsalMusicUnit;
		} set {
			_rehearsalMusicUnit = value;
		}
	}
}
