/*
 * Drives a cast-selection panel that shows one performer's stats and skills. UpdateStatusWindow
 * reads the performer's actor data from the game manager and collects the equipped costumes. It
 * fills the act-skill and singer-skill texts through SingerDetailWindow, picks a series setting
 * only when two equipped costumes share a series, and builds an MUOutputStatus.Status that
 * PerformerDetailWindow renders. Assigning singerList also resets currentSingerData to the first
 * entry. The status-detail button runs whatever action was given through showStatusDetailAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;

public class MUStoryEventSelectCast : MUBaseCanvas {
	[Serializable] 
	public class SingerDetailWindow {
		[SerializeField] private Text _actSkillName;
		[SerializeField] private Text _actSkillSummary;
		[SerializeField] private Text _singerSkillName;
		[SerializeField] private Text _singerSkillSummary;
		[SerializeField] private Text _noneSingerSkillText;

		public string actSkillName { set { this._actSkillName.text = value; } }
		public string actSkillSummary { set { this._actSkillSummary.text = value; } }

		/// <summary>
		/// The singer-skill setters and noneSingerSkillText switch visibility in opposite
		/// directions, so whichever setter runs last decides whether the skill texts or the
		/// fallback message is shown.
		/// </summary>
		public string singerSkillName { 
			set {
				this._singerSkillName.SetActive(true);
				this._noneSingerSkillText.SetActive(false);
				this._singerSkillName.text = value;
			}
		}

		public string singerSkilSummary {
			set {
				this._singerSkillSummary.SetActive(true);
				this._noneSingerSkillText.SetActive(false);
				this._singerSkillSummary.text = value;
			}
		}

		public string noneSingerSkillText {
			set {
				this._noneSingerSkillText.SetActive(true);
				this._singerSkillName.SetActive(false);
				this._singerSkillSummary.SetActive(false);
				this._noneSingerSkillText.text = value;
			}
		}

		public void SetSingerSkillInfo(string skillName, string skillSummary) {
			this.singerSkillName = skillName;
			this.singerSkilSummary = skillSummary;

		}

		/// <summary>
		/// With no arguments it shows a fixed message in place of the singer skill and hides both
		/// the skill name and the summary.
		/// </summary>
		public void SetSingerSkillInfo() {
			this.noneSingerSkillText = "シンガー不在のため\n発動しません";

		}

		public void SetActSkillInfo(string skillName, string skillSummary) {
			this.actSkillName = skillName;
			this.actSkillSummary = skillSummary;

		}



	}


	[Serializable] 
	public class PerformerDetailWindow {
		[SerializeField] private Text _rhythm;
		[SerializeField] private Text _technique;
		[SerializeField] private Text _physical;
		[SerializeField] private Text _charisma;
		[SerializeField] private Text _stageMatchBonus;
		[SerializeField] private Text _eventBonus;


		/// <summary>
		/// Fills only the four base stats, so the stage-match and event bonus labels keep whatever
		/// text they already had.
		/// </summary>
		public void SetInfo(int actorId) {
			MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)actorId);

			this._rhythm.text = actorData.rhythm.ToString();
			this._technique.text = actorData.technique.ToString();
			this._physical.text = actorData.physical.ToString();
			this._charisma.text = actorData.charisma.ToString();
		}

		public void SetInfo(MUOutputStatus.Status status) {

			this._rhythm.text = status.rhythm.ToString();
			this._technique.text = status.technique.ToString();
			this._physical.text = status.physical.ToString();
			this._charisma.text = status.charisma.ToString();
			// Shows fixed highlighted text when the costume-match bonus applies and a fixed
			// fallback otherwise; the event label uses the status text only when the event bonus
			// is set.
			this._stageMatchBonus.text = status.isStageMatchBonus ? "衣装パラメータ <color=orange>30%アップ</color>" : "なし";
			this._eventBonus.text = status.isEventBonus ? status.eventBonusText : "なし";

		}
		
	}


	[SerializeField] private SingerDetailWindow _singerDetailWindow;
	[SerializeField] private PerformerDetailWindow _performerDetailWindow;
	[SerializeField] private GameObject _skillWindow;
	[SerializeField] private GameObject _statusWindow;
	[SerializeField] private GameObject _performanceButton;
	[SerializeField] private GameObject _boostItemButton;

	private MUSelectPerformanceJWData.PlayNPCSingerData _npcSinger;
	private JWDataList<MUSelectPerformanceJWData.PlaySingerList> _singerList;


	private MUSelectPerformanceJWData.PlaySingerList _currentSingerData;

	private Action _showStatusDetailAction;


	/// <summary>
	/// Any nonzero value shows the button, so 1 or 2 both show it and only 0 hides it.
	/// </summary>
	public void BoostItemActive(int isActive) { this._boostItemButton.SetActive(isActive != 0); }


	public MUStoryEventSelectCast.PerformerDetailWindow performerDetailWindow { get { return this._performerDetailWindow; } }

	public MUSelectPerformanceJWData.PlayNPCSingerData npcSinger { get { return _npcSinger; } set { _npcSinger = value; } }

	public JWDataList<MUSelectPerformanceJWData.PlaySingerList> singerList { 
		get { return this._singerList; } 
		set { 
			this._singerList = value;
			// Reads index 0 on assignment, so the list is expected to hold at least one entry.
			this._currentSingerData = this._singerList[0];
		} 
	}

	public MUSelectPerformanceJWData.PlaySingerList currentSingerData { get { return _currentSingerData; } set { _currentSingerData = value; } }


	public void UpdateStatusWindow(int performerId, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, MUStarAttr attr,
		JWDataList<MUSelectPerformanceJWData.EventSpecialData> eventSpecialList,
		MUSelectPerformanceJWData.PlayNPCSingerData data) {

		MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData(performerId);
		List<MUCostumeData> costumeDatas = new List<MUCostumeData>();

		// A costume id of 0 marks an empty slot and is skipped, so costumeDatas can hold fewer
		// entries than there are slots.
		foreach(int costumeId in actorData.costumes) {
			if (costumeId != 0) costumeDatas.Add(MUGameManager.instance.ownUserData.costumes.AtId(costumeId));
		}

		// Each non-passive skill overwrites the act-skill texts, so the last one found across all
		// costumes is shown; with none, the texts stay as they were.
		foreach(MUCostumeData data1 in costumeDatas) {
			foreach(MUSkillData skill in data1.skills) {
				if(skill.isPassiveSkill == false) {
					this._singerDetailWindow.SetActSkillInfo(skill.name, skill.summary);
				}
			}
		}

		// The singer skill always comes from the NPC singer passed in, which is read directly and
		// so is expected to be non-null.
		_singerDetailWindow.SetSingerSkillInfo(data.skill.name, data.skill.summary);

		MUCostumeSettingJWData.CostumeSettingSeriesListInfo sSetting = null;
		// A series setting is used only when exactly two costumes share a series id; series 5 and
		// 5 match, while 5 and 7 leave sSetting null. If several entries carry that id, the last
		// one wins.
		if(costumeDatas.Count == 2 &&  costumeDatas[0].seriesid == costumeDatas[1].seriesid) {
			foreach(MUCostumeSettingJWData.CostumeSettingSeriesListInfo info in seriesList.result) {
				if(info.costumeseriesid == costumeDatas[0].seriesid) {
					sSetting = info;
				}
			}
		}

		MUOutputStatus.Status status = new MUOutputStatus.Status(actorData, actorData.costumes, sSetting, attr, eventSpecialList);

		_performerDetailWindow.SetInfo(status);
	}

	public Action showStatusDetailAction { set { _showStatusDetailAction = value; } }

	public void ShowStatusDetailButton() {
		// Runs the action given through showStatusDetailAction, so it must be assigned before the
		// button is pressed.
		this._showStatusDetailAction();
	}
}
