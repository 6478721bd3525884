/*
 * Shows one actor's profile page. AddResourcesRequests stores the profile and voice data, then
 * queues cover, portrait, back image and name-plate loads, plus any voice requests, into one
 * group. The loaded sprites are written onto the Inspector entry at position actorId - 1. When the
 * group completes, that entry's sprites and colours are looked up again by its id field, the
 * detail texts are filled through DetailWindow, and the portrait is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Collections.Generic;
using UU;

public class MUCastSceneProfile : MonoBehaviour
{
	[SerializeField]
	private GameObject _actorContainer = null;

	[SerializeField]
	private DetailWindow _detailWindow;

	[SerializeField]
	private List<ActorProfileAssetData> _profileResourceDataList;

	[SerializeField]
	private MUUIBadge _badge;

	[SerializeField]
	private Image _actor2dImage;

	[SerializeField]
	private Image _actor2dBackImage;

	[SerializeField]
	private Image _mainPaper;

	[SerializeField]
	private Image _backPaper;

	[SerializeField]
	private Image _cover1;

	[SerializeField]
	private Image _cover2;

	MUCastListJWData.ActorProfile.Info _actorProfile;
	MUVoiceJWData.VoicePlayData.STDataList _voicePlayData;

	/// <summary>
	/// Groups the profile Text components, and each string property reads or writes its component's
	/// text directly.
	/// </summary>
	[Serializable]
	public class DetailWindow
	{
		[SerializeField]
		private Text _cv;

		[SerializeField]
		private Text _birthDay;

		[SerializeField]
		private Text _age;

		[SerializeField]
		private Text _bloodType;

		[SerializeField]
		private Text _constellation;

		[SerializeField]
		private Text _height;

		[SerializeField]
		private Text _birthPlace;

		[SerializeField]
		private Text _affiliation;

		[SerializeField]
		private Text _ability;

		[SerializeField]
		private Text _beStar;

		[SerializeField]
		private Text _favorite;

		[SerializeField]
		private Text _favor;

		[SerializeField]
		public Image _namePlate;

		public DetailWindow(Text t, Image i)
		{
			this._cv = t;
			this._birthDay = t;
			this._age = t;
			this._bloodType = t;
			this._constellation = t;
			this._height = t;
			this._birthPlace = t;
			this._affiliation = t;
			this._ability = t;
			this._beStar = t;
			this._favorite = t;
			this._favor = t;
			this._namePlate = i;
		}

		public Image namePlate
		{
			get
			{
				return this._namePlate;
			}
		}

		public string cv
		{
			get { return this._cv.text; }
			set { this._cv.text = value; }
		}
		public string birthDay
		{
			get { return this._birthDay.text; }
			set { this._birthDay.text = value; }
		}
		public string age
		{
			get { return this._age.text; }
			set { this._age.text = value; }
		}
		public string bloodType
		{
			get { return this._bloodType.text; }
			set { this._bloodType.text = value; }
		}
		public string constellation
		{
			get { return this._constellation.text; }
			set { this._constellation.text = value; }
		}

		public string height
		{
			get { return this._height.text; }
			set { this._height.text = value; }
		}
		public string birthPlace
		{
			get { return this._birthPlace.text; }
			set { this._birthPlace.text = value; }
		}
		public string affiliation
		{
			get { return this._affiliation.text; }
			set { this._affiliation.text = value; }
		}
		public string ability
		{
			get { return this._ability.text; }
			set { this._ability.text = value; }
		}
		public string beStart
		{
			get { return this._beStar.text; }
			set { this._beStar.text = value; }
		}
		public string favorite
		{
			get { return this._favorite.text; }
			set { this._favorite.text = value; }
		}
		public string favor
		{
			get { return this._favor.text; }
			set { this._favor.text = value; }
		}

		/// <summary>
		/// Sets the name plate from getSprite first and then fills every text field from the
		/// profile info.
		/// </summary>
		public void UpdateInfo(MUCastListJWData.ActorProfile.Info info, Func<int, Sprite> getSprite)
		{
			//ネームプレートを追加しました
			namePlate.sprite = getSprite(info.actorId);
			namePlate.SetNativeSize();

			cv = "CV : " + info.charaVoice;
			// The birthday must split on '-' into at least three parts, or bs[2] throws;
			// "2000-04-07" gives month "04" → "4" and day "07" → "7", shown as "4月7日".
			var bs = new List<string>(info.birthday.Split('-'));
			string month = bs[1];
			if (month.Length == 2)
			{
				if (month[0].ToString() == "0")
					month = month[1].ToString();
			}
			string day = bs[2];
			if (day.Length == 2)
			{
				if (day[0].ToString() == "0")
					day = day[1].ToString();
			}
			birthDay = month + "月" + day + "日";
			age = info.age.ToString() + "歳";
			bloodType = info.bloodType;
			constellation = info.horoscope;
			height = info.height;
			birthPlace = info.birthplace;
			affiliation = info.belong;
			ability = info.animal;
			beStart = info.ability;
			favorite = info.favorite;
			// A favor of 3 is shown as "×3", and an age of 17 above as "17歳".
			favor = "×" + info.favor.ToString();
		}
	}
	#region 2020年版キャストリストInspectorに入れる限定
	/// <summary>
	/// Holds per-actor asset names and paper colours set in the Inspector; the three sprite fields
	/// are not serialized and are filled at run time by the load callbacks.
	/// </summary>
	[Serializable]
	public class ActorProfileAssetData
	{
		[SerializeField]
		private int _id;

		[SerializeField]
		private string _namePlate;

		[SerializeField]
		private string _mainImage;

		[SerializeField]
		private string _backImage;

		[SerializeField]
		private Color _paperColor;

		[SerializeField]
		private Color _backPaperColor;

		private Sprite _nameSprite;
		private Sprite _imageSprite;
		private Sprite _backImageSprite;

		public int id
		{
			get { return _id; }
		}
		public string namePlate
		{
			get { return _namePlate; }
		}
		public string mainImage
		{
			get { return _mainImage; }
		}
		public string backImage
		{
			get { return _backImage; }
		}
		public Color mainPaper
		{
			get { return _paperColor; }
		}
		public Color backPaper
		{
			get { return _backPaperColor; }
		}
		public Sprite nameSprite
		{
			get { return _nameSprite; }
			set { _nameSprite = value; }
		}
		public Sprite imageSprite
		{
			get { return _imageSprite; }
			set { _imageSprite = value; }
		}
		public Sprite backImageSprite
		{
			get { return _backImageSprite; }
			set { _backImageSprite = value; }
		}
	}
	#endregion

	/// <summary>
	/// The profile is stored here before the group can complete, because UpDateNameText reads
	/// _actorProfile from the completion callback.
	/// </summary>
	public void AddResourcesRequests(List<UUResources.IRequest> requests, MUCastListJWData.ActorProfile.Info actorProfile, MUVoiceJWData.VoicePlayData.STDataList voicePlayData)
	{
		var rl = new List<UUResources.IRequest>();
		rl.Add(new UUResources.Request<Texture2D>("ui/ui_label_profile_window_base_2", result => _cover1.sprite = result.asset.ToSprite()));
		rl.Add(new UUResources.Request<Texture2D>("ui/ui_label_profile_window_base_3", result => _cover2.sprite = result.asset.ToSprite()));


		this._actorProfile = actorProfile;
		this._voicePlayData = voicePlayData;

		var actorId = this._actorProfile.actorId;

		// Without voice data, no voice loads are queued and the voice button does nothing.
		if (this._voicePlayData != null)
			this._voicePlayData.AddResourcesRequests(rl);

		// This is a positional lookup: actor 1 uses element 0 and actor 2 uses element 1. The
		// later getters search by the id field, so list order must match ids for both to reach the
		// same entry.
		var resData = _profileResourceDataList.SafeGet(actorId - 1);
		rl.Add(new UUResources.Request<Texture2D>(Path.Combine("charaimage", resData.mainImage), res =>
		{
			if (res.code == UUResources.ResultCode.Success)
			{
				// Sprites are kept on the shared list entry so the id-based getters can find them
				// when the group completes.
				resData.imageSprite = res.asset.ToSprite();
			}
		}));

		rl.Add(new UUResources.Request<Texture2D>(Path.Combine("charaimage", resData.backImage), res =>
		{
			if (res.code == UUResources.ResultCode.Success)
			{
				resData.backImageSprite = res.asset.ToSprite();
			}
		}));

		rl.Add(new UUResources.Request<Texture2D>(Path.Combine("ui", resData.namePlate), res =>
		{
			if (res.code == UUResources.ResultCode.Success)
			{
				resData.nameSprite = res.asset.ToSprite();
			}
		}));

		requests.Add(
		new UUResources.RequestGroup
			(
				rl.ToArray(),
				result =>
				{
					// The name plate sprite is fetched here rather than at request time, once the
					// loads have written it to the entry.
					this.UpDateNameText(actorId);
					this.UpdateColor(actorId);

					//立ち絵に変更しました
					_actor2dImage.sprite = resData.imageSprite;
					_actor2dImage.SetNativeSize();

					_actor2dBackImage.sprite = GetActorBackSprite(actorId);
				}
			)
		);
	}

	/// <summary>
	/// This is a linear search by id with no early exit, so the last match wins if ids repeat; it
	/// returns null when nothing matches or the load failed.
	/// </summary>
	private Sprite GetNameSprite(int actorId)
	{
		Sprite actorSprite = null;
		foreach (var tmpData in _profileResourceDataList)
		{
			if (tmpData.id == actorId)
			{
				actorSprite = tmpData.nameSprite;
			}
		}
		return actorSprite;
	}
	private Sprite GetActorBackSprite(int actorId)
	{
		Sprite actorSprite = null;
		foreach (var tmpData in _profileResourceDataList)
		{
			if (tmpData.id == actorId)
			{
				actorSprite = tmpData.backImageSprite;
			}
		}
		return actorSprite;
	}
	/// <summary>
	/// Fills the detail window from the stored profile, passing GetNameSprite so the plate comes
	/// from the loaded entry.
	/// </summary>
	void UpDateNameText(int id)
	{
		
		string name;
		MUADCharacterID.characterID.TryGetValue(id, out name);
		this._detailWindow.UpdateInfo(this._actorProfile, GetNameSprite);
	}

	/// <summary>
	/// Takes the first entry with a matching id; with no match, the paper colours stay as they
	/// were.
	/// </summary>
	void UpdateColor(int id)
	{
		foreach(var tmpData in _profileResourceDataList)
		{
			if (tmpData.id == id)
			{
				this._mainPaper.color = tmpData.mainPaper;
				this._backPaper.color = tmpData.backPaper;
				break;
			}
		}
	}

	/// <summary>
	/// Plays a random-situation voice line from the data given to AddResourcesRequests, and does
	/// nothing when that data was null or never given.
	/// </summary>
	public void OnPushVoiceButton()
	{
		if (this._voicePlayData != null)
			this._voicePlayData.PlayForSituationType(MUVoiceJWData.SituationType.Random);
	}
}
