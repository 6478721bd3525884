/*
 * Defines the waiting-room data records that a PropertyProcessor fills by key. SoundData is the
 * top record: it holds lists of music and voice entries plus one costume record, bound through
 * DataProperty with itself passed as the parent. Every other record binds its private fields in
 * PropertyProcess with Property calls, passing 0 or an empty string as the default value. Callers
 * can only read the fields, except for the audio clip on music and voice entries, which they set
 * themselves. ActorList entries make up the list that the dialog's ChangeCast receives.
 */
using UU;
using UnityEngine;
using System.Collections.Generic;

namespace MUWaitingRoomJWData
{
	public class SoundData : JWData
	{
		/// <summary>
		/// Starts null and is assigned only through the ref in PropertyProcess, so it stays null on
		/// an instance that was never processed.
		/// </summary>
		private List<VoiceData>	_voiceList	= null;
		public List<VoiceData> voiceList {
			get { return _voiceList; }
		}
		private List<MusicData>	_musicList	= null;
		public List<MusicData> musicList {
			get { return _musicList; }
		}

		/// <summary>
		/// Holds a single CostumeInfo, but it is bound under the key costumeList, so the incoming
		/// data must use that key name.
		/// </summary>
		private CostumeInfo		_costumeInfo = null;
		public CostumeInfo		costumeInfo{
			get { return _costumeInfo; }
		}

		/// <summary>
		/// Each nested record goes through DataProperty with this as the parent; scalar fields use
		/// Property instead.
		/// </summary>
		protected override void PropertyProcess (PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty<MusicData> ("musicList", ref _musicList, this);
			proc.DataProperty<VoiceData> ("voiceList", ref _voiceList, this);
			proc.DataProperty<CostumeInfo> ("costumeList", ref _costumeInfo, this);
		}
	}

	public class MusicData : JWData
	{
		private int		_privateMusicId	= 0;
		public int privateMusicId{
			get { return _privateMusicId; }
		}

		private int		_actorId	= 0;
		public int actorId{
			get { return _actorId; }
		}

		private int	_categoryid	= 0;
		public int categoryId{
			get { return _categoryid; }
		}

		private int		_userMusicId	= 0;
		public int userMusicId{
			get { return _userMusicId; }
		}

		private string    _type	= string.Empty;
		public string type{
			get { return _type; }
		}
	
		private string		_title	= string.Empty;
		public string title{
			get { return _title; }
		}

		private string		_summary	= string.Empty;
		public string summary{
			get { return _summary; }
		}

		private string		_resourceId	= string.Empty;
		public string resourceId{
			get { return _resourceId; }
		}

		private string		_lyric	= string.Empty;
		public string lyric{
			get { return _lyric; }
		}

		private string		_compose	= string.Empty;
		public string compose{
			get { return _compose; }
		}

		private string		_imageId	= string.Empty;
		public string imageId{
			get { return _imageId; }
		}

		/// <summary>
		/// Has no key in PropertyProcess, so processing never fills it; the public setter is the
		/// only way a clip gets attached.
		/// </summary>
		private AudioClip	_clip	= null;
		public AudioClip clip{
			get { return _clip; }
			set { _clip = value; }
		}

		/// <summary>
		/// Binds each field to the key of the same name. Numbers get 0 and text gets an empty
		/// string as the default argument.
		/// </summary>
		protected override void PropertyProcess (PropertyProcessor proc, JWData parent)
		{
			proc.Property ("privateMusicId", ref _privateMusicId, 0);
			proc.Property ("actorId", ref _actorId, 0);
			proc.Property ("categoryId", ref _categoryid, 0);
			proc.Property ("userMusicId", ref _userMusicId, 0);
			proc.Property ("type", ref _type, string.Empty);
			proc.Property ("title", ref _title, string.Empty);
			proc.Property ("summary", ref _summary, string.Empty);
			proc.Property ("resourceId", ref _resourceId, string.Empty);
			proc.Property ("lyric", ref _lyric, string.Empty);
			proc.Property ("compose", ref _compose, string.Empty);
			proc.Property ("imageId", ref _imageId, string.Empty);
		}
	}

