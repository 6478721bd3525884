/*
 * Flies a collected mark's icon from start to end and shrinks it while it spins, then hides its
 * trail and suction effect and calls back. The icon, trail and colours are chosen from the element
 * type and action attribute before the animation starts.
 */
using UnityEngine;
using System.Collections.Generic;

using Weltavan.ActionPart.Stage;

public class MUACSOGetStar : MUACStageObject {

	[System.Serializable]
	public class MarkSprites {
		public Sprite[] sprites;
	}

	[SerializeField]
	private SpriteRenderer _icon;

	[SerializeField]
	private SpriteRenderer _glow;

	[SerializeField]
	private ParticleSystem _suction;

	[SerializeField]
	private TrailRenderer[] _trails;

	[SerializeField]
	private MarkSprites[] _markSprites;

	private Sprite sprite {
		get {
			return _icon.sprite;
		}
		set {
			_icon.sprite = value;
		}
	}

	private void SetMark(ElementType type, MUActAttr sa) {
		int index = (int)sa;
		// Sprite sets are indexed by element type minus one, so the first set serves the type
		// whose value is 1. The attribute then picks both the sprite within the set and the trail.
		this.sprite = _markSprites[(int)type - 1].sprites[index];
		_icon.gameObject.SetLocalScaleXY(1f);
		var trail = _trails[index];
		trail.sortingLayerID = _icon.sortingLayerID;
		trail.gameObject.SetActive(true);
		var color = MUActAttrColor.Get(sa);
		_suction.startColor = color;
		color.a = 0.5f;
		_glow.color = color;
	}

	public void FireGetStar(ElementType type, MUActAttr sa, Vector3 start, Vector3 end, System.Action completion) {
		SetMark(type, sa);
		// The spin action keeps running until the shrink step's finish callback clears this flag.
		bool loop = true;
		var uu = UUUpdates.New(new List<UUUpdate> {
			UUUpdateQueues.New(new List<UUUpdate> {
				UUUpdates.New(new List<UUUpdate> {
					UUAnimation.NewEaseOut(
						0.5f, 0f,
						(d) => {
							this.SetPositionX((1f - d) * start.x + d * end.x);
						}
					),
					UUAnimation.NewEaseInOut(
						0.5f, 0f,
						(d) => {
							this.SetPositionY((1f - d) * start.y + d * end.y);
						}
					)
				},
				(finished) => {
					_suction.gameObject.SetActive(true);
				}),
				UUAnimation.NewEaseInOut(
					0.6f, 0f,
					(d) => {
						_icon.gameObject.SetLocalScaleXY(1f - d);
					},
					(finished) => {
						// The trail switched off here is the same one SetMark enabled, because
						// both are indexed by the attribute.
						_trails[(int)sa].gameObject.SetActive(false);
						_suction.gameObject.SetActive(false);
						loop = false;
						if(completion != null) {
							completion();
						}
					}
				)
			}),
			UUUpdateAction.New(
				(dt) => {
					_icon.transform.AddLocalEulerAngleZ(-dt * 360 * 5);
					return loop;
				}
			)
		});
		this.FixedLoop(() => {
			return uu.Update(MUACScene.deltaTime);
		});
	}
}
