/*
 * Holds one campaign record read through the JWData property mechanism: an opening window and the
 * scene to switch to. PropertyProcess binds each JSON-style key to its backing field, and the
 * public getters only expose those fields. targetScene arrives as a string and is turned into a
 * scene value through a fixed lookup table.
 */
using System;
using System.Collections.Generic;
using UU;

namespace MUCampaignJWData {
    /// <summary>
    /// キャンペーンデータ.
    /// </summary>
    public class CampaignData : JWData {
        /// <summary>
        /// Start and end of the campaign window. Both fall back to default(DateTime) when the key
        /// is absent, so code that reads them should treat that value as unset.
        /// </summary>
        private DateTime _openBegin;
        private DateTime _openEnd;
        private MUSceneID _targetScene;

        /// <summary>
        /// 開始日時.
        /// </summary>
        public DateTime openBegin {
            get { return _openBegin; }
        }

        /// <summary>
        /// 終了日時.
        /// </summary>
        public DateTime openEnd {
            get { return _openEnd; }
        }

        /// <summary>
        /// 遷移先シーン.
        /// </summary>
        public MUSceneID targetScene {
            get { return _targetScene; }
        }

        /// <summary>
        /// Called by the JWData base with a processor. Each Property call names a key, the field it
        /// fills by ref, and the value used when the key is missing.
        /// </summary>
        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent) {
            proc.Property("openBegin", ref _openBegin, default(DateTime));
            proc.Property("openEnd", ref _openEnd, default(DateTime));
            // Maps the text value of targetScene to a scene ID through this table. Keys are
            // matched as written, so "Home" yields MUSceneID.Home. The "Title" key is the one
            // entry that maps to MUTitleID.value instead of an MUSceneID member. Adding a scene
            // means adding a key here.
            proc.ValueFromStringProperty<MUSceneID>("targetScene", ref _targetScene, new Dictionary<string, MUSceneID> {
                { "Splash", MUSceneID.Splash },
                { "SplashMovie", MUSceneID.SplashMovie },
                { "Title", MUTitleID.value },
                { "Home", MUSceneID.Home },
                { "CastSetting", MUSceneID.CastSetting },
                { "CreateCostume", MUSceneID.CreateCostume },
                { "Shop", MUSceneID.Shop },
                { "Story", MUSceneID.Story },
                { "ActChange", MUSceneID.ActChange },
                { "ActionPart", MUSceneID.ActionPart },
                { "EditCostume", MUSceneID.EditCostume },
                { "DebugADVPart", MUSceneID.DebugADVPart },
                { "AdventurePart", MUSceneID.AdventurePart },
                { "CharacterStory", MUSceneID.CharacterStory },
                { "CharacterStatus", MUSceneID.CharacterStatus },
                { "Training", MUSceneID.Training },
                { "Friend", MUSceneID.Friend },
                { "MakeCostume", MUSceneID.MakeCostume },
                { "MusicPurchase", MUSceneID.MusicPurchase },
                { "ListenMusic", MUSceneID.ListenMusic },
                { "CostumeReinforce", MUSceneID.CostumeReinforce },
                { "Mission", MUSceneID.Mission },
                { "Profile", MUSceneID.Profile },
                { "Ranking", MUSceneID.Ranking },
                { "Inventory", MUSceneID.Inventory },
                { "LoginBonus", MUSceneID.LoginBonus },
                { "StoryRegular", MUSceneID.StoryRegular },
                { "StoryEvent", MUSceneID.StoryEvent },
                { "StoryEventTop", MUSceneID.StoryEventTop },
                { "StoryRehearsal", MUSceneID.StoryRehearsal },
                { "StoryTop", MUSceneID.StoryTop },
            });
        }
    }
}
