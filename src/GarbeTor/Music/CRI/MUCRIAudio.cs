/*
 * Holds per-type volume state in statics and applies it to every live CRI Atom player. Because T
 * is the subclass, each subclass gets its own statics and config keys, named from typeof(T).Name
 * plus "Mute" or "Volume". The setters raise an event that each instance joins in Awake and leaves
 * in Cleanup. A player's volume is 0 when muted, else ConfigVolume × BaseVolumeCoef, for example
 * 0.8 × 0.5 = 0.4.
 */
using UnityEngine;
using System;

/// <summary>
/// CRI Atom の音. 種類 (T) ごとに消音・設定音量・基本音量係数を持ち, 変わると鳴っている音にも掛かる.
/// 消音と設定音量は Apply で保存する.
/// </summary>
public class MUCRIAudio<T> : UUMonoBehaviour where T : MUCRIAudio<T>
{
	static readonly MUConfigParam.IntValue		s_mute = new MUConfigParam.IntValue( typeof(T).Name + "Mute", 0 );
	static readonly MUConfigParam.FloatValue	s_configVolume = new MUConfigParam.FloatValue( typeof(T).Name + "Volume", 1.0f );
	/// <summary>
	/// Not a config value, so Apply does not save it.
	/// </summary>
	static float								s_baseVolumeCoef = 1.0f;
	static event Action							s_onChangedVolume;

	public static bool Mute
	{
		get { return s_mute.value != 0; }
		set { s_mute.value = value ? 1 : 0; NotifyChangedVolume(); }
	}

	public static float ConfigVolume
	{
		get { return s_configVolume.value; }
		set { s_configVolume.value = value; NotifyChangedVolume(); }
	}

	public static float BaseVolumeCoef
	{
		get { return s_baseVolumeCoef; }
		set { s_baseVolumeCoef = value; NotifyChangedVolume(); }
	}

	// 消音と設定音量を保存する
	public static void Apply()
	{
		s_mute.Apply();
		s_configVolume.Apply();
	}

	static void NotifyChangedVolume()
	{
		if( s_onChangedVolume != null ) {
			s_onChangedVolume();
		}
	}

	protected CriAtomExPlayer	_player;
	protected CriAtomExAcb		_acb;
	protected CriAtomExPlayback	_playback;
	string						_cueSheetName;

	protected virtual void Awake()
	{
		_player = new CriAtomExPlayer();
		// Subscribes before the first UpdateVolume, so later setter changes also reach this
		// player.
		s_onChangedVolume += UpdateVolume;
		UpdateVolume();
	}

	void UpdateVolume()
	{
		_player.SetVolume( Mute ? 0.0f : ConfigVolume * BaseVolumeCoef );
		// UpdateAll makes the new volume apply to sounds that are already playing, not only to the
		// next Start.
		_player.UpdateAll();
	}

	public void SetAcb( TextAsset acb )
	{
		_cueSheetName = acb.name;
		// The cue sheet is registered under the asset's name. Cleanup later removes it under that
		// same name.
		CriAtom.AddCueSheet( _cueSheetName, acb.bytes, null, null );
		_acb = CriAtom.GetAcb( _cueSheetName );
	}

	public void Play( string cueName, bool loop = false )
	{
		_player.SetCue( _acb, cueName );
		_player.Loop( loop );
		// The playback handle is kept so subclasses can query the playing sound's time.
		_playback = _player.Start();
	}

	public void Pause()
	{
		_player.Pause();
	}

	public void Resume()
	{
		_player.Resume( CriAtomEx.ResumeMode.PausedPlayback );
	}

	public void Stop()
	{
		_player.Stop();
	}

	public override void Cleanup()
	{
		base.Cleanup();
		// Unsubscribing keeps a destroyed instance from being called when the volume changes.
		s_onChangedVolume -= UpdateVolume;
		if( _player != null ) {
			_player.Dispose();
			_player = null;
		}
		if( _cueSheetName != null ) {
			CriAtom.RemoveCueSheet( _cueSheetName );
			_cueSheetName = null;
		}
	}

	void OnDestroy()
	{
		Cleanup();
	}
}
