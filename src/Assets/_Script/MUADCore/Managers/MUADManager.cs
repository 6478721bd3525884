/*
 * Plays a novel-style scenario line by line on coroutines. InitAndAddResourcesRequests must come
 * first: it queues the scenario text, then splits it into lines and queues every character, sound,
 * voice and background named in it. AdventurePartStart then runs coPlay, which sends each line to
 * a command, a speaker's talk or plain text. The wait and text coroutines poll the shared flags
 * _tapped, _isLogOpen and _talkOptions each frame. End stops all coroutines, optionally fades,
 * destroys the object and runs the end callbacks, once only.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using MUADCommand;

/// <summary>
/// アドベンチャーパート(ノベル)の再生.
/// シナリオ(TextAsset AdventurePart/txt/<シナリオ名>)を一行ずつ進める. 画面のタップで次へ.
///
/// シナリオの書式(区切りは「,」, 値は「キー=値」, 全角の＠＆、も可):
///   @名前,キー=値...   話す人(CharData: fakeName, pos, face, color, costume, voice, talkSpeed, isShake, isNext, anim, mode).
///                      次の行から空行・@行・=行の前までがせりふ
///   =コマンド,キー=値... bgm, se, background, in, fade, move, shake, jump, emotion, balloon, narration, hide, other,
///                      talkWindow, production, modalWindow(選択肢), root(選択肢の行き先), externalCommand, end
///   それ以外の行        話す人のいないせりふ
/// キャラクターの見た目はプレハブ AdventurePart/chara/<名前 または costume>, 背景は AdventurePart/bg/<name>,
/// 音は sound/<name>, ボイスは voice/<name>.
/// 選択肢は modalWindow の root の値を選び, 「=root,name=値」から次の「=root」までは選んだときだけ進む.
/// </summary>
public class MUADManager : MonoBehaviour
{
	const string PrefabPath = "AdventurePart/mu_adManager";
	const string ScenarioPath = "AdventurePart/txt/";
	const string BackGroundPath = "AdventurePart/bg/";
	const float EndFadeTime = 0.5f;

	#region 定義
	public interface IProductionInfo
	{
		string title { get; }
		string text { get; }
		float time { get; }
		ProductionType type { get; }
	}

	public enum ProductionType
	{
		None,
		Fade,
		LineFade,
		AllFade,
		AllLineFade,
	}

	public enum EndEffect
	{
		None,
		Fadeout,
	}

	/// <summary>
	/// Built only through New; the fields are protected and only the getters are public.
	/// </summary>
	public class SetupData
	{
		protected string _title;
		protected string _scenarioName;
		protected int _options;
		protected Action _start;
		protected Action _completion;

		protected SetupData() { }

		public string title { get { return _title; } }
		public string scenarioName { get { return _scenarioName; } }
		public int options { get { return _options; } }
		public Action start { get { return _start; } }
		public Action completion { get { return _completion; } }

		public static SetupData New( string title_, string scenarioName_, int option_, Action start_ = null, Action completion_ = null )
		{
			SetupData data = new SetupData();
			data._title = title_;
			data._scenarioName = scenarioName_;
			data._options = option_;
			data._start = start_;
			data._completion = completion_;
			return data;
		}
	}

	/// <summary>
	/// 開始時のタイトル表示
	/// </summary>
	class TitleInfo : IProductionInfo
	{
		string _title;

		public TitleInfo( string title_ ) { this._title = title_; }

		public string title { get { return this._title; } }
		public string text { get { return string.Empty; } }
		/// <summary>
		/// One second, LineFade, no body text: the title card coPlay shows before the first line.
		/// </summary>
		public float time { get { return 1.0f; } }
		public ProductionType type { get { return ProductionType.LineFade; } }
	}
	#endregion

	#region serializeField
	[SerializeField]
	private MUADBackGround _backGround;
	[SerializeField]
	private RectTransform _charaRoot;
	[SerializeField]
	private MUADUITalkWindow _talkWindow;
	[SerializeField]
	private MUADOtherInfo _otherInfo;
	[SerializeField]
	private MUADUIModalWindow _modalWindow;
	[SerializeField]
	private MUADProductionItem _production;
	[SerializeField]
	private Image _fadeImage;
	[SerializeField]
	private MUADUILog _log;
	[SerializeField]
	private Button _tapArea;
	[SerializeField]
	private MUADInputController _input;
	[SerializeField]
	private MUADAudioManager _audio;
	[SerializeField]
	private MUADColorContainer _colorContainer;
	#endregion

	SetupData _setupData;
	Action _onEnd;
	List<string> _lines;
	int _lineIndex;
	/// <summary>
	/// Holds the root name of the last modalWindow choice, and =root lines compare against it. It
	/// is empty until a choice is made, so any named root is skipped before then.
	/// </summary>
	string _selectedRoot = string.Empty;
	/// <summary>
	/// Set by OnTap, cleared at the start of each line, and cleared again when coShowText or
	/// coWaitNext uses it.
	/// </summary>
	bool _tapped;
	bool _isLogOpen;
	/// <summary>
	/// Once true, coPlay stops looping, and both AdventurePartStart and End return early.
	/// </summary>
	bool _isEnd;
	Coroutine _voiceCoroutine;
	readonly MUADUITalkOptions _talkOptions = new MUADUITalkOptions();

	/// <summary>
	/// Keyed by character or costume name. A null value means requested but not loaded or failed,
	/// which CreateChara treats as missing.
	/// </summary>
	readonly Dictionary<string, GameObject> _charaPrefabs = new Dictionary<string, GameObject>();
	readonly Dictionary<string, AudioClip> _sounds = new Dictionary<string, AudioClip>();
	readonly Dictionary<string, AudioClip> _voices = new Dictionary<string, AudioClip>();
	/// <summary>
	/// Characters on screen, keyed by their speaker name rather than by prefab name.
	/// </summary>
	readonly Dictionary<string, MUADUICharInfo> _charas = new Dictionary<string, MUADUICharInfo>();

	/// <summary>
	/// Named x positions for pos values; GetPositionX parses any other pos as a number.
	/// </summary>
	static readonly Dictionary<string, float> s_positions = new Dictionary<string, float>
	{
		{ "left", -480f },
		{ "center", 0f },
		{ "right", 480f },
	};

	#region 生成・読み込み
	/// <summary>
	/// プレハブ(AdventurePart/mu_adManager)を parent の子に作る
	/// </summary>
	public static MUADManager AddManager( Transform parent )
	{
		return parent.AddChild<MUADManager>( PrefabPath );
	}

	/// <summary>
	/// アドベンチャーパートで読んだアセットバンドルのキャッシュを消す
	/// </summary>
	public static void RemoveAssetBundleCaches()
	{
		UUResources.RemoveAssetBundleCaches( MUADResources.CacheCategory );
	}

	/// <summary>
	/// s の中の chars の各文字を with に置き換える
	/// </summary>
	public static string ReplaceAny( string s, string chars, string with )
	{
		// Each character is replaced on its own: ReplaceAny("＝bgm", "=＝", "") gives "bgm".
		foreach ( char c in chars )
		{
			s = s.Replace( c.ToString(), with );
		}
		return s;
	}

	void Awake()
	{
		// These speeds are static, so each new manager resets them for every user of
		// MUADUIOptionSpeed.
		MUADUIOptionSpeed.defaultTalkSpeed = 0.05f;
		MUADUIOptionSpeed.defaultFadeSpeed = 0.2f;
		MUADUIOptionSpeed.skipTalkSpeed = 0f;
		MUADUIOptionSpeed.skipFadeSpeed = 0f;
		MUADUIOptionSpeed.autoSpan = 1.5f;

		this._tapArea.onClick.AddListener( OnTap );
		// The log calls this when it closes, so taps count again.
		this._log.LogOptionReleace = () => this._isLogOpen = false;
		this._log.SetActive( false );
		this._fadeImage.SetActive( false );
	}

	/// <summary>
	/// シナリオと, シナリオが使うリソースを読むリクエストを加える.
	/// onEnd はシナリオが終わったとき, onLoaded は読み込みが終わったとき(シナリオがなければ失敗)に呼ぶ
	/// </summary>
	public bool InitAndAddResourcesRequests( SetupData setupData, Action onEnd, List<UUResources.IRequest> requests, Action<UUResources.ResultCode> onLoaded )
	{
		// Returns false and queues nothing when there is no scenario name; onLoaded is then never
		// called.
		if ( setupData == null || string.IsNullOrEmpty( setupData.scenarioName ) )
		{
			return false;
		}

		this._setupData = setupData;
		this._onEnd = onEnd;

		requests.Add( new UUResources.RequestCompletionControl<TextAsset>( ScenarioPath + setupData.scenarioName,
			( result, progress, completion ) =>
			{
				if ( result.asset == null )
				{
					// A missing asset is always reported as a failure: Success with no asset
					// becomes Error, and other codes pass through. completion() still runs so the
					// request can finish.
					onLoaded( result.code == UUResources.ResultCode.Success ? UUResources.ResultCode.Error : result.code );
					completion();
					return;
				}

				// onLoaded(Success) waits until the scenario's own resources are loaded; a failed
				// individual resource is only logged.
				this.LoadScenarioResources( result.asset.text, progress, () =>
				{
					onLoaded( UUResources.ResultCode.Success );
					completion();
				} );
			}, null, null, null, MUADResources.CacheCategory ) );

		return true;
	}

	/// <summary>
	/// シナリオの行に分け, MUADReadNeedBandleData が挙げるリソースを読む. 見つからないものはログに残して続ける
	/// </summary>
	void LoadScenarioResources( string text, Action<float> progress, Action completion )
	{
		// Strips carriage returns so CRLF text splits like LF. Setting _lines is also what lets
		// AdventurePartStart run.
		this._lines = new List<string>( text.Replace( "\r", string.Empty ).Split( '\n' ) );
		ADBundleData bundleData = MUADReadNeedBandleData.ReadResourcesBundleData( this._lines );

		var requests = new List<UUResources.IRequest>();
		foreach ( var name in bundleData.characterList )
		{
			this.AddCharaRequest( requests, name );
		}
		foreach ( var name in bundleData.costumeList )
		{
			this.AddCharaRequest( requests, name );
		}
		foreach ( var name in bundleData.soundList )
		{
			string soundName = name;
			// Both BGM and SE clips go into _sounds, where PlayBGM and coSE look them up.
			MUAudioSE.AddResourceRequests( requests, soundName, result => this.OnLoaded( this._sounds, "sound", soundName, result.asset ) );
		}
		foreach ( var name in bundleData.voiceList )
		{
			string voiceName = name;
			MUAudioVoice.AddResourceRequests( requests, voiceName, result => this.OnLoaded( this._voices, "voice", voiceName, result.asset ) );
		}
		foreach ( var name in bundleData.backgroundList )
		{
			string bgName = name;
			requests.Add( new UUResources.Request<Sprite>( BackGroundPath + bgName, result =>
			{
				if ( result.asset != null )
				{
					// Backgrounds are appended to the background's list; a failed load is logged
					// and loading goes on.
					this._backGround.bgList.Add( result.asset );
				}
				else
				{
					this._log.AddErrowLog( "background", bgName );
				}
			} ) );
		}

		// The group result is ignored; completion runs with whatever result arrives.
		UUResources.RequestGroup.LoadGroup( requests.ToArray(), result => completion(), pv => progress( pv ), MUADResources.CacheCategory );
	}

	void AddCharaRequest( List<UUResources.IRequest> requests, string name )
	{
		// Skips empty names and duplicates. The null placeholder added next marks a name as
		// requested, so a name in both the character and costume lists is loaded once.
		if ( string.IsNullOrEmpty( name ) || this._charaPrefabs.ContainsKey( name ) )
		{
			return;
		}
		this._charaPrefabs.Add( name, null );
		requests.Add( new UUResources.Request<GameObject>( MUADResources.CharaPath + name, result => this.OnLoaded( this._charaPrefabs, "chara", name, result.asset ) ) );
	}

	/// <summary>
	/// Stores a loaded asset under its name, or logs the place and name and leaves any placeholder
	/// null.
	/// </summary>
	void OnLoaded<T>( Dictionary<string, T> dic, string place, string name, T asset ) where T : UnityEngine.Object
	{
		if ( asset != null )
		{
			dic[name] = asset;
		}
		else
		{
			this._log.AddErrowLog( place, name );
		}
	}
	#endregion

	#region 再生
	/// <summary>
	/// 再生を始める. fadeImg ならタイトルを出してから
	/// </summary>
	public void AdventurePartStart( bool fadeImg = true )
	{
		// Does nothing before the scenario is loaded or after End.
		if ( this._lines == null || this._isEnd )
		{
			return;
		}

		this._input.Init( this._setupData.options, OnPushSkipButton, OnPushAutoButton, OnPushLogButton, OnPushMenuButton );

		if ( this._setupData.start != null )
		{
			this._setupData.start();
		}

		this.StartCoroutine( this.coPlay( fadeImg ) );
	}

	IEnumerator coPlay( bool fadeImg )
	{
		if ( fadeImg && !string.IsNullOrEmpty( this._setupData.title ) )
		{
			yield return this.StartCoroutine( this._production.coFadeAnimation( this._fadeImage, new TitleInfo( this._setupData.title ) ) );
		}

		this._lineIndex = 0;
		while ( this._lineIndex < this._lines.Count && !this._isEnd )
		{
			// _lineIndex advances before dispatch, so commands and ReadText start at the following
			// line; =root skipping and ReadText move it further.
			string line = this._lines[this._lineIndex++].Trim();
			if ( line.Length == 0 )
			{
				continue;
			}

			// 前の行までのタップは数えない(この行の演出中のタップは, 終わってからの「次へ」になる)
			this._tapped = false;

			if ( IsCommandLine( line ) )
			{
				List<string> data = Split( line );
				// The first field, with its = or ＝ removed, names the command; each data parser
				// receives the full field list.
				yield return this.StartCoroutine( this.coCommand( ReplaceAny( data[0], "=＝", string.Empty ), data ) );
			}
			else if ( line[0] == '@' || line[0] == '＠' )
			{
				List<string> data = Split( line );
				CharData cd = CharData.CreateCharData( data, MUADUIOptionSpeed.defaultTalkSpeed );
				// The speech is the following lines up to a blank, @ or = line, and the speaker is
				// the first field without its @ or ＠.
				yield return this.StartCoroutine( this.coTalk( ReplaceAny( data[0], "@＠", string.Empty ), cd, this.ReadText() ) );
			}
			else
			{
				// Steps back so ReadText takes this line as the first line of the speech.
				--this._lineIndex;
				string text = this.ReadText();
				this._log.AddLog( string.Empty, text );
				yield return this.StartCoroutine( this.coShowText( string.Empty, text, MUADUIOptionSpeed.defaultTalkSpeed ) );
				yield return this.StartCoroutine( this.coWaitNext() );
			}
		}

		if ( !this._isEnd )
		{
			// Running out of lines without an end command still ends with a fade-out.
			this.End( EndEffect.Fadeout, null );
		}
	}

	static bool IsCommandLine( string line )
	{
		return line[0] == '=';
	}

	/// <summary>
	/// 一行を「,」で分ける(空の項目は落とす)
	/// </summary>
	static List<string> Split( string line )
	{
		List<string> data = MUADReadNeedBandleData.Analysis( line );
		data.RemoveAll( s => s.Length == 0 );
		return data;
	}

	/// <summary>
	/// せりふ: 今の行から, 空行・@行・=行の前まで
	/// </summary>
	string ReadText()
	{
		var text = new List<string>();
		while ( this._lineIndex < this._lines.Count )
		{
			string line = this._lines[this._lineIndex].Trim();
			if ( line.Length == 0 || IsCommandLine( line ) || line[0] == '@' || line[0] == '＠' )
			{
				break;
			}
			text.Add( line );
			++this._lineIndex;
		}
		// Trimmed lines are joined with \n; the result is empty when the first line already ends
		// the speech.
		return string.Join( "\n", text.ToArray() );
	}

	IEnumerator coCommand( string command, List<string> data )
	{
		switch ( command )
		{
			case "bgm":
				this.PlayBGM( BGMData.CreateBGMData( data ) );
				break;

			case "se":
				{
					SEData sd = SEData.CreateSEData( data );
					// Each effect runs through coDo: isWait decides whether the next step waits
					// for it, and isNext whether a tap is awaited afterward.
					yield return this.StartCoroutine( this.coDo( this.coSE( sd ), sd.isWait, sd.isNext ) );
				}
				break;

			case "background":
				{
					BackGroundData bgd = BackGroundData.CreateBackGroundData( data, this._colorContainer );
					yield return this.StartCoroutine( this.coDo( this.coBackGround( bgd ), bgd.isWait, bgd.isNext ) );
				}
				break;

			case "in":
				{
					InData id = InData.CreateInData( data );
					// CreateChara returns the character already on screen under that name, so a
					// repeated in command only fades it in again.
					MUADUICharInfo chara = this.CreateChara( id.trueName, id.fakeName, id.costume, id.pos, id.face, id.color, id.anim );
					if ( chara != null )
					{
						yield return this.StartCoroutine( this.coDo( chara.coFadeIn( this._talkOptions.fadeSpeed, 0f ), id.isWait, id.isNext ) );
					}
				}
				break;

			case "fade":
				{
					FadeData fd = FadeData.CreateFadeData( data );
					yield return this.StartCoroutine( this.coDo( this.coFade( fd ), fd.isWait, fd.isNext ) );
				}
				break;

			case "move":
				{
					MoveData md = MoveData.CreateMoveData( data );
					yield return this.StartCoroutine( this.coDo( this.coMove( md ), md.isWait, md.isNext ) );
				}
				break;

			case "shake":
				{
					ShakeData sd = ShakeData.CreateShakeData( data );
					// coAll runs the shake on every named target at once; names that are unknown
					// and not all or empty are ignored.
					yield return this.StartCoroutine( this.coDo( this.coAll( sd.nameList, t => this.coShake( t, sd.type, sd.power, sd.time ) ), sd.isWait, sd.isNext ) );
				}
				break;

			case "jump":
				{
					JumpData jd = JumpData.CreateJumpData( data );
					yield return this.StartCoroutine( this.coDo( this.coAll( jd.nameList, t => this.coJump( t, jd.power, jd.delay, jd.count ) ), jd.isWait, jd.isNext ) );
				}
				break;

			case "emotion":
				{
					EmotionData ed = EmotionData.CreateEmotionData( data );
					yield return this.StartCoroutine( this.coDo( this.coAll( ed.nameList, t => this.coEmotion( t, ed.type, ed.delay ) ), ed.isWait, ed.isNext ) );
				}
				break;

			case "balloon":
				{
					BalloonData bd = BalloonData.CreateBalloonData( data );
					yield return this.StartCoroutine( this.coDo( this._backGround.coCreateBalloon( bd, this._talkOptions.IsFast() ), bd.isWait, bd.isNext ) );
				}
				break;

			case "narration":
				{
					NarrationData nd = NarrationData.CreateNarrationData( data );
					// The narration is logged before it is shown, so skipping still records it.
					this._log.AddLog( nd.showName, nd.text );
					yield return this.StartCoroutine( this.coDo( this.coNarration( nd ), nd.isWait, nd.isNext ) );
				}
				break;

			case "hide":
				{
					HideData hd = HideData.CreateHideData( data );
					foreach ( string name in hd.nameList )
					{
						// Searches the manager's whole hierarchy by object name; isHide false
						// shows the object again, and missing names are ignored.
						Transform target = FindDeep( this.transform, name );
						if ( target != null )
						{
							target.gameObject.SetActive( !hd.isHide );
						}
					}
				}
				break;

			case "other":
				{
					OtherData od = OtherData.CreateOtherData( data );
					yield return this.StartCoroutine( this.coDo( this._otherInfo.coShowPlaceUI( od.place, this._talkOptions ), od.isWait, od.isNext ) );
				}
				break;

			case "talkWindow":
				{
					TalkWindow tw = TalkWindow.CreateTalkWindowData( data );
					yield return this.StartCoroutine( this.coDo( this.coTalkWindow( tw ), tw.isWait, tw.isNext ) );
				}
				break;

			case "production":
				// Bypasses coDo, so it always waits for the animation and never waits for a tap
				// afterward.
				yield return this.StartCoroutine( this._production.coFadeAnimation( this._fadeImage, ProductionData.CreateProductionData( data ) ) );
				break;

			case "modalWindow":
				{
					ModalWindowData mwd = ModalWindowData.CreateModalWindowData( data );
					yield return this.StartCoroutine( this._modalWindow.coWorkModalWindow( mwd.selectList, mwd.rootList ) );
					this._selectedRoot = this._modalWindow.selectResult;
				}
				break;

			case "root":
				{
					// 選ばなかった行き先は次の =root まで飛ばす
					string root = MUADReadNeedBandleData.GetBundleName( data, "name" );
					if ( !string.IsNullOrEmpty( root ) && root != this._selectedRoot )
					{
						// Example: after choosing a, =root,name=a runs its block, while
						// =root,name=b skips ahead. The skip stops on the next =root line without
						// consuming it, so that line is handled next as its own command. A
						// nameless =root passes straight through.
						while ( this._lineIndex < this._lines.Count && !this._lines[this._lineIndex].Trim().StartsWith( "=root" ) )
						{
							++this._lineIndex;
						}
					}
				}
				break;

			case "externalCommand":
				// チュートリアルが登録したコマンド(スキップの確認など)を実行し, 終わるまで待つ
				yield return this.StartCoroutine( MUGameManager.Tutorial.ExecuteExternalCommand( MUADReadNeedBandleData.GetBundleName( data, "name" ), MUADReadNeedBandleData.GetBundleName( data, "prms" ) ) );
				break;

			case "end":
				{
					EndData ed = EndData.Create( data );
					// Any effect other than fadeout ends at once.
					this.End( ed.effect == "fadeout" ? EndEffect.Fadeout : EndEffect.None, null );
				}
				break;

			default:
				// Unknown commands are logged and playback continues.
				this._log.AddErrowLog( "command", command );
				break;
		}
	}

	/// <summary>
	/// isWait なら終わるまで待ち, isNext でなければタップを待つ
	/// </summary>
	IEnumerator coDo( IEnumerator co, bool isWait, bool isNext )
	{
		if ( isWait )
		{
			yield return this.StartCoroutine( co );
		}
		else
		{
			// Without isWait, the effect keeps running while the next line starts; End's
			// StopAllCoroutines also stops it.
			this.StartCoroutine( co );
		}

		if ( !isNext )
		{
			yield return this.StartCoroutine( this.coWaitNext() );
		}
	}

	/// <summary>
	/// 名前のキャラ(「all」や空なら画面全体)それぞれに co を同時にかけ, すべて終わるまで待つ
	/// </summary>
	IEnumerator coAll( List<string> names, Func<Transform, IEnumerator> co )
	{
		var targets = new List<Transform>();
		foreach ( string name in names )
		{
			// A real character comes first, and all or an empty name targets _charaRoot, moving
			// every character together. With no targets, the wait below ends at once.
			MUADUICharInfo chara = this.FindChara( name );
			if ( chara != null )
			{
				targets.Add( chara.transform );
			}
			else if ( name == "all" || name.Length == 0 )
			{
				targets.Add( this._charaRoot );
			}
		}

		int count = targets.Count;
		foreach ( Transform target in targets )
		{
			// coCount lowers the shared count when each coroutine finishes; the loop below polls
			// until it reaches 0.
			this.StartCoroutine( this.coCount( co( target ), () => --count ) );
		}
		while ( 0 < count )
		{
			yield return null;
		}
	}

	IEnumerator coCount( IEnumerator co, Action finished )
	{
		yield return this.StartCoroutine( co );
		finished();
	}

	/// <summary>
	/// 次へ: タップ(ログを開いている間は無視), オートなら時間で, スキップ中はすぐ
	/// </summary>
	IEnumerator coWaitNext()
	{
		float wait = 0f;
		// When IsFast is true, this returns without waiting. With auto and an autoSpan of 1.5, it
		// waits 1.5 seconds, not counting time while the log is open.
		while ( !this._talkOptions.IsFast() )
		{
			if ( !this._isLogOpen )
			{
				if ( this._tapped )
				{
					break;
				}
				if ( this._talkOptions.isAuto )
				{
					wait += Time.deltaTime;
					if ( MUADUIOptionSpeed.autoSpan <= wait )
					{
						break;
					}
				}
			}
			yield return null;
		}
		// Clears the tap so it is not carried over to the next wait.
		this._tapped = false;
	}

	/// <summary>
	/// 会話ウインドウにせりふを出す. 途中のタップ(とスキップ)で残りを一度に出す
	/// </summary>
	IEnumerator coShowText( string showName, string text, float speed )
	{
		if ( !this._talkWindow.gameObject.activeSelf )
		{
			// talkWindow で消したウインドウをまた出す
			this._talkWindow.SetActive( true );
			// A zero-duration tween from 1 to 1 sets full opacity at once, undoing a fade-out left
			// by talkWindow.
			uTools.uTweenAlpha.Begin( this._talkWindow.gameObject, 0f, 0f, 1f, 1f );
		}
		this._talkWindow.SetActiveName( !string.IsNullOrEmpty( showName ) );

		MUADUITalk talk = new MUADUITalk( showName, text );
		// The text runs as its own coroutine. This loop calls Finish on a tap and consumes that
		// tap, so the same tap does not also pass the following wait.
		this.StartCoroutine( talk.coTalkStart( this._talkOptions.IsFast() ? MUADUIOptionSpeed.skipTalkSpeed : speed, this._talkWindow ) );
		while ( talk.isPlaying )
		{
			if ( this._talkOptions.IsFast() || ( this._tapped && !this._isLogOpen ) )
			{
				this._tapped = false;
				talk.Finish();
			}
			yield return null;
		}
	}

	IEnumerator coTalk( string name, CharData cd, string text )
	{
		MUADUICharInfo chara = this.FindChara( name );
		// An unknown speaker is created only when the line gives pos. A known one is moved when
		// pos is given and gets the face and optional color. Otherwise chara stays null and only
		// the text shows.
		if ( chara == null && !string.IsNullOrEmpty( cd.pos ) )
		{
			chara = this.CreateChara( name, cd.fakeName, cd.costume, cd.pos, cd.face, cd.color, cd.anim );
			if ( chara != null )
			{
				this.StartCoroutine( chara.coFadeIn( this._talkOptions.fadeSpeed, 0f ) );
			}
		}
		else if ( chara != null )
		{
			if ( !string.IsNullOrEmpty( cd.pos ) )
			{
				this.StartCoroutine( this.coMoveTo( chara.transform, cd.pos, this._talkOptions.fadeSpeed ) );
			}
			this.StartCoroutine( chara.coSetFace( cd.face, this._talkOptions.fadeSpeed, 0f ) );
			if ( !string.IsNullOrEmpty( cd.color ) )
			{
				this.StartCoroutine( chara.coSetMaterial( this._colorContainer.GetMaterialColor( cd.color ) ) );
			}
		}

		// 話している人だけ明るく
		foreach ( var pair in this._charas )
		{
			if ( pair.Value != null )
			{
				// With no speaker, every character gets false and is dimmed.
				pair.Value.SetColor( pair.Value == chara, this._talkOptions.fadeSpeed, 0f );
			}
		}

		if ( chara != null && cd.isShake )
		{
			this.StartCoroutine( this.coShake( chara.transform, "width", 10f, 0.5f ) );
		}

		// Stops the previous line's voice coroutine before starting this line's list.
		if ( this._voiceCoroutine != null )
		{
			this.StopCoroutine( this._voiceCoroutine );
		}
		this._voiceCoroutine = this.StartCoroutine( this.coPlayVoice( cd.voiceList ) );

		// The shown name is the line's fakeName, else the character's stored fakeName, else the
		// speaker key.
		string showName = name;
		if ( !string.IsNullOrEmpty( cd.fakeName ) )
		{
			showName = cd.fakeName;
		}
		else if ( chara != null && !string.IsNullOrEmpty( chara.charInfo.fakeName ) )
		{
			showName = chara.charInfo.fakeName;
		}

		this._log.AddLog( showName, text );
		yield return this.StartCoroutine( this.coShowText( showName, text, cd.mode == CharData.Mode.quick ? 0f : cd.talkSpeed ) );

		if ( !cd.isNext )
		{
			yield return this.StartCoroutine( this.coWaitNext() );
		}
	}

	IEnumerator coNarration( NarrationData nd )
	{
		// The delay is skipped while IsFast is true.
		if ( 0f < nd.delay && !this._talkOptions.IsFast() )
		{
			yield return new WaitForSeconds( nd.delay );
		}
		yield return this.StartCoroutine( this.coShowText( nd.showName, nd.text, nd.isFade ? 0f : MUADUIOptionSpeed.defaultTalkSpeed ) );
	}
	#endregion

	#region キャラクター
	MUADUICharInfo FindChara( string name )
	{
		MUADUICharInfo chara;
		// In Unity, a destroyed object compares equal to null, so stale entries count as absent.
		if ( this._charas.TryGetValue( name, out chara ) && chara != null )
		{
			return chara;
		}
		return null;
	}

	/// <summary>
	/// キャラクターを出す(見た目は costume, なければ名前のプレハブ)
	/// </summary>
	MUADUICharInfo CreateChara( string name, string fakeName, string costume, string pos, string face, string color, string anim )
	{
		MUADUICharInfo chara = this.FindChara( name );
		if ( chara != null )
		{
			return chara;
		}

		// The prefab is the costume if one is given, otherwise the name. Speaker A with costume B
		// uses prefab B but is registered as A.
		string look = string.IsNullOrEmpty( costume ) ? name : costume;
		GameObject prefab;
		if ( !this._charaPrefabs.TryGetValue( look, out prefab ) || prefab == null )
		{
			this._log.AddErrowLog( "chara", look );
			return null;
		}

		chara = this._charaRoot.AddChild<MUADUICharInfo>( prefab );
		chara.transform.localPosition = new Vector3( GetPositionX( pos ), 0f, 0f );

		MUCharInfo ci = new MUCharInfo( look, name, fakeName, string.IsNullOrEmpty( face ) ? "kihon" : face, 0, color, costume );
		ci.anim = anim;
		chara.Init( ci, this._colorContainer.GetMaterialColor( color ) );
		this._charas[name] = chara;
		return chara;
	}

	static float GetPositionX( string pos )
	{
		float x;
		// left gives -480, "120" parses to 120, and anything unparsable, such as an empty string,
		// gives 0.
		if ( s_positions.TryGetValue( pos, out x ) || float.TryParse( pos, out x ) )
		{
			return x;
		}
		return 0f;
	}

	IEnumerator coFade( FadeData fd )
	{
		// While IsFast is true, the fade uses the option's fadeSpeed instead of the command time.
		float time = this._talkOptions.IsFast() ? this._talkOptions.fadeSpeed : fd.time;
		yield return this.StartCoroutine( this.coAll( fd.nameList, t =>
		{
			MUADUICharInfo chara = t.GetComponent<MUADUICharInfo>();
			if ( chara == null )
			{
				// Targets without a character component get an empty coroutine, so coAll's count
				// still drops.
				return this.coNone();
			}
			if ( fd.type == "out" )
			{
				// A fading-out character leaves _charas at once, so a later line can create a new
				// one under the same name while this one still fades.
				this._charas.Remove( chara.charInfo.name );
				return this.coDelete( chara, time );
			}
			return chara.coFadeIn( time, 0f );
		} ) );
	}

	IEnumerator coEmotion( Transform target, string type, float delay )
	{
		MUADUICharInfo chara = target.GetComponent<MUADUICharInfo>();
		if ( chara != null )
		{
			yield return this.StartCoroutine( chara.coPlayEmotion( type, delay, this._talkOptions ) );
		}
	}

	IEnumerator coDelete( MUADUICharInfo chara, float time )
	{
		yield return this.StartCoroutine( chara.coFadeOut( time, 0f ) );
		Destroy( chara.gameObject );
	}

	IEnumerator coNone()
	{
		yield break;
	}

	IEnumerator coMove( MoveData md )
	{
		MUADUICharInfo chara = this.FindChara( md.name );
		if ( chara != null )
		{
			// While IsFast is true, the move takes no time.
			yield return this.StartCoroutine( this.coMoveTo( chara.transform, md.pos, this._talkOptions.IsFast() ? 0f : md.time ) );
		}
	}

	IEnumerator coMoveTo( Transform target, string pos, float time )
	{
		// Only x changes; y and z are kept.
		Vector3 to = new Vector3( GetPositionX( pos ), target.localPosition.y, target.localPosition.z );
		uTools.uTweenPosition.Begin( target.gameObject, target.localPosition, to, time, 0f );
		yield return new WaitForSeconds( time );
		// Sets the final position after the wait, so the result does not depend on the tween
		// finishing.
		target.localPosition = to;
	}

	/// <summary>
	/// 揺らす(type: width 横 / height 縦)
	/// </summary>
	IEnumerator coShake( Transform target, string type, float power, float time )
	{
		Vector3 basePos = target.localPosition;
		Vector3 dir = type == "height" ? Vector3.up : Vector3.right;
		float elapsed = 0f;
		int count = 0;
		while ( elapsed < time && !this._talkOptions.IsFast() )
		{
			// Alternates +power and -power each frame: power 10 swings between +10 and -10 around
			// the start. The start position is restored when time runs out or IsFast turns true.
			target.localPosition = basePos + dir * ( count % 2 == 0 ? power : -power );
			++count;
			elapsed += Time.deltaTime;
			yield return null;
		}
		target.localPosition = basePos;
	}

	IEnumerator coJump( Transform target, float power, float delay, int count )
	{
		// Nothing happens while IsFast is true. Otherwise each jump lifts by power for 0.1 s and
		// drops for 0.1 s, so count 3 takes 0.6 s after the delay.
		if ( this._talkOptions.IsFast() )
		{
			yield break;
		}
		yield return new WaitForSeconds( delay );

		Vector3 basePos = target.localPosition;
		for ( int i = 0; i < count; ++i )
		{
			target.localPosition = basePos + Vector3.up * power;
			yield return new WaitForSeconds( 0.1f );
			target.localPosition = basePos;
			yield return new WaitForSeconds( 0.1f );
		}
	}

	static Transform FindDeep( Transform parent, string name )
	{
		// Depth-first: a child is checked before its descendants, and the first match in child
		// order wins.
		foreach ( Transform child in parent )
		{
			if ( child.name == name )
			{
				return child;
			}
			Transform found = FindDeep( child, name );
			if ( found != null )
			{
				return found;
			}
		}
		return null;
	}
	#endregion

	#region 背景・音・ウインドウ
	IEnumerator coBackGround( BackGroundData bgd )
	{
		// Destroys every character on screen and empties the registry.
		if ( bgd.isDeleteChara )
		{
			foreach ( var pair in this._charas )
			{
				if ( pair.Value != null )
				{
					Destroy( pair.Value.gameObject );
				}
			}
			this._charas.Clear();
		}

		if ( !string.IsNullOrEmpty( bgd.place ) )
		{
			this.StartCoroutine( this._otherInfo.coShowPlaceUI( bgd.place, this._talkOptions ) );
		}

		// While IsFast is true, the option's fadeSpeed is used. Type FADE fades, and any other
		// type cross-fades.
		float speed = this._talkOptions.IsFast() ? this._talkOptions.fadeSpeed : bgd.fadeSpeed;
		if ( bgd.type == BackGroundData.FADE_TYPE.FADE )
		{
			yield return this.StartCoroutine( this._backGround.coFade( bgd.bgName, speed, bgd.mat ) );
		}
		else
		{
			yield return this.StartCoroutine( this._backGround.coCrossFade( bgd.bgName, speed, bgd.mat ) );
		}
	}

	/// <summary>
	/// BGM (type: play / stop, loop: once なら一回だけ)
	/// </summary>
	void PlayBGM( BGMData bd )
	{
		if ( bd.type == "stop" )
		{
			this._audio.bgm.Stop();
			return;
		}

		AudioClip clip;
		// A name not loaded into _sounds is ignored; the third argument is false only for
		// loop=once.
		if ( this._sounds.TryGetValue( bd.bgmName, out clip ) && clip != null )
		{
			this._audio.bgm.Play( clip, 1f, bd.loop != "once" );
			this._otherInfo.ShowSoundName( bd.bgmName );
		}
	}

	IEnumerator coSE( SEData sd )
	{
		AudioClip clip;
		if ( !this._sounds.TryGetValue( sd.seName, out clip ) || clip == null )
		{
			yield break;
		}

		if ( 0f < sd.delay && !this._talkOptions.IsFast() )
		{
			yield return new WaitForSeconds( sd.delay );
		}

		// Plays repeat + 1 times, waiting one clip length between plays: repeat 2 plays three
		// times with two waits.
		for ( int i = 0; i <= sd.repeat; ++i )
		{
			this._audio.se.PlayOneShot( clip );
			if ( i < sd.repeat )
			{
				yield return new WaitForSeconds( clip.length );
			}
		}
	}

	IEnumerator coPlayVoice( List<string> voiceList )
	{
		foreach ( string name in voiceList )
		{
			AudioClip clip;
			// Missing voices are skipped. Each clip plays to its end before the next, and the wait
			// also stops if the source is gone.
			if ( !this._voices.TryGetValue( name.ToLower(), out clip ) || clip == null )
			{
				continue;
			}

			AudioSource voice = this._audio.voice;
			voice.clip = clip;
			voice.Play();
			while ( voice != null && voice.isPlaying )
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// 会話ウインドウを出す・消す
	/// </summary>
	IEnumerator coTalkWindow( TalkWindow tw )
	{
		float time = this._talkOptions.IsFast() ? this._talkOptions.fadeSpeed : tw.time;
		GameObject window = this._talkWindow.gameObject;

		window.SetActive( true );
		// The window is activated first so a fade-out is visible too. It then tweens from 0 to 1
		// or from 1 to 0 over time, and is deactivated when isActive is false.
		uTools.uTweenAlpha.Begin( window, time, 0f, tw.isActive ? 0f : 1f, tw.isActive ? 1f : 0f );
		yield return new WaitForSeconds( time );
		window.SetActive( tw.isActive );
	}
	#endregion

	#region 入力
	void OnTap()
	{
		// ログを開いている間のタップは数えない
		this._tapped = !this._isLogOpen;
	}

	void OnPushSkipButton()
	{
		this._talkOptions.isSkip = !this._talkOptions.isSkip;
	}

	void OnPushAutoButton()
	{
		this._talkOptions.isAuto = !this._talkOptions.isAuto;
	}

	void OnPushLogButton()
	{
		// The LogOptionReleace callback set in Awake clears this flag again.
		this._isLogOpen = true;
		this._log.SetActive( true );
		this._log.ResetReadPlace();
	}

	void OnPushMenuButton()
	{
		// The menu button ends the scenario with a fade and runs the same end callbacks as a
		// normal finish.
		this.End( EndEffect.Fadeout, null );
	}
	#endregion

	#region 終了
	/// <summary>
	/// ダイアログを出す
	/// </summary>
	public void ShowDialog( string title, string message, Action ok, string okText, Action cancel, string cancelText, Action completion )
	{
		MUDialogs.Show( title, message, ok, okText, cancel, cancelText, completion );
	}

	/// <summary>
	/// 再生をやめて(effect で消えてから)プレイヤーを消し, 持ち主と SetupData に終わりを知らせ, completion を呼ぶ
	/// </summary>
	public void End( EndEffect effect, Action completion )
	{
		// The _isEnd guard makes End run once. StopAllCoroutines halts playback, running effects
		// and the voice coroutine before the end coroutine starts.
		if ( this._isEnd )
		{
			return;
		}
		this._isEnd = true;
		this.StopAllCoroutines();
		this.StartCoroutine( this.coEnd( effect, completion ) );
	}

	IEnumerator coEnd( EndEffect effect, Action completion )
	{
		if ( effect == EndEffect.Fadeout )
		{
			this._fadeImage.SetActive( true );
			uTools.uTweenAlpha.Begin( this._fadeImage.gameObject, EndFadeTime, 0f, 0f, 1f );
			yield return new WaitForSeconds( EndFadeTime );
		}

		// Unity defers Destroy to the end of the frame, so the callbacks below still run.
		this.DestroyManager();
		this.NotifyEnd();

		if ( completion != null )
		{
			completion();
		}
	}

	/// <summary>
	/// 持ち主と SetupData に終わりを知らせる
	/// </summary>
	void NotifyEnd()
	{
		if ( this._onEnd != null )
		{
			this._onEnd();
		}
		// Runs after onEnd and needs the SetupData stored by InitAndAddResourcesRequests.
		if ( this._setupData.completion != null )
		{
			this._setupData.completion();
		}
	}

	public void DestroyManager()
	{
		// Also sets _isEnd, so a later End call does nothing.
		this._isEnd = true;
		Destroy( this.gameObject );
	}
	#endregion
}
