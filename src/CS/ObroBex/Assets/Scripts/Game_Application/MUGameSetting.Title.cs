using UnityEngine;

/// <summary>
/// ゲーム全体の設定: タイトル画面
/// </summary>
public partial class MUGameSetting
{
	[SerializeField]
	MUSceneID _titleScene = MUSceneID.Title;		// タイトル画面のシーン(サービス終了後は TitleEnd)

	public MUSceneID titleScene {
		get { return _titleScene; }
	}
}
