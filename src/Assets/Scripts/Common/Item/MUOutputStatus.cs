/*
 * Computes the four display stats (rhythm, technique, physical, charisma) for a character wearing
 * a set of costumes. It also reports whether a stage-element match or an event bonus applied.
 * FollowerCostumeStatusData holds per-stat lists whose first one or two entries are summed. Three
 * Status constructors look each costume ID up in the current user's costume data and scale its
 * stats by a series bonus. Two of those also apply a 1.3 element boost and add the character's
 * base stats. Two other constructors take pre-summed data and hand a separate Status to a
 * callback, after a server lookup of the series bonus when a series ID is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UU;

/// <summary>
/// MUアプリで使う能力値（グラフ表示等々）に関連するクラス集
/// </summary>
namespace MUOutputStatus
{
    /// <summary>
    /// フォローワーの衣装パラメータ（クジを中央アイコンに適応したやつ）を算出＆＆格納するクラス
    /// </summary>
    public class FollowerCostumeStatusData {
        public int seriesid;//シリーズ
        public List<int> rhythm = new List<int>();//リズム
        public List<int> technique = new List<int>();//テクニック
        public List<int> physical = new List<int>();//フィジカル
        public List<int> charisma = new List<int>();//カリスマ

        /// <summary>
        /// Sums only the first two entries. A single entry is returned as is, entries beyond two
        /// are ignored, and an empty list throws an index-out-of-range exception. The other three
        /// totals follow the same rule.
        /// </summary>
        public int allrhythm//リズム
        {
            get {
                return rhythm.Count == 1 ? rhythm[0] : rhythm[0] + rhythm[1];
            }
        }
        public int alltechnique//テクニック
        {
            get {
                return technique.Count == 1 ? technique[0] : technique[0] + technique[1];
            }
        }
        public int allphysical//フィジカル
        {
            get {
                return physical.Count == 1 ? physical[0] : physical[0] + physical[1];
            }
        }
        public int allcharisma//カリスマ
        {
            get {
                return charisma.Count == 1 ? charisma[0] : charisma[0] + charisma[1];
            }
        }
    }

    /// <summary>
    /// 衣装付けた時のステータスに関するクラス
    /// </summary>
    public class Status
    {
        private int _rhythm;
        private int _technique;
        private int _physical;
        private int _charisma;

        //「ステージマッチがあるか」「イベントボーナスがあるか」と「イベントボーナスのテキスト」
        private bool _isStageMatchBonus;
        private bool _isEventBonus;
        private string _eventBonusText;

        public Status()
        {
        }

        /// <summary>
        /// 主人公用
        /// </summary>
        public Status(MUActorData actorData, List<int> costumes, MUCostumeSettingJWData.CostumeSettingSeriesListInfo seriseBonus = null, MUStarAttr elementBonus = 0, UU.JWDataList<MUSelectPerformanceJWData.EventSpecialData> eventSpecialList = null)
        {
            // Costume totals are accumulated in a separate Status and added to the actor's base
            // stats only at the end.
            Status tmp = new Status();
            _isStageMatchBonus = false;
            _isEventBonus = false;
            _eventBonusText = string.Empty;

            foreach (int costId in costumes)
            {
                //外見アレンジデータを取り出す
                MUCostumeData costumeData = MUGameManager.instance.ownUserData.costumes.AtId(costId);

                //外見を持っていない場合、後の処理はスキップする
                if (costumeData != null)
                {
                    // A missing series bonus is replaced by a reset default the first time an
                    // owned costume is found, and that object is reused for the remaining
                    // costumes.
                    if (seriseBonus == null)
                    {
                        seriseBonus = new MUCostumeSettingJWData.CostumeSettingSeriesListInfo();
                        seriseBonus.ResetBonusParam();
                    }

                    //元素ボーナス
                    float elmBoost = (costumeData.starAttr == elementBonus && elementBonus != MUStarAttr.NONE) ? 1.3f : 1.0f;
                    // The exact float comparison holds because elmBoost is only ever assigned one
                    // of the two literals.
                    if (elmBoost == 1.3f)
                    {
                        _isStageMatchBonus = true;
                    }

                    // クジの適応
                    tmp.Setrhythm(Mathf.CeilToInt(tmp.rhythm + costumeData.rhythm * seriseBonus.bonusrhythm * elmBoost));
                    // Rounding up is applied to the running int total, so each costume's scaled
                    // value is in effect rounded up separately. For example, rhythm 10 with bonus
                    // 1.2 and boost 1.3 adds 15.6, counted as 16.
                    tmp.SetTechnique(Mathf.CeilToInt(tmp.technique + costumeData.technique * seriseBonus.bonustechnique * elmBoost));
                    tmp.SetPhysical(Mathf.CeilToInt(tmp.physical + costumeData.physical * seriseBonus.bonusphysical * elmBoost));
                    tmp.SetCharisma(Mathf.CeilToInt(tmp.charisma + costumeData.charisma * seriseBonus.bonuscharisma * elmBoost));
                }

                // Checked only for owned costumes. When several event entries match, the text of
                // the last matching entry is kept.
                if (costumeData != null && eventSpecialList != null)
                {
                    foreach (var specialdata in eventSpecialList)
                    {
                        if (costumeData.id == specialdata.costumeId)
                        {
                            _isEventBonus = true;
                            _eventBonusText = specialdata.spText;
                        }
                    }
                }


            }
            if (_eventBonusText != string.Empty)
            {
                _isEventBonus = true;
            }

            // 主人公の能力を足す
            Setrhythm(tmp.rhythm + actorData.rhythm);
            SetTechnique(tmp.technique + actorData.technique);
            SetPhysical(tmp.physical + actorData.physical);
            SetCharisma(tmp.charisma + actorData.charisma);
        }

        /// <summary>
        /// お気に入りフォロワー
        /// </summary>
        public Status(MUFriendJWData.FollowerData.FavoriteActor actorData, List<int> costumes, MUCostumeSettingJWData.CostumeSettingSeriesListInfo seriseBonus = null, MUStarAttr elementBonus = MUStarAttr.NONE)
        {
            // Same accumulation as the player constructor, but without any event-bonus check.
            // _eventBonusText keeps its default null here.
            Status tmp = new Status();
            _isStageMatchBonus = false;
            _isEventBonus = false;

            foreach (int costId in costumes)
            {
                //外見アレンジデータを取り出す
                MUCostumeData costumeData = MUGameManager.instance.ownUserData.costumes.AtId(costId);

                //外見を持っていない場合、後の処理はスキップする
                if (costumeData != null)
                {
                    if (seriseBonus == null)
                    {
                        seriseBonus = new MUCostumeSettingJWData.CostumeSettingSeriesListInfo();
                        seriseBonus.ResetBonusParam();
                    }

                    //元素ボーナス
                    float elmBoost = (costumeData.starAttr == elementBonus && elementBonus != MUStarAttr.NONE) ? 1.3f : 1.0f;
                    if (elmBoost == 1.3f)
                    {
                        _isStageMatchBonus = true;
                    }

                    // クジの適応
                    tmp.Setrhythm(Mathf.CeilToInt(tmp.rhythm + costumeData.rhythm * seriseBonus.bonusrhythm * elmBoost));
                    tmp.SetTechnique(Mathf.CeilToInt(tmp.technique + costumeData.technique * seriseBonus.bonustechnique * elmBoost));
                    tmp.SetPhysical(Mathf.CeilToInt(tmp.physical + costumeData.physical * seriseBonus.bonusphysical * elmBoost));
                    tmp.SetCharisma(Mathf.CeilToInt(tmp.charisma + costumeData.charisma * seriseBonus.bonuscharisma * elmBoost));
                }
            }

            // 主人公の能力を足す
            Setrhythm(tmp.rhythm + actorData.rhythm);
            SetTechnique(tmp.technique + actorData.technique);
            SetPhysical(tmp.physical + actorData.physical);
            SetCharisma(tmp.charisma + actorData.charisma);
        }

        /// <summary>
        /// フォローワーの着せ替え前の能力値
        /// </summary>
        public Status(List<int> costumes, MUCostumeSettingJWData.CostumeSettingSeriesListInfo seriseBonus = null)
        {
            // No element boost and no base stats. The result is only the series-scaled costume
            // total, so stage-match and event flags stay false.
            Status tmp = new Status();
            _isStageMatchBonus = false;
            _isEventBonus = false;

            foreach (int costId in costumes)
            {
                //外見アレンジデータを取り出す
                MUCostumeData costumeData = MUGameManager.instance.ownUserData.costumes.AtId(costId);

                //外見を持っていない場合、後の処理はスキップする
                if (costumeData != null)
                {
                    if (seriseBonus == null)
                    {
                        seriseBonus = new MUCostumeSettingJWData.CostumeSettingSeriesListInfo();
                        seriseBonus.ResetBonusParam();
                    }

                    // クジの適応
                    tmp.Setrhythm(Mathf.CeilToInt(tmp.rhythm + costumeData.rhythm * seriseBonus.bonusrhythm));
                    tmp.SetTechnique(Mathf.CeilToInt(tmp.technique + costumeData.technique * seriseBonus.bonustechnique));
                    tmp.SetPhysical(Mathf.CeilToInt(tmp.physical + costumeData.physical * seriseBonus.bonusphysical));
                    tmp.SetCharisma(Mathf.CeilToInt(tmp.charisma + costumeData.charisma * seriseBonus.bonuscharisma));
                }
            }
            Setrhythm(tmp.rhythm);
            SetTechnique(tmp.technique);
            SetPhysical(tmp.physical);
            SetCharisma(tmp.charisma);
        }

        /// <summary>
        /// 着せ替え前のフォロワーのステータス（CharacterStatusMain　STEP13～用）に使用
        /// </summary>
        /// 
        public Status(int r, int t, int p, int c, List<int> costumes, FollowerCostumeStatusData paramdata, Action<Status> act)
        {
            // The computed stats go into temp and reach the caller only through act. The instance
            // being constructed keeps zero stats and false flags.
            Status temp = new Status();

            _isStageMatchBonus = false;
            _isEventBonus = false;
            _eventBonusText = string.Empty;

            // A non-zero series ID triggers a server request, so act runs later from the
            // completion delegate. With ID 0, act runs before this constructor returns.
            if (paramdata.seriesid != 0)
            {
                MUCostumeSettingJWData.CostumeSettingSeriesList seriesmaster = new MUCostumeSettingJWData.CostumeSettingSeriesList();
                var req = new MUCostumeSettingJWData.CostumeSettingSeriesListSendData
                {
                    costumeSeriesIds = new List<string> { paramdata.seriesid.ToString() }
                };

                MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { new Weltavan.ServerApi.SApis.MUServerApisEditCostume.MasterSeriesList(
               req,
               delegate (UUServerApi.IApi api, UUServerApi.Response responce)
               {
                   // This per-API callback replaces seriesmaster with the parsed response before
                   // the completion delegate reads its result list.
                   seriesmaster = JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesList>(SafeValue.AsDictionary(responce.data, null), "result", null);
               }) },
               delegate ()
               {
                   // Only the first entry of the series result supplies the multipliers. For
                   // example, allrhythm 40 with bonus 1.5 gives 60, and adding r = 20 gives 80.
                   temp.Setrhythm(Mathf.CeilToInt(paramdata.allrhythm * seriesmaster.result[0].bonusrhythm) + r);
                   temp.SetTechnique(Mathf.CeilToInt(paramdata.alltechnique * seriesmaster.result[0].bonustechnique) + t);
                   temp.SetPhysical(Mathf.CeilToInt(paramdata.allphysical * seriesmaster.result[0].bonusphysical) + p);
                   temp.SetCharisma(Mathf.CeilToInt(paramdata.allcharisma * seriesmaster.result[0].bonuscharisma) + c);
                   act(temp);
               });
            }
            else
            {
                // Without a series the summed values are used unscaled. CeilToInt applied to an
                // int leaves it unchanged.
                temp.Setrhythm(Mathf.CeilToInt(paramdata.allrhythm) + r);
                temp.SetTechnique(Mathf.CeilToInt(paramdata.alltechnique) + t);
                temp.SetPhysical(Mathf.CeilToInt(paramdata.allphysical) + p);
                temp.SetCharisma(Mathf.CeilToInt(paramdata.allcharisma) + c);

                if (_eventBonusText != string.Empty)
                {
                    _isEventBonus = true;
                }

                act(temp);
            }
        }

        /// <summary>
        /// Same flow as the previous constructor, but the four base stats come from the favorite
        /// actor instead of separate arguments.
        /// </summary>
        public Status(MUFriendJWData.FollowData.FavoriteActor actor, List<int> costumes, FollowerCostumeStatusData paramdata, Action<Status> act)
        {
            Status temp = new Status();

            _isStageMatchBonus = false;
            _isEventBonus = false;
            _eventBonusText = string.Empty;

            if (paramdata.seriesid != 0)
            {
                MUCostumeSettingJWData.CostumeSettingSeriesList seriesmaster = new MUCostumeSettingJWData.CostumeSettingSeriesList();
                var req = new MUCostumeSettingJWData.CostumeSettingSeriesListSendData
                {
                    costumeSeriesIds = new List<string> { paramdata.seriesid.ToString() }
                };

                MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { new Weltavan.ServerApi.SApis.MUServerApisEditCostume.MasterSeriesList(
               req,
               delegate (UUServerApi.IApi api, UUServerApi.Response responce)
               {
                   seriesmaster = JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesList>(SafeValue.AsDictionary(responce.data, null), "result", null);
               }) },
               delegate ()
               {
                   temp.Setrhythm(Mathf.CeilToInt(paramdata.allrhythm * seriesmaster.result[0].bonusrhythm) + actor.rhythm);
                   temp.SetTechnique(Mathf.CeilToInt(paramdata.alltechnique * seriesmaster.result[0].bonustechnique) + actor.technique);
                   temp.SetPhysical(Mathf.CeilToInt(paramdata.allphysical * seriesmaster.result[0].bonusphysical) + actor.physical);
                   temp.SetCharisma(Mathf.CeilToInt(paramdata.allcharisma * seriesmaster.result[0].bonuscharisma) + actor.charisma);
                   act(temp);
               });
            }
            else
            {
                temp.Setrhythm(Mathf.CeilToInt(paramdata.allrhythm) + actor.rhythm);
                temp.SetTechnique(Mathf.CeilToInt(paramdata.alltechnique) + actor.technique);
                temp.SetPhysical(Mathf.CeilToInt(paramdata.allphysical) + actor.physical);
                temp.SetCharisma(Mathf.CeilToInt(paramdata.allcharisma) + actor.charisma);

                if (_eventBonusText != string.Empty)
                {
                    _isEventBonus = true;
                }

                act(temp);
            }
        }

        public string eventBonusText
        {
            get
            {
                return _eventBonusText;
            }
        }

        public int rhythm
        {
            get
            {
                return _rhythm;
            }
        }

        public int technique
        {
            get
            {
                return _technique;
            }
        }

        public int physical
        {
            get
            {
                return _physical;
            }
        }

        public int charisma
        {
            get
            {
                return _charisma;
            }
        }

        public bool isStageMatchBonus
        {
            get
            {
                return _isStageMatchBonus;
            }
        }

        public bool isEventBonus
        {
            get
            {
                return _isEventBonus;
            }
        }

        /// <summary>
        /// Plain setters with no range checks. The constructors use them both on this instance and
        /// on temporary Status objects.
        /// </summary>
        public void Setrhythm(int rhythm)
        {
            _rhythm = rhythm;
        }

        public void SetTechnique(int technique)
        {
            _technique = technique;
        }

        public void SetPhysical(int physical)
        {
            _physical = physical;
        }

        public void SetCharisma(int charisma)
        {
            _charisma = charisma;
        }

        /// <summary>
        /// セットボーナス（クジの適応分）のみのパラメータを返す
        /// </summary>
        /// <param name="costumes"></param>
        /// <param name="seriseBonus"></param>
        /// <returns></returns>
        public Status GetSetBonusStatus(List<int> costumes, MUCostumeSettingJWData.CostumeSettingSeriesListInfo seriseBonus = null)
        {
            // Two passes over the same costumes: one with series bonuses and one with raw stats.
            // Their difference is the bonus-only part. For example, rhythm 10 with bonus 1.2 gives
            // 12 minus 10, so 2.
            Status tmp = new Status();
            foreach (int costumeid in costumes)
            {
                MUCostumeData costume = MUGameManager.instance.ownUserData.costumes.AtId(costumeid);
                if (costume != null)
                {
                    if (seriseBonus == null)
                    {
                        seriseBonus = new MUCostumeSettingJWData.CostumeSettingSeriesListInfo();
                        seriseBonus.ResetBonusParam();
                    }
                    tmp.Setrhythm(Mathf.CeilToInt(tmp.rhythm + costume.rhythm * seriseBonus.bonusrhythm));
                    tmp.SetTechnique(Mathf.CeilToInt(tmp.technique + costume.technique * seriseBonus.bonustechnique));
                    tmp.SetPhysical(Mathf.CeilToInt(tmp.physical + costume.physical * seriseBonus.bonusphysical));
                    tmp.SetCharisma(Mathf.CeilToInt(tmp.charisma + costume.charisma * seriseBonus.bonuscharisma));
                }
            }

            // Each value here is an int sum, so rounding up changes nothing and tmp2 is the exact
            // raw total.
            Status tmp2 = new Status();
            foreach (int costumeid in costumes)
            {
                MUCostumeData costume = MUGameManager.instance.ownUserData.costumes.AtId(costumeid);
                if (costume != null)
                {
                    tmp2.Setrhythm(Mathf.CeilToInt(tmp2.rhythm + costume.rhythm));
                    tmp2.SetTechnique(Mathf.CeilToInt(tmp2.technique + costume.technique));
                    tmp2.SetPhysical(Mathf.CeilToInt(tmp2.physical + costume.physical));
                    tmp2.SetCharisma(Mathf.CeilToInt(tmp2.charisma + costume.charisma));
                }
            }

            // No field of this instance is read or written. The returned Status holds only the
            // four differences, which can be negative if a multiplier is below 1.
            var retvalue = new Status();

            retvalue.Setrhythm(tmp.rhythm - tmp2.rhythm);
            retvalue.SetTechnique(tmp.technique - tmp2.technique);
            retvalue.SetPhysical(tmp.physical - tmp2.physical);
            retvalue.SetCharisma(tmp.charisma - tmp2.charisma);

            return retvalue;
        }

        /// <summary>
        /// 衣装の能力値のみ（個人情報、セットボーナス、クジ）を返すメソッド
        /// </summary>
        /// <param name="costumes"></param>
        /// <param name="seriseBonus"></param>
        /// <param name="elementBonus"></param>
        /// <returns></returns>
        public Status GetCostumeStatusOnly(List<int> costumes, MUCostumeSettingJWData.CostumeSettingSeriesListInfo seriseBonus = null, MUStarAttr elementBonus = 0)
        {
            Status tmp = new Status();
            // The flags are reset and set on this instance. The returned Status carries only
            // stats, and its own flags stay false.
            _isStageMatchBonus = false;
            _isEventBonus = false;

            //主人公（フォロワー含む）が着ている衣装分繰り返す
            foreach (int costumeid in costumes)
            {
                MUCostumeData costume = MUGameManager.instance.ownUserData.costumes.AtId(costumeid);
                if (costume != null)
                {
                    if (seriseBonus == null) {
                        seriseBonus = new MUCostumeSettingJWData.CostumeSettingSeriesListInfo();
                        seriseBonus.ResetBonusParam();
                    }

                    //元素ボーナス
                    float elmBoost = (costume.starAttr == elementBonus && elementBonus != MUStarAttr.NONE) ? 1.3f : 1.0f;
                    if (elmBoost == 1.3f){
                        _isStageMatchBonus = true;
                    }
                    // クジの適応
                    tmp.Setrhythm(Mathf.CeilToInt(tmp.rhythm + costume.rhythm * seriseBonus.bonusrhythm * elmBoost));
                    tmp.SetTechnique(Mathf.CeilToInt(tmp.technique + costume.technique * seriseBonus.bonustechnique * elmBoost));
                    tmp.SetPhysical(Mathf.CeilToInt(tmp.physical + costume.physical * seriseBonus.bonusphysical * elmBoost));
                    tmp.SetCharisma(Mathf.CeilToInt(tmp.charisma + costume.charisma * seriseBonus.bonuscharisma * elmBoost));
                }
            }

            return tmp;
        }
    }
}
