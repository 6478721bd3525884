/*
 * Reacts when the player taps a stage character. On pointer-up it casts a ray from the screen
 * point through _camera, and if the first collider hit belongs to this object it plays one of
 * three motions at random. The other pointer and drag handlers are left empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// ステージセレクト画面でキャラクターにタップした時に反応します
/// </summary>
public class MUSelectPerformanceTouchActor : MUTouchActor
{
	void Start()
	{
		// The motion list is built in Start, so OnPointerUp depends on Start having run first.
		_motionList = new List<MUActor.MotionID> ();
		_motionList.Add (MUActor.MotionID.Bow);
		_motionList.Add (MUActor.MotionID.Congratulation);
		_motionList.Add (MUActor.MotionID.WaveHands);
	}

	List<MUActor.MotionID> _motionList = null;

	/// <summary>
	/// レイの当たった先を判定を行う
	/// </summary>
	/// <param name="eventData">レイの判定などに必要な情報</param>
	public override void OnPointerUp (PointerEventData eventData)
	{
		Ray ray = _camera.ScreenPointToRay (eventData.position);

		// クリック
		RaycastHit hit;
		// Only the nearest collider counts, so a collider in front of the character blocks the
		// motion.
		if (Physics.Raycast (ray, out hit)) {
			if (gameObject.Equals (hit.collider.gameObject)) {
				// The integer Range excludes its upper bound, so the index is 0, 1 or 2.
				var motion = _motionList [UnityEngine.Random.Range (0, _motionList.Count)];
				_controller.PlayOneShot (motion, 1.0f, 0, -0.1f, 0f);
			}
		}
	}

	public override void OnPointerDown (PointerEventData eventData)
	{
	}

	public override void OnPointerClick (PointerEventData eventData)
	{
	}

	public override void OnBeginDrag (PointerEventData eventData)
	{
	}

	public override void OnDrag (PointerEventData eventData)
	{
	}
}
