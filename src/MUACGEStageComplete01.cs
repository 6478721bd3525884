/*
 * Shows a simpler stage-complete screen whose Animator is paused by setting its speed instead of
 * by steps. The mainCamera setter also copies the main camera's skybox material, and a
 * fixed-update loop keeps copying the local camera's pose and field of view onto the main camera.
 * SetPlayData fills two nested serialized panel structs: one for the score results and one for
 * treasure.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Weltavan.ActionPart;

public class MUACGEStageComplete01 : MUACActorEvent
{
	[SerializeField]
	private MUActorController _actorController;
	[SerializeField]
	private Camera _mainCamera;
	[SerializeField]
	private Skybox _skybox;
	[SerializeField]
	private Transform _uiTransform;
	protected MUACMainCamera _acMainCamera;
	[SerializeField]
	private ResultPanel _resultPanel;
	[SerializeField]
	private TreasurePanel _treasurePanel;

	public MUACGEStageComplete01()
	{
	}

	public MUACMainCamera mainCamera
	{
		get
		{
			return this._acMainCamera;
		}
		set
		{
			this._acMainCamera = value;
			if (this._acMainCamera != null)
			{
				// The skybox is copied only when this object has one, so the scene's look carries
				// over into the result view.
				if (this._skybox != null)
				{
					this._skybox.material = this._acMainCamera.skybox.material;
				}
				MULookAt lookAt = this._mainCamera.GetComponent<MULookAt>();
				MULerpPosition position = this._mainCamera.GetComponent<MULerpPosition>();
				UUExt.SetTransform(lookAt.home, this._mainCamera.transform);
				UUExt.SetTransform(position.home, this._mainCamera.transform);
				lookAt.UpdateRotation();
				position.UpdatePosition();
				this.UpdateCamera();
			}
			return;
		}
	}

	public float completionX
	{
		get
		{
			return base.transform.position.x;
		}
		set
		{
			UUExt.SetPositionX(base.transform, value);
			UUExt.SetLocalPositionX(this._uiTransform, -value);
			return;
		}
	}

	protected override bool autoDestroy
	{
		get
		{
			return false;
		}
	}

	private void Awake()
	{
		// Only starts the camera sync; unlike the stepped variant, this screen does not lock the
		// UI.
		UUExtEventDelegator.FixedLoop(this, () =>
		{
			this.UpdateCamera();
			return true;
		}, true);
		return;
	}

	public void SetPlayData(MUACPlayData data)
	{
		this._resultPanel.SetData(data);
		this._treasurePanel.SetData(data);
		return;
	}

	protected override void UpdateActor()
	{
		base.UpdateActor();
		this._actorController.actor = this._actor;
		this._actor.SetParent(this._actorController.transform);
		return;
	}

	public void Pause()
	{
		// A speed of 0 freezes the animation at its current frame; Resume restores normal speed
		// with 1.
		this.animator.speed = 0f;
		return;
	}

	public void Resume()
	{
		this.animator.speed = 1f;
		return;
	}

	public override void Completion()
	{
		// Clears the actor and the camera reference, so the fixed loop stops driving the main
		// camera.
		base.Completion();
		this._actorController.actor = null;
		this._acMainCamera = null;
		return;
	}

	private void UpdateCamera()
	{
		if (this._acMainCamera != null && this._mainCamera != null)
		{
			UUExt.SetTransform(this._acMainCamera.transform, this._mainCamera.transform);
			this._acMainCamera.fieldOfView = this._mainCamera.fieldOfView;
		}
		return;
	}

	/// <summary>
	/// Serialized inline inside this component, so its references are set in the inspector on the
	/// owning object.
	/// </summary>
	[Serializable]
	private struct ResultPanel
	{
		[SerializeField]
		private Text _stageDisplayName;
		[SerializeField]
		private Text _stageDifficultyName;
		[SerializeField]
		private Text _score;
		[SerializeField]
		private Text _highScore;
		[SerializeField]
		private Text _perfectCount;
		[SerializeField]
		private Text _excellentCount;
		[SerializeField]
		private Text _goodCount;
		[SerializeField]
		private Text _missCount;
		[SerializeField]
		private Text _comboCount;
		[SerializeField]
		private Image _rank;
		[SerializeField]
		private Sprite[] _rankImages;

		public void SetData(MUACPlayData data)
		{
			this._stageDisplayName.text = data.stageDisplayName;
			// The difficulty enum's name is lowercased for display.
			this._stageDifficultyName.text = Convert.ToString(data.stageDifficultyType).ToLower();
			this._score.text = Convert.ToString(data.score);
			this._highScore.text = Convert.ToString(data.highScore);
			this._perfectCount.text = Convert.ToString(data.GetHitLevelCount(MUNotesHitLevel.Perfect));
			this._excellentCount.text = Convert.ToString(data.GetHitLevelCount(MUNotesHitLevel.Excellent));
			this._goodCount.text = Convert.ToString(data.GetHitLevelCount(MUNotesHitLevel.Good));
			this._missCount.text = Convert.ToString(data.GetHitLevelCount(MUNotesHitLevel.Miss));
			this._comboCount.text = Convert.ToString(data.maxCombo);
			// SafeGet picks the rank sprite by data.rank. The image is resized to the sprite's
			// native size only when a sprite comes back.
			this._rank.sprite = UUExt.SafeGet<Sprite>(this._rankImages, data.rank);
			if (this._rank.sprite != null)
			{
				this._rank.rectTransform.sizeDelta = this._rank.sprite.rect.size;
			}
			return;
		}
	}

	[Serializable]
	private struct TreasurePanel
	{
		[SerializeField]
		private Text _rank;
		[SerializeField]
		private MUUIExpBar _exp;
		[SerializeField]
		private Text _enne;
		[SerializeField]
		private Text _friendRank;
		[SerializeField]
		private Text _friendName;

		public void SetData(MUACPlayData data)
		{
			// Only _enne is taken from the play data; the other fields are set to constant values.
			this._rank.text = Convert.ToString(1);
			this._exp.SetExp(60, 1000);
			this._enne.text = Convert.ToString(data.enne);
			this._friendRank.text = Convert.ToString(10);
			this._friendName.text = "なぎさ";
			return;
		}
	}
}
