/*
 * Shows a countdown to a stored target time as HH:MM:SS and switches a guerrilla mode each time
 * that target passes. InitTime stores the target and the mode, enables or disables the button and
 * tints its image white or gray, then draws the time once. After that, Update redraws the
 * countdown on every frame through SetTime. ChangeTab decides whether the text goes to the
 * in-window group or to the tab group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUEventCoachCountTimeRoot : MonoBehaviour {

	[Serializable]
	public class CountTimeObj{
		[SerializeField] private Text _insessiontimetext;
		[SerializeField] private GameObject _insessionrootobj;
		[SerializeField] private Text _nextsessiontext;
		[SerializeField] private GameObject _nextsessionobject;
		/// <summary>
		/// In guerrilla mode, shows the in-session group, hides the next-session group and writes
		/// the in-session label; otherwise it does the reverse.
		/// </summary>
		public void SetText(string st,bool isguerrilla){
			if(isguerrilla){
				if(!_insessionrootobj.activeInHierarchy){
					_insessionrootobj.SetActive(true);
				}
				if(_nextsessionobject.activeInHierarchy){
					_nextsessionobject.SetActive(false);
				}
				_insessiontimetext.text = st;
			}else{
				if(!_nextsessionobject.activeInHierarchy){
					_nextsessionobject.SetActive(true);
				}
				if(_insessionrootobj.activeInHierarchy){
					_insessionrootobj.SetActive(false);
				}
				_nextsessiontext.text = st;
			}
		}
		public void ForceSetActive(bool b){
			_insessionrootobj.SetActive(b);
			_nextsessionobject.SetActive(b);
		}
	}
	[SerializeField] private CountTimeObj _tab;
	[SerializeField] private CountTimeObj _inwindow;
	[SerializeField] private MUUIButton _guerrillabutton;
	[SerializeField] private Image _buttonimage;
	/// <summary>
	/// Update does nothing until InitTime has set this.
	/// </summary>
	private bool isinit;
	private bool iswindow;
	private DateTime tmptime;
	private bool isguerrilla;
	#region UIEvent
	public void InitTime(DateTime dt,bool guerrilla){
		isinit = true;
		tmptime = dt;
		isguerrilla = guerrilla;
		_guerrillabutton.buttonEnabled = guerrilla;
		if(guerrilla){
            this._buttonimage.color = Color.white;
		}else{
            this._buttonimage.color = Color.gray;
		}
		SetTime();
	}
	public void ChangeTab(bool inwinowactive){
		iswindow = inwinowactive;
	}
	public void SetTime(){
        TimeSpan time = this.tmptime - MUGameTime.time;
		// Single-digit parts get a leading zero, so 5 becomes "05". TimeSpan.Hours leaves out
		// whole days, so 1 day 2 hours shows "02".
		string h = time.Hours.ToString().Length!=1?time.Hours.ToString():"0"+time.Hours.ToString();
		string mi = time.Minutes.ToString().Length!=1?time.Minutes.ToString():"0"+time.Minutes.ToString();
		string s = time.Seconds.ToString().Length!=1?time.Seconds.ToString():"0"+time.Seconds.ToString();
		if(iswindow){
			_inwindow.SetText(h+":"+mi+":"+s,isguerrilla);
			// In window mode the tab's groups are hidden entirely.
			this._tab.ForceSetActive(false);
		}else{
			this._tab.ForceSetActive(true);
			this._tab.SetText(h+":"+mi+":"+s,isguerrilla);
		}
	}
	// Update is called once per frame
	void Update () {
		if(!isinit)return;
		if(tmptime < MUGameTime.time){
            // Once the target passes, the next target is 5 seconds after the old one and the mode
            // flips. For example, a passed target of 12:00:00 becomes 12:00:05 in the opposite
            // mode.
            this.InitTime(this.tmptime.AddSeconds(5d),!isguerrilla);
		}else{
			SetTime();
		}
	}	
	#endregion
}
