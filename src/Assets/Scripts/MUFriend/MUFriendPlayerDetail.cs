/*
 * Fills a friend-profile canvas from either a followed-friend entry or a follower entry: each
 * SetFriendInfo overload stores its entry, passes it to the nested ProfileUI, builds the 3D
 * actor's look from up to two costumes, and fills the name, rank, comment, follow button and
 * relationship icons. ProfileUI loads the icon resources for the costumes first, and only in that
 * load callback writes skill texts, wires the icon buttons to costume-detail dialogs, and computes
 * the combined stats through MUOutputStatus.Status. The caller's completion runs only after those
 * stats are written, so it must not expect the stat texts before then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable CS0109
public class MUFriendPlayerDetail : MUBaseCanvas
{
	/// <summary>
	/// Thin wrapper over one skill row's widgets; the properties read and write the Image and Text
	/// components directly, so nothing is cached here and the values are only as current as the UI.
	/// </summary>
	[Serializable]
	public class SkillDetail
	{
		[SerializeField]
		private GameObject _parent;

		[SerializeField]
		private Image _label;

		[SerializeField]
		private Text _name;

		[SerializeField]
		private Text _summary;

		public Sprite label
		{
			get
			{
				return _label.sprite;
			}
			set
			{
				_label.sprite = value;
			}
		}

		public string name
		{
			get
			{
				return _name.text;
			}
			set
			{
				_name.text = value;
			}
		}

		public string summary
		{
			get
			{
				return _summary.text;
			}
			set
			{
				_summary.text = value;
			}
		}

		/// <summary>
		/// Shows or hides the whole row through its parent object, not the individual widgets.
		/// </summary>
		public void Active(bool isActive)
		{
			_parent.SetActive(isActive);
		}
	}

	/// <summary>
	/// Profile panel for stats, two skill rows and the costume icons; iconList must hold at least
	/// two icons because both UpdateInfo overloads index [0] and [1] unconditionally.
	/// </summary>
	[Serializable]
	public class ProfileUI
	{
		[SerializeField]
		private Text _rhythm;

		[SerializeField]
		private Text _technique;

		[SerializeField]
		private Text _physical;

		[SerializeField]
		private Text _charisma;

		[SerializeField]
		private SkillDetail _singerSkill;

		[SerializeField]
		private SkillDetail _actSkill;

		[SerializeField]
		private List<MUItemIcon> _iconList;

		public string rhythm
		{
			get
			{
				return _rhythm.text;
			}
			set
			{
				_rhythm.text = value;
			}
		}

		public string technique
		{
			get
			{
				return _technique.text;
			}
			set
			{
				_technique.text = value;
			}
		}

		public string physical
		{
			get
			{
				return _physical.text;
			}
			set
			{
				_physical.text = value;
			}
		}

		public string charisma
		{
			get
			{
				return _charisma.text;
			}
			set
			{
				_charisma.text = value;
			}
		}

		public SkillDetail singerSkill
		{
			get
			{
				return _singerSkill;
			}
		}

		public SkillDetail actSkill
		{
			get
			{
				return _actSkill;
			}
		}

		public List<MUItemIcon> iconList
		{
			get
			{
				return _iconList;
			}
		}

		/// <summary>
		/// Needs at least one costume in costumeInfoList; a count of 1 takes the single-costume
		/// path, and any larger count uses only the first two costumes.
		/// </summary>
		public void UpdateInfo(MUFriendFollowListItemView.FriendInfo data, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, Action completion)
		{
			// Click handlers are added only inside the load callback, so clearing them first keeps
			// repeated calls from stacking duplicate dialog handlers on the same icons.
			iconList[0].button.onClick.RemoveAllListeners();
			iconList[1].button.onClick.RemoveAllListeners();
			bool isSeriesBonus = false;
			// Gathers one entry per costume in each stat list plus an optional shared series id,
			// which Status combines with the favorite actor's stats.
			MUOutputStatus.FollowerCostumeStatusData param = new MUOutputStatus.FollowerCostumeStatusData();
			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
			iconList[0].AddResourcesRequestsForAppearanceID(requests, data.friendData.costumeInfoList[0].appearanceId, 0f);
			if (data.friendData.costumeInfoList.Count == 1)
			{
				UUResources.RequestGroup.LoadGroup(requests.ToArray(), delegate
				{
					// With one costume, the singer row takes skills[1] and the act row takes
					// skills[0], so that costume needs at least two skills.
					_singerSkill.name = data.friendData.costumeInfoList[0].skills[1].name;
					_singerSkill.summary = data.friendData.costumeInfoList[0].skills[1].summary;
					_actSkill.name = data.friendData.costumeInfoList[0].skills[0].name;
					_actSkill.summary = data.friendData.costumeInfoList[0].skills[0].summary;
					iconList[0].SetActive(true);
					param.charisma.Add(data.friendData.costumeInfoList[0].charisma);
					param.physical.Add(data.friendData.costumeInfoList[0].physical);
					param.rhythm.Add(data.friendData.costumeInfoList[0].rhythm);
					param.technique.Add(data.friendData.costumeInfoList[0].technique);
					// The handler captures data, so a click opens the detail dialog for the
					// costume shown when this ran, until the next UpdateInfo clears it.
					iconList[0].button.onClick.AddListener(delegate
					{
						MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
						content.SetContentInMasterData(data.friendData.costumeInfoList[0]);
						MUContentDialog.GetContentDialog().ShowWithButton("衣装詳細", content, delegate
						{
						}, "閉じる");
					});
					// The second icon is hidden here, but its listeners were cleared above, so a
					// leftover handler from a two-costume view cannot fire.
					iconList[1].SetActive(false);
					MUActorData favoriteActorData = MUGameManager.instance.ownUserData.favoriteActorData;
					MUCostumeSettingJWData.CostumeSettingSeriesListInfo costumeSeriesInfo = null;
					if (seriesList != null)
					{
						foreach (MUCostumeSettingJWData.CostumeSettingSeriesListInfo result in seriesList.result)
						{
							if (result.costumeseriesid == data.friendData.costumeInfoList[0].seriesId)
							{
								costumeSeriesInfo = result;
							}
						}
					}
					// The callback writes the four stat texts and then calls completion, so
					// completion always follows the stat update on this path.
					MUOutputStatus.Status status = new MUOutputStatus.Status(data.friendData.favoriteActor, data.friendData.favoriteActor.costumes, param, delegate(MUOutputStatus.Status s)
					{
						rhythm = s.rhythm.ToString();
						technique = s.technique.ToString();
						physical = s.physical.ToString();
						charisma = s.charisma.ToString();
						completion();
					});
				});
			}
			else
			{
				// Both icons add their requests to the same list, so one group load covers both
				// costumes before the callback runs.
				iconList[1].AddResourcesRequestsForAppearanceID(requests, data.friendData.costumeInfoList[1].appearanceId, 0f);
				UUResources.RequestGroup.LoadGroup(requests.ToArray(), delegate
				{
					// With two costumes, the singer row uses the first costume's skills[0] and the
					// act row uses the second costume's skills[0].
					_singerSkill.name = data.friendData.costumeInfoList[0].skills[0].name;
					_singerSkill.summary = data.friendData.costumeInfoList[0].skills[0].summary;
					_actSkill.name = data.friendData.costumeInfoList[1].skills[0].name;
					_actSkill.summary = data.friendData.costumeInfoList[1].skills[0].summary;
					iconList[0].SetActive(true);
					iconList[1].SetActive(true);
					param.charisma.Add(data.friendData.costumeInfoList[0].charisma);
					param.physical.Add(data.friendData.costumeInfoList[0].physical);
					param.rhythm.Add(data.friendData.costumeInfoList[0].rhythm);
					param.technique.Add(data.friendData.costumeInfoList[0].technique);
					param.charisma.Add(data.friendData.costumeInfoList[1].charisma);
					param.physical.Add(data.friendData.costumeInfoList[1].physical);
					param.rhythm.Add(data.friendData.costumeInfoList[1].rhythm);
					param.technique.Add(data.friendData.costumeInfoList[1].technique);
					// A series id is passed only when both costumes match: series 5 and 5 give
					// seriesid 5, while 5 and 7 give 0.
					if (data.friendData.costumeInfoList[0].seriesId == data.friendData.costumeInfoList[1].seriesId)
					{
						param.seriesid = data.friendData.costumeInfoList[0].seriesId;
					}
					else
					{
						param.seriesid = 0;
					}
					iconList[0].button.onClick.AddListener(delegate
					{
						MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
						content.SetContentInMasterData(data.friendData.costumeInfoList[0]);
						MUContentDialog.GetContentDialog().ShowWithButton("衣装詳細", content, delegate
						{
						}, "閉じる");
					});
					iconList[1].button.onClick.AddListener(delegate
					{
						MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
						content.SetContentInMasterData(data.friendData.costumeInfoList[1]);
						MUContentDialog.GetContentDialog().ShowWithButton("衣装詳細", content, delegate
						{
						}, "閉じる");
					});
					if (data.friendData.costumeInfoList[0].seriesId == data.friendData.costumeInfoList[1].seriesId)
					{
						isSeriesBonus = true;
					}
					MUActorData favoriteActorData2 = MUGameManager.instance.ownUserData.favoriteActorData;
					MUCostumeSettingJWData.CostumeSettingSeriesListInfo costumeSeriesInfo2 = null;
					if (seriesList != null)
					{
						foreach (MUCostumeSettingJWData.CostumeSettingSeriesListInfo result2 in seriesList.result)
						{
							if (result2.costumeseriesid == data.friendData.costumeInfoList[0].seriesId)
							{
								costumeSeriesInfo2 = result2;
							}
						}
					}
					MUOutputStatus.Status status2 = new MUOutputStatus.Status(data.friendData.favoriteActor, data.friendData.favoriteActor.costumes, param, delegate(MUOutputStatus.Status s)
					{
						rhythm = s.rhythm.ToString();
						technique = s.technique.ToString();
						physical = s.physical.ToString();
						charisma = s.charisma.ToString();
						completion();
					});
				});
			}
		}

		/// <summary>
		/// Same flow as the other overload for follower data, with two differences: the two icons
		/// load their requests in sequence rather than as one group, and Status takes the favorite
		/// actor's four stats as separate values.
		/// </summary>
		public void UpdateInfo(MUFriendJWData.FollowerData data, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, Action completion)
		{
			iconList[0].button.onClick.RemoveAllListeners();
			iconList[1].button.onClick.RemoveAllListeners();
			bool isSeriesBonus = false;
			MUOutputStatus.FollowerCostumeStatusData param = new MUOutputStatus.FollowerCostumeStatusData();
			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
			List<UUResources.IRequest> requests2 = new List<UUResources.IRequest>();
			iconList[0].AddResourcesRequestsForAppearanceID(requests, data.costumeInfoList[0].appearanceId, 0.033333335f);
			if (data.costumeInfoList.Count == 1)
			{
				UUResources.RequestGroup.LoadGroup(requests.ToArray(), delegate
				{
					// In this overload the single-costume case maps the singer row to skills[0]
					// and the act row to skills[1], the reverse of the FriendInfo overload.
					_singerSkill.name = data.costumeInfoList[0].skills[0].name;
					_singerSkill.summary = data.costumeInfoList[0].skills[0].summary;
					_actSkill.name = data.costumeInfoList[0].skills[1].name;
					_actSkill.summary = data.costumeInfoList[0].skills[1].summary;
					iconList[0].SetActive(true);
					param.charisma.Add(data.costumeInfoList[0].charisma);
					param.physical.Add(data.costumeInfoList[0].physical);
					param.rhythm.Add(data.costumeInfoList[0].rhythm);
					param.technique.Add(data.costumeInfoList[0].technique);
					iconList[0].button.onClick.AddListener(delegate
					{
						MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
						content.SetContentInMasterData(data.costumeInfoList[0]);
						MUContentDialog.GetContentDialog().ShowWithButton("衣装詳細", content, delegate
						{
						}, "閉じる");
					});
					iconList[1].SetActive(false);
					MUActorData favoriteActorData = MUGameManager.instance.ownUserData.favoriteActorData;
					MUCostumeSettingJWData.CostumeSettingSeriesListInfo costumeSeriesInfo = null;
					if (seriesList != null)
					{
						foreach (MUCostumeSettingJWData.CostumeSettingSeriesListInfo result in seriesList.result)
						{
							if (result.costumeseriesid == data.costumeInfoList[0].seriesId)
							{
								costumeSeriesInfo = result;
							}
						}
					}
					MUOutputStatus.Status status = new MUOutputStatus.Status(data.favoriteActor.rhythm, data.favoriteActor.technique, data.favoriteActor.physical, data.favoriteActor.charisma, data.favoriteActor.costumes, param, delegate(MUOutputStatus.Status s)
					{
						rhythm = s.rhythm.ToString();
						technique = s.technique.ToString();
						physical = s.physical.ToString();
						charisma = s.charisma.ToString();
						completion();
					});
				});
			}
			else
			{
				// The second icon's requests go into their own list and are loaded only after the
				// first group completes, through the nested callbacks below.
				iconList[1].AddResourcesRequestsForAppearanceID(requests2, data.costumeInfoList[1].appearanceId, 0.033333335f);
				UUResources.RequestGroup.LoadGroup(requests.ToArray(), delegate
				{
					UUResources.RequestGroup.LoadGroup(requests2.ToArray(), delegate
					{
						// Everything from here runs only after both groups have loaded, so both
						// icons are ready before they are shown and wired.
						_singerSkill.name = data.costumeInfoList[0].skills[0].name;
						_singerSkill.summary = data.costumeInfoList[0].skills[0].summary;
						_actSkill.name = data.costumeInfoList[1].skills[0].name;
						_actSkill.summary = data.costumeInfoList[1].skills[0].summary;
						iconList[0].SetActive(true);
						iconList[1].SetActive(true);
						param.charisma.Add(data.costumeInfoList[0].charisma);
						param.physical.Add(data.costumeInfoList[0].physical);
						param.rhythm.Add(data.costumeInfoList[0].rhythm);
						param.technique.Add(data.costumeInfoList[0].technique);
						param.charisma.Add(data.costumeInfoList[1].charisma);
						param.physical.Add(data.costumeInfoList[1].physical);
						param.rhythm.Add(data.costumeInfoList[1].rhythm);
						param.technique.Add(data.costumeInfoList[1].technique);
						if (data.costumeInfoList[0].seriesId == data.costumeInfoList[1].seriesId)
						{
							param.seriesid = data.costumeInfoList[0].seriesId;
						}
						else
						{
							param.seriesid = 0;
						}
						iconList[0].button.onClick.AddListener(delegate
						{
							MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
							content.SetContentInMasterData(data.costumeInfoList[0]);
							MUContentDialog.GetContentDialog().ShowWithButton("衣装詳細", content, delegate
							{
							}, "閉じる");
						});
						iconList[1].button.onClick.AddListener(delegate
						{
							MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
							content.SetContentInMasterData(data.costumeInfoList[1]);
							MUContentDialog.GetContentDialog().ShowWithButton("衣装詳細", content, delegate
							{
							}, "閉じる");
						});
						if (data.costumeInfoList[0].seriesId == data.costumeInfoList[1].seriesId)
						{
							isSeriesBonus = true;
						}
						MUActorData favoriteActorData2 = MUGameManager.instance.ownUserData.favoriteActorData;
						MUCostumeSettingJWData.CostumeSettingSeriesListInfo costumeSeriesInfo2 = null;
						if (seriesList != null)
						{
							foreach (MUCostumeSettingJWData.CostumeSettingSeriesListInfo result2 in seriesList.result)
							{
								if (result2.costumeseriesid == data.costumeInfoList[0].seriesId)
								{
									costumeSeriesInfo2 = result2;
								}
							}
						}
						MUOutputStatus.Status status2 = new MUOutputStatus.Status(data.favoriteActor.rhythm, data.favoriteActor.technique, data.favoriteActor.physical, data.favoriteActor.charisma, data.favoriteActor.costumes, param, delegate(MUOutputStatus.Status s)
						{
							rhythm = s.rhythm.ToString();
							technique = s.technique.ToString();
							physical = s.physical.ToString();
							charisma = s.charisma.ToString();
							completion();
						});
					});
				});
			}
		}
	}

	/// <summary>
	/// Length follows the real values, so it equals the number of selectable types (2).
	/// </summary>
	public enum SelectType
	{
		FOLLOW,
		FOLLOWER,
		Length
	}

	[SerializeField]
	private Camera _camera;

	[SerializeField]
	private ProfileUI _profile;

	[SerializeField]
	private MUActorController _actor;

	[SerializeField]
	private Text _userName;

	[SerializeField]
	private Text _rank;

	[SerializeField]
	private Text _comment;

	[SerializeField]
	private MUUIButton _follow_or_follower_Button;

	[SerializeField]
	private Image _followIconImage;

	[SerializeField]
	private Image _followerIconImage;

	/// <summary>
	/// Only one of _info and _followerInfo is written per SetFriendInfo call; the other keeps
	/// whatever it last held, so check type to know which one matches the displayed profile.
	/// </summary>
	private MUFriendFollowListItemView.FriendInfo _info;

	private MUFriendJWData.FollowerData _followerInfo;

	private SelectType _type;

	public SelectType type
	{
		get
		{
			return _type;
		}
	}

	public MUFriendFollowListItemView.FriendInfo info
	{
		get
		{
			return _info;
		}
		set
		{
			_info = value;
		}
	}

	public MUFriendJWData.FollowerData followerInfo
	{
		get
		{
			return _followerInfo;
		}
	}

	/// <summary>
	/// The field of view is reset to 120 on every call, whether the camera is being shown or
	/// hidden.
	/// </summary>
	public void SetDrawMode(bool isActive)
	{
		_camera.gameObject.SetActive(isActive);
		_camera.fieldOfView = 120f;
	}

	public void SetApperance(MUActorAppearance appearance)
	{
	}

	public void SetFriendInfo(MUFriendFollowListItemView.FriendInfo info, Action completion)
	{
		_info = info;
		// The series list is passed as null, so the series lookups inside UpdateInfo are skipped.
		// This call returns before loading finishes, so the actor and text setup below runs before
		// completion.
		_profile.UpdateInfo(_info, null, completion);
		List<MUCostumeData> list = new List<MUCostumeData>();
		// MUCostumeData.New can return null; those costumes are dropped, so the actor can show
		// fewer costumes than the profile icons.
		foreach (MUCostumeMasterData costumeInfo in _info.friendData.costumeInfoList)
		{
			MUCostumeData costumeData = MUCostumeData.New(costumeInfo);
			if (costumeData != null)
			{
				list.Add(costumeData);
			}
		}
		// One valid costume sets a single appearance, two or more set a two-slot appearances
		// object from the first two, and zero leaves the actor's previous look unchanged.
		if (list.Count == 1)
		{
			MUActorAppearance.Elements elements = new MUActorAppearance.Elements(list[0].appearanceId);
			elements.chara = list[0].actorid;
			_actor.appearance = elements;
		}
		else if (list.Count > 1)
		{
			MUActorAppearances appearances = new MUActorAppearances();
			MUActorAppearance.Elements elements2 = new MUActorAppearance.Elements(list[0].appearanceId);
			MUActorAppearance.Elements elements3 = new MUActorAppearance.Elements(list[1].appearanceId);
			// Only the first slot gets a chara id; the second slot is built from the appearance id
			// alone.
			elements2.chara = list[0].actorid;
			appearances[0] = elements2;
			appearances[1] = elements3;
			_actor.appearances = appearances;
		}
		_userName.text = _info.friendData.nickName;
		_rank.text = _info.friendData.level.ToString();
		_comment.text = _info.friendData.comment;
		// A followed-friend entry always gets the same fixed button label and marks the view as
		// FOLLOW.
		_follow_or_follower_Button.FindChild("Text").GetComponent<Text>().text = "フォローを外す";
		_type = SelectType.FOLLOW;
		if (info.friendData.following)
		{
			_followIconImage.SetActive(true);
		}
		else
		{
			_followIconImage.SetActive(false);
		}
		if (info.friendData.followed)
		{
			_followerIconImage.SetActive(true);
		}
		else
		{
			_followerIconImage.SetActive(false);
		}
	}

	/// <summary>
	/// Follower version of the setup above; the stored entry goes to _followerInfo and the view is
	/// marked FOLLOWER.
	/// </summary>
	public void SetFriendInfo(MUFriendJWData.FollowerData info, Action completion)
	{
		_followerInfo = info;
		_profile.UpdateInfo(_followerInfo, null, completion);
		List<MUCostumeData> list = new List<MUCostumeData>();
		foreach (MUCostumeMasterData costumeInfo in _followerInfo.costumeInfoList)
		{
			MUCostumeData costumeData = MUCostumeData.New(costumeInfo);
			if (costumeData != null)
			{
				list.Add(costumeData);
			}
		}
		if (list.Count == 1)
		{
			MUActorAppearance.Elements elements = new MUActorAppearance.Elements(list[0].appearanceId);
			elements.chara = list[0].actorid;
			_actor.appearance = elements;
		}
		else if (list.Count > 1)
		{
			MUActorAppearances appearances = new MUActorAppearances();
			MUActorAppearance.Elements elements2 = new MUActorAppearance.Elements(list[0].appearanceId);
			MUActorAppearance.Elements elements3 = new MUActorAppearance.Elements(list[1].appearanceId);
			elements2.chara = list[0].actorid;
			appearances[0] = elements2;
			appearances[1] = elements3;
			_actor.appearances = appearances;
		}
		_userName.text = _followerInfo.nickName;
		_rank.text = _followerInfo.level.ToString();
		_comment.text = _followerInfo.comment;
		// The label depends on the follower's following flag, choosing between the two button
		// texts, unlike the fixed label in the other overload.
		_follow_or_follower_Button.FindChild("Text").GetComponent<Text>().text = ((!_followerInfo.following) ? "フォローする" : "フォローを外す");
		_type = SelectType.FOLLOWER;
		if (info.following)
		{
			_followIconImage.SetActive(true);
		}
		else
		{
			_followIconImage.SetActive(false);
		}
		if (info.followed)
		{
			_followerIconImage.SetActive(true);
		}
		else
		{
			_followerIconImage.SetActive(false);
		}
	}

	/// <summary>
	/// Motions are fetched by the actor's current charaId and applied in the callback, so call this
	/// after the appearance has been set.
	/// </summary>
	public void UpdateActorMotion()
	{
		MUActor.GetMotions(_actor.charaId, delegate(MUActor.OverrideMotionDictionary result)
		{
			_actor.actor.SetOverrideMotions(result);
		});
	}

	private void Start()
	{
	}
}
