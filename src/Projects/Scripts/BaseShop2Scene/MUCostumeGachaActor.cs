// 衣装ガチャのアクター: イベントランキングのアクターキャンバスと同じもの (目玉衣装を着せる, 描画の切り替え)
public class MUCostumeGachaActor : MUStoryEventRankingActor
{
}
