/*
 * Builds and shows a how-to list dialog. Show collects the items, creates the content and opens a
 * content dialog with a single close-labelled button. SetContent rewires each HowtoInfo's tips and
 * movie events to this instance. The tips handler loads tutorial slide resources as one group. It
 * shows the global progress indicator first, switches to a cancellable progress dialog only after
 * two seconds, and then shows the slides unless the load was cancelled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;
using static UUDebug;

public class MUDCHowto : MUDialogContent
{
		/// <summary>
		/// Gets the content.
		/// </summary>
		public static MUDCHowto GetContent ()
		{
				return UUMonoBehaviour.InstantiateAndGetComponent<MUDCHowto> ("Dialog/MUDCHowto");
		}

		/// <summary>
		/// Copies the JWDataList entries into a List of base Info so that both overloads share one
		/// path.
		/// </summary>
		public static void Show(JWDataList<MUDCHowtoItemView.HowtoInfo> itemInfos) {
			var infos = new List<MUUIListItemView.Info>();
			foreach(var itemInfo in itemInfos) {
				infos.Add(itemInfo);
			}
			Show(infos);
		}
		
		public static void Show (List<MUUIListItemView.Info> itemInfos)
		{
				MUDCHowto content = MUDCHowto.GetContent ();
				content.SetContent (itemInfos);
				MUContentDialog.GetContentDialog ().ShowWithButton ("遊び方", content, null, "閉じる");
		}

		/// <summary>list view controller
		/// </summary>
		[SerializeField]
		MUUIListViewController _listViewController;

		public void SetContent(List<MUUIListItemView.Info> itemInfos) {
			foreach(var info in itemInfos) {
				var howtoInfo = info as MUDCHowtoItemView.HowtoInfo;
				if(howtoInfo != null) {
					// The events are cleared first, so reusing the same infos does not stack
					// duplicate handlers.
					howtoInfo.ClearEvents();
					howtoInfo.onTips += () => {
						OnTips(howtoInfo);
					};
					howtoInfo.onMovie += () => {
						OnMovie(howtoInfo);
					};
				}
			}
			_listViewController.SetItemInfos(itemInfos);
		}

		private void OnTips(MUDCHowtoItemView.HowtoInfo data) {
			MUTutorialSlide.SlideType slideType;
			// The tips string must parse to a SlideType; otherwise nothing is loaded.
			if(!UUExt.TryParseForEnum(data.tips, out slideType)) {
				return;
			}
			MUContentDialog progressDialog = null;
			Action<float> setProgress = null;
			UUResources.RequestGroup requestGroup = null;
			MUGameManager.instance.BeginWWWProgress();
			float startTime = Time.realtimeSinceStartup;

			var requests = new List<UUResources.IRequest>();
			var tutorialSlide = MUTutorialSlide.AddResourcesRequests(slideType, requests);
			requestGroup = UUResources.RequestGroup.LoadGroup(requests.ToArray(), (result) => {
				// Exactly one progress UI is closed here: the dialog if it was opened, or else the
				// global indicator.
				if(progressDialog != null) {
					progressDialog.Hide();
					progressDialog = null;
				}
				else {
					MUGameManager.instance.EndWWWProgress();
				}
				if(result.code == UUResources.ResultCode.Cancel) {
					// キャンセルは何もしない
				}
				else {
					MUTutorialSlide.Show(tutorialSlide, () => {	}, false);
				}
				requestGroup = null;
			}, (pv) => {
				// Until the progress dialog exists, each progress callback only checks the elapsed
				// time. After 2 seconds the global indicator is replaced by the dialog, whose
				// cancel button cancels the request group, and later values go to setProgress.
				if(setProgress == null) {
					if(Time.realtimeSinceStartup - startTime > 2.0f){ // 2.0f以内はローディングを出さない
						MUGameManager.instance.EndWWWProgress();
						progressDialog = MUDialogs.ShowProgress("TIPS", "TIPSダウンロード中です...", out setProgress, () => requestGroup.Cancel(), "キャンセル");
					}
				}
				else {
					setProgress(pv);
				}
			});
		}
		private void OnMovie(MUDCHowtoItemView.HowtoInfo data) {
			Application.OpenURL(data.movieUrl);
		}
}
