// A plain stand-in of the CRI ADX2 (CRI Atom) audio SDK, a commercial SDK that no registry serves.
// Only the members the game calls, written from its callers; no decoding and no sound.
// A cue sheet (ACB) is read in this stand-in's own plain text form, one cue a line:
//     cueName samplingRate numSamples
// Playback is state only: its time runs with the engine's stepped clock (Time.realtimeSinceStartup)
// while it is playing, and it ends (Removed) when it has played numSamples, unless it loops.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class CriAtomPlugin
{
	// The stand-in needs no native library: it is always ready.
	public static bool isInitialized { get { return true; } }
}

public static class CriAtom
{
	static readonly Dictionary<string, CriAtomExAcb> s_cueSheets = new Dictionary<string, CriAtomExAcb>();

	// Cue sheets are parsed at once, so none is ever left loading.
	public static bool CueSheetsAreLoading { get { return false; } }

	public static void AddCueSheet(string name, byte[] acbData, string awbFile, object awbBinder = null)
	{
		s_cueSheets[name] = CriAtomExAcb.Parse(acbData);
	}

	public static void RemoveCueSheet(string name)
	{
		s_cueSheets.Remove(name);
	}

	public static CriAtomExAcb GetAcb(string name)
	{
		CriAtomExAcb acb;
		return s_cueSheets.TryGetValue(name, out acb) ? acb : null;
	}
}

public static class CriAtomEx
{
	public struct CueInfo
	{
		public string name;
		public long length;			// ms
	}

	public struct WaveformInfo
	{
		public int samplingRate;
		public long numSamples;
	}

	public enum ResumeMode
	{
		AllPlayback,
		PausedPlayback,
		PreparedPlayback,
	}
}

public class CriAtomExAcb
{
	readonly List<CriAtomEx.CueInfo> _cues = new List<CriAtomEx.CueInfo>();
	readonly Dictionary<string, CriAtomEx.WaveformInfo> _waves = new Dictionary<string, CriAtomEx.WaveformInfo>();

