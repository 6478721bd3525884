/*
 * Shows a dialog for choosing an actor. Show creates the content from a prefab, binds it to an
 * MUActorSelector through the actorSelector setter, and hands it to the shared content dialog with
 * default labels. The left and right buttons and the flick gestures all lead into Move, which asks
 * the selector to step by one and refreshes the name plate when the step finishes. ShowNavigation
 * adds a tutorial mode. Once the dialog raises onDidShow, Navigation highlights the one button
 * that reaches the target actor and disables flicking. After the target is selected, it moves the
 * tutorial on to the dialog's first button.
 */
#region namespace

using UnityEngine;
using UnityEngine.UI;

#endregion

public class MUDCActorSelector : MUDialogContent {

    // ================================================================
    // Initialize.
    // -------------------------
	[SerializeField] private MUUISimpleRenderImage	_actorImage = null;
	[SerializeField] private MUUIFlickButton[]		_flickButtons = null;
	[SerializeField] private MUUIButton				_leftButton = null;
	[SerializeField] private MUUIButton				_rightButton = null;
	/// <summary>
	/// Faded out while the selector is moving and faded back in once the move finishes.
	/// </summary>
	[SerializeField] private UUUIAlphaAnimationCanvasGroup _namePlate = null;
	[SerializeField] private Text					_nameText = null;


	/// <summary>
	/// Set only through the actorSelector setter. Move and Navigation use it without a null check,
	/// so Show must have bound a selector before any button or flick input.
	/// </summary>
	private MUActorSelector							_actorSelector = null;

    // ================================================================
    // Methods.
    // -------------------------
    static private MUDCActorSelector GetContent(){
        return UUMonoBehaviour.InstantiateAndGetComponent<MUDCActorSelector>("Dialog/MUDCActorSelector");
    }


	static public void Show(
				MUActorSelector	actorSelector,
				System.Action	okAction = null,
				System.Action	cancelAction = null,
				string			title = null,
				string			okText = null,
				string			cancelText = null,
				System.Action	completion = null) {
		
		Show(GetContent(), actorSelector, okAction, cancelAction, title, okText, cancelText, completion);
	}

	static private MUDCActorSelector Show(
				MUDCActorSelector	content,
				MUActorSelector		actorSelector,
				System.Action	okAction = null,
				System.Action	cancelAction = null,
				string			title = null,
				string			okText = null,
				string			cancelText = null,
				System.Action	completion = null) {
		
		// Binding happens before ShowWithButton, so the render camera and the actor name are
		// already in place when the dialog opens.
		content.actorSelector = actorSelector;

		// Only null selects a default label; an empty string passed in is kept as it is.
		if(title == null) {
			title = "キャスト選択";
		}
		if(okText == null) {
			okText = "選択";
		}
		if(cancelText == null) {
			cancelText = "閉じる";
		}

		MUContentDialog.GetContentDialog()
			.ShowWithButton(	title, content,
								okAction, okText,
								cancelAction, cancelText,
								completion);
		return content;
	}

	// 指定キャラを選択するチュートリアルに対応する
	static public void ShowNavigation(
				MUActorSelector	actorSelector,
				System.Action	okAction = null,
				System.Action	cancelAction = null,
				string			title = null,
				string			okText = null,
				string			cancelText = null,
				System.Action	completion = null,
				MUChara.ID		target = MUChara.ID.Invalid) {

		// Without a target, the tutorial call behaves exactly like a plain Show.
		if(target == MUChara.ID.Invalid) {
			Show(actorSelector, okAction, cancelAction, title, okText, cancelText, completion);
			return;
		}
		// If the selector is already on the target, no dialog is shown: okAction and completion
		// run at once, as if OK had been pressed.
		if(actorSelector.selectedActor == target) {
			if(okAction != null) {
				okAction();
			}
			if(completion != null) {
				completion();
			}
			return;
		}
		var content = GetContent();
		// The handler is attached before Show, so it is in place when the dialog raises onDidShow.
		// Navigation therefore starts only after the dialog is visible.
		content.onDidShow += () => {
			content.Navigation(
						target,
						(bool finished) => {
							if(okAction != null) {
								okAction();
							}
							if(completion != null) {
								completion();
							}
						});
		};
		Show(content, actorSelector, okAction, cancelAction, title, okText, cancelText, completion);
	}

