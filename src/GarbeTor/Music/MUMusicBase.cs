/*
 * Follows a piece of music split into sections and turns its sample position into a bar and a
 * beat. Play picks a section by name and asks the subclass to start its source. Update then polls
 * each frame: it counts repeats when the sample position jumps backwards, and it derives Bar and
 * Beat from _currentSample and the section's samples per unit. SetNextSection measures how long
 * the current section has left and hands that time to the subclass, which schedules the end and,
 * if asked, the next section.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// セクション (テンポ・拍子・開始小節・開始サンプル) に分かれた楽曲.
/// 再生位置 (サンプル) から小節・拍を求め, セクションの切り替わりと繰り返しを通知する.
/// 音源の扱いは派生クラス (MUCRIMusicFull など) が行う.
/// </summary>
public abstract class MUMusicBase : MonoBehaviour, UUIObject
{
#region Types
	/// <summary>
	/// ConvertToRuntimeData fills StartTimeSamples from StartBar when it is not after the previous
	/// section's start.
	/// </summary>
	[Serializable]
	public class Section
	{
		public string	Name;
		public int		UnitPerBeat = 4;		// 1拍の単位数
		public int		UnitPerBar = 16;		// 1小節の単位数
		public float	Tempo = 120.0f;			// 1分間の拍数
		public int		StartBar;				// 開始小節
		public int		StartTimeSamples;		// 開始サンプル (曲頭から)
		public int		OffsetTimeSamples;		// 曲頭の余白サンプル (最初のセクション)
	}

	public enum SyncType
	{
		SectionEnd,		// 今のセクションの終わりで
	}
#endregion

#region Fields
	[SerializeField] private List<Section>	_sections = new List<Section>();

	protected int							_sectionIndex;
	protected Section						_currentSection;
	/// <summary>
	/// The last sample read in Update. It goes back to 0 on every section change, and
	/// UpdatePosition derives Bar and Beat from it.
	/// </summary>
	protected long							_currentSample;
	protected bool							_isPause;
	protected bool							_isTransitioning;

	public Action							onSectionChanged;
	public Action<int>						onRepeated;

	/// <summary>
	/// False when Awake found no section clips. Play tries Initalize again in that case.
	/// </summary>
	private bool							_isInitialized;
	private bool							_isStarted;
	/// <summary>
	/// Counts loop-backs inside the current section and is reset by UpdateSectionInfo.
	/// </summary>
	private int								_repeatCount;
	/// <summary>
	/// Zero means no position can be computed; Bar and Beat then stay 0.
	/// </summary>
	private double							_samplesPerUnit;
	private int								_bar;
	private int								_beat;
#endregion

#region Properties
	public List<Section> Sections { get { return _sections; } }
	public int CurrentSectionIndex { get { return _sectionIndex; } }
	public int SamplingRate { get { return GetSamplingRate(); } }

	// 今の小節 (セクションの StartBar から数える) と小節内の拍 (0 から)
	public int Bar { get { return _bar; } }
	public int Beat { get { return _beat; } }

	public abstract bool IsPlaying { get; }
	public abstract float AudioTimeSec { get; }
	public abstract long TimeSamples { get; protected set; }	// 今のセクションの頭からのサンプル
	public abstract long Frequency { get; }
	public abstract float Pitch { get; }

	protected abstract long TotalTimeSamples { get; }
	protected abstract bool HasCurrentSectionSource { get; }
	protected abstract long CurrentSectionSourceSamples { get; }
	protected abstract bool HasSectionClips { get; }
#endregion

#region Source
	public virtual void Pause()
	{
		_isPause = true;
	}

	public virtual void Resume()
	{
		_isPause = false;
	}

	public virtual void Stop()
	{
		_isStarted = false;
	}

	public abstract void SetVolume( float volume );
	public abstract void SetMute( bool mute );

	protected abstract void PlayScheduled( int index, double transitionTime );
	protected abstract void SetScheduledEndTime( double transitionTime );
	protected abstract void SetScheduledStartTime( int index, double transitionTime );
	protected abstract int GetSamplingRate();
	protected abstract bool PlayCurrentSectionSource();
	// 再生中の更新. セクションが切り替わったら true.
	protected abstract bool UpdateDuringPlayback();
#endregion

#region Life cycle
	protected virtual void Awake()
	{
		_isInitialized = Initalize();
	}

	protected virtual bool Initalize()
	{
		// Without clips no section is selected, so _currentSection stays null until Play runs.
		if( !HasSectionClips ) {
			return false;
		}
		SetSectionIndex( 0 );
		return true;
	}

	protected virtual void Cleanup()
	{
		_isStarted = false;
		// Dropping the callbacks keeps listeners from outliving this object.
		onSectionChanged = null;
		onRepeated = null;
	}

	void UUIObject.Cleanup()
	{
		Cleanup();
	}

	private void OnDestroy()
	{
		Cleanup();
	}

	private void Update()
	{
		// Until Play has started a source, or while paused, nothing is read and Bar and Beat hold
		// their last values.
		if( !_isStarted || _isPause ) {
			return;
		}
		// When the subclass reports a section change, the repeat check is skipped for that frame,
		// so the drop to the new section's head does not count as a repeat.
		if( !UpdateDuringPlayback() ) {
			long sample = TimeSamples;
			// A backwards jump means the source looped. Example: a reading of 95000 followed by
			// 1200 raises the count to 1 and calls onRepeated(1).
			if( sample < _currentSample ) {
				++_repeatCount;
				if( onRepeated != null ) {
					onRepeated( _repeatCount );
				}
			}
			_currentSample = sample;
		}
		UpdatePosition();
	}
#endregion

#region Sections
	public bool IsActiveSelf()
	{
		return gameObject.activeSelf;
	}

	public Section SafeGetSection( int index )
	{
		return ( index >= 0 && index < _sections.Count ) ? _sections[index] : null;
	}

	protected void SetSectionIndex( int index )
	{
		_sectionIndex = index;
		UpdateSectionIndex();
	}

	protected virtual void UpdateSectionIndex()
	{
		_currentSection = SafeGetSection( _sectionIndex );
		UpdateSectionInfo();
	}

	// 今のセクションの 1単位のサンプル数を求め直す
	protected void UpdateSectionInfo()
	{
		_samplesPerUnit = GetSamplesPerUnit( _currentSection );
		_repeatCount = 0;
		// Starting a section at sample 0 means an old position cannot be mistaken for a loop-back
		// in the next Update.
		_currentSample = 0;
		UpdatePosition();
	}

	private double GetSamplesPerUnit( Section section )
	{
		// Returning 0 for a missing section or a bad tempo also keeps UpdatePosition from dividing
		// by UnitPerBeat when it is 0.
		if( section == null || section.Tempo <= 0 || section.UnitPerBeat <= 0 ) {
			return 0;
		}
		// Example: 48000 Hz, tempo 120, UnitPerBeat 4 gives 48000 × 60 / 480 = 6000 samples per
		// unit.
		return SamplingRate * 60.0 / ( section.Tempo * section.UnitPerBeat );
	}

	private void UpdatePosition()
	{
		if( _currentSection == null || _samplesPerUnit <= 0 || _currentSection.UnitPerBar <= 0 ) {
			_bar = 0;
			_beat = 0;
			return;
		}
		// A negative sample counts as 0. With 6000 samples per unit, sample 150000 is unit 25.
		long unit = (long)( Math.Max( _currentSample, 0 ) / _samplesPerUnit );
		_bar = _currentSection.StartBar + (int)( unit / _currentSection.UnitPerBar );
		// Continuing the example with UnitPerBar 16: bar = StartBar + 25 / 16 = StartBar + 1, and
		// beat = (25 % 16) / 4 = 9 / 4 = 2.
		_beat = (int)( unit % _currentSection.UnitPerBar ) / _currentSection.UnitPerBeat;
	}

	// 名前のセクションから再生する (見つからなければ最初から)
	public void Play( string sectionName )
	{
		if( !_isInitialized ) {
			_isInitialized = Initalize();
		}
		// If no section has that name, FindIndex gives -1 and playback starts at section 0.
		int index = _sections.FindIndex( s => s.Name == sectionName );
		SetSectionIndex( index >= 0 ? index : 0 );
		_isTransitioning = false;
		_isPause = false;
		// _isStarted follows the subclass's result, so Update stays idle if the source failed to
		// start.
		_isStarted = PlayCurrentSectionSource();
	}

	// 次に再生するセクションを予約する. index < 0 は今のセクションで終わる.
	public void SetNextSection( int index, SyncType syncType )
	{
		_isTransitioning = true;
		double transitionTime = GetRemainingSectionTime();
		// The end is always scheduled. A negative index schedules no follow-up, so playback stops
		// when the section ends.
		SetScheduledEndTime( transitionTime );
		if( index >= 0 ) {
			PlayScheduled( index, transitionTime );
		}
	}

	// 今のセクションの残り時間 [s]
	private double GetRemainingSectionTime()
	{
		var next = SafeGetSection( _sectionIndex + 1 );
		// The length comes from the gap to the next section's start, or, for the last section,
		// from the subclass's source length.
		long length = ( next != null && _currentSection != null )
			? next.StartTimeSamples - _currentSection.StartTimeSamples
			: CurrentSectionSourceSamples;
		int rate = SamplingRate;
		// Example: length 96000, TimeSamples 72000, rate 48000 gives 0.5 s. A zero rate gives 0.
		return rate > 0 ? Math.Max( length - TimeSamples, 0 ) / (double)rate : 0;
	}

	// 開始小節しか無いセクションの開始サンプルを前のセクションのテンポから求める
	public void ConvertToRuntimeData()
	{
		// Goes forward from index 1 so a start computed for one section serves as the base for the
		// next.
		for( int i = 1; i < _sections.Count; ++i ) {
			var prev = _sections[i - 1];
			var section = _sections[i];
			if( section.StartTimeSamples <= prev.StartTimeSamples ) {
				double samplesPerBar = GetSamplesPerUnit( prev ) * prev.UnitPerBar;
				// Example: previous start 0 at bar 0 with 96000 samples per bar, and this section
				// at StartBar 8, gives 768000. If the previous section yields 0 samples per unit,
				// this section gets the same start as the previous one.
				section.StartTimeSamples = prev.StartTimeSamples + (int)( ( section.StartBar - prev.StartBar ) * samplesPerBar );
			}
		}
	}
#endregion
}
