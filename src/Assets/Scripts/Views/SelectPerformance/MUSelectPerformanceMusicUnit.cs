/*
 * Holds one selectable song: its repertoire, jacket, chosen singer and the stage for the chosen
 * difficulty. The stage is picked only through SetDifficulty, which the constructor also calls, so
 * currentStage always comes from the repertoire's stage list or stays null when that list is
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ステージセレクト画面の音楽セル一つ分の情報
/// レパートリーと、選んでいる難易度のステージ、選んでいるシンガーを持ちます
/// </summary>
public class MUSelectPerformanceMusicUnit
{
	private MUSelectPerformanceJWData.RepertoireData _repertoire = null;

	private Sprite _jacket = null;

	private MUSelectPerformanceJWData.StageData _currentStage = null;

	/// <summary>
	/// Singer id; the setter takes any value without checking it against the singer list.
	/// </summary>
	private int _currentSelectSinger = 0;

	/// <summary>
	/// 前回のプレイ記録が無い時：シンガーはレパートリーの先頭、難易度はEASY
	/// </summary>
	public MUSelectPerformanceMusicUnit(MUSelectPerformanceJWData.RepertoireData repertoire, Sprite jacket)
		: this(repertoire, jacket, repertoire.GetSingerList()[0], MUStageDifficulty.Type.Easy)
	{
	}

	/// <summary>
	/// The other fields are set before SetDifficulty because it reads _repertoire.
	/// </summary>
	public MUSelectPerformanceMusicUnit(MUSelectPerformanceJWData.RepertoireData repertoire, Sprite jacket, int singerId, MUStageDifficulty.Type difficulty)
	{
		_repertoire = repertoire;
		_jacket = jacket;
		_currentSelectSinger = singerId;
		SetDifficulty(difficulty);
	}

	public MUSelectPerformanceJWData.RepertoireData repertoire {
		get {
			return _repertoire;
		}
	}

	public Sprite jacket {
		get {
			return _jacket;
		}
	}

	public AudioClip clip {
		get {
			return _repertoire.clip;
		}
	}

	/// <summary>
	/// 選んでいる難易度のステージ
	/// </summary>
	public MUSelectPerformanceJWData.StageData currentStage {
		get {
			return _currentStage;
		}
	}

	public int currentSelectSinger {
		get {
			return _currentSelectSinger;
		}
		set {
			_currentSelectSinger = value;
		}
	}

	/// <summary>
	/// 楽曲にある難易度の一覧（ステージの並び順）
	/// </summary>
	public List<MUStageDifficulty.Type> GetDifficultyList()
	{
		// Built fresh on each call in stageList order, so a difficulty appearing twice there
		// appears twice here.
		var list = new List<MUStageDifficulty.Type>();
		foreach (var stage in _repertoire.music.stageList) {
			list.Add(stage.difficulty);
		}
		return list;
	}

	/// <summary>
	/// 難易度を選ぶ。楽曲に無い難易度なら先頭のステージ
	/// </summary>
	public void SetDifficulty(MUStageDifficulty.Type difficulty)
	{
		var stages = _repertoire.music.stageList;
		// Takes the first stage with that difficulty; asking for Hard on a song with only Easy and
		// Normal gives Easy, and an empty stage list leaves _currentStage null.
		_currentStage = stages.Find(s => s.difficulty == difficulty);
		if (_currentStage == null && stages.Count > 0) {
			_currentStage = stages[0];
		}
	}
}
