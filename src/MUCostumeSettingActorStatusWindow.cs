/*
 * Fills a costume-setting window for one actor: name and reading, one or two costume icons with
 * rarity stars, skill texts and four status numbers, with colors depending on set-bonus state.
 * Callers pass actor info through InitWindowInfo, CastChange or UpdateWindowInfo; each stores it
 * in actorinfo and rebuilds the UI from it. Actor model resources load two ways. CastChange loads
 * and applies them at once, while PreLoadResource only caches them in _muars and _muaomd.
 * UpdateWindowInfo later applies that cache and plays the change rotation, motion and effect, so
 * the preload should finish before it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MUCostumeSettingActorStatusWindow : MonoBehaviour
{
	[Serializable]
	public class StatusText
	{
		[SerializeField]
		private Text _statustext;

		public void SetText(string str, Color textcolor)
		{
			_statustext.text = str;
			_statustext.color = textcolor;
		}
	}

	[SerializeField]
	private StatusText _rhythm;

	[SerializeField]
	private StatusText _technique;

	[SerializeField]
	private StatusText _physical;

	[SerializeField]
	private StatusText _performance;

	[SerializeField]
	private Text _singerSkillNameText;

	[SerializeField]
	private Text _singerSkillDetailText;

	[SerializeField]
	private Text _acrobatSkillNameText;

	[SerializeField]
	private Text _acrobatSkillDetailText;

	[SerializeField]
	private Text _actorName;

	[SerializeField]
	private Text _actorNameRuby;

	[SerializeField]
	private MUItemIcon _mainicon;

	[SerializeField]
	private MUItemIcon _subicon;

	[SerializeField]
	private GameObject _singerskillobject;

	[SerializeField]
	private GameObject _acrobatskillobject;

	[SerializeField]
	private MUCostumeSettingActorController _actorcontroller;

	/// <summary>
	/// Color for the status numbers when the set bonus applies; white is used otherwise.
	/// </summary>
	[SerializeField]
	private Color setbonustextcolor;

	public GameObject _effect;

	public Animator _animator;

	/// <summary>
	/// Series entry cached by GetInfo; UpdateUI clears it after each set-bonus lookup.
	/// </summary>
	private MUCostumeSettingJWData.CostumeSettingSeriesListInfo info;

	public MUCostumeSettingJWData.CostumeSettingSeriesList seriesmaster;

	private MUCostumeSettingScene.CostumeSettingActorInfo actorinfo;

	/// <summary>
	/// Not read or written by any code in this class.
	/// </summary>
	private MUCostumeSettingScene.CostumeSettingActorInfo preloadactorinfo;

	[SerializeField]
	private GameObject _sebonuseffectobject;

	/// <summary>
	/// Resources cached by the preload callback and applied by UpdateWindowInfo; null until a
	/// preload has completed.
	/// </summary>
	private MUActor.ResourceSet _muars;

	private MUActor.OverrideMotionDictionary _muaomd;

	public MUActor.ResourceSet currentActorResourceSet
	{
		get
		{
			return _muars;
		}
	}

	/// <summary>
	/// Index 0 is the main costume and 1 the sub costume, matching the icons built in UpdateUI.
	/// </summary>
	public void OnPressCostumeIcon(int index)
	{
		MUCommonItemInfoDialog.ShowDefaultCDDialog(actorinfo.currentcostumesdata[index], "衣装詳細", "閉じる", null);
	}

	public void SetSeriesMaster(MUCostumeSettingJWData.CostumeSettingSeriesList mdata)
	{
		seriesmaster = mdata;
	}

	/// <summary>
	/// D9 zero-pads to at least nine digits, so appearanceId 123 gives "ch000000123", the icon and
	/// resource name.
	/// </summary>
	public string GetResourceid(MUCostumeData basedata)
	{
		return "ch" + string.Format("{0:D9}", basedata.appearanceId);
	}

	/// <summary>
	/// Expects currentcostumesdata to hold at least one entry, since index 0 is read
	/// unconditionally.
	/// </summary>
	private void UpdateUI()
	{
		_actorName.text = MUChara.Infos.GetName(actorinfo.actorid);
		_actorNameRuby.text = GetCharactorNameRuby(actorinfo.actorid);
		_mainicon.gameObject.SetActive(true);
		List<UUResources.IRequest> list = new List<UUResources.IRequest>();
		// The sprite is assigned only in the load callback on success, while stars are set right
		// away, so the icon can show stars before its image.
		list.Add(new UUResources.Request<Texture2D>(Path.Combine("icon", GetResourceid(actorinfo.currentcostumesdata[0])), delegate(UUResources.Result<Texture2D> result)
		{
			if (result.code == UUResources.ResultCode.Success)
			{
				Vector2 size = new Vector2(result.asset.width, result.asset.height);
				Sprite mainImage = Sprite.Create(result.asset, new Rect(Vector2.zero, size), Vector2.one / 2f);
				_mainicon.mainImage = mainImage;
			}
		}));
		_mainicon.SetStar(actorinfo.currentcostumesdata[0].rarity);
		// The sub icon is shown only when there are exactly two costumes; any other count hides
		// it.
		if (actorinfo.currentcostumesdata.Count == 2)
		{
			_subicon.gameObject.SetActive(true);
			list.Add(new UUResources.Request<Texture2D>(Path.Combine("icon", GetResourceid(actorinfo.currentcostumesdata[1])), delegate(UUResources.Result<Texture2D> result)
			{
				if (result.code == UUResources.ResultCode.Success)
				{
					Vector2 size2 = new Vector2(result.asset.width, result.asset.height);
					Sprite mainImage2 = Sprite.Create(result.asset, new Rect(Vector2.zero, size2), Vector2.one / 2f);
					_subicon.mainImage = mainImage2;
				}
			}));
			_subicon.SetStar(actorinfo.currentcostumesdata[1].rarity);
		}
		else
		{
			_subicon.gameObject.SetActive(false);
		}
		// Both icon requests go out as one group, so the main and sub textures load together.
		UUResources.RequestGroup.LoadGroup(list.ToArray(), string.Empty);
		// Both skill panels start hidden and are re-enabled only if a matching skill is found, so
		// stale skills from the previous actor disappear.
		_singerskillobject.SetActive(false);
		_acrobatskillobject.SetActive(false);
		for (int i = 0; i < actorinfo.currentcostumesdata.Count; i++)
		{
			for (int j = 0; j < actorinfo.currentcostumesdata[i].skills.Length; j++)
			{
				// Every skill overwrites the panel texts, so when several passive or several
				// non-passive skills exist, the last one in costume-then-skill order is shown.
				if (actorinfo.currentcostumesdata[i].skills[j].isPassiveSkill)
				{
					if (_singerskillobject != null)
					{
						_singerskillobject.SetActive(true);
					}
					if (_singerSkillNameText != null)
					{
						_singerSkillNameText.text = actorinfo.currentcostumesdata[i].skills[j].name;
					}
					if (_singerSkillDetailText != null)
					{
						_singerSkillDetailText.text = actorinfo.currentcostumesdata[i].skills[j].summary;
					}
				}
				else
				{
					if (_acrobatskillobject != null)
					{
						_acrobatskillobject.SetActive(true);
					}
					if (_acrobatSkillNameText != null)
					{
						_acrobatSkillNameText.text = actorinfo.currentcostumesdata[i].skills[j].name;
					}
					if (_acrobatSkillDetailText != null)
					{
						_acrobatSkillDetailText.text = actorinfo.currentcostumesdata[i].skills[j].summary;
					}
				}
			}
		}
		MUOutputStatus.Status status;
		// Only the last three digits of appearanceId are tested: 1150 gives 150, below 200, so the
		// set-bonus check is skipped even when issetbonus is true.
		if (actorinfo.currentcostumesdata[0].appearanceId % 1000 < 200)
		{
			_sebonuseffectobject.SetActive(false);
			status = new MUOutputStatus.Status(actorinfo.currentcostumesid, null);
			_rhythm.SetText(string.Empty + status.rhythm, Color.white);
			_technique.SetText(string.Empty + status.technique, Color.white);
			_physical.SetText(string.Empty + status.physical, Color.white);
			_performance.SetText(string.Empty + status.charisma, Color.white);
		}
		else if (actorinfo.issetbonus)
		{
			_sebonuseffectobject.SetActive(true);
			// GetInfo finds the series of the main costume. info is cleared right after, so the
			// next refresh looks up the series again instead of reusing this one.
			status = new MUOutputStatus.Status(actorinfo.currentcostumesid, GetInfo(actorinfo.currentcostumesdata[0].seriesid));
			info = null;
			_rhythm.SetText(string.Empty + status.rhythm, setbonustextcolor);
			_technique.SetText(string.Empty + status.technique, setbonustextcolor);
			_physical.SetText(string.Empty + status.physical, setbonustextcolor);
			_performance.SetText(string.Empty + status.charisma, setbonustextcolor);
		}
		else
		{
			_sebonuseffectobject.SetActive(false);
			status = new MUOutputStatus.Status(actorinfo.currentcostumesid, null);
			_rhythm.SetText(string.Empty + status.rhythm, Color.white);
			_technique.SetText(string.Empty + status.technique, Color.white);
			_physical.SetText(string.Empty + status.physical, Color.white);
			_performance.SetText(string.Empty + status.charisma, Color.white);
		}
	}

	public void AddActorResourcesRequests(List<UUResources.IRequest> requests)
	{
		// The callback applies resources straight to the controller, unlike the preload variant,
		// which only caches them.
		requests.Add(MUActor.GetLoadRequests(actorinfo.currentappearances, MUActSetData.def, delegate(UUResources.ResultCode code, MUActor.ResourceSet ars, MUActor.OverrideMotionDictionary motions)
		{
			_actorcontroller.SetAppearance(ars, motions);
		}));
	}

	public void AddActorResourcesPreRequests(List<UUResources.IRequest> requests, MUActorAppearances app)
	{
		// The callback only stores the loaded set, leaving the displayed actor unchanged until
		// UpdateWindowInfo applies it.
		requests.Add(MUActor.GetLoadRequests(app, MUActSetData.def, delegate(UUResources.ResultCode code, MUActor.ResourceSet ars, MUActor.OverrideMotionDictionary motions)
		{
			_muars = ars;
			_muaomd = motions;
		}));
	}

	public void ActorSetUp(Action<float> progress = null, Action completion = null)
	{
		List<UUResources.IRequest> list = new List<UUResources.IRequest>();
		AddActorResourcesRequests(list);
		UUResources.RequestGroup.LoadGroup(list.ToArray(), delegate
		{
			if (completion != null)
			{
				completion();
			}
		}, delegate(float pv)
		{
			if (progress != null)
			{
				progress(pv);
			}
		});
		// Runs right after the load group is started, not from the completion callback.
		_actorcontroller.UpdateMotion();
	}

	public void PreActorSetUp(MUActorAppearances app, Action<float> progress = null, Action completion = null)
	{
		List<UUResources.IRequest> list = new List<UUResources.IRequest>();
		AddActorResourcesPreRequests(list, app);
		UUResources.RequestGroup.LoadGroup(list.ToArray(), delegate
		{
			if (completion != null)
			{
				completion();
			}
		}, delegate(float pv)
		{
			if (progress != null)
			{
				progress(pv);
			}
		});
		_actorcontroller.UpdateMotion();
	}

	public void InitWindowInfo(MUCostumeSettingScene.CostumeSettingActorInfo info)
	{
		actorinfo = info;
		UpdateUI();
	}

	public void CastChange(MUCostumeSettingScene.CostumeSettingActorInfo info)
	{
		actorinfo = info;
		ActorSetUp();
		UpdateUI();
	}

	public void PreLoadResource(MUCostumeSettingScene.CostumeSettingActorInfo info, Action completion = null)
	{
		PreActorSetUp(info.currentappearances, null, completion);
	}

	public void UpdateWindowInfo(MUCostumeSettingScene.CostumeSettingActorInfo info)
	{
		actorinfo = info;
		// Applies whatever PreLoadResource last cached; without a finished preload this is the
		// previous set or null.
		_actorcontroller.SetAppearance(_muars, _muaomd);
		CostumeChangeAnimation();
		CostumeChangeMotion();
		StartCoroutine(CostumeChangeEffect());
		UpdateUI();
	}

	/// <summary>
	/// While info is non-null it is returned as is, whatever seriesid is passed; FirstOrDefault
	/// yields null when no entry matches.
	/// </summary>
	public MUCostumeSettingJWData.CostumeSettingSeriesListInfo GetInfo(int seriesid)
	{
		if (info == null)
		{
			info = seriesmaster.result.FirstOrDefault((MUCostumeSettingJWData.CostumeSettingSeriesListInfo d) => d.costumeseriesid == seriesid);
		}
		return info;
	}

	private void CostumeChangeAnimation()
	{
		// iTween's RotateBy counts in full turns, so y = 1 spins the actor one local 360° turn
		// over 0.4 seconds.
		iTween.RotateBy(_actorcontroller.gameObject, iTween.Hash("y", 1, "time", 0.4f, "easeType", iTween.EaseType.easeOutQuad, "islocal", true));
	}

	private void CostumeChangeMotion()
	{
		// The integer Random.Range excludes the maximum, so one of actor_motion_1 to
		// actor_motion_4 is played.
		_animator.Play("actor_motion_" + UnityEngine.Random.Range(1, 5));
	}

	private IEnumerator CostumeChangeEffect()
	{
		// Disabling, waiting one frame and re-enabling makes the effect object go through a fresh
		// enable each time.
		_effect.SetActive(false);
		yield return null;
		_effect.SetActive(true);
		yield return 0;
	}

	private string GetCharactorNameRuby(int charaid)
	{
		// Ids 1 through 8 have a fixed reading string; any other id gets an empty string, leaving
		// the reading label blank.
		switch (charaid)
		{
		case 1:
			return "たてがみ もも";
		case 2:
			return "きたさき あやり";
		case 3:
			return "さくま ななせ";
		case 4:
			return "くろと ましろ";
		case 5:
			return "まほろば ゆら";
		case 6:
			return "こもり わおん";
		case 7:
			return "ほてい はつひ";
		case 8:
			return "みつめ なお";
		default:
			return string.Empty;
		}
	}
}
