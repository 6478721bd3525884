/*
 * Plays music through the CRI Atom library in place of the base class's scheduled clips.
 * Initialization pins the serialized ACB bytes, registers them as a cue sheet, takes the first cue
 * and prepares its playback, which PlayCurrentSectionSource later unpauses. Position properties
 * read the played-sample count from that playback and subtract the current section's start sample.
 * UpdateDuringPlayback advances the section when that count reaches the next section's start.
 * Cleanup removes the cue sheet, frees the pinned bytes and disposes the player, and the
 * scheduling overrides do nothing.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class MUCRIMusicFull : MUMusicBase
{
#region Fields
	[SerializeField] private TextAsset		_criAcbData;
	/// <summary>
	/// Pins the ACB byte array so it does not move while the native cue sheet uses it; freed in
	/// Cleanup.
	/// </summary>
	private GCHandle						_criAcbBytesHandle;
	private CriAtomExPlayer					_criPlayer;
	private CriAtomExAcb					_criAcb;
	private CriAtomExPlayback				_criPlayback;
	private CriAtomEx.CueInfo				_criCueInfo;
	private CriAtomEx.WaveformInfo			_criWaveInfo;
	private float							_volume;
	private bool							_mute;
#endregion

#region MUMusicBase
	protected override void Awake()
	{
		base.Awake();
	}

	protected override bool Initalize()
	{
		if( !base.Initalize() ) {
			return false;
		}

		InitAcb();

		return true;
	}

	protected override void Cleanup()
	{
		base.Cleanup();

		if( _criAcbData != null && !CriAtom.CueSheetsAreLoading ) {
			CriAtom.RemoveCueSheet( _criAcbData.name );
		}

		// A default handle means nothing is pinned; resetting after Free keeps a second Cleanup
		// from freeing twice.
		if( _criAcbBytesHandle != default(GCHandle) ) {
			_criAcbBytesHandle.Free();
			_criAcbBytesHandle = default(GCHandle);
		}

		if( _criPlayer != null ) {
			_criPlayer.Dispose();
			_criPlayer = null;
		}
	}

	private bool InitAcb()
	{
		// Returns false before the plugin is ready, though Initalize ignores this result and still
		// returns true.
		if( !CriAtomPlugin.isInitialized ) {
			return false;
		}

		// A non-null player marks setup as done, so repeat calls from GetSamplingRate do not add
		// the cue sheet again.
		if( _criPlayer != null ) {
			return true;
		}

		_criPlayer = new CriAtomExPlayer();

		_criAcbBytesHandle = GCHandle.Alloc( _criAcbData.bytes, GCHandleType.Pinned );
		CriAtom.AddCueSheet( _criAcbData.name, _criAcbBytesHandle.Target as byte[], null, null );

		// Acb情報を取得
		_criAcb = CriAtom.GetAcb( _criAcbData.name );

		// 音声情報を取得 今は直接指定
		CriAtomEx.CueInfo[] cueInfoList = _criAcb.GetCueInfoList();
		// Only the first cue is used; a cue with non-positive length takes the error branch and
		// leaves the playback unprepared.
		_criCueInfo = cueInfoList.SafeGet( 0 );

		// 定義されていたら
		if( _criCueInfo.length > 0 ) {
			// 波形情報を取得　取り出し後サンプリングレートを使う
			_criAcb.GetWaveFormInfo( _criCueInfo.name, ref _criWaveInfo );

			_criPlayer.SetCue( _criAcb, _criCueInfo.name );

			_criPlayback = _criPlayer.Prepare();
		}
		else {
			UUDebug.LogErrorFormat( UUDebug.ToLog( "CriAtom CueSheet does not exist. {0}" ), _criAcbData.name ); 
		}

		return true;
	}

	public override bool IsPlaying
	{
		get { return !_isPause && ( _criPlayback.status == CriAtomExPlayback.Status.Playing ); } 
	}

	public override float AudioTimeSec
	{
		get { 
			long		samplesPerChannel;
			int			samplingRate;

			// BPリソース対応中は絶対値で取得
			if( HasCurrentSectionSource && _criPlayback.GetNumPlayedSamples( out samplesPerChannel, out samplingRate ) ) {
				// Example: 96000 samples played, section start 48000, rate 48000 gives (96000 -
				// 48000) / 48000 = 1.0 s.
				return (float)( samplesPerChannel - StartTimeSamples ) / samplingRate;
			}

			return 0.0f;
		}
	}

	public override long TimeSamples
	{
		// Section-relative sample position; the empty setter discards any value the base class
		// assigns.
		get { return TotalTimeSamples - StartTimeSamples; } 
		protected set { }
	}

	public override long Frequency
	{
		get { return GetSamplingRate();	}
	}

	public override float Pitch
	{
		get { return 1.0f; }
	}

	protected override long TotalTimeSamples
	{
		get { 
			long		samplesPerChannel;
			int			samplingRate;

			if( HasCurrentSectionSource && _criPlayback.GetNumPlayedSamples( out samplesPerChannel, out samplingRate ) ) {
				return samplesPerChannel;
			}

			return 0;
		}
	}

	private long StartTimeSamples
	{
		get {
			var section = Sections.SafeGet( _sectionIndex );
			return section != null ? section.StartTimeSamples : 0;
		}
	}

	private long NextStartTimeSamples
	{
		get {
			var section = Sections.SafeGet( _sectionIndex+1 );
			// The last section ends at the cue's total sample count from the waveform info.
			return section != null ? section.StartTimeSamples : CurrentSectionSourceSamples;
		}
	}

	protected override bool HasCurrentSectionSource
	{
		get { 
			// An id of zero means no playback was prepared.
			return _criPlayback.id != 0;
		}
	}

	protected override long CurrentSectionSourceSamples
	{
		get { 
			return _criWaveInfo.numSamples;
		}
	}

	public override void Pause()
	{
		_criPlayback.Pause();
	}

	public override void Resume()
	{
		_criPlayback.Resume( CriAtomEx.ResumeMode.PausedPlayback );
	}

	public override void Stop()
	{
		_criPlayback.Stop();
	}

	private void UpdateVolume()
	{
		// Muting sends 0 but keeps _volume, so unmuting restores the earlier level.
		_criPlayer.SetVolume( _mute ? 0.0f : _volume );
	}

	public override void SetVolume( float volume )
	{
		_volume = volume;
		UpdateVolume();
	}

	public override void SetMute( bool mute )
	{
		_mute = mute;
		UpdateVolume();
	}

	protected override void PlayScheduled( int index, double transitionTime )
	{
		// dummy
	}

	protected override void SetScheduledEndTime( double transitionTime )
	{
		// dummy
	}

	protected override void SetScheduledStartTime( int index, double transitionTime )
	{
		// dummy
	}

	protected override bool HasSectionClips
	{
		get { return Sections != null && Sections.Count > 0; }
	}

	protected override int GetSamplingRate()
	{
		// Ensures the waveform info is filled even if the rate is requested before Initalize.
		InitAcb();

		return _criWaveInfo.samplingRate;
	}

	protected override void UpdateSectionIndex()
	{
		_currentSection = SafeGetSection( _sectionIndex );

		UpdateSectionInfo();
	}

	protected override bool PlayCurrentSectionSource()
	{
		if( _criPlayback.id != 0 ) {
			// remove load hitch.
			// CRI don't support soft-transition.
			// to add call Prepare() previous
			_criPlayback.Pause( false );
			return true;
		}

		return false;
	}

	protected override bool UpdateDuringPlayback()
	{
		// Example: with sections starting at 0 and 48000, reaching 48000 played samples moves to
		// section 1 and sets _currentSample to 0. On the last section the callback fires and false
		// is returned.
		if( IsPlaying && ( TotalTimeSamples >= NextStartTimeSamples ) ) {
			_isTransitioning = false;
			if( _sectionIndex < Sections.Count - 1 ) {
				SetSectionIndex( _sectionIndex + 1 );
				_currentSample = TimeSamples;

				if( onSectionChanged != null ) {
					onSectionChanged();
				}
				return true;
			}
			else {
				if( onSectionChanged != null ) {
					onSectionChanged();
				}
				return false;
			}
		}

		return false;
	}
#endregion
}
