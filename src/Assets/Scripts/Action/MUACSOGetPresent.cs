/*
 * Flies a present icon from a start point to an end point, then shrinks it away while it spins,
 * and credits the box to the play data when it finishes. SetPresentLevel picks the sprite, trail
 * and colours for the rarity before the animation is built.
 */
using UnityEngine;
using System.Collections.Generic;

using Weltavan.ActionPart.Stage;

public class MUACSOGetPresent : MUACStageObject {

	private const float IconScale = 2.0f;

	[SerializeField]
	private SpriteRenderer _icon;

	[SerializeField]
	private SpriteRenderer _glow;

	[SerializeField]
	private ParticleSystem _suction;

	[SerializeField]
	private TrailRenderer[] _trails;

	[SerializeField]
	private Sprite[] _markSprites;

	private MagicalBoxRareLevel _rareLevel;


	private Sprite sprite {
		get {
			return _icon.sprite;
		}
		set {
			_icon.sprite = value;
		}
	}

	/// <summary>
	/// The level indexes both the mark sprites and the trails, so each array needs one entry per
	/// rarity level. The glow takes the rarity colour at half alpha.
	/// </summary>
	private void SetPresentLevel(MagicalBoxRareLevel level) {
		_rareLevel = level;
		int index = (int)level;
		this.sprite = _markSprites[index];
		_icon.transform.SetLocalScaleXY(IconScale);
		var trail = _trails[index];
		trail.sortingLayerID = _icon.sortingLayerID;
		trail.gameObject.SetActive(true);
		var color = MagicalBoxRareLevelColor.Get(level);
		_suction.startColor = color;
		color.a = 0.5f;
		_glow.color = color;
	}

	public void FireGetPresent(MagicalBoxRareLevel level, Vector3 start, Vector3 end, System.Action completion = null) {
		SetPresentLevel(level);
		// Cleared by the shrink step's finish callback; that ends the spin action running
		// alongside the queue.
		bool loop = true;
		var uu = UUUpdates.New(new List<UUUpdate> {
			UUUpdateQueues.New(new List<UUUpdate> {
				UUUpdates.New(new List<UUUpdate> {
					UUAnimation.NewEaseOut(
						0.5f, 0f,
						(d) => {
							// X eases out and Y eases in and out over the same 0.5 s, so the icon
							// moves along a curve instead of a straight line.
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
					1f, 0f,
					(d) => {
						// Shrinks from IconScale down to zero over 1 s, and the suction effect was
						// switched on when the flight ended.
						_icon.transform.SetLocalScaleXY((1f - d) * IconScale);
					},
					(finished) => {
						MUACScene.instance.playData.GetMagicalBox(_rareLevel);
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
