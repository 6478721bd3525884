/*
 * Drives the music-select carousel and the detail window above it. InitMusicUnit turns repertoire
 * entries into music units with jacket sprites, and SetMusicUnit hands them to the scroll view and
 * subscribes to each cell's events. When scrolling stops, FinishMoveAction() or the coroutine
 * behind FinishMoveAction(bool, ...) picks the active cell with the highest distance key as
 * _currentcell. It then updates the window and the singer name. SetMusic switches the background
 * music. _currentcell must be set this way before GetMusicUnit or UpdateDetailWindowInfo is used,
 * and _isMoving, _currentPlayClipName and _npcName carry state between these calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// ステージセレクト画面で選べる音楽と
/// 選択した音楽の名前等の情報を画面上部に
/// 表示するウィンドウのコントールを行います。
/// </summary>
public class MUSelectPerformanceSelectMusic : MUBaseCanvas
{
	[SerializeField]
	private MUSelectPerformanceScrollView _view = null;

	[SerializeField]
	private Camera _camera = null;

	[SerializeField]
	private MUUIButton _selectSingerButton = null;

	[SerializeField]
	private MUUIButton _decideButton = null;

	/// <summary>
	/// ステージセレクト画面上部の
	/// ステージの詳細情報を表示する
	/// ウィンドウ
	/// </summary>
	[SerializeField]
	private MusicSelectDetailWindow _musicSelectDetailWidow = null;

	/// <summary>
	/// ジャケットスプライト
	/// </summary>
	[SerializeField]
	private List<Sprite> _spList = null;

	// 歌手を変更するボタンのアクション
	private Action _singerSelectAction = null;

	// ミッションを表示するボタンのアクション
	private Action _showMissionAction = null;

	// ステージ開始直前画面に移動するくアクション
	private Action _selectMusicAction = null;

	[SerializeField]
	private Image _rightArrow = null;

	[SerializeField]
	private Image _leftArrow = null;

	public Action singerSelectAction {
		set {
			_singerSelectAction = value;
		}
	}

	public Action showMissionAction {
		set {
			_showMissionAction = value;
		}
	}

	public Action selectMusicAction {
		set {
			_selectMusicAction = value;
		}
	}

	/// <summary>
	/// スクロールビューが動作中なら_trueで動作を完了したら_false
	/// </summary>
	private bool _isMoving = false;

	/// <summary>
	/// 歌手変更ボタンを押した時に呼ばれるメソッド
	/// </summary>
	public void OnPushSingerSelectButton()
	{
		// Invoked without a null check, so singerSelectAction must be assigned before the button
		// can be pushed; the other two button handlers below have the same requirement.
		_singerSelectAction();
	}

	/// <summary>
	/// ミッションボタンを押した時に呼ばれるメソッド
	/// </summary>
	public void OnPushShowMissionAction()
	{
		_showMissionAction();
	}

	/// <summary>
	/// 演奏スタートボタンを押した時に呼ばれるメソッド
	/// </summary>
	public void OnPushSelectMusicAction()
	{
		_selectMusicAction();
	}

	private string _currentPlayClipName = string.Empty;

	private void Update()
	{
		// While a drag is in progress the arrows are hidden; SetMusic clears _isMoving once a cell
		// has been chosen.
		if (_isMoving) {
			UUExt.SetActive(_rightArrow, false);
			UUExt.SetActive(_leftArrow, false);
		} else {
			UUExt.SetActive(_rightArrow, true);
			UUExt.SetActive(_leftArrow, true);
			// The x position swings between 390 and 410 with a period of about 0.63 seconds
			// (2π/10); the left arrow mirrors it between -410 and -390.
			_rightArrow.transform.localPosition = new Vector3(Mathf.Sin(Time.time * 10) * 10 + 400, 0, 0);
			_leftArrow.transform.localPosition = new Vector3(Mathf.Sin(Time.time * 10) * -10 - 400, 0, 0);
		}
	}

	/// <summary>
	/// Falls back to the first sprite, so _spList must not be empty. The loop does not break, so if
	/// several sprites share a name the last one wins.
	/// </summary>
	private Sprite GetMockSprite(string imgName)
	{
		var defaultImage = _spList [0];

		foreach (var t in _spList) {
			if (imgName == t.name) {
				defaultImage = t;
			}
		}

		return defaultImage;
	}

	/// <summary>
	/// スクロールビューに表示する音楽のリスト
	/// </summary>
	public List<MUSelectPerformanceMusicUnit> InitMusicUnit(List<MUSelectPerformanceJWData.RepertoireData> repertoireList)
	{
		// One unit per repertoire entry, kept in input order; every unit starts with 0 and Easy
		// passed to its constructor. An empty input gives an empty list.
		List<MUSelectPerformanceMusicUnit> list = new List<MUSelectPerformanceMusicUnit> ();

		foreach (var r in repertoireList) {
			var jcket = GetMockSprite (r.music.jacketId);
			var data = new MUSelectPerformanceMusicUnit (r, jcket, 0, MUStageDifficulty.Type.Easy);
			list.Add (data);
		}

		return list;
    }

	/// <summary>
	/// スクロールビューに表示する音楽をセットします
	/// </summary>
	public void SetMusicUnit(List<MUSelectPerformanceMusicUnit> cellDataList, bool singerBtnActive = true, bool isEvent = false)
	{
		// Lets the caller hide the singer-change button for lists where the singer cannot be
		// changed.
		UUExt.SetActive (_selectSingerButton, singerBtnActive);

		// スクロールビューに表示する音楽情報をセットする
		_view.SetData(cellDataList,FinishMoveAction);

		int i = 0;

		// スクロールビュー内にあるMUSelectPerformanceMusicCellの実体数を取得する
		// 実体が5つあるので中央は4番目
		//
		// 各データをセットする時に_buttonActionに
		// 音楽セルを整列した後にやる処理を登録をしているけど
		// 本来であればセル一つ一つが実体だった方がよいと思います
		foreach ( Transform t in _view.transform) {

			if (i != 0) {
				t.gameObject.SetActive (true);
			}

			// Handlers are added with +=, so every call to SetMusicUnit adds one more subscription
			// to the same child cells.
			t.GetComponent<MUSelectPerformanceMusicCell>()._buttonAction +=  () => {
				FinishMoveAction();
			};

			// A drag locks the decide button until SetMusic re-enables it.
			t.GetComponent<MUSelectPerformanceMusicCell>()._moving += () => {
				// ドラッグ中
				_isMoving = true;
				_decideButton.interactable = false;
			};

			if (isEvent) {
				t.GetComponent<MUSelectPerformanceMusicCell>().Init(isEvent);
			} else {
				t.GetComponent<MUSelectPerformanceMusicCell>().Init(true);
			}
		}
	}

	/// <summary>
	/// スクロールビューの上部にある音楽の情報のウィンドウに
	/// セットする詳細を設定します
	/// </summary>
	public void UpdateDetailWindowInfo()
	{
		// 音楽の情報を更新する
		_musicSelectDetailWidow.UpdateInfo(_currentcell.GetSelectMusicUnit());
	}

	public void SetSingerName(int id)
	{
		_musicSelectDetailWidow.SetSingerName(id);
	}

	public void SetSingerName(string setName)
	{
		_musicSelectDetailWidow.SetSingerName(setName);
	}

	// スクロールビューで一番下にある
	// MUSelectCellを格納しておく変数
    private MUSelectPerformanceMusicCell _currentcell = null;

	/// <summary>
	/// 2Dカメラをオフ/オンする変数
	/// </summary>
	public void SetCameraEnable(bool isEnable)
	{
		_camera.enabled = isEnable;
	}

	/// <summary>
	/// シーン遷移の際に渡す選択した音楽情報を返すメソッド
	/// </summary>
	/// <returns>選択した音楽情報</returns>
	public MUSelectPerformanceMusicUnit GetMusicUnit()
	{
		// Returns the unit of the cell chosen by the last FinishMoveAction or coroutine run;
		// _currentcell is null before the first of these.
		return _currentcell.GetSelectMusicUnit ();
	}

	/// <summary>
	/// 音楽の選択NPCが呼ぶメソッド
	/// スクロールビューに表示する音楽セルを
	/// ドラッグ/フリックした後に、スクロールビューを停止させた場合、
	/// それぞれ表示する音楽セルが実体の時に実行します。
	/// スクロールビューを停止させた時に実行するアクションと
	/// 全ての実体が非アクティブに設定されてから実行するアクションを
	/// 分けています。
	/// </summary>
	public void FinishMoveAction(bool isDelay, Action action,string npcName = "")
	{
		// Nothing happens when isDelay is false. Clearing the clip name makes the next SetMusic
		// call restart the music even if the chosen clip is unchanged.
		if (isDelay) {
			_currentPlayClipName = string.Empty;
			StartCoroutine (coFinishMoveAction (action,npcName));
		}
	}

	/// <summary>
	/// スクロールビューに表示する音楽セルを
	/// ドラッグ/フリックした後に、スクロールビューを停止させた場合、
	/// 表示されていた内一番下にある音楽セルの情報をロードして、
	/// 緑色の音楽再生ボタンを音楽セルの一番上に表示させます
	/// </summary>
	public void FinishMoveAction()
	{
		// Only active children take part. The list is sorted so the cell with the highest distance
		// key comes first.
		List<MUSelectPerformanceMusicCell> cellList = new List<MUSelectPerformanceMusicCell> ();

		foreach (Transform t in _view.transform) {
			if (t.gameObject.activeSelf) {
				cellList.Add (t.gameObject.GetComponent<MUSelectPerformanceMusicCell> ());
			}
		}

		// 登録順でスクロール後の位置を整形する
		cellList.Sort ((a, b) => (int)(b.GetDistance() * 10) - (int)(a.GetDistance() * 10));

		// 位置で整列した音楽セルのうち
		// 一番下にある音楽セルを取得する
		_currentcell = cellList [0];

		// ステージ詳細を表示するウィンドウに
		// 情報をセットする
		UpdateDetailWindowInfo();

		// 音楽セルの位置が0になったら
		// 中央で止まったので音楽の再生を開始する
        if (_npcName != string.Empty)
        {
			// A name stored by the previous coroutine run overrides the singer id of the chosen
			// unit.
			SetSingerName (_npcName);
        }
        else
        {
			SetSingerName(_currentcell.GetSelectMusicUnit().currentSelectSinger);
        }

		SetMusic ();
	}

	/// <summary>
	/// Cleared when the coroutine starts and set only at its end, after the action has run, so it
	/// affects the following FinishMoveAction() call.
	/// </summary>
	private string _npcName = string.Empty;

	/// <summary>
	/// coroutineにして遅延呼び出しするそれぞれ表示する音楽セルが実体の時に実行します。
	/// スクロールビューを停止させた時に実行するアクションと
	/// 全ての実体が非アクティブに設定されてから実行するアクションを
	/// 分けています。
	/// </summary>
	private IEnumerator coFinishMoveAction(Action action,string npcName = "")
	{
        _npcName = string.Empty;

		List<Transform> tList = new List<Transform>(_view.transform.Cast<Transform> ());

		int activeVal = 0;

		// Polls once per frame until at least five children are active, so the view needs five or
		// more cell children for the coroutine to move on.
		while (activeVal < 5) {
			yield return null;
			activeVal = 0;

			foreach (Transform t in _view.transform) {
				if (t.gameObject.activeSelf) {
					activeVal++;
				}
			}
		}

		List<MUSelectPerformanceMusicCell> cellList = new List<MUSelectPerformanceMusicCell> ();

		// 音楽セルすべて非アクティブになるまでまつよ
		foreach (Transform t in _view.transform) {
			if (t.gameObject.activeSelf) {
				cellList.Add (t.gameObject.GetComponent<MUSelectPerformanceMusicCell> ());
			}
		}

		// Keeps waiting while every active cell reports a distance of exactly 1, and continues as
		// soon as any cell differs.
		while (cellList.TrueForAll (DelayGetCell)) {
			yield return null;
		}

		// 音楽セルの位置で整列しています
		cellList.Sort ((a, b) => (int)(b.GetDistance() * 10) - (int)(a.GetDistance() * 10));

		// 一番下に来た音楽セルをピックして
		// ステージ詳細情報ウィンドウに情報をセットしています
		_currentcell = cellList [0];

		// だいたいステージ詳細ウィンドウに詳細をセットしてます
		UpdateDetailWindowInfo();

		// Uses the unit's own singer id here; a passed npcName is stored only after the action,
		// for the next FinishMoveAction() call.
		SetSingerName (_currentcell.GetSelectMusicUnit ().currentSelectSinger);

		// 受けっと取ったアクションを実行する
		action();

        if (npcName != string.Empty)
        {
            _npcName = npcName;
        }
    }

	/// <summary>
	/// Predicate for TrueForAll above; it uses exact float equality with 1.
	/// </summary>
	bool DelayGetCell( MUSelectPerformanceMusicCell cell )
	{
		return cell.GetDistance () == 1;
	}

	/// <summary>
	/// スクロールビューに表示する音楽セルを
	/// ドラッグ/フリックした後に、スクロールビューを停止させた場合、
	/// 表示されていた内一番下にある音楽セルの情報をロードして、
	/// 緑色の音楽再生ボタンを音楽セルの一番上に表示させます
	/// </summary>
	public void SetMusic()
	{
		// Undoes the drag lock set by the cells' _moving handler.
		_isMoving = false;
		_decideButton.interactable = true;

		Debug.Log ("_currentcell.GetSelectMusicInfo().playMusic.name" + _currentcell.GetSelectMusicUnit ().clip.name);
		Debug.Log ("_currentPlayClipName" + _currentPlayClipName);

		// Keeps the current track playing when the chosen cell has the clip that is already
		// playing.
		if (_currentcell.GetSelectMusicUnit ().clip.name == _currentPlayClipName) {
			return;
		}

		// Fades out over 0.1 seconds and plays only if the fade reports completion. The clip is
		// read from _currentcell inside the callback, so a cell chosen during the fade is the one
		// that plays.
		MUGameManager.instance.audioBGM.FadeOutAndStop (0.1f, (completion) => {
			if (completion) {
				MUGameManager.instance.audioBGM.Play ( _currentcell.GetSelectMusicUnit().clip, 1.0f,true,0f, null );
				// Recorded only after Play, so a fade that does not complete leaves the old name
				// in place.
				_currentPlayClipName = _currentcell.GetSelectMusicUnit().clip.name;
			}
		});
	}

	/// <summary>
	/// 中央に表示される音楽の情報を表示するウィンドウ
	/// </summary>
	[System.Serializable]
	public class MusicSelectDetailWindow
	{
		/// <summary>
		/// 属性
		/// </summary>
		[SerializeField]
		private Image _element = null;

		/// <summary>
		/// クリアランク
		/// </summary>
		[SerializeField]
		private Image _clearRank = null;

		/// <summary>
		/// 難易度
		/// </summary>
		[SerializeField]
		private Text _difficulty = null;

		/// <summary>
		/// 楽曲名
		/// </summary>
		[SerializeField]
		private Text _musicName = null;

		/// <summary>
		/// 作詞者
		/// </summary>
		[SerializeField]
		private Text _musicWriter = null;

		/// <summary>
		/// 作曲者
		/// </summary>
		[SerializeField]
		private Text _musicCreater = null;

		/// <summary>
		/// 歌い手
		/// </summary>
		[SerializeField]
		private Text _singer = null;

		/// <summary>
		/// ハイスコア
		/// </summary>
		[SerializeField]
		private Text _highScore = null;


		/// <summary>
		/// COMBO
		/// </summary>
		[SerializeField]
		private Text _combo = null;

		/// <summary>
		/// チケット消費数
		/// </summary>
		[SerializeField]
		private Text _cost = null;


		/// <summary>
		/// Music Select Panel RankImage
		/// </summary>
		[SerializeField]
		private Image _rank = null;

		/// <summary>
		/// ランクに対応するステータスの画像リスト
		/// </summary>
		[SerializeField]
		private List<RankStatus> _rankInfoList = null;

		/// <summary>
		/// 難易度表記を判別するディクショナリ
		/// </summary>
		private Dictionary<MUStageDifficulty.Type, string> _difficltyContainer = null;

		/// <summary>
		/// Maps each difficulty to its coloured rich-text label. UpdateInfo reads the label with
		/// SafeGet.
		/// </summary>
		public MusicSelectDetailWindow()
		{
			Dictionary<MUStageDifficulty.Type, string> _dic = new Dictionary<MUStageDifficulty.Type, string> ();

			_dic.Add (MUStageDifficulty.Type.Easy, "<color=#98FB98>EASY</color>" );
			_dic.Add (MUStageDifficulty.Type.Normal, "<color=yellow>NORMAL</color>");
			_dic.Add (MUStageDifficulty.Type.Hard, "<color=red>HARD</color>");

			_difficltyContainer = _dic;
		}

		/// <summary>
		/// 音楽の情報を表示するウィンドウを更新する
		/// </summary>
		/// <param name="info">表示する楽曲の情報</param>
		public void UpdateInfo( MUSelectPerformanceMusicUnit info )
		{
			// 難易度
			_difficulty.text = _difficltyContainer.SafeGet( info.currentStage.difficulty );

			// 楽曲名
			_musicName.text = info.repertoire.music.title;

			// 作詞者
			_musicWriter.text = info.repertoire.music.lyric;

			// 作曲者
			_musicCreater.text = info.repertoire.music.compose;

			// ハイスコア
			_highScore.text = info.currentStage.maxScore.ToString ();

			// COMBO
			_combo.text = info.currentStage.maxCombo.ToString ();

			// The element icon comes from the repertoire entry, not from the stage.
			_element.sprite = info.repertoire.stageIcon;

			//チケット消費数
			_cost.text = "x" + info.currentStage.cost.ToString();

			// クリアランク
			Sprite rankImage = null;
			// No break, so the last entry whose name matches maxRank wins. With no match the rank
			// image is cleared to null.
			foreach ( var r in _rankInfoList ) {
				if (r.name == info.currentStage.maxRank ) {
					rankImage = r.image;
				}
			}

			_rank.sprite = rankImage;
		}

		/// <summary>
		/// 歌い手の情報を表示するテキストを変更する
		/// </summary>
		public void SetSingerName(int id)
		{
			var name = string.Empty;
			// Resolves the display name from the character id table; the string overload below
			// sets the name directly.
			MUADCharacterID.characterID.TryGetValue(id, out name);
			_singer.text = name;
		}

		public void SetSingerName(string setName)
		{
			_singer.text = setName;
		}
	}

	/// <summary>
	/// ランクのステータス情報
	/// </summary>
	[System.Serializable]
	public class RankStatus
	{
		/// <summary>
		/// ランクの名称
		/// </summary>
		public string name;
		/// <summary>
		/// ステータスイメージ
		/// </summary>
		public Sprite image;
	}
}
