/*
 * Runs a 3D stage for performance selection: a performer, three singers, a reward-only actor and a
 * camera. Start reads the user's favourite appearance, records the performer's layer as the
 * visible layer and builds the actor lists and preset layouts. SetShowActorMode hides every actor
 * by moving it one layer below that layer. It then places the camera and actors from a layout and
 * reveals only the actors that the mode needs, setting their motions. The appearance setters
 * resolve costumes or actor data into appearances, then request override motions, which are
 * applied when the asynchronous callback returns. Start must have run before SetShowActorMode or
 * UpdateStatus, because they use the lists built there.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUSelectPerformanceActor : MUBaseCanvas
{
	public enum ShowMode
	{
		SELECT_CAST,		// キャスト
		SELECT_CAST_EVENT_2D,		// イベントの2D
		SELECT_CAST_THREE,		//キャストになる
		SHOW_START,		// 公演開始ボタン前
		SHOW_START_EVENT_2D,		// 公演開始：イベント2Dアクター表示
		SHOW_EVENT_REWARD, // イベント：ごほうびシアター公演スタート
		SHOW_REHEARSAL,	// 公演：リハーサル
		NONE,
		Length,
	};

	/// <summary>
	/// One preset layout: the camera's local position, the performer's position and singer
	/// positions in singer order.
	/// </summary>
	sealed class ShowActorInfo
	{
		Vector3 _cameraPos;
		Vector3 _performerPos;
		List<Vector3> _singerPosList;

		public ShowActorInfo (Vector3 cameraPos, Vector3 performerPos, List<Vector3> singerPosList)
		{
			_cameraPos = cameraPos;
			_performerPos = performerPos;
			_singerPosList = singerPosList;
		}

		public Vector3 cameraPos {
			get { 
				return _cameraPos;
			}
		}

		public Vector3 performarPos {
			get {
				return _performerPos;
			}
		}

		public List<Vector3> singerPosList {
			get {
				return _singerPosList;
			}
		}
	}

	[SerializeField]
	MUSelectPerformanceActorController _performer = null;

	[SerializeField]
	MUSelectPerformanceActorController _singer1 = null;

	[SerializeField]
	MUSelectPerformanceActorController _singer2 = null;

	[SerializeField]
	MUSelectPerformanceActorController _singer3 = null;

	/// <summary>
	/// Used only by the event reward mode. It is in _actorList, so other modes hide it, but it is
	/// not in _singerList.
	/// </summary>
	[SerializeField]
	MUSelectPerformanceActorController _showEventRewardOnly = null;

	[SerializeField]
	Camera _camera = null;

	List<MUSelectPerformanceActorController> _actorList = null;

	/// <summary>
	/// Singer order here matches the index order of each layout's singerPosList.
	/// </summary>
	List<MUSelectPerformanceActorController> _singerList = null;

	ShowActorInfo _selectCastActorInfo = null;

	ShowActorInfo _showStartOneSingerActorInfo = null;

	ShowActorInfo _showStartTwoSingerActorInfo = null;

	ShowActorInfo _showStartThreeSingerActorInfo = null;

	ShowActorInfo _showEventRewardOnlyActorInfo = null;

	ShowActorInfo _showRehersalActorInfo = null;

	/// <summary>
	/// Layer the performer had at Start. It counts as visible, and one below it counts as hidden.
	/// </summary>
	int _defaultLayer = 0;

	public void Init ()
	{

	}

	/// <summary>
	/// The first favourite appearance picks which character's motions are loaded. They are set
	/// whenever the callback arrives, which may be after Start returns.
	/// </summary>
	private void Start ()
	{
		var x = MUGameManager.instance.ownUserData;
		var fc = x.favoriteActorAppearances;
		this._performer.SetAppearances (fc);

		MUActorAppearance apa = fc [0];

		MUActor.GetMotions (apa.chara, delegate(MUActor.OverrideMotionDictionary result) {
			
			this._performer.GetActor ().actor.SetOverrideMotions (result);
		});

		_defaultLayer = _performer.gameObject.layer;

		_actorList = new List<MUSelectPerformanceActorController> ();
		_actorList.Add (_performer);
		_actorList.Add (_singer1);
		_actorList.Add (_singer2);
		_actorList.Add (_singer3);
		_actorList.Add (_showEventRewardOnly);

		_singerList = new List<MUSelectPerformanceActorController> () {
			_singer1,
			_singer2,
			_singer3
		};

		// Cast selection: camera at (0, 1.8, -6), performer 1.9 to the right and singer1 1.9 to
		// the left, facing each other across the centre.
		List<Vector3> selectCastInfo = new List<Vector3> () { Vector3.left * 1.9f };
		_selectCastActorInfo = new ShowActorInfo (new Vector3 (0f, 1.8f, -6f), Vector3.right * 1.9f, selectCastInfo);

		List<Vector3> showStartOneSingerInfo = new List<Vector3> () { new Vector3 (-1f, 0, -5f) };
		_showStartOneSingerActorInfo = new ShowActorInfo (new Vector3 (0f, 1.5f, -10f), new Vector3 (-2f, 0, -6f), showStartOneSingerInfo);

		List<Vector3> showStartTwoSingerInfo = new List<Vector3> () {
			new Vector3 (-1f, 0, 0.5f),
			new Vector3 (-3f, 0, 1.3f)
		};
		_showStartTwoSingerActorInfo = new ShowActorInfo (new Vector3 (0f, 2, -7), new Vector3 (2.3f, 0, 0), showStartTwoSingerInfo);

		List<Vector3> showStartThreeSingerInfo = new List<Vector3> () {
			new Vector3 (-1.5f, 0, -0.5f),
			new Vector3 (0f, 0, 1.3f),
			new Vector3 (-3.5f, 0, 1.3f)
		};
		_showStartThreeSingerActorInfo = new ShowActorInfo (new Vector3 (0f, 2, -7), new Vector3 (2.3f, 0, 0), showStartThreeSingerInfo);

		//イベント終了後ごほうびシアター公演開始
		List<Vector3> eventRewardInfo = new List<Vector3> () { Vector3.zero };
		// The reward layout puts the performer and singer1 at the origin. Only the reward actor is
		// revealed in that mode.
		_showEventRewardOnlyActorInfo = new ShowActorInfo (new Vector3 (0f, 1.5f, -10f), Vector3.zero, eventRewardInfo);

		// Rehearsal puts singer1 at x = 100, far from the performer at the origin.
		_showRehersalActorInfo = new ShowActorInfo (new Vector3 (0f, 1.8f, -6f), Vector3.zero, new List<Vector3> () { Vector3.right * 100 });
	}

	void SetMotion (List<MUSelectPerformanceActorController> actor, MUActor.MotionID id)
	{
		foreach (var a in actor) {
			a.SetActorMotion (id);
		}
	}

	/// <summary>
	/// With isActive false the hidden layer is one below the default layer, for example 8 becomes
	/// 7. The pedestal flag is applied to every listed actor, whatever isActive is.
	/// </summary>
	void SetActorActive (List<MUSelectPerformanceActorController> actor, bool isActive, bool isPedestal)
	{
		int layer = isActive ? _defaultLayer : _defaultLayer - 1;
		foreach (var a in actor) {
			a.SetActorActive (layer);
			a.SetPedestalActive (isPedestal);
		}
	}

	/// <summary>
	/// Every actor and pedestal is hidden first, so each mode starts clean and shows only what it
	/// lists. NONE turns the camera off and leaves all actors hidden. Length matches no case, so
	/// the actors stay hidden and the camera is left as it was.
	/// </summary>
	public void SetShowActorMode (ShowMode mode)
	{
		SetActorActive (_actorList, false, false);

		switch (mode) {
		case ShowMode.SELECT_CAST_THREE:
			UpdateStatus (_showStartThreeSingerActorInfo);
			SetActorActive (new List<MUSelectPerformanceActorController> () { _performer, _singer1,_singer2,_singer3 },true,true);
			// Motions are set on every actor, hidden ones included, so they are already idle when
			// later shown.
			SetMotion (_actorList, MUActor.MotionID.Idle);
			break;
		case ShowMode.SELECT_CAST:
			UpdateStatus (_selectCastActorInfo);
			SetActorActive (new List<MUSelectPerformanceActorController> () { _performer, _singer1 }, true, true);
			SetMotion (_actorList, MUActor.MotionID.Idle);
			break;
		case ShowMode.SELECT_CAST_EVENT_2D:
			UpdateStatus (_selectCastActorInfo);
			// Event 2D modes show only the performer in 3D. SELECT_CAST_EVENT_2D keeps the
			// pedestal and SHOW_START_EVENT_2D hides it.
			_performer.SetUnitActive (_defaultLayer, true);
			SetMotion (_actorList, MUActor.MotionID.Idle);
			break;
		case ShowMode.SHOW_START:
			UpdateStatus (_showStartOneSingerActorInfo);
            SetActorActive(new List<MUSelectPerformanceActorController>() { _performer, _singer1 }, true, false);
			_performer.SetActorMotion (MUActor.MotionID.ThrowingKiss);
			_singer1.SetActorMotion (MUActor.MotionID.WaveHands);
			break;
		case ShowMode.SHOW_START_EVENT_2D:
			UpdateStatus (_showStartOneSingerActorInfo);
			_performer.SetUnitActive (_defaultLayer, false);
			_performer.SetActorMotion (MUActor.MotionID.ThrowingKiss);

			break;
		case ShowMode.SHOW_EVENT_REWARD:
			UpdateStatus (_showEventRewardOnlyActorInfo);
			// The reward actor's motion is not changed here, so it keeps whatever motion it had.
			_showEventRewardOnly.SetUnitActive (_defaultLayer, false);
			break;
		case ShowMode.SHOW_REHEARSAL:
				UpdateStatus (_showRehersalActorInfo);
				SetActorActive (new List<MUSelectPerformanceActorController> () { _performer, _singer1 }, true, true);
				SetMotion (_actorList, MUActor.MotionID.Idle);
			break;
		case ShowMode.NONE:
			_camera.gameObject.SetActive (false);
			SetMotion (_actorList, MUActor.MotionID.Idle);
			break;
		}
	}

	/// <summary>
	/// Singers are placed by index from the layout. Singers with no entry keep the position from an
	/// earlier layout, for example singer2 and singer3 under the one-singer layouts. A list longer
	/// than three would index past _singerList.
	/// </summary>
	private void UpdateStatus (ShowActorInfo info)
	{
		_camera.gameObject.SetActive (true);
		_camera.transform.localPosition = info.cameraPos;

		this._performer.transform.localPosition = info.performarPos;
		for (int i = 0; i < info.singerPosList.Count; i++) {
			this._singerList [i].transform.localPosition = info.singerPosList [i];
		}
	}

	public int GetPerformerId ()
	{
		return this._performer.GetId ();
	}

	public MUActorAppearance GetPerformerApparance ()
	{
		return this._performer.GetAppearance ();
	}

	public int GetSingerId ()
	{
		return this._singer1.GetId ();
	}

	public MUActorAppearances GetSingerAppearances ()
	{
		return this._singer1.GetActor ().appearances;
	}

	/// <summary>
	/// The int is cast to a character id. If no actor data exists, singer1 is left unchanged and no
	/// motions are requested.
	/// </summary>
	public void SetSingerAppearance (int id)
	{
		var data = MUGameManager.instance.ownUserData.GetActorData ((MUChara.ID)id);
		if (data != null) {
			this._singer1.SetAppearances (data.GetActorAppearances (MUGameManager.instance.ownUserData.costumes));
			MUActor.GetMotions (id, delegate(MUActor.OverrideMotionDictionary result) {
				this._singer1.GetActor ().actor.SetOverrideMotions (result);
			});
		}
	}

	public void SetSingerAppearance (MUActorAppearance appearance)
	{
		_singer1.SetAppearance (appearance);
	}

	/// <summary>
	/// Expects one costume, or at least two. With one, a single appearance is built with its
	/// character. Otherwise the first two costumes fill slots 0 and 1, and only the first gets a
	/// character. Later entries are ignored. A costume missing from master data aborts without
	/// change. This overload requests no motions.
	/// </summary>
	public void SetSingerAppearance (MUSelectPerformanceJWData.PlaySingerList singerData)
	{
		if (singerData.costumes.Count == 1) {
			var ct = MUCostumeMasterData.cache.AtId (singerData.costumes [0]);
			if (ct == null) {
				return;
			}
			var c =new MUActorAppearance.Elements (ct.appearanceId);
			c.chara = ct.actorId;
			_singer1.SetAppearance (c);
		} else {
			MUActorAppearances apa = new MUActorAppearances ();

			var ct1 = MUCostumeMasterData.cache.AtId (singerData.costumes [0]);
			var ct2 = MUCostumeMasterData.cache.AtId (singerData.costumes [1]);
			if (ct1 == null || ct2 == null) {
				return;
			}
			var c1 = new MUActorAppearance.Elements (ct1.appearanceId);
			var c2 = new MUActorAppearance.Elements (ct2.appearanceId);
			c1.chara = ct1.actorId;
			apa [0] = c1;
			apa [1] = c2;
			_singer1.SetAppearances (apa);

		}
	}

	/// <summary>
	/// Same costume handling as the overload above, but for any target actor. Motions are then
	/// requested for the character of the first costume. A failed lookup returns before any
	/// request.
	/// </summary>
	public void SetSingerAppearance (List<int> costumeId,MUSelectPerformanceActorController actor)
	{
		int id = 0;
		if (costumeId.Count == 1) {
			var ct = MUCostumeMasterData.cache.AtId (costumeId [0]);
			if (ct == null) {
				return;
			}
			var c =new MUActorAppearance.Elements (ct.appearanceId);
			c.chara = ct.actorId;
			id = ct.actorId;
			actor.SetAppearance (c);
		} else {
			MUActorAppearances apa = new MUActorAppearances ();

			var ct1 = MUCostumeMasterData.cache.AtId (costumeId [0]);
			var ct2 = MUCostumeMasterData.cache.AtId (costumeId [1]);
			if (ct1 == null || ct2 == null) {
				return;
			}
			var c1 = new MUActorAppearance.Elements (ct1.appearanceId);
			var c2 = new MUActorAppearance.Elements (ct2.appearanceId);
			c1.chara = ct1.actorId;
			id = ct1.actorId;
			apa [0] = c1;
			apa [1] = c2;
			actor.SetAppearances (apa);
		}
			
		MUActor.GetMotions (id, delegate(MUActor.OverrideMotionDictionary result) {
			actor.GetActor ().actor.SetOverrideMotions (result);
		});
	}

	/// <summary>
	/// Costume i goes to singer i as a one-costume list. More than three costumes would run past
	/// _singerList.
	/// </summary>
	public void SetEvent3Singer (List<int> costumes)
	{
		int i = 0;
		foreach (var a in costumes) {
			var v = new List<int> ();
			v.Add (a);
			SetSingerAppearance (v, _singerList [i++]);
		}
	}

	/// <summary>
	/// Reloads the performer's favourite appearances only when the favourite character differs from
	/// the current one. If the performer then has the same character as singer1, a random character
	/// from 1 to 8 other than singer1's replaces it. For example, with singer1 as 3 the pool is 1,
	/// 2, 4, 5, 6, 7, 8. Random.Range with int arguments excludes the upper bound, so index 0 to 6
	/// is drawn. Motions are requested for the final id.
	/// </summary>
	public void SetPerformerAppearance ()
	{
		MUActorData act = null;
		int id = 0;

		MUActorAppearance fc = MUGameManager.instance.ownUserData.favoriteActorAppearance;
		id = fc.chara;


		MUActorAppearance fc2 = MUGameManager.instance.ownUserData.favoriteActorAppearance;
		if (fc2.chara != _performer.GetAppearance ().chara) {
			this._performer.SetAppearances (MUGameManager.instance.ownUserData.favoriteActorAppearances);
			act = MUGameManager.instance.ownUserData.GetActorData ((MUChara.ID)_performer.GetId ());
			id = _performer.GetId ();
		} 

		if (_performer.GetId () == _singer1.GetId ()) {
			var l = new List<int> () { 1, 2, 3, 4, 5, 6, 7, 8 };

			l.Remove (_singer1.GetId ());


			int rand = l [UnityEngine.Random.Range (0, l.Count)];

			act = MUGameManager.instance.ownUserData.GetActorData ((MUChara.ID)rand);
			id = rand;
			this._performer.SetAppearances (act.GetActorAppearances (MUGameManager.instance.ownUserData.costumes));
		} 

		MUActor.GetMotions (id, delegate(MUActor.OverrideMotionDictionary result) {
			this._performer.GetActor ().actor.SetOverrideMotions (result);
		});
	}

    /// <summary>
    /// Keeps the performer's current character unless it matches one of the three singers. In that
    /// case a random id from useId replaces it, so useId must not be empty then. Motions are
    /// requested for the resulting id.
    /// </summary>
    public void SetPerformerAppearance(List<int> useId)
    {
        MUActorData act = null;
        int id = MUGameManager.instance.ownUserData.favoriteActorAppearance.chara;

        Debug.Log(useId.Count);
            id = _performer.GetActor().appearance.chara;

            if (isExitId(_performer.GetId(), _singerList))
            {
                int rand = useId[UnityEngine.Random.Range(0, useId.Count)];

                act = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)rand);
                id = rand;
                this._performer.SetAppearances(act.GetActorAppearances(MUGameManager.instance.ownUserData.costumes));
            }
       
        MUActor.GetMotions(id, delegate(MUActor.OverrideMotionDictionary result)
        {
            _performer.GetActor().actor.SetOverrideMotions(result);
        });
    }

	private bool isExitId(int id,List<int> ids){
		foreach (var a in ids) {
			if (a == id) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Compares by each singer's current character id, read from its appearance.
	/// </summary>
	private bool isExitId(int id,List<MUSelectPerformanceActorController> singerList){
		foreach (var a in singerList) {
			if (a.GetId () == id) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only the character of the given appearance is used. The performer gets all of that
	/// character's appearances, built from the user's costumes, and its motions.
	/// </summary>
	public void SetPerformerAppearance (MUActorAppearance appearance)
	{
		var act = MUGameManager.instance.ownUserData.GetActorData ((MUChara.ID)appearance.chara);
		this._performer.SetAppearances (act.GetActorAppearances (MUGameManager.instance.ownUserData.costumes));
		MUActor.GetMotions (appearance.chara, delegate(MUActor.OverrideMotionDictionary result) {
			this._performer.GetActor ().actor.SetOverrideMotions (result);
		});
	}

	/// <summary>
	/// Replaces appearances only; override motions are not reloaded.
	/// </summary>
	public void SetPerformerAppearances (MUActorAppearances appearances)
	{
		this._performer.GetActor ().appearances = appearances;
	}

	/// <summary>
	/// Goes through the costume-list overload, so the reward actor's motions are also loaded.
	/// </summary>
	public void SetRewardActorAppearances (List<int> costumes)
	{
		SetSingerAppearance (costumes, _showEventRewardOnly);
	}
}
