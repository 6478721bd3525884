using UnityEngine;

public enum MUSceneTransitionType {
	None, // エフェクトなし
	Fade, // FadeIn/Out
	WhiteFade, // 白を基調とした淡いFadeIn/Out
	QuickStar, // 星一粒くらいになって消える
	Star, // 星が集まって画面を覆って消える
	ActionPart, // アクションパート専用
}
