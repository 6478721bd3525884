/*
 * Runs a story-event music selection menu: it queues loads of each repertoire's off-vocal clip and
 * jacket texture, builds one music unit per repertoire, and hands the units to a scroll view whose
 * cells report movement back here. When scrolling settles, the cell with the largest distance
 * value becomes current, and the detail window and singer name are refreshed from it. SetMusic
 * then plays that unit's clip as BGM, unless it is already playing. The caller sets repertoireList
 * and logData, then runs AddResource and lets the requests finish, and only then calls Init,
 * because building the units looks up the loaded jacket sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using UnityEngine.EventSystems;
using UU;
using static UUResources;

public class MUStoryEventTopMenu : MUBaseCanvas {
	[Serializable]
	public class RankStatus {
		public string name;
		public Sprite image;
	}

	[Serializable] 
	public class MusicSelectDetailWindow {
		[SerializeField] private Image _element;
		[SerializeField] private Image _clearRank;
		[SerializeField] private Text _difficulty;
		[SerializeField] private Text _musicName;
		[SerializeField] private Text _musicWriter;
		[SerializeField] private Text _musicCreater;
		[SerializeField] private Text _singer;
		[SerializeField] private Text _highScore;
		[SerializeField] private Text _combo;
		[SerializeField] private Text _cost;
		[SerializeField] private Image _rank;
		[SerializeField] private List<RankStatus> _rankInfoList;

		/// <summary>
		/// Maps each difficulty to a rich-text colored label shown in the difficulty text.
		/// </summary>
		private Dictionary<MUStageDifficulty.Type, string> _difficltyContainer;

		public MusicSelectDetailWindow() {
			Dictionary<MUStageDifficulty.Type, string> item = new Dictionary<MUStageDifficulty.Type, string>();
			item.Add(MUStageDifficulty.Type.Easy, "<color=#98FB98>EASY</color>");
			item.Add(MUStageDifficulty.Type.Normal, "<color=yellow>NORMAL</color>");
			item.Add(MUStageDifficulty.Type.Hard, "<color=red>HARD</color>");
			this._difficltyContainer = item;

		}


		public void UpdateInfo(MUSelectPerformanceMusicUnit info) {
			this._difficulty.text = this._difficltyContainer.SafeGet(info.currentStage.difficulty);
			this._musicName.text = info.repertoire.music.title;
			this._musicWriter.text = info.repertoire.music.lyric;
			this._highScore.text = info.currentStage.maxScore.ToString();
			this._combo.text = info.currentStage.maxCombo.ToString();
			this._element.sprite = info.repertoire.stageIcon;
			this._cost.text = "x" + info.currentStage.cost.ToString();
			// Rank stays null when no entry's name equals maxRank, which clears the rank image; if
			// several entries match, the last one wins.
			Sprite rank = null;
			foreach(RankStatus status in this._rankInfoList) {
				if(status.name == info.currentStage.maxRank) {
					rank = status.image;
				}
			}
			this._rank.sprite = rank;

		}

		public void SetSingerName(int id) {
			string name;
			// When the id is absent, TryGetValue leaves name null, so the singer text is set to
			// null.
			MUADCharacterID.characterID.TryGetValue(id, out name);		

			this._singer.text = name;
		}

		public void SetSingerName(string setName) {
			this._singer.text = setName;
		}
	}


	[SerializeField] private MUSelectPerformanceScrollView _view;
	[SerializeField] private Camera _camera;
	[SerializeField] private MUUIButton _selectSingerButton;
	[SerializeField] private MusicSelectDetailWindow _musicSelectDetailWidow;
	private List<MUSelectPerformanceJWData.RepertoireData> _repertoireList;
	private List<MUSelectPerformanceMusicUnit> _musicUnit;
	private MUSelectPerformanceJWData.PlayLastLogData _logData;
	[SerializeField] private Image _rightArrow;
	[SerializeField] private Image _leftArrow;
	private bool _isMoving;
	private string _firstSingerNameId;

	private string _currentPlayClipName = string.Empty;


	public List<MUSelectPerformanceJWData.RepertoireData> repertoireList { get { return this._repertoireList; } set { this._repertoireList = value; } }
	public List<MUSelectPerformanceMusicUnit> musicUnit { get { return this._musicUnit; } }

	public MUSelectPerformanceJWData.PlayLastLogData logData { get { return this._logData; } set { this._logData = value; } }
	public string firstSingerNameId { get { return this._firstSingerNameId; } }

	private List<Sprite> _jacketList;

	/// <summary>
	/// Both _repertoireList and the jacket sprites from AddResource must already exist. A
	/// repertoireId of 0 means no preselection, and an id not in the list leaves the view position
	/// unchanged.
	/// </summary>
	public void Init(List<MUStory.StageIconData> list, int repertoireId = 0) {

		foreach(MUSelectPerformanceJWData.RepertoireData info in this._repertoireList) {
			info.SetStageIcon(list);
		}

		this._musicUnit = this.InitMusicUnit(this._repertoireList);
		this.SetMusicUnit(this._musicUnit);

		this._selectSingerButton.interactable = true;

		if(this._repertoireList !=null && repertoireId !=  0) {
			int index = this._repertoireList.FindIndex(d => d.repertoireId == repertoireId);
			if(index >=0) {
				this._view.currentPosition = index;
			}
		}

	}

	public Action<Action> requestSingerNpcDataApi;

	/// <summary>
	/// Needs at least one repertoire and reads the first entry's singerList as stored.
	/// </summary>
	public void SetUpNPCSingerName() { this._firstSingerNameId = this._repertoireList[0].singerList; }


	public void AddResource(List<UUResources.IRequest> requests) {
		// The jacket list is rebuilt on each call, and sprites are added in the order their loads
		// complete.
		this._jacketList = new List<Sprite>();
		foreach(MUSelectPerformanceJWData.RepertoireData info in this._repertoireList) {
            UUResources.Request<AudioClip> request = new UUResources.Request<AudioClip>(
				"sound/" + info.music.offVocalClip,
                (result) => {
					// Every repertoire that shares this clip name gets the loaded clip, so
					// duplicate clip names are filled by one load.
					foreach(MUSelectPerformanceJWData.RepertoireData info2 in this._repertoireList) {
						if(info2.music.offVocalClip == result.asset.name) {
							info2.clip = result.asset;
						}
					}
                }
			);

            requests.Add(request);

            UUResources.Request<UnityEngine.Texture2D> request2 = new UUResources.Request<UnityEngine.Texture2D>(
                "musicjacket/" + info.music.jacketId,
                (result) => {
                    Vector2 size = new Vector2(result.asset.width, result.asset.height);
                    // The sprite covers the whole texture with a centered pivot, and it takes the
                    // asset name so GetMockSprite can match it against jacketId.
                    Sprite s = Sprite.Create(result.asset, new Rect(Vector2.zero, size), Vector2.one / 2);
                    s.name = result.asset.name;
                    this._jacketList.Add(s);
                }
			);
			requests.Add(request2);
		}
	}

    public Func<string> singerNpcName;
    private string _npcName;

	/// <summary>
	/// The arrows hide while a cell is moving; once idle they sway horizontally.
	/// </summary>
	private void Update() {
		if(this._isMoving) {
			this._rightArrow.SetActive(false);
			this._leftArrow.SetActive(false);
		} else {
			this._rightArrow.SetActive(true);
			this._leftArrow.SetActive(true);

            // Sin(t*10)*10 + 400 keeps the right arrow between x=390 and x=410, with a period of
            // about 0.63 s; the left arrow mirrors it between -410 and -390.
            this._rightArrow.transform.localPosition = new Vector3(Mathf.Sin(Time.time * 10f) * 10f + 400f, 0f, 0f);
            this._leftArrow.transform.localPosition = new Vector3(Mathf.Sin(Time.time * 10f) * -10f - 400f, 0f, 0f);
		}
	}

	/// <summary>
	/// Falls back to the first loaded jacket when no name matches, and the last match wins. An
	/// empty jacket list throws here.
	/// </summary>
	private Sprite GetMockSprite(string imgName) {
		Sprite s = this._jacketList[0];
		foreach(Sprite sprite in this._jacketList) {
			if(imgName == sprite.name) {
				s = sprite;
			}
		}

		return s;
	}

	public List<MUSelectPerformanceMusicUnit> InitMusicUnit(List<MUSelectPerformanceJWData.RepertoireData> repertoireList) {
		List<MUSelectPerformanceMusicUnit> musicUnitList = new List<MUSelectPerformanceMusicUnit>();

		// A copy is made so that removing the logged entry leaves the caller's list intact.
		List<MUSelectPerformanceJWData.RepertoireData> orderRepertoireList = new List<MUSelectPerformanceJWData.RepertoireData>(repertoireList);

		// A non-zero logged repertoireId puts the last-played repertoire first, at its logged
		// difficulty. The rest keep their original order at Easy. For example, with ids 3,5,7 and
		// a logged id of 7, the order becomes 7,3,5.
		if(this._logData.repertoireId != 0) {


			MUSelectPerformanceJWData.RepertoireData targetData = null;
			foreach(MUSelectPerformanceJWData.RepertoireData data in orderRepertoireList) {
				if(this._logData.repertoireId == data.repertoireId) {
					Sprite sprite = GetMockSprite(data.music.jacketId);
					musicUnitList.Add(new MUSelectPerformanceMusicUnit(data, sprite, 0,this._logData.difficulty));
					targetData = data;
				}
			}

			if(targetData != null) {
				orderRepertoireList.Remove(targetData);
			}


			foreach(MUSelectPerformanceJWData.RepertoireData data in orderRepertoireList) {
				Sprite sprite = this.GetMockSprite(data.music.jacketId);
				musicUnitList.Add(new MUSelectPerformanceMusicUnit(data, sprite, 0, MUStageDifficulty.Type.Easy));
			}


		} else {
			foreach(MUSelectPerformanceJWData.RepertoireData data in repertoireList) {
				Sprite sprite = this.GetMockSprite(data.music.jacketId);
				musicUnitList.Add(new MUSelectPerformanceMusicUnit(data, sprite, 0, MUStageDifficulty.Type.Easy));
			}
		}

		return musicUnitList;
	}

	public void SetMusicUnit(List<MUSelectPerformanceMusicUnit> cellDataList) {
		this._view.SetData(cellDataList, this.FinishMoveAction);

		int id = 0;
		// Every child except the first is activated. Each cell's button ends a move through
		// FinishMoveAction, and its moving event marks this menu as moving and locks the singer
		// button until SetMusic runs.
		foreach(Transform item in this._view.transform) {
			if(id != 0) {
				item.gameObject.SetActive(true);
			}

			item.GetComponent<MUSelectPerformanceMusicCell>()._buttonAction += ()=>{ this.FinishMoveAction (); };
			item.GetComponent<MUSelectPerformanceMusicCell>()._moving += ()=>{ this._isMoving = true; this._selectSingerButton.interactable = false; };
			item.GetComponent<MUSelectPerformanceMusicCell>().Init(true);
		}
	}

	private MUSelectPerformanceMusicCell _currentcell;

	public void UpdateDetailWindowInfo() {
		this._musicSelectDetailWidow.UpdateInfo(this._currentcell.GetSelectMusicUnit());
	}

	public void SetSingerName(int id) {
		this._musicSelectDetailWidow.SetSingerName(id);
	}

	public void SetSingerName(string setName) {
		this._musicSelectDetailWidow.SetSingerName(setName);
	}


	public void SetCameraEnable(bool isEnable) { this._camera.enabled = isEnable; }

	public MUSelectPerformanceMusicUnit GetMusicUnit() {
		return this._currentcell.GetSelectMusicUnit();
	}

	/// <summary>
	/// Only the delayed path does anything. Clearing the played clip name makes SetMusic restart
	/// the BGM even when the selected clip is unchanged.
	/// </summary>
	public void FinishMoveAction(bool isDelay, Action action, string npcName = "") {
		if(isDelay) {
			_currentPlayClipName = string.Empty;
			this.StartCoroutine(this.coFinishMoveAction(action, npcName));
		}
	}

	/// <summary>
	/// Picks the current cell right away, so at least one child must be active. The singerNpcName
	/// delegate must be assigned, because it is invoked without a null check.
	/// </summary>
	public void FinishMoveAction() {
		List<MUSelectPerformanceMusicCell> cellList = new List<MUSelectPerformanceMusicCell>();
		foreach(Transform item in this._view.transform) {
			if(item.gameObject.activeSelf) {
				cellList.Add(item.gameObject.GetComponent<MUSelectPerformanceMusicCell>());
			}
		}

		cellList.Sort(delegate(MUSelectPerformanceMusicCell a, MUSelectPerformanceMusicCell b) {
			// Sorts descending by distance×10 truncated to int, so index 0 has the largest value.
			// Distances of 0.95 and 0.99 both become 9 and compare equal.
			return ((int)(b.GetDistance() * 10f)).CompareTo((int)(a.GetDistance() * 10f));
		});

		this._currentcell = cellList[0];
		this._firstSingerNameId = this._currentcell.GetSelectMusicUnit().repertoire.singerList;
		this.UpdateDetailWindowInfo();
        this._npcName = this.singerNpcName.Invoke();
        this.SetSingerName(this._npcName);
		this.SetMusic();
	}

	private IEnumerator coFinishMoveAction(Action action, string npcName = "") {
        this._npcName = string.Empty;
		List<Transform> tList = new List<Transform>();

		foreach(Transform item in this._view.transform) {
			tList.Add(item);
		}

		// Polls once per frame until at least five children of the view are active.
		int activeVal = 0;

		while(activeVal < 5) {
			yield return null;
			activeVal = 0;
			foreach(Transform item in this._view.transform) {
				if(item.gameObject.activeSelf) {
					activeVal++;
				}
			}
		}

		List<MUSelectPerformanceMusicCell> cellList = new List<MUSelectPerformanceMusicCell>();
		foreach(Transform item in this._view.transform) {
			if(item.gameObject.activeSelf) {
				cellList.Add(item.gameObject.GetComponent<MUSelectPerformanceMusicCell>());
			}
		}

		// Keeps waiting while every active cell reports a distance of exactly 1. An empty list
		// also satisfies TrueForAll, which would make this loop run indefinitely.
		while(cellList.TrueForAll(this.DelayGetCell)) {
			yield return null;
		}


		cellList.Sort(delegate(MUSelectPerformanceMusicCell a, MUSelectPerformanceMusicCell b) {
			return ((int)(b.GetDistance() * 10f)).CompareTo((int)(a.GetDistance() * 10f));
		});

		this._currentcell = cellList[0];
		this.UpdateDetailWindowInfo();
		// Shows the unit's own selected singer first. A non-empty npcName passed in then overrides
		// it, after the callback has run.
		this.SetSingerName(this._currentcell.GetSelectMusicUnit().currentSelectSinger);
		action();
        Debug.Log(npcName);
        Debug.Log(this._npcName);
        if(npcName != string.Empty) {
            this._npcName = npcName;
            this.SetSingerName(this._npcName);
        }
		this.SetMusic();
	}

	private bool DelayGetCell(MUSelectPerformanceMusicCell cell) {
		return cell.GetDistance() == 1f;
	}

	public void SetMusic() {
		this._isMoving = false;
		this._selectSingerButton.interactable = true;

        Debug.Log(this._currentcell.GetSelectMusicUnit().repertoire.musicId);
        Debug.Log("_currentcell.GetSelectMusicInfo().playMusic.name" + this._currentcell.GetSelectMusicUnit().clip.name);
        Debug.Log("_currentPlayClipName" + _currentPlayClipName);

		// Skips the restart when the selected clip's name matches the one last started.
		if(this._currentcell.GetSelectMusicUnit().clip.name == this._currentPlayClipName) {
			return;
		} else {
			// The new clip starts only when the 0.1 s fade-out reports completion, and its name is
			// recorded only at that point. A call made before completion compares against the
			// older name and starts another fade.
			MUGameManager.instance.audioBGM.FadeOutAndStop(0.1f, delegate(bool completion) {
				if(completion) {
					MUGameManager.instance.audioBGM.Play(this._currentcell.GetSelectMusicUnit().clip, 1f,true, 0f);
					this._currentPlayClipName = this._currentcell.GetSelectMusicUnit().clip.name;
				}
			});
		}
	}
}