	private void Navigation(
				MUChara.ID			target,
				System.Action<bool>	completion) {

		// Runs once the target is selected. It ends the current navigation; if the tutorial
		// reports finished, it points at "dialogButton1" and passes completion on. Otherwise it
		// calls completion(true) directly.
		System.Action selectCompletion = () => {
			MUGameManager.Tutorial.EndNavigation((bool finished) => {
				if(finished) {
					MUGameManager.Tutorial.NavigateButton("dialogButton1",
						completion,
						MUUINavigateMarkers.NaviType.ArrowDown);
				} else {
					completion(true);
				}
			});
		};

		// A positive count means stepping with the left button (Move(1)) reaches the target. Zero
		// or a negative count uses the right button (Move(-1)) instead.
		int moveCount = _actorSelector.GetTargetMoveCount(target);
		if(moveCount > 0) {
			MUGameManager.Tutorial.StartNavigation(_leftButton.rectTransform, MUUINavigateMarkers.NaviType.ArrowDown, true, true);
			UnityEngine.Events.UnityAction onLeft = null;
			onLeft = () => {
				if(_actorSelector.selectedActor == target) {
					// The listener removes itself and turns flicking back on, so selectCompletion
					// fires only once, on the click that lands on the target.
					_leftButton.onClick.RemoveListener(onLeft);
					foreach(var fButton in _flickButtons) {
						fButton.enabled = true;
					}
					selectCompletion();
				}
			};
			_leftButton.onClick.AddListener(onLeft);
		} else {
			MUGameManager.Tutorial.StartNavigation(_rightButton.rectTransform, MUUINavigateMarkers.NaviType.ArrowDown, true, true);
			UnityEngine.Events.UnityAction onRight = null;
			onRight = () => {
				if(_actorSelector.selectedActor == target) {
					_rightButton.onClick.RemoveListener(onRight);
					foreach(var fButton in _flickButtons) {
						fButton.enabled = true;
					}
					selectCompletion();
				}
			};
			_rightButton.onClick.AddListener(onRight);
		}
		// Flicking is disabled during navigation, so the highlighted button is the only way to
		// change actor until the target is reached.
		foreach(var fButton in _flickButtons) {
			fButton.enabled = false;
		}
	}

	// ================================================================
	// Properties
	private MUActorSelector actorSelector {
		set {
			_actorSelector = value;
			if(_actorSelector != null) {
				_actorImage.renderCamera = _actorSelector.renderCamera;
				// The selected actor's id indexes MUChara.Infos directly to get the displayed
				// name.
				_nameText.text = MUChara.Infos[_actorSelector.selectedActor].name;
			} else {
				_actorImage.renderCamera = null;
				_nameText.text = null;
			}
		}
	}

    // ================================================================
    // Overrides.
    // -------------------------
	void Awake() {
		// Registered once per instance. Navigation adds its own extra click listeners on top of
		// these.
		_leftButton.onClick.AddListener(OnLeft);
		_rightButton.onClick.AddListener(OnRight);
		foreach(var fButton in _flickButtons) {
			fButton.events.onFlick += OnFlick;
		}
	}

	/// <summary>
	/// Raised from OnDidShow after the base handling; ShowNavigation uses it to start the tutorial
	/// steps.
	/// </summary>
	public event System.Action onDidShow = null;

	public override void OnDidShow() {
		base.OnDidShow();
		if(onDidShow != null) {
			onDidShow();
		}
	}

	void OnFlick(Vector2 v) {
		// A leftward flick (negative x) calls OnRight, which runs Move(-1), and a rightward flick
		// calls OnLeft, which runs Move(1). A flick with x exactly 0 does nothing.
		if(v.x < 0.0f) {
			OnRight();
		} else if(v.x > 0.0f) {
			OnLeft();
		}
	}

	void OnDestroy() {
		// Nulled here so that a Move callback arriving after the dialog is destroyed skips the UI
		// update.
		_nameText = null;
		_namePlate = null;
	}

	void OnLeft() {
			Move(1);
	}

	void OnRight() {
			Move(-1);
	}

	void Move(int mv) {
		// Fades out over 0.3 seconds. The name and the fade-in happen only when the selector
		// reports finished; otherwise the plate stays faded.
		_namePlate.Fade(0.0f, 0.3f);
		_actorSelector.Move(mv, (bool finished) => {
			if(finished) {
				if(_nameText != null) {
					_nameText.text = MUChara.Infos[_actorSelector.selectedActor].name;
				}
				if(_namePlate != null) {
					_namePlate.Fade(1.0f, 0.3f);
				}
			}
		});
	}

}
