/*
 * A swinging pendulum element paired with a hold mark. Init derives the arc angle for a chord of
 * the given width on a 64-unit circle, positions the element, takes a hold mark from the cache and
 * hooks its hold and release events plus the actor's update. Each actor update rocks the rotated
 * object sinusoidally by stage time. After the hold is hit, the update also trims the hold mark's
 * path to the remaining arc and tells the actor to start swinging. A release ends the actor's hold
 * swing with a height scaled by the hit level and drops the mark.
 */
using UnityEngine;
using Weltavan.ActionPart.Stage;
using UU;

/// <summary>
/// スイング.
/// </summary>
public class MUACSOSwing : MUACStageElement
{
	private const float SwingRadius	= 64.0f;

	[SerializeField]
	private Transform _rotateObject = null;
	[SerializeField]
	private Transform _holdPosition = null;
	[SerializeField]
	private GameObject _prefabAction = null;
	[SerializeField]
	private GameObject _prefabJump = null;

	private float _length		= 0.0f;
	private float _angle		= 0.0f;
	private float _swing		= 0.0f;
	private float _baseTime		= 0.0f;
	private float _yOffset		= 0.0f;

	private MUACSOMarkHold _markHold	= null;
	private bool _hold					= false;
	private float _holdTime				= 0.0f;
	private MUActAttr _actAttr			= MUActAttr.None;

	//

	public override float length
	{
		get { return _length; }
	}
	public MUActAttr actAttr
	{
		get { return _actAttr; }
	}

	//

	public static float GetHoldPosition(float range)
	{
		// Hold point is the chord's left end relative to the element's center.
		return -range * 0.5f;
	}

	public static float GetJumpPosition(float range)
	{
		// Jump point is the chord's right end relative to the element's center.
		return range * 0.5f;
	}

	public static float GetSwingAngle(float range, float radius)
	{
		// Angle subtended by a chord of length range: range 64 with radius 64 gives 2 * asin(0.5),
		// which is 60 degrees. range must not exceed 2 * radius, or Asin has no real result.
		return Mathf.Asin(range / (2.0f * radius)) * 2.0f;
	}

	//

