/*
 * Places a performer and up to three singers in front of a camera for the story event's cast
 * selection. It sets their positions, visibility and idle motion for each show mode, and dresses
 * them from the user's data or the costume master cache. Start must run before SetShowActorMode,
 * because it builds the actor lists, records the default layer and creates the layout presets that
 * UpdateStatus applies. Several setters follow an appearance change with a callback-based
 * MUActor.GetMotions request that sets override motions on the same controller. Hiding an actor
 * moves it one layer below the performer's starting layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUStoryEventActor : MUBaseCanvas {
	/// <summary>
	/// Picks a layout preset in SetShowActorMode. NONE hides all actors and the camera; Length has
	/// no case in the switch, so it only hides the actors.
	/// </summary>
	public enum ShowMode {
		SELECT_CAST,		// / キャスト選択画面
		SELECT_CAST_THREE,	// / キャスト選択画面　君たちだけのStory
		SELECT_CAST_TWO,	// / キャスト選択画面　持ち歌2曲
		NONE,				// / 表示無し
		Length,				// / 最大数
	}

	/// <summary>
	/// Layout preset holding a camera local position, a performer local position and one local
	/// position per shown singer. UpdateStatus applies the singer positions to _singerList in list
	/// order.
	/// </summary>
	private class ShowActorInfo {
		private Vector3		_cameraPos;
		private Vector3		_performerPos;
		private List<Vector3> _singerPosList;

		public ShowActorInfo(Vector3 cameraPos, Vector3 performerPos, List<Vector3> singerPosList) {
			_cameraPos		= cameraPos;
			_performerPos	= performerPos;
			_singerPosList	= singerPosList;
		}

		public Vector3 cameraPos {
			get { return _cameraPos; }
		}

		public Vector3 performarPos {
			get { return _performerPos; }
		}

		public List<Vector3> singerPosList {
			get { return _singerPosList; }
		}
	}

	[SerializeField]
	private MUSelectPerformanceActorController	_performer	= null;
	[SerializeField]
	private MUSelectPerformanceActorController	_singer1	= null;
	[SerializeField]
	private MUSelectPerformanceActorController	_singer2	= null;
	[SerializeField]
	private MUSelectPerformanceActorController	_singer3	= null;
	[SerializeField]
	private Camera								_camera		= null;

	/// <summary>
	/// _actorList holds the performer followed by the three singers. Both lists are built in Start,
	/// so any method that loops over actors or indexes singers needs Start to have run first.
	/// </summary>
	private List<MUSelectPerformanceActorController> _actorList;
	private List<MUSelectPerformanceActorController> _singerList;

	private ShowActorInfo _selectCastActorInfo				= null; // / キャスト選択画面情報
	private ShowActorInfo _showStartOneSingerActorInfo		= null; // / 君たちだけのストーリー情報
	private ShowActorInfo _showStartTwoSingerActorInfo		= null; // / ２人の持ち歌情報
	private ShowActorInfo _showStartThreeSingerActorInfo	= null; // / ３人の持ち歌情報
	private ShowActorInfo _showEventRewardOnlyActorInfo		= null; // / イベント報酬のみ登場キャラ（４人目以降）
	private ShowActorInfo _showRehersalActorInfo			= null; // / リハーサル後のアクター

	/// <summary>
	/// Layer the performer had at Start. Shown actors use this layer and hidden actors use the one
	/// below it.
	/// </summary>
	private int		 _defaultLayer;

	/// <summary>
	/// Has no body; SetPerformer calls it when the log data has no repertoire.
	/// </summary>
	public void Init() {
	}

	private void Start() {
		var favoritesAppearances = MUGameManager.instance.ownUserData.favoriteActorAppearances;
		_performer.SetAppearances( favoritesAppearances );

		// The first favourite appearance decides which character's override motions are requested,
		// so the favourites list must hold at least one entry.
		var MainActor = favoritesAppearances[0];

		MUActor.GetMotions( MainActor.chara, ( MUActor.OverrideMotionDictionary result ) => {
			_performer.GetActor().actor.SetOverrideMotions( result );
		} );

		_defaultLayer = _performer.gameObject.layer;

		_actorList		= new List<MUSelectPerformanceActorController>();
		_actorList.Add( _performer );
		_actorList.Add( _singer1 );
		_actorList.Add( _singer2 );
		_actorList.Add( _singer3 );

		_singerList = new List<MUSelectPerformanceActorController>{_singer1, _singer2, _singer3};

		// 選択時の出演者の位置
		List<Vector3> selectPosList = new List<Vector3>();
		selectPosList.Add( Vector3.left * 1.9f );
		// Cast selection puts the performer 1.9 to the right of the origin and one singer 1.9 to
		// the left, with the camera at (0, 1.8, -6).
		_selectCastActorInfo = new ShowActorInfo( new Vector3( 0f, 1.8f, -6f ), Vector3.right * 1.9f, selectPosList );

		// 君たちだけのストーリー登場キャラ
		List<Vector3> startOneSinflerPosList = new List<Vector3>();
		startOneSinflerPosList.Add( new Vector3( -1f, 0f, -5f ) );
		_showStartOneSingerActorInfo = new ShowActorInfo( new Vector3( 0f, 1.5f, -10f ), new Vector3( -2f, 0f, -6f ), startOneSinflerPosList );

		// 持ち歌ストーリー（パターン１）
		List<Vector3> startTwoSingerPosList = new List<Vector3>();
		startTwoSingerPosList.Add( new Vector3( -1f, 0f, 0.5f ) );
		startTwoSingerPosList.Add( new Vector3( -3f, 0f, 1.3f ) );
		_showStartTwoSingerActorInfo = new ShowActorInfo( new Vector3( 0f, 2f, -7f ), new Vector3( 2.3f, 0f, 0f ), startTwoSingerPosList );

		// 持ち歌ストーリー（パターン２）
		List<Vector3> startThreeSingerPosList = new List<Vector3>();
		startThreeSingerPosList.Add( new Vector3( -1.5f, 0f, -0.5f ) );
		startThreeSingerPosList.Add( new Vector3( 0f, 0f, 1.3f ) );
		startThreeSingerPosList.Add( new Vector3( -3.5f, 0f, 1.3f ) );
		// Shares the camera at (0, 2, -7) and the performer at (2.3, 0, 0) with the two-singer
		// preset, but places three singers.
		_showStartThreeSingerActorInfo = new ShowActorInfo( new Vector3( 0f, 2f, -7f ), new Vector3( 2.3f, 0f, 0f ), startThreeSingerPosList );
	}

	private void SetMotion(List<MUSelectPerformanceActorController> actor,MUActor.MotionID id) {

		foreach( var list in actor) {
			list.SetActorMotion( id );
		}
	

	}

	private void SetActorActive(List<MUSelectPerformanceActorController> actor,bool isActive,bool isPedestal) {
		// Shown actors go to the default layer and hidden ones to the layer below it; for example,
		// default 9 gives 8. The pedestal flag is applied to the same actors.
		int layer = isActive ? _defaultLayer : _defaultLayer - 1;

		foreach(var list in actor) {
			list.SetActorActive( layer );
			list.SetPedestalActive( isPedestal );
		}
	}

	/// <summary>
	/// Hides every actor first, so each mode only has to show its own subset. It then positions
	/// them with a preset and sets all four actors, shown or not, to Idle.
	/// </summary>
	public void SetShowActorMode( ShowMode mode , System.Action completion = null) {

		// / いったんすべて非表示にする
		SetActorActive( _actorList, false, false );

		switch( mode ) {
			case ShowMode.SELECT_CAST_THREE: {
				UpdateStatus( _showStartThreeSingerActorInfo );

				SetActorActive( new List<MUSelectPerformanceActorController> { _performer , _singer1 , _singer2 , _singer3 } , true , true );
				SetMotion( _actorList, MUActor.MotionID.Idle );
				break;
			}
			case ShowMode.SELECT_CAST_TWO: {
				UpdateStatus( _showStartTwoSingerActorInfo );

				SetActorActive( new List<MUSelectPerformanceActorController> { _performer , _singer1, _singer2}, true , true);
				SetMotion( _actorList, MUActor.MotionID.Idle );

				break;
			}
			case ShowMode.SELECT_CAST: {
				UpdateStatus( _selectCastActorInfo );

				SetActorActive( new List<MUSelectPerformanceActorController> { _performer , _singer1 } ,true,true);

				SetMotion( _actorList, MUActor.MotionID.Idle );

				break;
			}
			case ShowMode.NONE: {
				_camera.gameObject.SetActive( false );
				SetMotion( _actorList, MUActor.MotionID.Idle );
				break;
			}
		}

		// カメラ待機によるモーション切り替え
		foreach( var singer in _singerList ) {
			// completion runs at most once, and only if some singer's id is above 8; the loop
			// stops right after calling it. Otherwise it is never called.
			if (singer.GetId() > 8) {
				if (completion != null ) {
					completion();
					break;
				}
			}
		}
	}

	/// <summary>
	/// キャストのパラメータ反映
	/// </summary>
	/// <param name="info"></param>
	private void UpdateStatus (ShowActorInfo info ) {
		_camera.gameObject.SetActive( true );
		_camera.transform.localPosition = info.cameraPos;
		_performer.transform.localPosition = info.performarPos;

		// Index i of the preset maps to _singerList[i], so a preset may list at most three
		// positions. Singers beyond the list keep their current positions.
		for( int i = 0; i < info.singerPosList.Count; i++ ) {
			_singerList[i].transform.localPosition = info.singerPosList[i];
		}
	}

	/// <summary>
	/// パフォーマーID取得
	/// </summary>
	/// <returns></returns>
	public int GetPerformerId() {
		return _performer.GetId();
	}

	/// <summary>
	/// パフォーマー登場コスチュームを取得
	/// </summary>
	/// <returns></returns>
	public MUActorAppearance GetPerformerApparance() {

		return _performer.GetAppearance();
	}

	/// <summary>
	/// シンガーID取得
	/// </summary>
	/// <returns></returns>
	public int GetSingerId() {
		return _singer1.GetId();
	}

	/// <summary>
	/// シンガー登場コスチューム取得
	/// </summary>
	/// <returns></returns>
	public MUActorAppearances GetSingerAppearances() {
		return _singer1.GetActor().appearances;
	}

	/// <summary>
	/// シンガー用登場衣装の選択
	/// </summary>
	/// <param name="id"></param>
	public void SetSingerAppearance (int id) {
		// A character id with no actor data leaves _singer1 unchanged and requests no motions.
		MUActorData actor = MUGameManager.instance.ownUserData.GetActorData( (MUChara.ID)id );
		if (actor != null)
		{
			_singer1.SetAppearances( actor.GetActorAppearances( MUGameManager.instance.ownUserData.costumes ) );

			MUActor.GetMotions( id, ( MUActor.OverrideMotionDictionary result ) => {
				_singer1.GetActor().actor.SetOverrideMotions( result );
			} );
		}
	}

	/// <summary>
	/// シンガー用登場衣装の選択（PF01のみ
	/// </summary>
	/// <param name="appearance"></param>
	public void SetSingerAppearance(MUActorAppearance appearance) {
		_singer1.SetAppearance(appearance);
	}
    /// <summary>
    /// シンガー用登場衣装の選択
    /// </summary>
    /// <param name="singerData"></param>
    public void SetSingerAppearance(MUSelectPerformanceJWData.PlaySingerList singerData) {
		// One costume id gives a single appearance; otherwise the first two ids build a
		// two-element appearance set, with the character id set on the first element only. An id
		// missing from the master cache returns without changes, and this overload requests no
		// motions.
		if( singerData.costumes.Count == 1 ) {
			MUCostumeMasterData costume = MUCostumeMasterData.cache.AtId( singerData.costumes[0] );
			if( costume == null )
				return;

			MUActorAppearance.Elements appearence1 = new MUActorAppearance.Elements( costume.appearanceId );
			appearence1.chara = costume.actorId;
			_singer1.SetAppearance( appearence1 );
		} else {
			MUActorAppearances appearances = new MUActorAppearances();

			MUCostumeMasterData costume1 = MUCostumeMasterData.cache.AtId( singerData.costumes[0] );
			MUCostumeMasterData costume2 = MUCostumeMasterData.cache.AtId( singerData.costumes[1] );
			if( costume1 == null || costume2 == null )
				return;

			MUActorAppearance.Elements element1 = new MUActorAppearance.Elements( costume1.appearanceId );
			MUActorAppearance.Elements element2 = new MUActorAppearance.Elements( costume2.appearanceId );
			element1.chara = costume1.actorId;
			appearances[0] = element1;
			appearances[1] = element2;

			_singer1.SetAppearances( appearances );
		}
	}
    /// <summary>
    /// シンガー用登場衣装の選択
    /// </summary>
    /// <param name="costumeId"></param>
    /// <param name="actor"></param>
    public void SetSingerAppearance(List<int> costumeId, MUSelectPerformanceActorController actor) {
		// Follows the same costume rules as the overload above, but applies them to the given
		// controller. It then requests override motions for the character of the first costume.
		int charaId = 0;
		Debug.Log( costumeId[0] );
		if( costumeId.Count == 1 ) {
			MUCostumeMasterData costume = MUCostumeMasterData.cache.AtId( costumeId[0] );
			if( costume == null )
				return;

			Debug.Log( costumeId[0] );
			MUActorAppearance.Elements appearence1 = new MUActorAppearance.Elements( costume.appearanceId );
			appearence1.chara = costume.actorId;
			charaId = costume.actorId;
			actor.SetAppearance( appearence1 );
		} else {
			MUActorAppearances appearances = new MUActorAppearances();

			MUCostumeMasterData costume1 = MUCostumeMasterData.cache.AtId( costumeId[0] );
			MUCostumeMasterData costume2 = MUCostumeMasterData.cache.AtId( costumeId[1] );
			if( costume1 == null || costume2 == null )
				return;

			MUActorAppearance.Elements element1 = new MUActorAppearance.Elements( costume1.appearanceId );
			MUActorAppearance.Elements element2 = new MUActorAppearance.Elements( costume2.appearanceId );
			element1.chara = costume1.actorId;
			charaId = costume1.actorId;
			appearances[0] = element1;
			appearances[1] = element2;

			actor.SetAppearances( appearances );
		}

		
		MUActor.GetMotions( charaId, ( MUActor.OverrideMotionDictionary result ) => {
			actor.GetActor().actor.SetOverrideMotions( result );
		} );
	}
	/// <summary>
	/// シンガー先出し処理
	/// </summary>
	/// <param name="costumes"></param>
	public void EarlyDrawActor(int costumes) {
		int charaId = 0;


		MUCostumeMasterData costume = MUCostumeMasterData.cache.AtId( costumes );
		if( costume == null )
			return;
		
		MUActorAppearance.Elements appearence1 = new MUActorAppearance.Elements( costume.appearanceId );
		// Character ids of 8 or below return here with _singer1 unchanged. This is the same
		// threshold SetShowActorMode uses to decide whether to call completion.
		if( costume.actorId <= 8 )
			return;
		
		appearence1.chara = costume.actorId;
		charaId = costume.actorId;
		_singer1.SetAppearance( appearence1 );

		MUActor.GetMotions( charaId, ( MUActor.OverrideMotionDictionary result ) => {
			_singer1.GetActor().actor.SetOverrideMotions( result );
		} );
		
	}

	/// <summary>
	/// Gives the n-th costume id to the n-th singer as a one-costume appearance, so the list must
	/// hold at most three ids. A shorter list leaves the remaining singers as they were.
	/// </summary>
	public void SetEvent3Singer(List<int> costumes) {
		Debug.Log( costumes.Count );
		int count = 0;
		foreach (var co in costumes) {
			List<int> use = new List<int>();
			use.Add( co );
			SetSingerAppearance( use  , _singerList[count++] );
		}
	}

	/// <summary>
	/// 出演者決定
	/// </summary>
	/// <param name="logData"></param>
	public void SetPerformer(MUSelectPerformanceJWData.PlayLastLogData logData) {
		// A zero repertoire id leads to Init, which changes nothing. Otherwise the performer is
		// redressed from the logged performer's actor data, and motions follow its current
		// character.
		if( logData.repertoireId != 0 ) {

			var favoritesAppearances = MUGameManager.instance.ownUserData.GetActorData( (MUChara.ID)logData.performerId );

			//衣装変更されている場合があるので毎回更新
			_performer.GetActor().appearances = favoritesAppearances.GetActorAppearances( MUGameManager.instance.ownUserData.costumes );
			var MainActor = _performer.GetActor().appearance.chara;
			Debug.Log( MainActor );
			MUActor.GetMotions( MainActor, ( MUActor.OverrideMotionDictionary result ) => {
				_performer.GetActor().actor.SetOverrideMotions( result );
			} );
		} else {
			Init();
		}

	}

	/// <summary>
	/// 出演者の衣装決定
	/// </summary>
	public void SetPerformerAppearance() {
		// charaId starts as the favourite character and is replaced when the performer is reset to
		// favourites or swapped below. The motions request uses whichever id was set last.
		MUActorData ac = null;
		int charaId;
		charaId = MUGameManager.instance.ownUserData.favoriteActorAppearance.chara;

		MUActorAppearance appearance = MUGameManager.instance.ownUserData.favoriteActorAppearance;
		int favoriteid = appearance.chara;
		MUActorAppearance ap = _performer.GetAppearance();
		// If the performer is not showing the favourite character, the favourites are reapplied
		// and the id is read back from the controller.
		if (favoriteid != ap.chara) {
			_performer.SetAppearances( MUGameManager.instance.ownUserData.favoriteActorAppearances );
			ac = MUGameManager.instance.ownUserData.GetActorData( (MUChara.ID)_performer.GetId() );
			charaId = _performer.GetId();
		}

		if( _performer.GetId() == _singer1.GetId() ) {
			List<int> ids = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8 };
			ids.Remove( _singer1.GetId());

			// The performer must differ from _singer1, so the pool is ids 1 to 8 minus the
			// singer's id. For example, singer 3 leaves seven ids, and Random.Range(0, 7) picks an
			// index from 0 to 6.
			int id = ids[Random.Range(0,ids.Count)];

			ac = MUGameManager.instance.ownUserData.GetActorData( (MUChara.ID)id );
			charaId = id;

			_performer.SetAppearances( ac.GetActorAppearances( MUGameManager.instance.ownUserData.costumes ) );
		}

		MUActor.GetMotions( charaId, ( MUActor.OverrideMotionDictionary result ) => {
			_performer.GetActor().actor.SetOverrideMotions( result );
		} );
	}

	public void SetPerformerAppearance(List<int> useId) {
		MUActorData ac = null;
		int charaId;
		charaId = MUGameManager.instance.ownUserData.favoriteActorAppearance.chara;

		// The motions request uses the performer's current appearance character unless the swap
		// below replaces it.
		charaId = _performer.GetActor().appearance.chara;

		List<int> singers = new List<int>();
		// Only the first 8 - useId.Count singers are checked; for example, six ids in useId check
		// _singer1 and _singer2. With three singers, useId needs at least five entries.
		for( int i = 0; i < 8 - useId.Count; i++ ) {
			singers.Add( _singerList[i].GetId() );
		}
		Debug.Log( singers.Count );
		foreach (var s in singers) {
			Debug.Log( s );
		}

		// A performer matching a checked singer is replaced by a random id from useId. That new id
		// is not compared with the singers again.
		if ( isExitId(_performer.GetId(), singers )) {
			int id = useId[Random.Range(0,useId.Count)];

			ac = MUGameManager.instance.ownUserData.GetActorData( (MUChara.ID)id );
			charaId = id;

			_performer.SetAppearances( ac.GetActorAppearances( MUGameManager.instance.ownUserData.costumes ) );
		}

		MUActor.GetMotions( charaId, ( MUActor.OverrideMotionDictionary result ) => {
			_performer.GetActor().actor.SetOverrideMotions( result );
		} );
	}

	private bool isExitId(int id,List<int> ids) {
		foreach( var list in ids ) {
			if( id == list )
				return true;
		}
		return false;
	}

	private bool isExitId(int id, List<MUSelectPerformanceActorController> singerList) {
		foreach( var list in singerList ) {
			if( id == list.GetId() )
				return true;
		}
		return false;
	}

	/// <summary>
	/// パフォーマーのキャラClassをEnume型で
	/// </summary>
	/// <param name="charaId"></param>
	public void SetPerformerCharaId(MUChara.ID charaId) {
		// Redresses the performer as the given character using the player's owned costumes, then
		// requests that character's override motions.
		MUActorData ac = MUGameManager.instance.ownUserData.GetActorData( charaId );

		_performer.SetAppearances( ac.GetActorAppearances( MUGameManager.instance.ownUserData.costumes ) );

		MUActor.GetMotions( charaId, ( MUActor.OverrideMotionDictionary result ) => {
			_performer.GetActor().actor.SetOverrideMotions( result );
		} );
	}
}
