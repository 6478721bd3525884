/*
 * Runs a marquee panel that Init prepares and hides; SetActiveWindow later shows or hides it. Its
 * two buttons open a schedule web view or fade into the story event scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUStoryEventCoachGuerrillaView : MonoBehaviour {
	[SerializeField] private MUStoryEventMarqueeText _marqueetext;
	[SerializeField] private MUStoryEventCountTime _windowintext;
	[SerializeField] private string _dummy;


	private DateTime tmpdt;
	// Use this for initialization
	public void Init(bool isguerrilla){
		_marqueetext.InitMarquee(_dummy);
		this.gameObject.SetActive(false);

	}
	/// <summary>
	/// Activates the object before starting the marquee, and stops the marquee before deactivating
	/// it.
	/// </summary>
	public void SetActiveWindow(bool b){
		if(b){
			this.gameObject.SetActive(b);
			_marqueetext.StartMarquee();
		}else{
			_marqueetext.StopMarquee();
			this.gameObject.SetActive(b);
		}
	}
	public void OnPressSchedule(){
		MUDialogs.ShowWebView("help", "開催日程", null, "閉じる");
	}
	public void OnPressGuerrillaPerformance(){
        MUGameManager.instance.ChangeScene(MUSceneID.StoryEvent, MUSceneTransitionType.Fade, MUSceneTransitionType.Fade, true);
	}
	void Start () {
	}
	void Update () {
	}
}
