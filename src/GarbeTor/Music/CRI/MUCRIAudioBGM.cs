/*
 * Plays a cue sheet's first cue in a loop and converts the CRI millisecond cue lengths and
 * playback times to seconds.
 */
using UnityEngine;

/// <summary>
/// CRI Atom の BGM. キューシートの最初のキューを繰り返し鳴らす.
/// </summary>
public class MUCRIAudioBGM : MUCRIAudio<MUCRIAudioBGM>
{
	public void Play()
	{
		// With no ACB or no cues, Play does nothing.
		var cues = _acb != null ? _acb.GetCueInfoList() : null;
		if( cues != null && cues.Length > 0 ) {
			Play( cues[0].name, true );
		}
	}

	// キューの長さ [s]
	public float GetLength( int cueIndex )
	{
		var cues = _acb != null ? _acb.GetCueInfoList() : null;
		// An index out of range returns 0. Example: a length of 90000 ms gives 90 s.
		return ( cues != null && cueIndex >= 0 && cueIndex < cues.Length ) ? cues[cueIndex].length / 1000.0f : 0.0f;
	}

	// 再生時間 [s]
	public float time
	{
		get { return _playback.GetTime() / 1000.0f; }
	}
}
