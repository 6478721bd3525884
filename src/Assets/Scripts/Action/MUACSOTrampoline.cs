/*
 * A trampoline element that carries the actor and launches it. Init places it at the bounds' start
 * and a cached jump mark above the collider. It then listens for the actor touching ground. A
 * landing on this collider before the limit position hooks update and jump handlers and starts a
 * trampoline run. A jump-mark hit or the actor's rhythm position crossing the limit leads to Jump,
 * which unhooks the handlers and drops the mark. A hit better than Bad also bounces the trampoline
 * and, when a layer index is given, enables that layer and uncovers a secret.
 */
using UnityEngine;
using Weltavan.ActionPart.Stage;

/// <summary>
/// トランポリン.
/// </summary>
public class MUACSOTrampoline : MUACStageElement
{
	[SerializeField]
	private Transform _body = null;
	[SerializeField]
	private Collider2D _collider = null;
	[SerializeField]
	private GameObject _prefabJump = null;

	private MUACSOMark _markJump				= null;
	private int _successLayer					= 0;
	private MUACActorController _getOnActor		= null;

	//

	public float top
	{
		get { return _collider.bounds.max.y; }
	}

	//

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init(ElementManager.InstanceCache jumpInstanceCache, MUBounds1 bounds, float y, int successLayer)
	{
		MUACScene scene			= MUACScene.instance;
		MUACActorController actor = scene.actor;
		float x					= bounds.min;
		UUExt.SetLocalPositionXY(transform, x, y);

		Vector2 absPosition		= transform.position;
		actor.onChangedGround	+= OnChangedGround;

		_markJump				= jumpInstanceCache.instances.SafePopValue() as MUACSOJump;
		// Puts the mark 0.5 above the collider's top edge, measured from the element's world
		// position.
		_markJump.Init(absPosition.x, _collider.bounds.max.y - y + 0.5f + absPosition.y);
		_markJump.transform.SetParent(transform.parent, false);
		_markJump.onHit				+= OnHitJump;

		// A negative value means no layer is enabled on success.
		_successLayer		= successLayer;
	}

	/// <summary>
	/// 破棄.
	/// </summary>
	protected override void OnRelease()
	{
		base.OnRelease();

		if (_markJump != null)
		{
			_markJump.onHit		-= OnHitJump;
			_markJump.Deactive();
			_markJump			= null;
		}

		MUACScene scene			= MUACScene.instance;
		MUACActorController actor = scene.actor;
		actor.onUpdated			-= OnUpdatedAvatar;
		actor.onJumped			-= OnJumped;
	}

	/// <summary>
	/// 接地判定が変更された時.
	/// </summary>
	private void OnChangedGround(Collider2D collider)
	{
		// Ground changes on other colliders are ignored.
		if (_collider != collider) { return; }

		MUACScene scene			= MUACScene.instance;
		MUACActorController actor = scene.actor;
        // Landing at or past the limit means the launch point is already gone, so the listener is
        // dropped without a ride.
        if (GetTrampolineLimitPosition() <= actor.rhythmPosition)
        {
            actor.onChangedGround	-= OnChangedGround;
            return;
        }

		GetOnTrampoline(actor);
	}

	/// <summary>
	/// ジャンプ時.
	/// </summary>
	private void OnJumped()
	{
		GetOffTrampoline(true);
	}

	/// <summary>
	/// トランポリンに上る.
	/// </summary>
	private void GetOnTrampoline(MUACActorController actor = null)
	{
		// Guards against hooking the same actor's events twice.
		if (actor != null && _getOnActor != actor)
		{
			_getOnActor			= actor;
			_getOnActor.onChangedGround	-= OnChangedGround;
			actor.onUpdated		+= OnUpdatedAvatar;
			actor.onJumped		+= OnJumped;
			actor.StartTrampolineRun(this);
		}
	}

	/// <summary>
	/// トランポリンから降りる.
	/// </summary>
	private void GetOffTrampoline(bool jump)
	{
		if (_getOnActor != null)
		{
			_getOnActor.onJumped -= OnJumped;

			if (jump)
			{
				_getOnActor.JumpTrampoline(this);

				// When jumping, the run ends 0.5 seconds later, and _getOnActor stays set until
				// then.
				this.FixedLoop(UUUpdateWaitAction.New(0.5f,  () =>
				{
					_getOnActor.EndTrampolineRun(this);
					_getOnActor = null;
				}));
			}
			else
			{
				_getOnActor.EndTrampolineRun(this);
				_getOnActor = null;
			}
		}
	}

    private float GetTrampolineLimitPosition()
    {
        // The launch point lies 1.2 units plus the miss distance past the trampoline's x.
        return transform.position.x + 1.2f + MUACActorController.MissDistance;
    }

	/// <summary>
	/// アバターの更新イベント.
	/// </summary>
	private void OnUpdatedAvatar(MUACActorController actor)
	{
		float trampolineLimitPosition = GetTrampolineLimitPosition();
		// Fires only on the update whose step crosses the limit. With limit 10, a step from 9.8 to
		// 10.1 fires and the next step from 10.1 does not.
		if (trampolineLimitPosition <= actor.rhythmPosition &&
			trampolineLimitPosition > actor.prevRhythmPosition)
		{
			PlayBounceTrampoline();
			actor.Jump();
			Jump();
		}
	}

	/// <summary>
	/// ジャンプマークヒット時.
	/// </summary>
	private void OnHitJump(ElementType type, MUActSlot sas, MUActAttr sa, MUACSOMark um, MUNotesHitLevel hitLevel)
	{
		// Bad and worse skip the reward and the bounce, but the capture and Jump below run for any
		// level.
		if (hitLevel > MUNotesHitLevel.Bad)
		{
			if (_successLayer >= 0)
			{
				MUACScene scene			= MUACScene.instance;
				scene.SetEnabledStageLayer(_successLayer, true);
				scene.SecretUncover(_markJump.transform.position);
			}
			PlayBounceTrampoline();
		}

		MUACScene.instance.CaptureObject(ElementType.Trampoline, hitLevel);
		Jump();
	}

	/// <summary>
	/// トランポリンの跳ね演出.
	/// </summary>
	private void PlayBounceTrampoline()
	{
		MUACScene.instance.PlaySETrampoline();

		MUStandardAnimationController atc	= new MUStandardAnimationController();
		atc.PlayBounce(0.2f, 1.0f, (float d)=>
		{
			// Stretches the body up to 1.4 times its height at the bounce peak.
			UUExt.SetLocalScaleY(_body, 1.0f + d * 0.4f);
		});
		this.FixedLoop(() => atc.Update(MUACScene.deltaTime));
	}

	/// <summary>
	/// ジャンプしたときの処理.
	/// </summary>
	private void Jump()
	{
		MUACScene scene				= MUACScene.instance;
		MUACActorController actor	= scene.actor;
		// Unhooks both actor handlers and the mark, so the bounce and landing logic run at most
		// once per trampoline.
		actor.onUpdated				-= OnUpdatedAvatar;
		actor.onChangedGround		-= OnChangedGround;

		if (_markJump != null)
		{
			_markJump.onHit			-= OnHitJump;
			_markJump				= null;
		}
	}
}