	internal static CriAtomExAcb Parse(byte[] data)
	{
		var acb = new CriAtomExAcb();
		string text = data != null ? Encoding.UTF8.GetString(data) : string.Empty;
		foreach (var line in text.Split('\n'))
		{
			var f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			int rate;
			long samples;
			if (f.Length < 3 || !int.TryParse(f[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out rate) || rate <= 0
				|| !long.TryParse(f[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out samples))
				continue;
			acb._cues.Add(new CriAtomEx.CueInfo { name = f[0], length = samples * 1000 / rate });
			acb._waves[f[0]] = new CriAtomEx.WaveformInfo { samplingRate = rate, numSamples = samples };
		}
		return acb;
	}

	public CriAtomEx.CueInfo[] GetCueInfoList()
	{
		return _cues.ToArray();
	}

	public bool GetWaveFormInfo(string cueName, ref CriAtomEx.WaveformInfo info)
	{
		CriAtomEx.WaveformInfo found;
		if (cueName == null || !_waves.TryGetValue(cueName, out found))
			return false;
		info = found;
		return true;
	}
}

public class CriAtomExPlayer : IDisposable
{
	readonly List<uint> _playbacks = new List<uint>();
	CriAtomEx.WaveformInfo _wave;
	bool _hasCue;
	bool _loop;
	float _volume = 1f;

	public void SetCue(CriAtomExAcb acb, string cueName)
	{
		_hasCue = acb != null && acb.GetWaveFormInfo(cueName, ref _wave);
	}

	public void Loop(bool sw)
	{
		_loop = sw;
	}

	public void SetVolume(float volume)
	{
		_volume = volume;
	}

	// Applies the player's parameters (volume) to its playbacks.
	public void UpdateAll()
	{
		foreach (var id in _playbacks)
		{
			var state = CriAtomExPlayback.Find(id);
			if (state != null) state.volume = _volume;
		}
	}

	public CriAtomExPlayback Start()
	{
		return NewPlayback(false);
	}

	// A prepared playback waits paused until Pause(false) or Resume.
	public CriAtomExPlayback Prepare()
	{
		return NewPlayback(true);
	}

	CriAtomExPlayback NewPlayback(bool prepared)
	{
		if (!_hasCue)
			return default(CriAtomExPlayback);
		var playback = CriAtomExPlayback.New(_wave, _loop, _volume, prepared);
		_playbacks.Add(playback.id);
		return playback;
	}

	public void Stop()
	{
		foreach (var id in _playbacks) new CriAtomExPlayback(id).Stop();
		_playbacks.Clear();
	}

	public void Pause()
	{
		foreach (var id in _playbacks) new CriAtomExPlayback(id).Pause();
	}

	public void Resume(CriAtomEx.ResumeMode mode)
	{
		foreach (var id in _playbacks) new CriAtomExPlayback(id).Resume(mode);
	}

	public void Dispose()
	{
		Stop();
	}
}

public struct CriAtomExPlayback
{
	public enum Status
	{
		Prep = 1,
		Playing,
		Removed,
	}

	internal class State
	{
		public CriAtomEx.WaveformInfo wave;
		public bool loop;
		public float volume;
		public bool prepared;
		public bool paused;
		public bool stopped;
		public double played;		// seconds played before the last resume
		public double resumedAt;

		double length { get { return wave.samplingRate > 0 ? (double)wave.numSamples / wave.samplingRate : 0; } }
		double elapsed { get { return played + ((paused || stopped) ? 0 : Time.realtimeSinceStartup - resumedAt); } }

		public double time { get { return loop ? elapsed : Math.Min(elapsed, length); } }
		public bool ended { get { return stopped || (!loop && elapsed >= length); } }

		public void Pause(bool sw)
		{
			if (stopped || sw == paused) return;
			if (sw) played += Time.realtimeSinceStartup - resumedAt;
			else { resumedAt = Time.realtimeSinceStartup; prepared = false; }
			paused = sw;
		}
	}

	static readonly Dictionary<uint, State> s_states = new Dictionary<uint, State>();
	static uint s_lastId;

	public readonly uint id;

	internal CriAtomExPlayback(uint id_)
	{
		id = id_;
	}

	internal static CriAtomExPlayback New(CriAtomEx.WaveformInfo wave, bool loop, float volume, bool prepared)
	{
		var state = new State { wave = wave, loop = loop, volume = volume, prepared = prepared, paused = prepared, resumedAt = Time.realtimeSinceStartup };
		s_states[++s_lastId] = state;
		return new CriAtomExPlayback(s_lastId);
	}

	internal static State Find(uint id)
	{
		State state;
		return s_states.TryGetValue(id, out state) ? state : null;
	}

	public Status status
	{
		get
		{
			var state = Find(id);
			if (state == null || state.ended) return Status.Removed;
			return state.prepared ? Status.Prep : Status.Playing;
		}
	}

	// Samples played since the start (per channel), and the sampling rate.
	public bool GetNumPlayedSamples(out long numSamples, out int samplingRate)
	{
		var state = Find(id);
		if (state == null || state.stopped)
		{
			numSamples = 0;
			samplingRate = 0;
			return false;
		}
		samplingRate = state.wave.samplingRate;
		numSamples = (long)(state.time * samplingRate);
		return true;
	}

	// Playing time in ms.
	public long GetTime()
	{
		var state = Find(id);
		return state != null && !state.stopped ? (long)(state.time * 1000) : 0;
	}

	public void Pause()
	{
		Pause(true);
	}

	public void Pause(bool sw)
	{
		var state = Find(id);
		if (state != null) state.Pause(sw);
	}

	public void Resume(CriAtomEx.ResumeMode mode)
	{
		var state = Find(id);
		if (state == null) return;
		if (mode == CriAtomEx.ResumeMode.AllPlayback
			|| (mode == CriAtomEx.ResumeMode.PausedPlayback && !state.prepared)
			|| (mode == CriAtomEx.ResumeMode.PreparedPlayback && state.prepared))
			state.Pause(false);
	}

	public void Stop()
	{
		var state = Find(id);
		if (state != null) state.stopped = true;
		s_states.Remove(id);
	}
}
