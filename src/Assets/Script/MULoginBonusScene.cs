/*
 * Runs the login bonus scene. It sorts the bonuses by priority, loads one screen prefab per bonus,
 * then loads each screen's background, actor, voice and item resources, and finally shows the
 * screens one at a time. Progress runs from 0 to 0.5 for the first load group and from 0.5 to 1
 * for the second. Each screen's finish event shows the next screen, and the last one calls the
 * exit callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MULoginBonusScene : MUScene
{
	[SerializeField] GameObject _dialogRootObj;
	public class SetupData
	{
		public readonly MULoginBonusJWData.LoginBonusResponceData loginBonusData;
		public readonly System.Action onExit;

		public SetupData (MULoginBonusJWData.LoginBonusResponceData loginBonusData, System.Action onExit)
		{
			this.loginBonusData = loginBonusData;
			this.onExit = onExit;
		}
	}

	private MULoginBonusJWData.LoginBonusResponceData _loginBonusData;
	
	protected override GameObject GetDialogRoot ()
	{
		return _dialogRootObj;
	}
	
	private System.Action _onExit;

	struct BonusInfo {
		public MULoginBonusAnimationManagerBase mbam;
		public MULoginBonusJWData.LoginBonusData data;
	}

	private List<BonusInfo> _bonusInfos = new List<BonusInfo>();

	/// <summary>
	/// Effect types not listed here give an empty name.
	/// </summary>
	private static string GetResourcePath(MULoginBonusJWData.EffectType type)
	{

		switch (type)
		{
		case MULoginBonusJWData.EffectType.normal:
			return "ui_loginbonus_normal";
		case MULoginBonusJWData.EffectType.special:
			return "ui_loginbonus_campaign";
		}
		return string.Empty;
	}

	public override void SetupScene (object data, System.Action<float> progress, System.Action completion)
	{
		var param = data as SetupData;
		_onExit = param.onExit;
		_loginBonusData = param.loginBonusData;

		// Sorts by ascending priority; for example, priorities 3 and 1 put the bonus with 1 first.
		_loginBonusData.loginBonus.Sort ((a, b) => (int)(a.priority - b.priority));

		_bonusInfos = new List<BonusInfo>();

		int lamCount = 0;
		var requests = new List<UUResources.IRequest>();
		foreach(var lam in _loginBonusData.loginBonus){
			// These per-iteration copies let each callback capture its own position and data.
			int index = lamCount;
			var lamData = lam;

			requests.Add (new UUResources.Request<GameObject> (
				System.IO.Path.Combine ("ui", GetResourcePath (lam.today.effecttype)),
				result => {
					if (result.asset != null) {
						// The loaded prefab becomes a hidden child. ForceSet stores it at the
						// bonus's sorted position, so the order holds whatever order the loads
						// finish in.
						MULoginBonusAnimationManagerBase setUp = transform.AddChild<MULoginBonusAnimationManagerBase> (result.asset);
						setUp.SetActive (false);
						_bonusInfos.ForceSet (index, new BonusInfo () {
							mbam = setUp,
							data = lamData
							});
					}
				}));
			lamCount++;
		}

		// The second group's progress is mapped into 0.5 to 1; for example, 0.4 becomes 0.7.
		UUResources.RequestGroup.LoadGroup(requests.ToArray(),
			result => SetupLoginBonus(pv => progress(0.5f + (pv * 0.5f)), completion),
			pv => progress(pv * 0.5f), null, 16);

	}

	private void SetupLoginBonus(System.Action<float> progress, System.Action completion)
	{
		var requests = new List<UUResources.IRequest>();

		foreach (var info in _bonusInfos) {
			info.mbam.AddResourcesRequests(requests, info.data.bgresourceid);
			info.data.AddResourcesRequests(requests);
		}

		UUResources.RequestGroup.LoadGroup(requests.ToArray(),
		                                   result => {
			ShowLoginBonus();
			completion();
		},
			                                pv => progress(pv), null, 16);
	}

	private void ShowLoginBonus()
	{
		// Shows the first remaining screen. Today's day is passed as the highlighted index, and
		// the period reads 3/5〜3/12 for a start of March 5 and an end of March 12.
		var info = _bonusInfos [0];
		
		info.mbam.SetActive (true);
		info.mbam.Init(
			info.data,
			info.data.today.day,
			info.data.start.Month+"/"+info.data.start.Day+"〜" + info.data.end.Month+"/"+info.data.end.Day,
			info.data.today.message,
			info.data.today.speakAudioClip);

		// Removing the entry before subscribing makes Count zero exactly when this screen is the
		// last.
		_bonusInfos.RemoveAt (0);
		
		if (_bonusInfos.Count == 0) {
			info.mbam.onFinishAnimation += () => EndLoginBonusScene ();
		} else {
			// Since a subscriber now exists, OnTapScreen no longer destroys the screen, so it is
			// destroyed here before the next one is shown.
			info.mbam.onFinishAnimation += () => {
				Destroy (info.mbam.gameObject);
				ShowLoginBonus ();
			};
		}

		info.mbam.Play ();
	}

	public void EndLoginBonusScene () {
		_onExit();
	}
}
