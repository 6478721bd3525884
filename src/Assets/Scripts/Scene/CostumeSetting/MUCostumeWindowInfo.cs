/*
 * Fills costume screen panels with text, icons and gauges from costume data. ActorInfo shows an
 * actor's current stats and skills, then a preview of the stats after a costume change, marking
 * each difference in colour. CostumeWindow fills one costume's detail panel from owned data,
 * master data, reinforce results or a comparison with another costume. CostumeWindowInfo is the
 * list-item model around one MUCostumeData, and CostumeType is the slot kind. Each icon is loaded
 * through UUResources from "icon/ch" plus the zero-padded appearanceId, and the last three digits
 * of appearanceId choose the slot. ActorInfo.SetInfo must run before SetInfoMath, because the
 * preview compares against the stats SetInfo stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UU;

//MUCostumeWindowInfo
[Serializable]
public class MUCostumeWindowInfo : MonoBehaviour
{

	/// <summary>
	/// Holds two parallel sets of UI references. The underscore-prefixed set is written only by
	/// SetInfo and shows the current state, and the plain-named set is written only by SetInfoMath
	/// and shows the preview. beforest links the two: SetInfo computes it and SetInfoMath compares
	/// against it.
	/// </summary>
	[Serializable]
	public class ActorInfo
	{

		/// <summary>
		/// Current-state group: filled by SetInfo from the costumes the actor wears now.
		/// </summary>
		[SerializeField]
		private Text _rhythm;
		[SerializeField]
		private Text _technique;
		[SerializeField]
		private Text _physical;
		[SerializeField]
		private Text _performance;
		[SerializeField]
		private Text _singerSkillNameText;
		[SerializeField]
		private Text _singerSkillDetailText;
		[SerializeField]
		private Text _acrobatSkillNameText;
		[SerializeField]
		private Text _acrobatSkillDetailText;
		[SerializeField]
		private MUItemIcon _mainicon;
		[SerializeField]
		private MUItemIcon _subicon;
		[SerializeField]
		private GameObject _singerskillobject;
		[SerializeField]
		private GameObject _acrobatskillobject;
		[SerializeField]
		private GameObject _setbonusimage;


		/// <summary>
		/// Preview group: filled by SetInfoMath after the selected costume has been applied to the
		/// actor info.
		/// </summary>
		[SerializeField]
		private Text rhythm;
		[SerializeField]
		private Text technique;
		[SerializeField]
		private Text physical;
		[SerializeField]
		private Text performance;
		[SerializeField]
		private Text singerSkillNameText;
		[SerializeField]
		private Text singerSkillDetailText;
		[SerializeField]
		private Text acrobatSkillNameText;
		[SerializeField]
		private Text acrobatSkillDetailText;
		[SerializeField]
		private MUItemIcon mainicon;
		[SerializeField]
		private MUItemIcon subicon;
		[SerializeField]
		private GameObject singerskillobject;
		[SerializeField]
		private GameObject acrobatskillobject;
		[SerializeField]
		private GameObject setbonusimage;
		/// <summary>
		/// Stats of the worn costumes, set by SetInfo and used by SetInfoMath as the baseline for
		/// every difference it shows.
		/// </summary>
		MUOutputStatus.Status beforest;
		/// <summary>
		/// Stats after the previewed change, computed in SetInfoMath and compared field by field
		/// with beforest.
		/// </summary>
		MUOutputStatus.Status afterst;


		/// <summary>
		/// Works through the actor's worn costumes in order. Each skill overwrites the texts of its
		/// kind, so the last passive skill across all costumes fills the singer texts and the last
		/// non-passive one fills the acrobat texts. The skill objects are only switched on here and
		/// never switched off.
		/// </summary>
		public void SetInfo(MUCostumeSettingScene.CostumeSettingActorInfo actorinfo, MUCostumeSettingJWData.CostumeSettingSeriesList series)
		{
			if(actorinfo.issetbonus)
			{
				// The series bonus entry is looked up by the first worn costume's seriesid, so
				// index 0 must exist when issetbonus is true. If no series matches, FirstOrDefault
				// gives null, the same value the non-bonus branch passes.
				var mmm = series.result.FirstOrDefault(d => d.costumeseriesid == actorinfo.currentcostumesdata[0].seriesid);
				beforest = new MUOutputStatus.Status(actorinfo.currentcostumesid,mmm);
			}
			else
			{
				beforest = new MUOutputStatus.Status(actorinfo.currentcostumesid,null);
			}
			// The icon requests are collected here and started together after the loop. The sub
			// icon is hidden first and reappears only when an icon for index 1 or higher loads.
			var downloadRequests = new List<UUResources.IRequest>();
			_subicon.gameObject.SetActive(false);
			for (int i = 0; i < actorinfo.currentcostumesdata.Count; i++)
			{
				for (int j = 0; j < actorinfo.currentcostumesdata[i].skills.Length; j++)
				{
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
				// Index 0 goes to the main icon. Every later index targets the same sub icon, so
				// with three costumes the callback that runs last decides which sprite stays.
				if (i == 0)
				{
					downloadRequests.Add(new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", GetResourceid(actorinfo.currentcostumesdata[i])),
																 result =>
					                                             {
																	 // Only code 0 assigns a sprite. On any other code
																	 // the icon keeps its previous image.
																	 if (result.code == 0)
																	 {
																		 Vector2 spriteSize = new Vector2(result.asset.width, result.asset.height);
																		 // The sprite spans the whole texture, with its pivot
																		 // at the centre (0.5, 0.5).
																		 Sprite spritev = Sprite.Create(result.asset, new Rect(Vector2.zero, spriteSize), Vector2.one / 2);
																		 _mainicon.mainImage = spritev;
																	 }
					                                             }));
				}
				else
				{
					downloadRequests.Add(new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", GetResourceid(actorinfo.currentcostumesdata[i])),
																 result =>
					                                             { 
																	 if (result.code == 0)
																	 {
																		 Vector2 spriteSize = new Vector2(result.asset.width, result.asset.height);
																		 Sprite spritev = Sprite.Create(result.asset, new Rect(Vector2.zero, spriteSize), Vector2.one / 2);
																		 _subicon.gameObject.SetActive(true);
																		 _subicon.mainImage = spritev;
																	 }
					                                             }));
				}
			}
			// Sprites are assigned in the request callbacks, not in the loop above, so the icons
			// are set only through this group load.
			UUResources.RequestGroup.LoadGroup(downloadRequests.ToArray());
			if (actorinfo.issetbonus)
			{
				_setbonusimage.SetActive(true);
			}
			else
			{
				_setbonusimage.SetActive(false);
			}

			_rhythm.text = beforest.rhythm.ToString();
			_technique.text = beforest.technique.ToString();
			_physical.text = beforest.physical.ToString();
			// The performance field shows the charisma value.
			_performance.text = beforest.charisma.ToString();
		}
		//値をプレビューする為の関数
		public void SetInfoMath(MUCostumeSettingScene.CostumeSettingActorInfo actorinfo, CostumeWindowInfo info_,CostumeType current,MUCostumeSettingJWData.CostumeSettingSeriesList series)
		{
			// CostumeChange changes the caller's actorinfo in place, applying the selected item to
			// the given slot. Everything below therefore reads the post-change costumes and ids.
			actorinfo.CostumeChange(current, info_,actorinfo.costumes);
			if (actorinfo.issetbonus)
			{
				setbonusimage.SetActive(true);
				// The lookup runs after CostumeChange, so the series comes from the first costume
				// of the changed set, not the worn one.
				var mmm = series.result.FirstOrDefault(d => d.costumeseriesid == actorinfo.currentcostumesdata[0].seriesid);
				afterst = new MUOutputStatus.Status(actorinfo.currentselectcostumeid(), mmm);

			}
			else
			{
				setbonusimage.SetActive(false);
				afterst = new MUOutputStatus.Status(actorinfo.currentselectcostumeid(), null);
			}

			var downloadRequests = new List<UUResources.IRequest>();
			// Same icon scheme as SetInfo, but aimed at the preview icons: index 0 to mainicon,
			// later indexes to subicon.
			subicon.gameObject.SetActive(false);
			for (int i = 0; i < actorinfo.currentcostumesdata.Count; i++)
			{
				for (int j = 0; j < actorinfo.currentcostumesdata[i].skills.Length; j++)
				{
					if (actorinfo.currentcostumesdata[i].skills[j].isPassiveSkill)
					{
						if (singerskillobject != null)
						{
							singerskillobject.SetActive(true);
						}
						if (singerSkillNameText != null)
						{
							singerSkillNameText.text = actorinfo.currentcostumesdata[i].skills[j].name;
						}
						if (singerSkillDetailText != null)
						{
							singerSkillDetailText.text = actorinfo.currentcostumesdata[i].skills[j].summary;
						}
					}
					else
					{
						if (acrobatskillobject != null)
						{
							acrobatskillobject.SetActive(true);
						}
						if (acrobatSkillNameText != null)
						{
							acrobatSkillNameText.text = actorinfo.currentcostumesdata[i].skills[j].name;
						}
						if (acrobatSkillDetailText != null)
						{
							acrobatSkillDetailText.text = actorinfo.currentcostumesdata[i].skills[j].summary;
						}
					}

				}
				if (i == 0)
				{
					downloadRequests.Add(new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", GetResourceid(actorinfo.currentcostumesdata[i])),
																 result =>
					                                             {
																	 if (result.code == 0)
																	 {
																		 Vector2 spriteSize = new Vector2(result.asset.width, result.asset.height);
																		 Sprite spritev = Sprite.Create(result.asset, new Rect(Vector2.zero, spriteSize), Vector2.one / 2);
																		 mainicon.mainImage = spritev;
																	 }
					                                             }));
				}
				else
				{
					downloadRequests.Add(new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", GetResourceid(actorinfo.currentcostumesdata[i])),
																 result =>
					                                             {
																	 if (result.code == 0)
																	 {
																		 Vector2 spriteSize = new Vector2(result.asset.width, result.asset.height);
																		 Sprite spritev = Sprite.Create(result.asset, new Rect(Vector2.zero, spriteSize), Vector2.one / 2);
																		 subicon.gameObject.SetActive(true);
																		 subicon.mainImage = spritev;
																	 }
					                                             }));
				}

			}
			// Each of the four stats below uses one rule. A gain shows cyan with an explicit plus,
			// a loss shows red with the minus sign carried by the negative number, and no change
			// shows the plain value.
			UUResources.RequestGroup.LoadGroup(downloadRequests.ToArray());
			// Example: before 120, after 135 gives "135(<color=cyan>+15</color>)". Before 120,
			// after 110 gives "110(<color=red>-10</color>)".
			if (afterst.rhythm > beforest.rhythm)
			{
				rhythm.text = string.Format("{0}(<color=cyan>+{1}</color>)", afterst.rhythm, afterst.rhythm - beforest.rhythm);
			}
			else if (afterst.rhythm == beforest.rhythm)
			{
				rhythm.text = afterst.rhythm.ToString();
			}
			else
			{
				rhythm.text = string.Format("{0}(<color=red>{1}</color>)", afterst.rhythm, afterst.rhythm - beforest.rhythm);
			}

			if (afterst.technique > beforest.technique)
			{
				technique.text = string.Format("{0}(<color=cyan>+{1}</color>)", afterst.technique, afterst.technique - beforest.technique);
			}
			else if (afterst.technique == beforest.technique)
			{
				technique.text = afterst.technique.ToString();
			}
			else
			{
				technique.text = string.Format("{0}(<color=red>{1}</color>)", afterst.technique, afterst.technique - beforest.technique);
			}

			if (afterst.physical > beforest.physical)
			{
				physical.text = string.Format("{0}(<color=cyan>+{1}</color>)", afterst.physical, afterst.physical - beforest.physical);
			}
			else if (afterst.physical == beforest.physical)
			{
				physical.text = afterst.physical.ToString();
			}
			else
			{
				physical.text = string.Format("{0}(<color=red>{1}</color>)", afterst.physical, afterst.physical - beforest.physical);
			}

			if (afterst.charisma > beforest.charisma)
			{
				// Charisma is shown in the performance field, matching SetInfo.
				performance.text = string.Format("{0}(<color=cyan>+{1}</color>)", afterst.charisma, afterst.charisma - beforest.charisma);
			}
			else if (afterst.charisma == beforest.charisma)
			{
				performance.text = afterst.charisma.ToString();
			}
			else
			{
				performance.text = string.Format("{0}(<color=red>{1}</color>)", afterst.charisma, afterst.charisma - beforest.charisma);
			}
		}
		/// <summary>
		/// D9 zero-pads to at least nine digits and never truncates. appearanceId 1201 gives
		/// "ch000001201". This naming must match the asset names under "icon", and the same code is
		/// repeated in CostumeWindow and CostumeWindowInfo.
		/// </summary>
		public string GetResourceid(MUCostumeData basedata)
		{
			string aidStr = string.Format("{0:D9}", basedata.appearanceId);
			return "ch" + aidStr;
		}
	}

	/// <summary>
	/// Detail panel for a single costume. Most overloads null-check each reference so that prefabs
	/// without some parts can share this class. The reinforce overload writes the four stat texts
	/// without a check, and the two-argument MUCostumeData overload toggles the gauge and level row
	/// without one.
	/// </summary>
	[Serializable]
	public class CostumeWindow
	{
		[SerializeField]
		private Text _costumeName;
		[SerializeField]
		private Text _costumeCharactorName;
		[SerializeField]
		private Text _currentLevel;
		[SerializeField]
		private Text _maxLevel;
		[SerializeField]
		private Text _rhythmValue;
		[SerializeField]
		private Text _techniqueValue;
		[SerializeField]
		private Text _physicalValue;
		[SerializeField]
		private Text _charismaValue;
		[SerializeField]
		private Text _singerSkillName;
		[SerializeField]
		private Text _singerSkillSummary;
		[SerializeField]
		private Text _acrobatSkillName;
		[SerializeField]
		private Text _acrobatSkillSummary;
		[SerializeField]
		private MUItemIcon _costumeIcon;
		[SerializeField]
		private MUUIGauge _expGauge;
		[SerializeField]
		private GameObject _singerskillobject;
		[SerializeField]
		private GameObject _acrobatskillobject;
		[SerializeField]
		private GameObject _levelparent;
		[SerializeField]
		private Image _costumetype;
		[SerializeField]
		private Image _attributeicon;
		[SerializeField]
		private Text _attText;
		/// <summary>
		/// The attribute and slot sprites below are chosen by SetAttributeIcon and
		/// SetCostumeTypeIcon.
		/// </summary>
		[SerializeField]
		private Sprite hibikiicon;
		[SerializeField]
		private Sprite mizuicon;
		[SerializeField]
		private Sprite soraicon;
		[SerializeField]
		private Sprite seticon;
		[SerializeField]
		private Sprite bottomsicon;
		[SerializeField]
		private Sprite topsicon;

		/// <summary>
		/// Fills the panel, then shows or hides the exp gauge and level row together. Neither is
		/// null-checked here, so this overload needs both assigned.
		/// </summary>
		public void SetInfo(MUCostumeData info_, bool b)
		{
			SetInfo(info_);
			_expGauge.SetActive(b);
            _levelparent.SetActive(b);
		}

		/// <summary>
		/// Only the three listed attributes are handled. Any other value leaves the sprite and
		/// label as they were.
		/// </summary>
		private void SetAttributeIcon(MUStarAttr att)
		{
			switch (att)
			{
				case MUStarAttr.Hibiki:
				_attributeicon.sprite = hibikiicon;
				_attText.text = "響属性";
				break;
				case MUStarAttr.Mizu:
				_attributeicon.sprite = mizuicon;
				_attText.text = "水属性";
				break;
				case MUStarAttr.Sora:
				_attributeicon.sprite = soraicon;
				_attText.text = "宙属性";
				break;

			}

		}

		/// <summary>
		/// Classifies by the last three digits of aid. 1350 gives 350, so bottoms; 1201 gives 201,
		/// so tops; 1099 gives 99, so set. These thresholds match CostumeWindowInfo.costumeType and
		/// must stay in step with it.
		/// </summary>
		private void SetCostumeTypeIcon(ulong aid)
		{
			var jja = aid % 1000;
			if (jja >= 300)
			{
				_costumetype.sprite = bottomsicon;
			}
			else if (jja >= 200)
			{
				_costumetype.sprite = topsicon;
			}
			else
			{
				_costumetype.sprite = seticon;
			}
		}
		/// <summary>
		/// Owned-costume view: shows the plain values, with no comparison.
		/// </summary>
		public void SetInfo(MUCostumeData info_)
		{
			if (_costumeName != null)
			{
				_costumeName.text = info_.name;
			}
			if (_costumeCharactorName != null)
			{
				_costumeCharactorName.text = MUChara.Infos.GetName(info_.actorid);
			}
			if (_costumetype != null)
			{
				SetCostumeTypeIcon(info_.appearanceId);
			}
			if (_attributeicon != null)
			{
				SetAttributeIcon(info_.starAttr);
			}

			if (_currentLevel != null)
			{
				_currentLevel.text = info_.level.ToString();
			}
			if (_maxLevel != null)
			{
				_maxLevel.text = info_.maxlevel.ToString();
			}
			if (_rhythmValue != null)
			{
				_rhythmValue.text = info_.rhythm.ToString();
			}
			if (_techniqueValue != null)
			{
				_techniqueValue.text = info_.technique.ToString();
			}
			if (_physicalValue != null)
			{
				_physicalValue.text = info_.physical.ToString();
			}
			if (_charismaValue != null)
			{
				_charismaValue.text = info_.charisma.ToString();
			}
			// As in ActorInfo, the last skill of each kind wins, and skill objects are only ever
			// activated.
			for (int i = 0; i < info_.skills.Length; i++)
			{
				if (info_.skills[i].isPassiveSkill)
				{
					if (_singerskillobject != null)
					{
						_singerskillobject.SetActive(true);
					}
					if (_singerSkillName != null)
					{
						_singerSkillName.text = info_.skills[i].name;
					}
					if (_singerSkillSummary != null)
					{
						_singerSkillSummary.text = info_.skills[i].summary;
					}
				}
				else
				{
					if (_acrobatskillobject != null)
					{
						_acrobatskillobject.SetActive(true);
					}
					if (_acrobatSkillName != null)
					{
						_acrobatSkillName.text = info_.skills[i].name;
					}
					if (_acrobatSkillSummary != null)
					{
						_acrobatSkillSummary.text = info_.skills[i].summary;
					}
				}
			}

			if (_costumeIcon != null)
			{
				UUResources.RequestGroup.LoadGroup(new List<UUResources.IRequest>
                                                   {
                                                       new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", GetResourceid(info_)),
                                                                                          result =>
                                                                                          {
                                                                                              if (result.code == 0)
                                                                                              {
                                                                                                  Vector2 spriteSize = new Vector2(result.asset.width, result.asset.height);
                                                                                                  Sprite spritev = Sprite.Create(result.asset, new Rect(Vector2.zero, spriteSize), Vector2.one / 2);
                                                                                                  _costumeIcon.mainImage = spritev;
                                                                                              }
                                                                                          })
                                                   }.ToArray());
				// The rarity stars are set straight away. The icon image arrives later, in its
				// callback.
				_costumeIcon.SetStar(info_.rarity);
			}

			if (_expGauge != null)
			{
				// The bar runs from 0 to nextExp and is filled to exp. Below the cap the label is
				// "あと" plus the remaining amount: nextExp 500 and exp 320 give "あと180". At
				// maxlevel the label reads MAX.
				_expGauge.BarSettingUpdate(0, info_.nextExp);
				if (info_.level == info_.maxlevel)
				{
					_expGauge.SetText("MAX");
				}
				else
				{
					_expGauge.SetText("あと" + (info_.nextExp - info_.exp));
				}
				_expGauge.SetBarValue(info_.exp);
			}
		}
		/// <summary>
		/// Master-data view. This data gives the gauge no exp figures, so it shows a fixed 0 of 100
		/// with 100 remaining. With isProfile true the gauge is hidden instead.
		/// </summary>
		public void SetInfo(MUCostumeMasterData info_,bool isProfile=false)
		{
			if (_costumeName != null)
			{
				_costumeName.text = info_.name;
			}
			if (_costumeCharactorName != null)
			{
				_costumeCharactorName.text = MUChara.Infos.GetName(info_.actorId);
			}
			if (_costumetype != null)
			{
				SetCostumeTypeIcon(info_.appearanceId);
			}
			if (_attributeicon != null)
			{
				SetAttributeIcon(info_.starAttr);
			}

			if (_currentLevel != null)
			{
				_currentLevel.text = info_.level.ToString();
			}
			if (_maxLevel != null)
			{
				_maxLevel.text = info_.maxLevel.ToString();
			}
			if (_rhythmValue != null)
			{
				_rhythmValue.text = info_.rhythm.ToString();
			}
			if (_techniqueValue != null)
			{
				_techniqueValue.text = info_.technique.ToString();
			}
			if (_physicalValue != null)
			{
				_physicalValue.text = info_.physical.ToString();
			}
			if (_charismaValue != null)
			{
				_charismaValue.text = info_.charisma.ToString();
			}
			for (int i = 0; i < info_.skills.Length; i++)
			{
				if (info_.skills[i].isPassiveSkill)
				{
					if (_singerskillobject != null)
					{
						_singerskillobject.SetActive(true);
					}
					if (_singerSkillName != null)
					{
						_singerSkillName.text = info_.skills[i].name;
					}
					if (_singerSkillSummary != null)
					{
						_singerSkillSummary.text = info_.skills[i].summary;
					}
				}
				else
				{
					if (_acrobatskillobject != null)
					{
						_acrobatskillobject.SetActive(true);
					}
					if (_acrobatSkillName != null)
					{
						_acrobatSkillName.text = info_.skills[i].name;
					}
					if (_acrobatSkillSummary != null)
					{
						_acrobatSkillSummary.text = info_.skills[i].summary;
					}
				}
			}

			if (_costumeIcon != null)
			{
				UUResources.RequestGroup.LoadGroup(new List<UUResources.IRequest>
				                                   {
					new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", GetResourceid(info_)),
					                                   result =>
					                                   {
						if (result.code == 0)
						{
							Vector2 spriteSize = new Vector2(result.asset.width, result.asset.height);
							Sprite spritev = Sprite.Create(result.asset, new Rect(Vector2.zero, spriteSize), Vector2.one / 2);
							_costumeIcon.mainImage = spritev;
						}
					})
				}.ToArray());
				_costumeIcon.SetStar(info_.rarity);
			}

			if (_expGauge != null)
			{
				if (!isProfile)
				{
					_expGauge.BarSettingUpdate(0, 100);
					_expGauge.SetBarValue(0);
					_expGauge.SetText("あと" + 100);
				}
				else
				{
					_expGauge.SetActive(false);
				}
			}
		}
		/// <summary>
		/// Reinforce preview. Name, icons, skills and the exp gauge come from status.before. The
		/// level and the four stats come from the after values.
		/// </summary>
		public void SetInfo(MUCostumeReinforceMaterialListWindow.CostumeStatus status)
		{
			if(_costumetype != null)
			{
				SetCostumeTypeIcon(status.before.appearanceId);
			}
			if (_attributeicon != null)
			{
				SetAttributeIcon(status.before.starAttr);
			}
			if (_costumeName != null)
			{
				_costumeName.text = status.before.name;
			}
			if (_costumeCharactorName != null)
			{
				_costumeCharactorName.text = MUChara.Infos.GetName(status.before.actorid);
			}

			if (_currentLevel != null)
			{
				// The highlight decision compares status.after.level with the before level, while
				// the text shows status.afterlevel.
				if(status.after.level>status.before.level)
				{
					_currentLevel.text = "<color=cyan>"+status.afterlevel+"</color>";
				}
				else
				{
					_currentLevel.text = status.afterlevel.ToString();
				}

			}
			if (_maxLevel != null)
			{
				_maxLevel.text = status.before.maxlevel.ToString();
			}

			// Each difference is the after value minus the r, t, p or c baseline, written after a
			// literal plus. For example, afterrhythm 150 with r 130 gives
			// "150(+<color=cyan>20</color>)".
			int hensa = status.afterrhythm - status.r;
			_rhythmValue.text = status.afterrhythm.ToString() + "(+<color=cyan>" + hensa + "</color>)";
			hensa = status.aftertec - status.t;
			_techniqueValue.text = status.aftertec.ToString() + "(+<color=cyan>" + hensa + "</color>)";
			hensa = status.afterphysical - status.p;
			_physicalValue.text = status.afterphysical.ToString() + "(+<color=cyan>" + hensa + "</color>)";
			hensa = status.aftercharisma - status.c;
			_charismaValue.text = status.aftercharisma.ToString() + "(+<color=cyan>" + hensa + "</color>)";
			for (int i = 0; i < status.before.skills.Length; i++)
			{
				if (status.before.skills[i].isPassiveSkill)
				{
					if (_singerskillobject != null)
					{
						_singerskillobject.SetActive(true);
					}
					if (_singerSkillName != null)
					{
						_singerSkillName.text = status.before.skills[i].name;
					}
					if (_singerSkillSummary != null)
					{
						_singerSkillSummary.text = status.before.skills[i].summary;
					}
				}
				else
				{
					if (_acrobatskillobject != null)
					{
						_acrobatskillobject.SetActive(true);
					}
					if (_acrobatSkillName != null)
					{
						_acrobatSkillName.text = status.before.skills[i].name;
					}
					if (_acrobatSkillSummary != null)
					{
						_acrobatSkillSummary.text = status.before.skills[i].summary;
					}
				}
			}

			if (_costumeIcon != null)
			{
				UUResources.RequestGroup.LoadGroup(new List<UUResources.IRequest>
				                                   {
					new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", GetResourceid(status.before)),
					                                   result =>
					                                   {
						if (result.code == 0)
						{
							// Uses the ToSprite extension here, while the other overloads build
							// the sprite with Sprite.Create.
							_costumeIcon.mainImage = result.asset.ToSprite();
						}
					})
				}.ToArray());
				_costumeIcon.SetStar(status.before.rarity);
			}

			if (_expGauge != null)
			{
				_expGauge.BarSettingUpdate(0, status.before.nextExp);
				if (status.before.level == status.before.maxlevel)
				{
					_expGauge.SetText("MAX");
				}
				else
				{
					_expGauge.SetText("あと" + (status.before.nextExp - status.before.exp));
				}
				_expGauge.SetBarValue(status.before.exp);
			}
		}
		/// <summary>
		/// Comparison view: shows info_ and marks each stat's difference from before, in cyan with
		/// a plus when higher, red when lower, plain when equal. For example, technique 90 against
		/// 100 gives "90(&lt;color=red&gt;-10&lt;/color&gt;)". This overload does not touch the
		/// slot or attribute icons.
		/// </summary>
		public void SetInfo(MUCostumeData info_, MUCostumeData before)
		{
			if (_costumeName != null)
			{
				_costumeName.text = info_.name;
			}
			if (_costumeCharactorName != null)
			{
				_costumeCharactorName.text = MUChara.Infos.GetName(info_.actorid);
			}

			if (_currentLevel != null)
			{
				_currentLevel.text = info_.level.ToString();
			}
			if (_maxLevel != null)
			{
				_maxLevel.text = info_.maxlevel.ToString();
			}

			if (info_.rhythm - before.rhythm > 0)
			{
				_rhythmValue.text = info_.rhythm + "(+<color=cyan>" + (info_.rhythm - before.rhythm) + "</color>)";
			}
			else if (info_.rhythm - before.rhythm < 0)
			{
				_rhythmValue.text = info_.rhythm + "(<color=red>" + (info_.rhythm - before.rhythm) + "</color>)";
			}
			else
			{
				_rhythmValue.text = info_.rhythm.ToString();
			}

			if (info_.technique - before.technique > 0)
			{
				_techniqueValue.text = info_.technique + "(+<color=cyan>" + (info_.technique - before.technique) + "</color>)";
			}
			else if (info_.technique - before.technique < 0)
			{
				_techniqueValue.text = info_.technique + "(<color=red>" + (info_.technique - before.technique) + "</color>)";
			}
			else
			{
				_techniqueValue.text = info_.technique.ToString();
			}

			if (info_.physical - before.physical > 0)
			{
				_physicalValue.text = info_.physical + "(+<color=cyan>" + (info_.physical - before.physical) + "</color>)";
			}
			else if (info_.physical - before.physical < 0)
			{
				_physicalValue.text = info_.physical + "(<color=red>" + (info_.physical - before.physical) + "</color>)";
			}
			else
			{
				_physicalValue.text = info_.physical.ToString();
			}

			if (info_.charisma - before.charisma > 0)
			{
				_charismaValue.text = info_.charisma + "(+<color=cyan>" + (info_.charisma - before.charisma) + "</color>)";
			}
			else if (info_.charisma - before.charisma < 0)
			{
				_charismaValue.text = info_.charisma + "(<color=red>" + (info_.charisma - before.charisma) + "</color>)";
			}
			else
			{
				_charismaValue.text = info_.charisma.ToString();
			}

			for (int i = 0; i < info_.skills.Length; i++)
			{
				if (info_.skills[i].isPassiveSkill)
				{
					if (_singerskillobject != null)
					{
						_singerskillobject.SetActive(true);
					}
					if (_singerSkillName != null)
					{
						_singerSkillName.text = info_.skills[i].name;
					}
					if (_singerSkillSummary != null)
					{
						_singerSkillSummary.text = info_.skills[i].summary;
					}
				}
				else
				{
					if (_acrobatskillobject != null)
					{
						_acrobatskillobject.SetActive(true);
					}
					if (_acrobatSkillName != null)
					{
						_acrobatSkillName.text = info_.skills[i].name;
					}
					if (_acrobatSkillSummary != null)
					{
						_acrobatSkillSummary.text = info_.skills[i].summary;
					}
				}
			}

			if (_costumeIcon != null)
			{
				UUResources.RequestGroup.LoadGroup(new List<UUResources.IRequest>
				                                   {
					new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", GetResourceid(info_)),
					                                   result =>
					                                   {
						if (result.code == 0)
						{
							Vector2 spriteSize = new Vector2(result.asset.width, result.asset.height);
							Sprite spritev = Sprite.Create(result.asset, new Rect(Vector2.zero, spriteSize), Vector2.one / 2);
							_costumeIcon.mainImage = spritev;
						}
					})
				}.ToArray());
				_costumeIcon.SetStar(info_.rarity);
			}

			if (_expGauge != null)
			{
				_expGauge.BarSettingUpdate(0, info_.nextExp);
				if (info_.level == info_.maxlevel)
				{
					_expGauge.SetText("MAX");
				}
				else
				{
					_expGauge.SetText("あと" + (info_.nextExp - info_.exp));
				}
				_expGauge.SetBarValue(info_.exp);
			}
		}
		/// <summary>
		/// Same icon naming as ActorInfo.GetResourceid, for owned costume data.
		/// </summary>
		public string GetResourceid(MUCostumeData basedata)
		{
			string aidStr = string.Format("{0:D9}", basedata.appearanceId);
			return "ch" + aidStr;
		}
		/// <summary>
		/// Same naming for master data, so both data kinds resolve to the same icon asset.
		/// </summary>
		public string GetResourceid(MUCostumeMasterData basedata)
		{
			string aidStr = string.Format("{0:D9}", basedata.appearanceId);
			return "ch" + aidStr;
		}
	}

	/// <summary>
	/// List-item model for one owned costume. It caches the skill texts and the icon sprite, and
	/// exposes the costume's stats as properties for the list view.
	/// </summary>
	[Serializable]
	public class CostumeWindowInfo : MUUIListItemView.Info
	{
		private MUCostumeData _basedata;
		/// <summary>
		/// Filled by the icon load callback, so it stays null until a load succeeds. It can also be
		/// set through costumeIconImage.
		/// </summary>
		Sprite costumeicon;

		/// <summary>
		/// Hold the last passive and the last non-passive skill. They stay null if the costume has
		/// no skill of that kind.
		/// </summary>
		public string singerSkillName;
		public string singerSkillSummary;
		public string acrobatSkillName;
		public string acrobatSkillSummary;

		public bool isSelect;
		public bool isSetBonus;

		public CostumeWindowInfo(MUCostumeData data_)
		{
			SetInfo(data_);
		}
		/// <summary>
		/// Takes the costume data without loading an icon. costumeIconImage stays null until
		/// something assigns it.
		/// </summary>
		public CostumeWindowInfo(MUCostumeData data_,int index)
		{
			SetInfoNoImage(data_);
		}

		public MUCostumeData basedata
		{
			get { return _basedata; }
			// Assigning runs the full SetInfo, which starts a new icon load. The skill strings are
			// not cleared first, so a kind missing from the new costume keeps the previous
			// costume's text.
			set { SetInfo(value); }
		}
		public override int id
		{
			// Reports 0 while no costume data is held.
			get { return _basedata != null ? _basedata.id : 0; }
		}
		private void SetInfo(MUCostumeData data_)
		{
			// The load starts before _basedata is assigned. Its callback writes only costumeicon.
			UUResources.RequestGroup.LoadGroup(new List<UUResources.IRequest>
			                                   {
				new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", GetResourceid(data_)),
				                                   result =>
				                                   {
					if (result.code == 0)
					{
						Vector2 spriteSize = new Vector2(result.asset.width, result.asset.height);
						Sprite spritev = Sprite.Create(result.asset, new Rect(Vector2.zero, spriteSize), Vector2.one / 2);
						costumeicon = spritev;
					}
				})
			}.ToArray());
			_basedata = data_;
			for (int i = 0; i < data_.skills.Length; i++)
			{
				if (data_.skills[i].isPassiveSkill)
				{
					singerSkillName = data_.skills[i].name;
					singerSkillSummary = data_.skills[i].summary;
				}
				else
				{
					acrobatSkillName = data_.skills[i].name;
					acrobatSkillSummary = data_.skills[i].summary;
				}
			}
		}
		private void SetInfoNoImage(MUCostumeData data_)
		{
			_basedata = data_;
			for (int i = 0; i < data_.skills.Length; i++)
			{
				if (data_.skills[i].isPassiveSkill)
				{
					singerSkillName = data_.skills[i].name;
					singerSkillSummary = data_.skills[i].summary;
				}
				else
				{
					acrobatSkillName = data_.skills[i].name;
					acrobatSkillSummary = data_.skills[i].summary;
				}
			}
		}
		public string GetResourceid(MUCostumeData basedata)
		{
			string aidStr = string.Format("{0:D9}", basedata.appearanceId);
			return "ch" + aidStr;
		}
		//衣装の種類
		public CostumeType costumeType
		{
			// Uses the same last-three-digit rule as CostumeWindow.SetCostumeTypeIcon. It only
			// ever returns Set, Tops or Bottoms.
			get
			{
				var jja = basedata.appearanceId % 1000;
				if (jja >= 300)
				{
					return CostumeType.Bottoms;
				}
				else if (jja >= 200)
				{
					return CostumeType.Tops;
				}
				else
				{
					return CostumeType.Set;
				}
			}
		}
		//衣装の画像
		public Sprite costumeIconImage
		{
			get { return this.costumeicon; }
			set { this.costumeicon = value; }
		}

		//レベル
		public int currentlevel
		{
			get { return basedata.level; }
		}
		//限度レベル
		public int maxLevel
		{
			get { return basedata.maxlevel; }
		}
		//リズム値
		public int rhythm
		{
			get { return basedata.rhythm; }
		}
		//テクニック値
		public int technique
		{
			get { return basedata.technique; }
		}
		//フィジカル値
		public int physical
		{
			get { return basedata.physical; }
		}
		//パフォーマンス値
		public int charisma
		{
			get { return basedata.charisma; }
		}

		//レア度
		public int rarity
		{
			get { return basedata.rarity; }
		}

		//ステータス合計値
		public int allstatus
		{
			// Sum of the four stats. For example, 100, 80, 60 and 40 give 280.
			get { return basedata.rhythm + basedata.technique + basedata.physical + basedata.charisma; }
		}

		//所持経験値
		public int currentExp
		{
			get { return basedata.exp; }
		}
		//必要経験値
		public int nextExp
		{
			get { return basedata.nextExp; }
		}
	}

	/// <summary>
	/// Slot kinds. costumeType yields Set, Tops or Bottoms, and SetInfoMath takes one as the slot
	/// to change.
	/// </summary>
	public enum CostumeType
	{
		None,
		Set,
		Tops,
		Bottoms,
		All,
	}
}
