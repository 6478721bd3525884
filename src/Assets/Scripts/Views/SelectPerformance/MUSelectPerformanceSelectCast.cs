/*
 * Fills the cast screen's skill and status windows for a chosen performer and forwards button
 * presses to callbacks set by the owner. UpdateStatusWindow reads the performer's costumes from
 * the user data and shows their active skill. It also shows the singer skill of the current
 * singer, of the event NPC singer, or none. When both costumes share a series, it passes that
 * series entry to the status calculation. Setting singerList picks its first entry as the current
 * singer, which UpdateStatusWindow reads later.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// ステージセレクト画面の編成（シンガーとパフォーマーを決めて公演に進む）キャンバス
/// </summary>
public class MUSelectPerformanceSelectCast : MUBaseCanvas
{
	[Serializable]
	public class SingerDetailWindow
	{
		[SerializeField]
		private Text _actSkillName = null;

		[SerializeField]
		private Text _actSkillSummary = null;

		[SerializeField]
		private Text _singerSkillName = null;

		[SerializeField]
		private Text _singerSkillSummary = null;

		[SerializeField]
		private Text _noneSingerSkillText = null;

		public void SetActSkillInfo(string skillName, string skillSummary)
		{
			_actSkillName.text = skillName;
			_actSkillSummary.text = skillSummary;
		}

		public void SetSingerSkillInfo(string skillName, string skillSummary)
		{
			// Turns the named skill texts back on and hides the no-singer notice, undoing the
			// no-argument overload below.
			UUExt.SetActive(_singerSkillName, true);
			UUExt.SetActive(_singerSkillSummary, true);
			UUExt.SetActive(_noneSingerSkillText, false);
			_singerSkillName.text = skillName;
			_singerSkillSummary.text = skillSummary;
		}

		/// <summary>
		/// The no-singer variant hides the skill name and summary and shows the fixed notice in
		/// their place.
		/// </summary>
		public void SetSingerSkillInfo()
		{
			UUExt.SetActive(_noneSingerSkillText, true);
			UUExt.SetActive(_singerSkillName, false);
			UUExt.SetActive(_singerSkillSummary, false);
			_noneSingerSkillText.text = "シンガー不在のため\n発動しません";
		}
	}

	[Serializable]
	public class PerformerDetailWindow
	{
		[SerializeField]
		private Text _rhythm = null;

		[SerializeField]
		private Text _technique = null;

		[SerializeField]
		private Text _physical = null;

		[SerializeField]
		private Text _charisma = null;

		[SerializeField]
		private Text _stageMatchBonus = null;

		[SerializeField]
		private Text _eventBonus = null;

		public void SetInfo(MUOutputStatus.Status status)
		{
			_rhythm.text = status.rhythm.ToString();
			_technique.text = status.technique.ToString();
			_physical.text = status.physical.ToString();
			_charisma.text = status.charisma.ToString();
			// The stage match label is fixed text; this window does not compute the bonus amount.
			_stageMatchBonus.text = status.isStageMatchBonus ? "衣装パラメータ <color=orange>30%アップ</color>" : "なし";
			_eventBonus.text = status.isEventBonus ? status.eventBonusText : "なし";
		}
	}

	[SerializeField]
	private SingerDetailWindow _singerDetailWindow = null;

	[SerializeField]
	private PerformerDetailWindow _performerDetailWindow = null;

	[SerializeField]
	private RectTransform _skillWindow = null;

	[SerializeField]
	private RectTransform _statusWindow = null;

	// ウィンドウの初期位置
	[SerializeField]
	private Vector2 _skillWindowPos = Vector2.zero;

	[SerializeField]
	private Vector2 _statusWindowPos = Vector2.zero;

	private MUSelectPerformanceJWData.PlayNPCSingerData _npcSinger = null;
	private UU.JWDataList<MUSelectPerformanceJWData.PlaySingerList> _singerList = null;
	private MUSelectPerformanceJWData.PlaySingerList _currentSingerData = null;

	private Action _chooseSingerAction = null;
	private Action _selectCastActorAction = null;
	private Action _selectCastAction = null;
	private Action _showStatusDetailAction = null;

	/// <summary>
	/// These callbacks are write-only; the button handlers at the end invoke them, so each must be
	/// assigned before its button is pressed.
	/// </summary>
	public Action chooseSingerAction {
		set {
			_chooseSingerAction = value;
		}
	}

	public Action selectCastActorAction {
		set {
			_selectCastActorAction = value;
		}
	}

	public Action selectCastAction {
		set {
			_selectCastAction = value;
		}
	}

	public Action showStatusDetailAction {
		set {
			_showStatusDetailAction = value;
		}
	}

	// イベントのNPCシンガー
	public MUSelectPerformanceJWData.PlayNPCSingerData npcSinger {
		get {
			return _npcSinger;
		}
		set {
			_npcSinger = value;
		}
	}

	// 選べるシンガーの一覧。セットすると先頭を選ぶ
	public UU.JWDataList<MUSelectPerformanceJWData.PlaySingerList> singerList {
		get {
			return _singerList;
		}
		set {
			_singerList = value;
			// Reads entry 0 right away, so the current singer is replaced each time a list is set,
			// and a null list throws here.
			_currentSingerData = _singerList[0];
		}
	}

	public MUSelectPerformanceJWData.PlaySingerList currentSingerData {
		get {
			return _currentSingerData;
		}
		set {
			_currentSingerData = value;
		}
	}

	/// <summary>
	/// スキルとステータスのウィンドウを初期位置に戻す
	/// </summary>
	public void UIWindowPosInit()
	{
		_skillWindow.anchoredPosition = _skillWindowPos;
		_statusWindow.anchoredPosition = _statusWindowPos;
	}

	/// <summary>
	/// パフォーマーのステータスとスキルを表示する
	/// isSinger：シンガーがいる（リハーサルはいない）、isNpcSinger：シンガーはイベントのNPC
	/// </summary>
	public void UpdateStatusWindow(int performerId, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, MUStarAttr attr, bool isSinger = true, bool isNpcSinger = false)
	{
		var own = MUGameManager.instance.ownUserData;
		MUActorData actorData = own.GetActorData(performerId);
		var costumes = new List<MUCostumeData>();
		foreach (int id in actorData.costumes) {
			// 0 は空き（セット衣装のボトムス）
			if (id != 0) {
				costumes.Add(own.costumes.AtId(id));
			}
		}

		// Every non-passive skill overwrites the window, so when several costumes carry one, the
		// last in the actor's costume order is shown.
		foreach (var costume in costumes) {
			foreach (var skill in costume.skills) {
				if (!skill.isPassiveSkill) {
					_singerDetailWindow.SetActSkillInfo(skill.name, skill.summary);
				}
			}
		}

		if (!isSinger) {
			_singerDetailWindow.SetSingerSkillInfo();
		}
		else {
			// Uses the event NPC's skill only when isNpcSinger is true; otherwise it uses the
			// singer chosen through singerList or currentSingerData.
			var skill = isNpcSinger ? _npcSinger.skill : _currentSingerData.skill;
			_singerDetailWindow.SetSingerSkillInfo(skill.name, skill.summary);
		}

		MUCostumeSettingJWData.CostumeSettingSeriesListInfo seriesInfo = null;
		// Series info is looked up only for exactly two costumes of the same series; with one
		// costume or mixed series it stays null. If several entries match, the last one wins.
		if (costumes.Count == 2 && costumes[0].seriesid == costumes[1].seriesid) {
			foreach (var info in seriesList.result) {
				if (info.costumeseriesid == costumes[0].seriesid) {
					seriesInfo = info;
				}
			}
		}
		_performerDetailWindow.SetInfo(new MUOutputStatus.Status(actorData, actorData.costumes, seriesInfo, attr, null));
	}

	public void OnPushChooseSingerButton()
	{
		_chooseSingerAction();
	}

	public void OnPushSelectCastActorButton()
	{
		_selectCastActorAction();
	}

	public void OnPushSelectCastButton()
	{
		_selectCastAction();
	}

	public void ShowStatusDetailButton()
	{
		_showStatusDetailAction();
	}
}
