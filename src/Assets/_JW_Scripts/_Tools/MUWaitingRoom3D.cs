/*
 * Drives a 3D waiting-room scene with one actor and a camera. Camera turns, walk-out and walk-in
 * moves and short facial expressions all run as uTools tweens or coroutines. ChangeActor dresses
 * the actor either from costume data passed in or from the player's own actor data, then loads its
 * motions. coMoveActor calls ChangeActor while the actor is off to the side, so the swap happens
 * between the walk-out and the walk-in. RandomActorAction uses the _isAction flag so that only one
 * expression runs at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UU;
using uTools;
using System;

public class MUWaitingRoom3D : MonoBehaviour {

	/// <summary>
	/// Pairs an eye type and a mouth type that are applied together as one expression.
	/// </summary>
	public class ActorAction
	{
		
		private MUActor.EyeType _eye;
		private MUActor.MouthType _mouth;
		
		public ActorAction(MUActor.EyeType eye,MUActor.MouthType mouth)
		{
			_eye = eye;
			_mouth = mouth;
		}

		public MUActor.EyeType eye {
			get {
				return this._eye;
			}
		}

		public MUActor.MouthType mouth {
			get {
				return this._mouth;
			}
		}
	}
	
	/// <summary>
	/// Length is the count of the three directions and is not itself a direction.
	/// </summary>
	public enum LookPos
	{
		
		Center = 0,
		Left = 1,
		Right = 2,
		
		Length = 3,
	}


	[SerializeField] Camera _camera;
	[SerializeField] MUActorController _actor;

	bool _isAction;

	List<ActorAction> _actorActionList;

	public int GetActorId ()
	{
		return _actor.charaId;
	}

	/// <summary>
	/// Rotates the camera to local Euler angles over 1.5 seconds: Center is (0,0,0), Right turns
	/// +12 degrees about Y, and Left turns -12 degrees. Any other value, such as Length, keeps the
	/// initial (1,1,1).
	/// </summary>
	public void LookCameraPosChange (LookPos look ,Action completion = null)
	{
		float time = 1.5f;

		Vector3 lookpos = Vector3.one;
		
		if(look == LookPos.Center)
		{
			lookpos = Vector3.zero;
		}
		if(look == LookPos.Right)
		{
			lookpos = Vector3.up * 12.0f;
		}
		if(look == LookPos.Left)
		{
			lookpos = Vector3.up * -12.0f;
		}
		

		uTools.uTweenRotation.Begin(_camera.gameObject , _camera.transform.localRotation.eulerAngles , lookpos , time , 0.0f).easeType = EaseType.easeOutQuart;


		if(completion != null)
		{
			// The completion runs after a wait equal to the tween time, not from a tween callback.
			StartCoroutine(coLookCameraCompletion(time , completion));
		}
	}

	private IEnumerator coLookCameraCompletion (float wait , Action completion)
	{

		yield return new WaitForSeconds(wait);

		completion();
	}
	
	public void ChangeActor (int id , MUWaitingRoomJWData.SoundData data = null)
	{
		ChangeActor((MUChara.ID)id , data);
	}

	/// <summary>
	/// Ids above 8 take the costume path and read data.costumeInfo, so callers must pass data for
	/// those ids. Lower ids use the player's actor data and ignore data.
	/// </summary>
	public void ChangeActor (MUChara.ID id , MUWaitingRoomJWData.SoundData data = null)
	{
		if((int)id > 8)
		{
			int motionId = (int)id;
			Debug.Log("コーチキャラ");

			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();

			MUActorAppearances ap =new MUActorAppearances();

			List<int> costumeids = new List<int>();

			// Only costume ids that are set and missing from the master cache are collected, so
			// the server request is made only when something is missing.
			if(data.costumeInfo.tops > 0 && MUCostumeMasterData.cache.AtId(data.costumeInfo.tops) == null)
			{
				costumeids.Add(data.costumeInfo.tops);
			}
			if(data.costumeInfo.bottoms > 0 && MUCostumeMasterData.cache.AtId(data.costumeInfo.bottoms) == null)
			{
				costumeids.Add(data.costumeInfo.bottoms);
			}
			if(data.costumeInfo.setCostume > 0 && MUCostumeMasterData.cache.AtId(data.costumeInfo.setCostume) == null)
			{
				costumeids.Add(data.costumeInfo.setCostume);
			}

			// After the request completes, the cache is read again to build the appearances; when
			// nothing was missing, the same build runs at once.
			if(costumeids.Count > 0)
			{
				MUServerApi.instance.InvokeWWW(
					new UUServerApi.IApi[]{
						
						new Weltavan.ServerApi.SApis.Costume.MasterList(costumeids , (api , responce) =>
					{

					})
					}
					,
					() =>
					{
						if(data.costumeInfo.setCostume > 0)
						{
							var costume = MUCostumeMasterData.cache.AtId(costumeids[0]);
							var app = new MUActorAppearance.Elements(costume.appearanceId);
							app.chara = (int)id;
							// A set costume fills slot 0 alone and sets slot 1 to 0; otherwise
							// tops go to slot 0 and bottoms to slot 1.
							ap[0] = app;
							ap[1] = 0;
						}
						else
						{
							var costume = MUCostumeMasterData.cache.AtId(data.costumeInfo.tops);
							var bcostume = MUCostumeMasterData.cache.AtId(data.costumeInfo.bottoms);
							
							var app = new MUActorAppearance.Elements(costume.appearanceId);
							var bapp = new MUActorAppearance.Elements(bcostume.appearanceId);
							
							app.chara = (int)id;
							bapp.chara = (int)id;
							
							ap[0] = app;
							ap[1] = bapp;
							
						}
						
						
						_actor.appearances = ap;
						
						// Motions are loaded for the character id itself, and they are applied as
						// overrides once the load returns.
						MUActor.GetMotions(motionId, result => {
							_actor.actor.SetOverrideMotions(result);
							
						});
					})
					;
			}
			else
			{
						if(data.costumeInfo.setCostume > 0)
						{
							var costume = MUCostumeMasterData.cache.AtId(data.costumeInfo.setCostume);
							var app = new MUActorAppearance.Elements(costume.appearanceId);
							app.chara = (int)id;
							ap[0] = app;
							ap[1] = 0;
						}
						else
						{
							var costume = MUCostumeMasterData.cache.AtId(data.costumeInfo.tops);
							var bcostume = MUCostumeMasterData.cache.AtId(data.costumeInfo.bottoms);
							
							var app = new MUActorAppearance.Elements(costume.appearanceId);
							var bapp = new MUActorAppearance.Elements(bcostume.appearanceId);
							
							app.chara = (int)id;
							bapp.chara = (int)id;
							
							ap[0] = app;
							ap[1] = bapp;
							
						}
						
						
						_actor.appearances = ap;
						
						MUActor.GetMotions(motionId, result => {
							_actor.actor.SetOverrideMotions(result);
							
						});
			}
		}
		else
		{
			MUActorData actordata = MUGameManager.instance.ownUserData.GetActorData(id);
			
			_actor.appearances = actordata.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
			
			// Motions are keyed by the controller's charaId after the new appearances have been
			// assigned.
			MUActor.GetMotions(_actor.charaId, result => {
				_actor.actor.SetOverrideMotions(result);
			});
		}
	}

	/// <summary>
	/// A single id is treated as one appearance; otherwise the first two ids fill tops and bottoms.
	/// If any lookup misses the cache, the method returns and leaves the actor unchanged.
	/// </summary>
	public void SetSingerAppearance (List<int> costumeId)
	{
		int site = 0;

		if(costumeId.Count == 1)
		{
			var costume = MUCostumeMasterData.cache.AtId(costumeId[0]);

			if(costume == null)
			{
				return;
			}

			Debug.Log("hoge");
			var app = new MUActorAppearance.Elements(costume.appearanceId);
			app.chara = costume.actorId;

			// Motions are loaded for the actor id of the first costume, and only that first
			// element receives chara.
			site = costume.actorId;

			_actor.appearance = app;
		}
		else
		{
			MUActorAppearances ap =new MUActorAppearances();
			
			var costume = MUCostumeMasterData.cache.AtId(costumeId[0]);
			var bcostume = MUCostumeMasterData.cache.AtId(costumeId[1]);

			if(costume == null || bcostume == null)
			{
				return;
			}
			
			var app = new MUActorAppearance.Elements(costume.appearanceId);
			var bapp = new MUActorAppearance.Elements(bcostume.appearanceId);
			
			app.chara = costume.actorId;
			
			site = costume.actorId;

			ap[0] = app;
			ap[1] = bapp;
			
			_actor.appearances = ap;
		}

		MUActor.GetMotions(site, result => {
			_actor.actor.SetOverrideMotions(result);			
		});
	}

	public void MoveActor (MUWaitingRoomJWData.SoundData data,int id , Action completion)
	{

		StartCoroutine(coMoveActor(data , id , completion));
	}

	/// <summary>
	/// Takes 3 seconds in total: a 0.5 s turn to 270 degrees, a 1 s walk to x = -10, the swap, an
	/// instant turn to 90 degrees, a 1 s walk back to the origin, and a 0.5 s turn to 180 degrees.
	/// moveSpeed stays at 1 only while the actor walks. completion is called without a null check.
	/// </summary>
	private IEnumerator coMoveActor (MUWaitingRoomJWData.SoundData data ,int id , Action completion)
	{
		var obj = _actor.actor.gameObject;

		uTools.uTweenRotation.Begin(obj ,obj.transform.localRotation.eulerAngles , Vector3.up * 270.0f , 0.5f , 0.0f).easeType = EaseType.easeOutQuad;

		yield return new WaitForSeconds(0.5f);

		_actor.moveSpeed = 1.0f;

		uTools.uTweenPosition.Begin(obj , obj.transform.localPosition , Vector3.left * 10.0f , 1.0f , 0.0f).easeType = EaseType.easeInQuad;

		yield return new WaitForSeconds(1.0f);

		ChangeActor(id,data);

		uTools.uTweenRotation.Begin(obj ,obj.transform.localRotation.eulerAngles , Vector3.up * 90.0f , 0.0f , 0.0f);

		uTools.uTweenPosition.Begin(obj , obj.transform.localPosition , Vector3.zero , 1.0f , 0.0f).easeType = EaseType.easeInQuad;


		yield return new WaitForSeconds(1.0f);

		_actor.moveSpeed = 0.0f;

		uTools.uTweenRotation.Begin(obj ,obj.transform.localRotation.eulerAngles , Vector3.up * 180.0f , 0.5f , 0.0f).easeType = EaseType.easeOutQuad;

		yield return new WaitForSeconds(0.5f);
		
		completion();
	}

	// Use this for initialization
	void Start () {

		// Holds three entries, matching Random.Range(0,3), whose upper bound is exclusive and so
		// gives 0 to 2.
		_actorActionList = new List<ActorAction>{
			new ActorAction(MUActor.EyeType.Smile,MUActor.MouthType.Smile),
			new ActorAction(MUActor.EyeType.Angry,MUActor.MouthType.Angry),
			new ActorAction(MUActor.EyeType.Surprise,MUActor.MouthType.Surprise)
		};
	}

	public void RandomActorAction ()
	{
		// While an expression is running, later calls are ignored instead of queued.
		if(_isAction)
		{
			return;
		}

		_isAction = true;

		int actionnum = UnityEngine.Random.Range(0,3);

		StartCoroutine(coRandomActorAction(_actorActionList[actionnum]));

	}

	private IEnumerator coRandomActorAction (ActorAction action)
	{

		var time = 1.5f;

		// The expression is applied again every frame for 1.5 seconds, so anything else that sets
		// eye or mouth during that time is overridden.
		while (time > 0.0f)
		{
			_actor.actor.eye = action.eye;
			_actor.actor.mouth = action.mouth;

			time -= Time.deltaTime;
			yield return null;
		}
		// The extra half second means a new expression can start only about 2 seconds after the
		// previous one began.
		yield return new WaitForSeconds(0.5f);

		_isAction = false;
	}
}
