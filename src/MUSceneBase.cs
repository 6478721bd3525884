using UnityEngine;

// id
public enum MUSceneID {
	Invalid = -1,

	Splash,
	SplashMovie, // 動画再生
	Title,
	Home,
	CastSetting, // 公演設定
	Story,
	CreateCostume,
	Shop,
	ActChange,
	ActionPart, // アクションパート
	EditCostume,
	DebugADVPart, // 冒険パート（デバッグ用
	AdventurePart, // 冒険パート
	CharacterStory,         // アイドルの軌跡
	CharacterStatus,        // 育成
	Training, //トレーニング
	Friend,//友達
	MakeCostume,//衣装作成
	MusicPurchase,			//楽曲購入
	ListenMusic,			//楽曲試聴
	CostumeReinforce,		//衣装強化
	Ranking,				//ランキング
	Mission,				//ミッション
	Profile,				//プロフィール
	Inventory,              //アイテム

	Config,					// オプション

	ConfigRhythmTiming,		// 音合わせ調整

	LoginBonus,		//ログインボーナス

	BatchDownload,			// バッチダウンロード

	StoryTop,	//ストーリー表示

	StoryEventTop,			//	イベントストーリートップ

	StoryRegular,	//レギュラー

	StoryRehearsal, //稽古

	StoryEvent, //イベント

	Trade, //交換所
	WaitingRoom, // 待合室

	StoryEventRanking,			// イベントボーナスランキング
	StoryEventTrade,			// イベントアイテム交換所
	EventStory, // イベントストーリー
	IntensiveMission, // 強化合宿
	Gallery, //ギャラリー

	TitleEnd, //タイトルへ戻る
}
