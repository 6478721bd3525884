/*
 * Box stage element that opens after the actor stands on it and then leaves. Init subscribes to
 * the actor's ground changes and applies the rarity's material and flash colours. Landing on the
 * box's collider squashes it. Once the squash has finished and the actor has moved to other
 * ground, whichever happens last, OpenBox bounces the body back, throws the lid off and launches a
 * present from the fly-out point.
 */
using UnityEngine;
using System.Collections.Generic;

using Weltavan.ActionPart.Stage;

public class MUACSOMagicalBox : MUACStageElement {

	[SerializeField]
	private GameObject _body;

	[SerializeField]
	private Transform _lid;

	[SerializeField]
	private Transform _lidRot;

	[SerializeField]
	private Collider2D _collider;

	[SerializeField]
	private GameObject _effect;

	[SerializeField]
	private ParticleSystem _stanbyFlash;

	[SerializeField]
	private ParticleSystem _openFlash;

	[SerializeField]
	private Transform _flyOutPoint;

	[SerializeField]
	private MUACSOGetPresent _getPresent;

	[SerializeField]
	private MeshRenderer _lidMeshRenderer;

	[SerializeField]
	private MeshRenderer _boxMeshRenderer;

	[SerializeField]
	private Material[] _boxMaterials;

	private Vector3 _lidPosition;
	private MagicalBoxRareLevel _rareLevel;
	private bool _hit;
	private bool _shrink;


	/// <summary>
	/// Reports a box 2.5 by 2.8 by 2.5 whose centre is 1.25 above the pivot.
	/// </summary>
	public override Vector3 center {
		get {
			return transform.position + new Vector3(0f, 1.25f, 0f);
		}
	}

	public override Vector3 size {
		get {
			return new Vector3(2.5f, 2.8f, 2.5f);
		}
	}

	/// <summary>
	/// Adds every rarity material to those the base enumerates, including materials not currently
	/// on the renderers.
	/// </summary>
	protected override void EnumMaterials(System.Action<Material> action) {
		base.EnumMaterials(action);
		foreach(var m in _boxMaterials) {
			action(m);
		}
	}

	protected override void Awake() {
		base.Awake();
		// The lid's rest position is captured once so Init can put the lid back after an earlier
		// opening.
		_lidPosition = _lid.transform.localPosition;
	}

	public void Init(MUBounds1 bounds, float y, MagicalBoxRareLevel level) {
		MUACScene.instance.actor.onChangedGround += OnChangedGround;
		_hit = false;
		_shrink = false;
		this.SetLocalPositionXY(bounds.min, y);
		_rareLevel = level;
		// The rarity level indexes the material array, so the array needs one entry per level.
		var material = _boxMaterials[(int)level];
		_lidMeshRenderer.material = material;
		_boxMeshRenderer.material = material;
		var color = MagicalBoxRareLevelColor.Get(level);
		_stanbyFlash.startColor = color;
		_openFlash.startColor = color;
		_lid.transform.localPosition = _lidPosition;
		_lid.transform.localRotation = Quaternion.identity;
		_lidRot.localRotation = Quaternion.identity;
	}

	protected override void OnRelease() {
		base.OnRelease();
		MUACScene.instance.actor.onChangedGround -= OnChangedGround;
	}

	private void OnChangedGround(Collider2D collider) {
		// Ground changed to another collider. If the actor had landed here, it is now leaving: the
		// box opens at once if the squash has finished; otherwise the squash's finish callback
		// opens it because _hit is cleared. Unsubscribing makes later ground changes do nothing.
		if(_collider != collider) {
			if(_hit) {
				if(_shrink) {
					OpenBox();
				}
				MUACScene.instance.actor.onChangedGround -= OnChangedGround;
				_hit = false;
			}
			return;
		}
		_effect.SetActive(true);
		_stanbyFlash.Play();
		_hit = true;
		float scaleOffset = 0.4f;
		var atc = UUAnimation.NewEaseOut(
			0.2f, 0f,
			(d) => {
				// Width and depth grow and height shrinks by up to 40%.
				_body.transform.localScale = new Vector3(1f + scaleOffset * d, 1f - scaleOffset * d, 1f + scaleOffset * d);
			},
			(finished) => {
				_shrink = true;
				if(!_hit) {
					OpenBox();
				}
			}
		);
		this.FixedLoop(() => {
			return atc.Update(MUACScene.deltaTime);
		});
	}
		
	private void OpenBox() {
		var up = UUUpdates.New(new List<UUUpdate> {
			UUUpdateQueues.New(
				UUStandardAnimation.GetBounce(0.3f, _body.transform.localScale, Vector3.one,
					(s) => { _body.transform.localScale = s; }, 0.6f, 0f)),
			UUStandardAnimation.GetJump(1f, 0.2f, _lid.transform.localPosition, _lid.transform.localPosition + new Vector3(0, -10, 2f), -60,
				(p) => { _lid.transform.localPosition = p; }),
			UUUpdateWaitAction.New(.2f, FlyOutPresent),
			UUAnimation.NewEaseOut(1f, 0.2f, (d) => {
				_lid.transform.localEulerAngles = new Vector3(d * 120f, 0f, 0f);
				_lidRot.localEulerAngles = new Vector3(0f, d * 360f * 2f, 0f);
			})
		});
		this.FixedLoop(() => {
			return up.Update(MUACScene.deltaTime);
		});
	}

	private void FlyOutPresent() {
		_openFlash.Play();
		MUACScene.instance.MarkGetPresent(_rareLevel, _flyOutPoint.transform.position);
	}

 
}
