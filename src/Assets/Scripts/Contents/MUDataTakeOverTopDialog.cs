/*
 * Shows the entry dialog for data takeover: two yellow buttons whose actions are supplied by the
 * caller. Before the dialog appears, ShowWithButton checks whether the takeover tutorial slide
 * still has to be shown. If it does, its resources are loaded under a progress indicator and the
 * slide is played, and only after the slide closes is Show called. Show builds the buttons, places
 * them side by side and plays the base show animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static UUResources;
using UnityEngine.UI;
public class MUDataTakeOverTopDialog : MUDialog {

	/// <summary>
	/// Gets the content dialog.
	/// </summary>
	/// <returns>The content dialog.</returns>
	/// <param name="systemDialog">If set to <c>true</c> system dialog.</param>
	public static MUDataTakeOverTopDialog GetContentDialog(bool systemDialog = false) {
		// Loads and instantiates a fresh copy of the prefab each time.
		return LoadAndInstantiate<MUDataTakeOverTopDialog>("MUDataTakeOverTopDialog", systemDialog);
	}

	/// <summary>
	/// ボタン付きで表示
	/// </summary>
	/// <param name="changeAction">変更アクション</param>
	/// <param name="changeText">変更テキスト</param>
	/// <param name="closeAction">閉じるアクション</param>
	/// <param name="closeText">閉じるテキスト</param>
	/// <param name="completion">完了処理</param>
	public void ShowWithButton(Action changeAction = null, string changeText = null, Action closeAction = null, string closeText = null, Action completion = null) {
		var button1 = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok, changeText ?? "引き継ぎ入力", MUDialogButton.ColorType.Yellow, changeAction);
		var button2 = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Cancel, closeText ?? "引き継ぎ設定", MUDialogButton.ColorType.Yellow, closeAction);
		// The Cancel-typed entry comes first, so it is placed on the left; the OK entry goes on
		// the right.
		var infos = new MUDialog.ButtonInfo[] { button2, button1 };
		var requests = new List<UUResources.IRequest>();
		// Only a non-null slide causes loading; the call also adds the slide's resource requests
		// to the list passed in.
		var slide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Takeover, requests);

		// チュートリアルの表示が必要な場合はロードしてから表示
		if(slide != null) {
			// Begin and end are paired around the load, and the load callback ends the progress
			// before the slide is shown; the result of the load is not inspected.
			MUGameManager.instance.BeginWWWProgress();
			UUResources.RequestGroup.LoadGroup(requests.ToArray(), (result) => {
				MUGameManager.instance.EndWWWProgress();

				MUTutorialSlide.Show(slide, () => {
					// The dialog is shown from the slide's close callback, so it appears only
					// after the tutorial has been dismissed.
					Show (infos, completion);
				});	
			});
		} else {
			Show (infos, completion);
		}
	}
		
	[SerializeField]
	private RectTransform _buttonContainer;

	private MUDialogButton[] _buttons;


	/// <summary>
	/// ボタンを表示
	/// </summary>
	/// <param name="buttonInfos">ボタン情報</param>
	/// <param name="completion">完了処理</param>
	public void Show(ButtonInfo[] buttonInfos, Action completion) {
		Reset();

		_completion = completion;

		var buttonIndex = 0;
		var hasCloseButton = false;

		if(buttonInfos != null) {
			// Allocated at full length; Close entries are skipped and the resize below drops the
			// unused tail.
			_buttons = new MUDialogButton[buttonInfos.Length];

			foreach(var info in buttonInfos) {
				if(info.type == MUDialog.ButtonInfo.Type.Close) {
					hasCloseButton = true;
					continue;
				}

				var button = _buttonContainer.AddChild<MUDialogButton>("Dialog/MUDialogButton");

				_buttons[buttonIndex] = button;
				buttonIndex++;

				SetupButton(button, info);
				// Numbering starts at 1 because buttonIndex is incremented first.
				button.buttonId = isSystemDialog ? string.Empty : "dialogButton" + buttonIndex;

                if (info.type == MUDialog.ButtonInfo.Type.Cancel)
                {
                    hasCloseButton = true;
                }
			}

			Array.Resize(ref _buttons, buttonIndex);

			// Set layout

			const float kMargin = 75.0f;
			// For two buttons of width 240 each, the total is 75 + 480 = 555. The centres are at
			// -157.5 and 157.5, and the container is set 555 wide.
			var totalWidth = (_buttons.Length - 1) * kMargin;

			foreach(var button in _buttons) {
				totalWidth += button.width;
			}

			var x = -totalWidth * 0.5f;

			foreach(var button in _buttons) {
				var halfWidth = button.width * 0.5f;

				x += halfWidth;

				button.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
				button.height = 112;

				x += halfWidth + kMargin;
			}

			_buttonContainer.SetWidth(totalWidth);
		}
			
		_buttonContainer.SetActive(true);

		PlayShow();
	}


	/// <summary>
	/// 説明ボタンのデータ
	/// </summary>
	[SerializeField]
	private List<MUTutorialSlideDialog.SlideInfo> _desList;
}
