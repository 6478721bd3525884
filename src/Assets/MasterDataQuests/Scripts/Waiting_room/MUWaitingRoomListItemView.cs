/*
 * Shows one voice or music row of the waiting room, with its title, summary, icon and an
 * elapsed/total time label, and toggles its playback. UpdateStatus redraws the row from its
 * PlaySoundInfo, Update advances the elapsed time each frame while that info is marked playing,
 * and OnPush starts or stops the sound through MUGameManager. Voice uses the game manager's voice
 * channel, and music uses audioBGM and notifies MUWaitingRoomManager.OnEndMusic when it stops. The
 * playing flag and elapsed time live in the PlaySoundInfo, not in the view.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Weltavan;
using static UUDebug;

public class MUWaitingRoomListItemView : MUUIListItemView {
	//サマリー
	[SerializeField]
	private Text	_summary	= null;

	[SerializeField]
	private Image	_image	= null;

	//再生時間
	[SerializeField]
	private Text	_playTime	= null;

	//ボイスアイコン
	[SerializeField]
	private Sprite	_voiceIcon	= null;

	//ミュージックサムネイル
	[SerializeField]
	private MUItemIcon	_icon	= null;

	//再生ボタン
	[SerializeField]
	private Image _playing	= null;

	//再生アイコン
	[SerializeField]
	private Sprite	_play	= null;
	//停止アイコン
	[SerializeField]
	private Sprite	_stop	= null;



	/// <summary>
	/// Row data: each constructor fills exactly one of voiceData or musicData, and status decides
	/// which one the view reads.
	/// </summary>
	public class PlaySoundInfo : MUUIListItemView.Info{
		private MUWaitingRoomManager.ViewStatus _status;
		public MUWaitingRoomManager.ViewStatus status{
			get { return _status; }
		}

		//ボイスのデータ
		private MUWaitingRoomJWData.VoiceData	_voiceData	= null;
		public MUWaitingRoomJWData.VoiceData voiceData{
			get { return _voiceData; }
		}
		//ミュージックのデータ
		private MUWaitingRoomJWData.MusicData	_musicData	= null;
		public MUWaitingRoomJWData.MusicData musicData{
			get { return _musicData; }
		}

		/// <summary>
		/// isPlay and time are the row's playback state, kept on the info and written by the view.
		/// </summary>
		private bool _isPlay = false;
		public bool isPlay {
			set{ _isPlay = value; }
			get{ return _isPlay; }
		}
		private float _time = 0;
		public float time {
			set{ _time = value; }
			get{ return _time; }
		}

		public PlaySoundInfo(MUWaitingRoomManager.ViewStatus status, MUWaitingRoomJWData.VoiceData voiceData){
			_status = status;
			_voiceData = voiceData;
			_musicData = null;
			_isPlay = false;
			_time = 0;
		}

		public PlaySoundInfo(MUWaitingRoomManager.ViewStatus status, MUWaitingRoomJWData.MusicData musicData){
			_status = status;
			_musicData = musicData;
			_voiceData = null;
			_isPlay = false;
			_time = 0;
		}
	}

	/// <summary>
	/// True while no end-of-music notice is pending. OnPush clears it when music starts, and Update
	/// sets it again the first time it sees audioBGM stopped, so OnEndMusic is sent once per play.
	/// </summary>
	private bool isend = true;

	public override void UpdateStatus(){
		base.UpdateStatus ();
		PlaySoundInfo a =	info as PlaySoundInfo;

		//タイトル
		if (a.status == MUWaitingRoomManager.ViewStatus.Voice) {
			_label.text = a.voiceData.title;
			_summary.text = a.voiceData.summary;
			_icon.mainImage	= _voiceIcon;
		} else {
			_label.text = a.musicData.title;
			_summary.text = a.musicData.summary;
			_icon.SetItemIconForResourceID (a.musicData.imageId);
		}

		//再生ボタンのアイコン
		if (selected) {
			if (!a.isPlay) {
				// The clip length is truncated to whole seconds.
				int count = a.status == MUWaitingRoomManager.ViewStatus.Voice ? (int)a.voiceData.clip.length : (int)a.musicData.clip.length;
				//秒、分の切り出し
				string min = (count / 60).ToString ();
				string sec = (count % 60).ToString ();
				if (min.Length == 1) {
					// Adding int 0 to a string concatenates them, which pads a single digit: 125
					// seconds gives min "2" and sec "5", shown as "02:05".
					min = 0 + min;
				}
				if (sec.Length == 1) {
					sec = 0 + sec;
				}
				string endTime = min+":"+sec;
				_playTime.text = "00:00/" + endTime;
			}
		} else {
			a.isPlay = false;
			_playing.sprite = _play;
			int count = a.status == MUWaitingRoomManager.ViewStatus.Voice ? (int)a.voiceData.clip.length : (int)a.musicData.clip.length;
			//秒、分の切り出し
			string min = (count / 60).ToString ();
			string sec = (count % 60).ToString ();
			if (min.Length == 1) {
				min = 0 + min;
			}
			if (sec.Length == 1) {
				sec = 0 + sec;
			}
			string endTime = min+":"+sec;
			_playTime.text = "00:00/" + endTime;
		}


	}

	void Update(){
		PlaySoundInfo a = info as PlaySoundInfo;
		if (!a.isPlay)
			return;

		if (a.status == MUWaitingRoomManager.ViewStatus.Voice) {
			// The end of a voice clip is detected by polling the voice channel each frame. The
			// elapsed time is summed from Time.deltaTime, not read from the audio source.
			if (!MUGameManager.instance.PlayVoicePlaying ()) {
				a.isPlay = false;
				_playing.sprite = _play;
				int count = (int)a.voiceData.clip.length;
				//秒、分の切り出し
				string min = (count / 60).ToString ();
				string sec = (count % 60).ToString ();
				if (min.Length == 1) {
					min = 0 + min;
				}
				if (sec.Length == 1) {
					sec = 0 + sec;
				}
				string endTime = min+":"+sec;
				_playTime.text = "00:00/" + endTime;
			} else {
				a.time += Time.deltaTime;
				int count = (int)a.time;
				//秒、分の切り出し
				string min = (count / 60).ToString ();
				string sec = (count % 60).ToString ();
				if (min.Length == 1) {
					min = 0 + min;
				}
				if (sec.Length == 1) {
					sec = 0 + sec;
				}
				string nowTime = min+":"+sec;

				int count2 = (int)a.voiceData.clip.length;
				//秒、分の切り出し
				string min2 = (count2 / 60).ToString ();
				string sec2 = (count2 % 60).ToString ();
				if (min2.Length == 1) {
					min2 = 0 + min2;
				}
				if (sec2.Length == 1) {
					sec2 = 0 + sec2;
				}
				string endTime = min2+":"+sec2;
				_playTime.text = nowTime + "/" + endTime;
			}
		} else {
			// Any stop of audioBGM counts as the end of this row's music.
			if (!MUGameManager.instance.audioBGM.isPlaying) {
				// This check keeps OnEndMusic to one call while the row keeps seeing audioBGM
				// stopped.
				if (!isend) {
					isend = true;
					FindObjectOfType<MUWaitingRoomManager> ().OnEndMusic ();
				}
				a.isPlay = false;
				_playing.sprite = _play;
				int count = (int)a.musicData.clip.length;
				//秒、分の切り出し
				string min = (count / 60).ToString ();
				string sec = (count % 60).ToString ();
				if (min.Length == 1) {
					min = 0 + min;
				}
				if (sec.Length == 1) {
					sec = 0 + sec;
				}
				string endTime = min+":"+sec;
				_playTime.text = "00:00/" + endTime;
			} else {
				a.time += Time.deltaTime;
				int count = (int)a.time;
				//秒、分の切り出し
				string min = (count / 60).ToString ();
				string sec = (count % 60).ToString ();
				if (min.Length == 1) {
					min = 0 + min;
				}
				if (sec.Length == 1) {
					sec = 0 + sec;
				}
				string nowTime = min+":"+sec;

				int count2 = (int)a.musicData.clip.length;
				//秒、分の切り出し
				string min2 = (count2 / 60).ToString ();
				string sec2 = (count2 % 60).ToString ();
				if (min2.Length == 1) {
					min2 = 0 + min2;
				}
				if (sec2.Length == 1) {
					sec2 = 0 + sec2;
				}
				string endTime = min2+":"+sec2;
				_playTime.text = nowTime + "/" + endTime;
			}
		}
	}

	public void OnPush(){
		PlaySoundInfo soundData = info as PlaySoundInfo;
		if (soundData.status == MUWaitingRoomManager.ViewStatus.Voice) {
			if (soundData.isPlay) {
				_playing.sprite = _play;
				soundData.isPlay = false;
				MUGameManager.instance.PlayVoiceStop ();
			} else {
				MUGameManager.instance.PlayVoiceOneShot (soundData.voiceData.clip);
				soundData.isPlay = true;
				soundData.time = 0;

				_playing.sprite = _stop;
			}
		} else {
			if (soundData.isPlay) {
				_playing.sprite = _play;
				// isend is set before the fade so that Update does not also report the end.
				// OnEndMusic is called from the fade callback instead.
				isend = true;
				soundData.isPlay = false;
				MUGameManager.instance.audioBGM.FadeOutAndStop (0.2f, (isBool) => {
					FindObjectOfType<MUWaitingRoomManager> ().OnEndMusic ();
				});
			} else {
				_playing.sprite = _stop;
				soundData.isPlay = true;
				isend = false;
				soundData.time = 0;
				// Any BGM already playing is faded out over 0.2 seconds before this clip starts.
				// isend was cleared above, so Update reports the end later.
				if (MUGameManager.instance.audioBGM.isPlaying) {
					MUGameManager.instance.audioBGM.FadeOutAndStop (0.2f, (isBool) => {
						MUGameManager.instance.audioBGM.Play (soundData.musicData.clip);
					});
				} else {
					MUGameManager.instance.audioBGM.Play (soundData.musicData.clip);
				}
			}
		}
	}
}