	public class VoiceData : JWData
	{
		/// <summary>
		/// Voice entries read their id from the same privateMusicId key that MusicData uses, not
		/// from a voice-specific key.
		/// </summary>
		private int		_privateMusicId	= 0;
		public int privateMusicId{
			get { return _privateMusicId; }
		}

		private int		_actorId	= 0;
		public int actorId{
			get { return _actorId; }
		}

		private int		_categoryId	= 0;
		public int categoryId{
			get { return _categoryId; }
		}

		/// <summary>
		/// Bound from userVoiceId, where MusicData binds userMusicId instead. This is the field
		/// that differs between the two entry types.
		/// </summary>
		private int		_userVoiceId	= 0;
		public int userVoiceId{
			get { return _userVoiceId; }
		}

		private string    _situation	= string.Empty;
		public string situation{
			get { return _situation; }
		}

		private string		_title	= string.Empty;
		public string title{
			get { return _title; }
		}

		private string		_summary	= string.Empty;
		public string summary{
			get { return _summary; }
		}

		private string		_resourceId	= string.Empty;
		public string resourceId{
			get { return _resourceId; }
		}

		private string		_message	= string.Empty;
		public string message{
			get { return _message; }
		}

		private string		_imageId	= string.Empty;
		public string imageId{
			get { return _imageId; }
		}

		private AudioClip	_clip	= null;
		public AudioClip clip{
			get { return _clip; }
			set { _clip = value; }
		}

		/// <summary>
		/// Same key set as MusicData except for situation, message and userVoiceId. Like MusicData,
		/// it leaves clip unbound.
		/// </summary>
		protected override void PropertyProcess (PropertyProcessor proc, JWData parent)
		{
			proc.Property ("privateMusicId", ref _privateMusicId, 0);
			proc.Property ("actorId", ref _actorId, 0);
			proc.Property ("categoryId", ref _categoryId, 0);
			proc.Property ("userVoiceId", ref _userVoiceId, 0);
			proc.Property ("situation", ref _situation, string.Empty);
			proc.Property ("title", ref _title, string.Empty);
			proc.Property ("summary", ref _summary, string.Empty);
			proc.Property ("resourceId", ref _resourceId, string.Empty);
			proc.Property ("message", ref _message, string.Empty);
			proc.Property ("imageId", ref _imageId, string.Empty);
		}
	}

	public class CostumeInfo : JWData{
		private int		_tops	= 0;
		public int tops{
			get { return _tops; }
		}
		private int		_bottoms	= 0;
		public int bottoms{
			get { return _bottoms; }
		}
		/// <summary>
		/// Bound from the key set but exposed as setCostume, so the data key and the property name
		/// differ.
		/// </summary>
		private int		_set	= 0;
		public int setCostume{
			get { return _set; }
		}

		protected override void PropertyProcess (PropertyProcessor proc, JWData parent)
		{
			proc.Property ("tops", ref _tops, 0);
			proc.Property ("bottoms", ref _bottoms, 0);
			proc.Property ("set", ref _set, 0);
		}
	}

	/// <summary>
	/// One selectable actor entry. ChangeCast passes a JWDataList of these into the change-cast
	/// dialog content along with the current character id.
	/// </summary>
	public class ActorList : JWData{
		private int		_actorId	= 0;
		public int actorId{
			get { return _actorId; }
		}
		private int		_idx	= 0;
		public int idx{
			get { return _idx; }
		}
		/// <summary>
		/// Kept as an int rather than a bool, with 0 passed as its default when the key is bound.
		/// </summary>
		private int		_unlocked	= 0;
		public int unlocked{
			get { return _unlocked; }
		}
		private string		_name	= string.Empty;
		public string name{
			get { return _name; }
		}

		protected override void PropertyProcess (PropertyProcessor proc, JWData parent)
		{
			proc.Property ("actorId", ref _actorId, 0);
			proc.Property ("idx", ref _idx, 0);
			proc.Property ("unlocked", ref _unlocked, 0);
			proc.Property ("name", ref _name, string.Empty);
		}
	}
}