	/// <summary>
	/// 破棄.
	/// </summary>
	protected override void OnRelease()
	{
		// The mark is released and the update handler removed before the base raises onRelease.
		ReleaseHoldMark();

		MUACScene scene			= MUACScene.instance;
		MUACActorController actor = scene.actor;
		actor.onUpdated			-= OnUpdatedAvatar;

		base.OnRelease();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init(MUBounds1 bounds, float y, RTSwingData data)
	{
		_actAttr		= data.holdSA;
		_hold			= false;

		MUACScene scene			= MUACScene.instance;
		MUACActorController actor = scene.actor;
		float range				= _length = bounds.size * data.length;
		float radius			= SwingRadius;
		_angle			= GetSwingAngle(range, radius).ToDeg();

		// Converts the chord width into the stage time the actor needs to cross it.
		_holdTime		= range / scene.stageScale.x;
		// Angular speed chosen so sin(_swing * t) first peaks at t = _holdTime / data.swing.
		_swing			= data.swing / _holdTime * Mathf.PI * 0.5f;
		float theta		= (-90.0f - _angle * 0.5f).ToRad();
		// theta points at the arc's left end, and r + r sin(theta) is the sagitta. For a 60-degree
		// arc that is 64 - 55.4 = 8.6, so _yOffset is about -7.6.
		_yOffset		= -(radius + Mathf.Sin(theta) * radius) + 1.0f;

		UUExt.SetLocalPositionXY(transform, bounds.min + range * 0.5f, y);
		// Stage time at which the actor reaches the swing's center. This is phase zero for
		// OnUpdatedAvatar, so it must follow the position set above.
		_baseTime		= transform.localPosition.x / MUACScene.instance.stageScale.x;

		// The mark comes from a shared cache and is handed back through Deactive in
		// ReleaseHoldMark.
		_markHold		= data.holdInstanceCache.instances.SafePopValue() as MUACSOMarkHold;
		_markHold.transform.SetParent(transform.parent, false);

		_markHold.Init(GetHoldPosition(range) + transform.position.x, transform.position.y, range, 0.0f,
			MakeHoldSegments(0.0f), data.holdSA, MUACSOMark.ActionMode.StartSwing, MUACSOMark.ActionMode.Down,
			data.actionInstanceCache.instances, data.actionReleaseInstanceCache.instances);
		_markHold.onHoldMark	+= OnHitHold;
		_markHold.onReleaseMark	+= OnHitRelease;
		_markHold.checkReleaseMarkRange	= false;

		actor.onUpdated		+= OnUpdatedAvatar;
	}

	/// <summary>
	/// アバターの更新イベント.
	/// </summary>
	private void OnUpdatedAvatar(MUACActorController actor)
	{
		float theta			= MUACScene.instance.sectionController.StageTime - _baseTime;

		// After this step theta is a sine scaled to -1.2..1.2, so the rotation stays within 0.6
		// times the arc angle either way.
		theta				= Mathf.Sin(_swing * theta) * 1.2f;
		UUExt.SetLocalEulerAngleZ(_rotateObject, theta * _angle * 0.5f);

		if (_markHold != null && _hold)
		{
			// Maps theta -1 to progress 0 and theta 1 to progress 1. The overshoot beyond ±1 is
			// clamped.
			_markHold.segments	= MakeHoldSegments(Mathf.Clamp01((theta + 1.0f) * 0.5f));

			if (theta > -0.2f)
			{
				// Runs on every update while theta stays above -0.2, not just once.
				MUACScene.instance.actor.StartSwing(_holdTime);
			}
		}
	}

	/// <summary>
	/// Builds a polyline along the not-yet-swept part of the arc, one segment per whole degree
	/// left. Points are taken relative to the arc's left end, shifted by _yOffset. For a 60-degree
	/// arc, progress 0 gives 60 segments and progress 0.5 starts 30 degrees in with 30 segments.
	/// </summary>
	private Vector3[] MakeHoldSegments(float progress)
	{
		float endProgress	= 1.0f - progress;
		float remainAngle	= _angle * endProgress;
		float theta			= _angle - remainAngle;
		float radius		= SwingRadius;
		float unit			= 1.0f;

		// Truncation can yield 0, for example 0.7 degrees left, so at least one segment is kept.
		int segmentCount				= (int)(remainAngle / unit);
        if (segmentCount <= 0)
        {
			segmentCount				= 1;
        }

		Vector3[] segments	= new Vector3[segmentCount + 1];
		float originTheta	= (-90.0f - _angle * 0.5f).ToRad();
		float startTheta	= originTheta + (theta).ToRad();
		float endTheta		=  (remainAngle).ToRad();
		Vector3 originCircle= new Vector3(radius * Mathf.Cos(originTheta), radius * Mathf.Sin(originTheta) + _yOffset, 0.0f);

		for (int i = 0; i <= segmentCount; i++)
		{
			float t			= startTheta + endTheta * i / segmentCount;
			segments[i]		= new Vector3(radius * Mathf.Cos(t), radius * Mathf.Sin(t), 0.0f) - originCircle;
		}

		return segments;
	}

	/// <summary>
	/// マークヒット（ホールド）時.
	/// </summary>
	private void OnHitHold(ElementType type, MUActSlot sas, MUActAttr sa, MUACSOMark um, MUNotesHitLevel hitLevel)
	{
		// Only hits better than Miss start the actor's hold swing, but _hold is set either way, so
		// the path keeps updating after a miss.
		if (hitLevel > MUNotesHitLevel.Miss)
		{
			MUACScene scene			= MUACScene.instance;
			MUACActorController actor = scene.actor;
			actor.StartHoldSwing(_holdPosition, _holdTime + 0.5f);
		}

		// Unhooked so a second hold event cannot restart the swing.
		_markHold.onHoldMark	-= OnHitHold;
		_hold			= true;
	}

	/// <summary>
	/// ホールドマークの解除.
	/// </summary>
	private void ReleaseHoldMark()
	{
		MUACScene scene			= MUACScene.instance;
		MUACActorController actor = scene.actor;

		// Both OnHitRelease and OnRelease call this, so the null check lets a second call skip the
		// mark.
		if (_markHold != null)
		{
			_markHold.onHoldMark	-= OnHitHold;
			_markHold.onReleaseMark	-= OnHitRelease;
			_markHold.Deactive();
		}
		_markHold		= null;

		_hold			= false;
	}

	/// <summary>
	/// マークヒット（リリース）時.
	/// </summary>
	private void OnHitRelease(ElementType type, MUActSlot sas, MUActAttr aa, MUACSOMark mark, MUNotesHitLevel hitLevel)
	{
		// The height is the arc's sagitta, 64 - 64 cos(angle), raised by half per hit-level step.
		// With 60 degrees that is 32, and a level whose int value is 2 doubles it to 64.
		MUACScene.instance.actor.EndHoldSwing(hitLevel, aa, _holdTime, (SwingRadius - Mathf.Cos(_angle.ToRad()) * SwingRadius) * (1.0f + (int)hitLevel * 0.5f));
		MUACScene.instance.CaptureObject(ElementType.Swing, hitLevel);
		ReleaseHoldMark();
	}
}
