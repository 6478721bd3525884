/*
 * Fire ring paired with a jump mark taken from a pool. Init places the ring three quarters of a
 * beat (scaled) past the bounds start and raised above y, then sets the mark back by those
 * offsets. Hitting the jump above Miss sends the actor through the ring and records the capture
 * after 0.5 s. Above Normal, with a success layer set, the ring also watches the actor pass its x
 * to enable that layer and uncover the secret.
 */
using UnityEngine;
using Weltavan.ActionPart;
using Stage = Weltavan.ActionPart.Stage;

public class MUACSOFireRing : MUACStageElement
{
	[SerializeField]
	private Transform _ringCenter;

	[SerializeField]
	GameObject _prefabJump;
	
	MUACSOMark _markJump;

	// 成功時に表示するレイヤー
	int _successLayer;

	public static float GetRingOffsetFromBeatLength(float beatLength)
	{
		// For example, a beat length of 1.0 gives an offset of 0.75.
		return beatLength * 0.75f; // 3.0 / 4.0 beats 分
	}

	public void Init(MUBounds1 bounds, float y, Stage.RTFireRingData data)
	{
		gameObject.SetActive(true);

		var Scene = MUACScene.instance;
		var stageScale = Scene.stageScale;
		MUACActorController actor = Scene.actor;
		float offsetX = MUACSOFireRing.GetRingOffsetFromBeatLength(MUACScene.instance.sectionController.SectionBeatLength) * stageScale.x;
		float offsetY = stageScale.y + (actor.height * 0.25f);
		transform.SetLocalPositionXY(bounds.min + offsetX, y + offsetY);
		Vector2 p = transform.position;

		// ジャンプオブジェクト生成
		// Instantiate が遅いのでプールを使用
		_markJump = (data.jumpInstanceCache.instances.SafePopValue() as MUACSOJump);
		_markJump.transform.SetParent(transform.parent, false);
		// Subtracts the ring's offsets from its world position, so the mark sits offsetX before
		// the ring at half the actor height relative to y.
		_markJump.Init(-offsetX + p.x, (actor.height * 0.5f) - offsetY + p.y);
		_markJump.onHit += OnHitJump;

		// 成功時に表示するレイヤー
		_successLayer = data.successLayer;
	}

	protected override void OnRelease()
	{
		base.OnRelease();

		if (_markJump != null)
		{
			_markJump.onHit -= OnHitJump;
			_markJump.Deactive();
			_markJump = null;
		}

		MUACScene.instance.actor.onUpdated -= OnUpdatedAvatar;
	}

	void OnEnable()
	{
		if (_markJump != null)
		{
			// The mark follows this ring's enabled state.
			_markJump.elementDisabled = false;
		}
	}

	void OnDisable()
	{
		if (_markJump != null)
		{
			_markJump.elementDisabled = true;
		}
	}

	void OnUpdatedAvatar(MUACActorController actor)
	{
		float px = actor.rhythmPosition;
		float prevPx = actor.prevRhythmPosition;

		Vector3 P = transform.position;
		// This is a crossing test, so the layer switch fires on the single frame the actor passes
		// the ring.
		if (px >= P.x && prevPx < P.x)
		{
			var Scene = MUACScene.instance;

			// ステージ構成変更
			Scene.SetEnabledStageLayer(_successLayer, true);

			// アバターイベントリスナー削除
			Scene.actor.onUpdated -= OnUpdatedAvatar;

			Scene.SecretUncover(_ringCenter.position);
		}
	}

	void OnHitJump(Stage.ElementType type, MUActSlot sas, MUActAttr sa, MUACSOMark um, MUNotesHitLevel hitLevel)
	{
		// Clearing the reference means OnRelease no longer unhooks or deactivates this mark.
		_markJump.onHit -= OnHitJump;
		_markJump = null;

		var Scene = MUACScene.instance;
		var actor = Scene.actor;

		// ヒット
		if (hitLevel > MUNotesHitLevel.Miss)
		{
			actor.StartFireRing(this);

			this.FixedLoop(
				UUUpdateWaitAction.New(0.5f, () => {
					actor.EndFireRing(this);
					Scene.CaptureObject(Stage.ElementType.FireRing, hitLevel);
				}), true);
		}

		// A negative layer means none; only hits better than Normal unlock it.
		if (_successLayer >= 0 && hitLevel > MUNotesHitLevel.Normal)
		{
			actor.onUpdated += OnUpdatedAvatar;
		}
	}
}
