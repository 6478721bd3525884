/*
 * Drives the mission screen. Mission lists arrive per type through UpdateMission and are stored in
 * a MissionManager. Choosing a type, through currentToggle or CreateListView, points the current
 * selection at that type's list and picks a countdown mode. CreateListView then fills the list
 * view, and Update redraws the remaining-time text every frame. Init must run before any member
 * that touches the manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class MUMissionTop : MUBaseCanvas
{
	/// <summary>
	/// Pairs a mission type name, set in the Inspector, with its badge so UpdateBadge can find the
	/// badge by name.
	/// </summary>
	[System.Serializable]
	public class BadgeStatus
	{
		[SerializeField] string   _typeName;
		[SerializeField] MUUIBadge _badge;	
		public string typeName{
			get{
				return _typeName;
			}
		}

		public void UpdateBadge(int num){
			_badge.number = num;
		}
	}
	//--------------------------------------------------------------------
	//アタッチ
	//--------------------------------------------------------------------
	[SerializeField] Toggle _normalMissionT;
	[SerializeField] Toggle _dailyMissionT;
	[SerializeField] Toggle _weeklyMissionT;
	[SerializeField] Toggle _limitedMissionT;

	[SerializeField] MUUIListViewController _lvc;
	[SerializeField] Text   _noneMissionText;

	[SerializeField] List<BadgeStatus> _badgeList;

	//--------------------------------------------------------------------
	//インスタンス変数
	//--------------------------------------------------------------------
	List<MUMissionJWData.MissionData>   _currentSelectMissionData;
	Toggle                              _currentToggle;

	public MissionManager               _missionManager;

	//残り表示
	[SerializeField] Text               _limittext;

	[SerializeField] GameObject _limittextObj;

	/// <summary>
	/// End of the current countdown period. It is set only when daily or weekly missions are
	/// selected.
	/// </summary>
	private DateTime _tmpdt;
	/// <summary>
	/// Starts as None, so the countdown text stays hidden until daily or weekly missions are
	/// selected.
	/// </summary>
	private TimeUpdateType _timeUpdateType;
	public enum TimeUpdateType{
		None,
		Daily,
		Weekly
	}
	public void ShowNoneMissionText(bool isActive)
	{
		_noneMissionText.SetActive(isActive);
	}
	//--------------------------------------------------------------------
	//プロパティー
	//--------------------------------------------------------------------
	public List<MUMissionJWData.MissionData> currentSelectMissionData{
		get{
			return _currentSelectMissionData;
		}
	}
	public Toggle currentToggle{
		get{
			return _currentToggle;
		}
		// A null toggle falls back to the normal-mission toggle. The selection changes only when
		// the toggle's GameObject name equals a MissionType name such as "daily".
		set{
			if(value == null){
				_currentToggle = _normalMissionT;
			}else{
				_currentToggle = value;
			}
			UpdateSelectMission(_currentToggle.name);
		}
	}

	/// <summary>
	/// Every entry whose type name matches gets the number. With no match, nothing changes.
	/// </summary>
	public void UpdateBadge(string typeName, int num){
		foreach (var bs in _badgeList) {
			if(typeName == bs.typeName){
				bs.UpdateBadge(num);
			}
		}
	}
	//--------------------------------------------------------------------
	//セレクトされているミッションを更新
	//--------------------------------------------------------------------
	void UpdateSelectMission(string t){

		// An unrecognised name leaves both the previous list and the previous countdown mode
		// unchanged.
		if (t == MUMissionJWData.MissionType.normal.ToString()){
			_currentSelectMissionData = _missionManager.normalMissionList;
			_timeUpdateType = TimeUpdateType.None;
		}else if (t == MUMissionJWData.MissionType.daily.ToString()){
			_currentSelectMissionData = _missionManager.dailyMissionList;
			_timeUpdateType = TimeUpdateType.Daily;
			_tmpdt = new DateTime(MUGameTime.time.Year,MUGameTime.time.Month,MUGameTime.time.Day,23,59,59);
		}else if (t == MUMissionJWData.MissionType.weekly.ToString()){
			_currentSelectMissionData = _missionManager.weeklyMissionList;
			_timeUpdateType = TimeUpdateType.Weekly;
			_tmpdt = FirstDayOfNextWeek(MUGameTime.time);
		}else if (t == MUMissionJWData.MissionType.limited.ToString()){
			_currentSelectMissionData = _missionManager.limitedMissionList;
			_timeUpdateType = TimeUpdateType.None;
		}
	}

	public void Init()
	{
		_missionManager = new MissionManager();
	}

	//--------------------------------------------------------------------
	//ミッションリストをセット
	//--------------------------------------------------------------------
	public void UpdateMission(List<MUMissionJWData.MissionData> missionList, string type)
	{
		_missionManager.UpdateMission(missionList, type);
	}

	/// <summary>
	/// Example: at game time 20:30:00 in daily mode, 3:29:59 remains and is shown as 3 hours 29
	/// minutes; the seconds are dropped.
	/// </summary>
	void Update(){
		switch (_timeUpdateType) {
		case TimeUpdateType.None:
			_limittext.text = string.Empty;
			_limittextObj.SetActive (false);
			return;
			
		case TimeUpdateType.Daily:
			_limittextObj.SetActive (true);
			// Reading only Hours and Minutes is enough here, because the end of the same day is
			// always less than a day away.
			var tt = _tmpdt - MUGameTime.time;
				_limittext.text = "あと " + tt.Hours + " 時間 " + tt.Minutes + " 分";
			break;
		
		case TimeUpdateType.Weekly:
			_limittextObj.SetActive (true);
			var ddtt = _tmpdt- MUGameTime.time;
				_limittext.text = "あと " + ddtt.Days + " 日 " + ddtt.Hours + " 時間 " + ddtt.Minutes + " 分";
			break;
		}
	}

	/// <summary>
	/// Returns 23:59:59 on the coming Sunday, because DayOfWeek counts Sunday as 0; on a Sunday it
	/// goes seven days ahead. Example: Wednesday the 10th gives 7 - 3 = 4, so the result is Sunday
	/// the 14th.
	/// </summary>
	DateTime FirstDayOfNextWeek(DateTime d)
	{
		int diffDay = 0 - (int)d.DayOfWeek + 7;
		//AddDaysじゃ細かく設定が出来ないっぽい
		DateTime dt = new DateTime(d.Year, d.Month, d.AddDays(diffDay).Day, 23, 59, 59);
		// If that Sunday is in the next month, its day number was placed in the current month and
		// comes out smaller. Example: Wednesday the 29th of a 30-day month gives day 3, which is
		// below 29, so the result moves on to the 3rd of the next month.
		if (dt.Day < d.Day)
		{
			dt = dt.AddMonths(1);
		}
		return dt;
	}

	/// <summary>
	/// The type must already have been given a list through UpdateMission. Completed missions,
	/// where count equals max, are listed before the unfinished ones.
	/// </summary>
	public void CreateListView(System.Action<string> action, string type)
	{
		UpdateSelectMission(type);

		_lvc.SetItemInfos(null);
		List<MUUIListItemView.Info> list = new List<MUUIListItemView.Info>();
		
		foreach (MUMissionJWData.MissionData missionData in _currentSelectMissionData) {
			if(missionData.count == missionData.max){
				var data = new MUMissionInSceneListItem.MissionInfo(missionData, action, type);
				// Completed items take the normal type whatever tab they are on. The unfinished
				// ones below keep the requested type.
				data.missionData.missionType = GetMissionType("normal");
				list.Add(data);
			}
		}

		foreach (MUMissionJWData.MissionData missionData in _currentSelectMissionData) {
			if(missionData.count != missionData.max){
				var data = new MUMissionInSceneListItem.MissionInfo(missionData, action, type);
					data.missionData.missionType = GetMissionType(type);
				list.Add(data);
			}
		}
		_lvc.SetItemInfos(list);
	}

	/// <summary>
	/// Any string other than the four type names maps to normal.
	/// </summary>
	MUMissionJWData.MissionType GetMissionType(string str){
		
		switch (str) {
		case "normal":
			return MUMissionJWData.MissionType.normal;
		case "weekly":
			return MUMissionJWData.MissionType.weekly;
		case "daily":
			return MUMissionJWData.MissionType.daily;
		case "limited":
			return MUMissionJWData.MissionType.limited;
		}
		return MUMissionJWData.MissionType.normal;
	}


	//--------------------------------------------------------------------
	//指定カテゴリーのミッションがあるか
	//--------------------------------------------------------------------
	public bool isExitMission(string type){
		// True only when the type's list has been set and holds at least one mission. An unknown
		// type name gives false.
		List<MUMissionJWData.MissionData> missionList = _missionManager.GetMissionList(type);

		if (missionList == null)
		{
			return false;
		}

		if (missionList.Count == 0)
		{
			return false;
		}
		
		return true;
	}
	//--------------------------------------------------------------------
	//内部クラス
	//--------------------------------------------------------------------
	public class MissionManager
	{
		List<MUMissionJWData.MissionData> _normalMissionList;
		List<MUMissionJWData.MissionData> _dailyMissionList;
		List<MUMissionJWData.MissionData> _weeklyMissionList;
		List<MUMissionJWData.MissionData> _limitedMissionList;

		//--------------------------------------------------------------------
		//プロパティー
		//--------------------------------------------------------------------
		public List<MUMissionJWData.MissionData> normalMissionList{
			get{
				return _normalMissionList;
			}
		}
		public List<MUMissionJWData.MissionData> dailyMissionList{
			get{
				return _dailyMissionList;
			}
		}
		public List<MUMissionJWData.MissionData> weeklyMissionList{
			get{
				return _weeklyMissionList;
			}
		}
		public List<MUMissionJWData.MissionData> limitedMissionList{
			get{
				return _limitedMissionList;
			}
		}

		//--------------------------------------------------------------------
		//ミッションリストをセット
		//--------------------------------------------------------------------
		public void UpdateMission(List<MUMissionJWData.MissionData> missionList, string type){

			if (type == MUMissionJWData.MissionType.normal.ToString()){
				_normalMissionList = missionList;
			}else if (type == MUMissionJWData.MissionType.daily.ToString()){
				_dailyMissionList = missionList;
			}else if (type == MUMissionJWData.MissionType.weekly.ToString()){
				_weeklyMissionList = missionList;
			}else if (type == MUMissionJWData.MissionType.limited.ToString()){
				_limitedMissionList = missionList;
			}
		}

		/// <summary>
		/// Returns null for an unknown type or a list that was never set.
		/// </summary>
		public List<MUMissionJWData.MissionData> GetMissionList(string type){
			List<MUMissionJWData.MissionData> list = null;

			switch (type) {
			case "normal":
				list = _normalMissionList;
				break;
			case "daily":
				list = _dailyMissionList;
				break;
			case "weekly":
				list = _weeklyMissionList;
				break;
			case "limited":
				list = _limitedMissionList;
				break;
			}
			
			return list;
		}
	}
}
