/*
 * Fills a profile screen's header from the local user's data and a profile record: user name, rank
 * and ID, the comment input, and a statistics panel. Init sets the name fields first, then the
 * comment, then passes the profile record and costume series list to the nested ProfileUI.
 * ProfileUI fills skill names and summaries from one or two costumes, wires the costume icons to
 * open a detail dialog, and shows four stats computed by MUOutputStatus.Status. SkillDetail wraps
 * the widgets of one skill slot. SetActorAppearance and SetMotion drive the shown actor, and each
 * plays a bow motion.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class MUProfileTop : MUBaseCanvas
{
    [SerializeField]
    ProfileUI _profile;
    [SerializeField]
    MUActorController _actor;
    [SerializeField]
    Text _userName;
    [SerializeField]
    Text _rank;
    [SerializeField]
    Text _comment;
    [SerializeField]
    InputField _cmt;
    [SerializeField]
    Text _userId;

    /// <summary>
    /// Groups the widgets of one skill slot; the properties read and write the widgets directly, so
    /// the UI holds these values and nothing else does.
    /// </summary>
    [Serializable]
    public class SkillDetail
    {
        [SerializeField]
        GameObject _parent;
        [SerializeField]
        Image _label;
        [SerializeField]
        Text _name;
        [SerializeField]
        Text _summary;

        public Sprite label
        {
            get { return this._label.sprite; }
            set { this._label.sprite = value; }
        }

        public string name
        {
            get { return this._name.text; }
            set { this._name.text = value; }
        }

        public string summary
        {
            get { return this._summary.text; }
            set { this._summary.text = value; }
        }

        /// <summary>
        /// Shows or hides the whole slot by toggling its parent object rather than each widget.
        /// </summary>
        public void Active(bool isActive)
        {
            _parent.SetActive(isActive);
        }
    }

    /// <summary>
    /// Statistics panel with four stat texts, two skill slots and costume icons; iconList needs at
    /// least two entries because UpdateInfo indexes 0 and 1.
    /// </summary>
    [Serializable]
    public class ProfileUI
    {
        [SerializeField]
        Text _rhythm;
        [SerializeField]
        Text _technique;
        [SerializeField]
        Text _physical;
        [SerializeField]
        Text _charisma;
        [SerializeField]
        SkillDetail _singerSkill;
        [SerializeField]
        SkillDetail _actSkill;
        [SerializeField]
        List<MUItemIcon> _iconList;

        public string rhythm
        {
            get { return this._rhythm.text; }
            set { this._rhythm.text = value; }
        }

        public string technique
        {
            get { return this._technique.text; }
            set { this._technique.text = value; }
        }

        public string physical
        {
            get { return this._physical.text; }
            set { this._physical.text = value; }
        }

        public string charisma
        {
            get { return this._charisma.text; }
            set { this._charisma.text = value; }
        }

        public SkillDetail singerSkill { get { return this._singerSkill; } }
        public SkillDetail actSkill { get { return this._actSkill; } }
        public List<MUItemIcon> iconList { get { return this._iconList; } }

        /// <summary>
        /// Any count other than 1 takes the two-costume path, so costumeDataList must hold one or
        /// two entries; an empty list fails at index 0.
        /// </summary>
        public void UpdateInfo(MUProfileJWData.ProfileData pd, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList)
        {
            bool isSameSeriase = false;
            // With a single costume, its second skill (skills[1]) fills the singer slot and its
            // first skill fills the act slot, so that costume needs at least two skills; the
            // second icon is hidden.
            if (pd.costumeDataList.Count == 1)
            {
                _singerSkill.name = pd.costumeDataList[0].skills[1].name;
                _singerSkill.summary = pd.costumeDataList[0].skills[1].summary;
                _actSkill.name = pd.costumeDataList[0].skills[0].name;
                _actSkill.summary = pd.costumeDataList[0].skills[0].summary;
                iconList[0].gameObject.SetActive(true);
                iconList[0].SetCostumeIconForAppearanceID(pd.costumeDataList[0].appearanceId);
                // A click builds a costume detail dialog for this costume, titled with a fixed
                // string and given a close button whose callback does nothing.
                iconList[0].button.onClick.AddListener(
                    () =>
                    {
                        var content = MUCommonCostumeInfoDialogContent.GetContent();
                        content.SetContentInMasterData(pd.costumeDataList[0], true);
                        MUContentDialog.GetContentDialog(false, true, null).ShowWithButton("衣装詳細", content, () =>
                        {
                        }, "閉じる", null, null, null);
                    }
                );
                iconList[1].gameObject.SetActive(false);
            }
            else
            {
                // With two costumes, each costume's first skill is used: costume 0 fills the
                // singer slot and costume 1 fills the act slot.
                _singerSkill.name = pd.costumeDataList[0].skills[0].name;
                _singerSkill.summary = pd.costumeDataList[0].skills[0].summary;
                _actSkill.name = pd.costumeDataList[1].skills[0].name;
                _actSkill.summary = pd.costumeDataList[1].skills[0].summary;
                iconList[0].gameObject.SetActive(true);
                iconList[1].gameObject.SetActive(true);
                iconList[0].SetCostumeIconForAppearanceID(pd.costumeDataList[0].appearanceId);
                iconList[1].SetCostumeIconForAppearanceID(pd.costumeDataList[1].appearanceId);

                iconList[0].button.onClick.AddListener(
                    () =>
                    {
                        var content = MUCommonCostumeInfoDialogContent.GetContent();
                        content.SetContentInMasterData(pd.costumeDataList[0], true);
                        MUContentDialog.GetContentDialog(false, true, null).ShowWithButton("衣装詳細", content, () =>
                        {
                        }, "閉じる", null, null, null);
                    }
                );
                iconList[1].button.onClick.AddListener(
                    () =>
                    {
                        var content = MUCommonCostumeInfoDialogContent.GetContent();
                        content.SetContentInMasterData(pd.costumeDataList[1], true);
                        MUContentDialog.GetContentDialog(false, true, null).ShowWithButton("衣装詳細", content, () =>
                        {
                        }, "閉じる", null, null, null);
                    }
                );

                if (pd.costumeDataList[0].seriesId == pd.costumeDataList[1].seriesId)
                    isSameSeriase = true;
            }

            MUActorData actorData = MUGameManager.instance.ownUserData.favoriteActorData;
            MUCostumeSettingJWData.CostumeSettingSeriesListInfo dt = null;
            // Series info is chosen only when exactly two costumes share a seriesId. It is the
            // entry in seriesList.result with that id, or the last one if several match, and it
            // stays null otherwise. For example, series 5 and 5 picks info 5, while series 5 and 7
            // passes null.
            if (pd.costumeDataList.Count == 2)
            {
                foreach (MUCostumeSettingJWData.CostumeSettingSeriesListInfo info in seriesList.result)
                {
                    if (info.costumeseriesid == pd.costumeDataList[0].seriesId)
                    {
                        if (pd.costumeDataList[0].seriesId == pd.costumeDataList[1].seriesId)
                        {
                            dt = info;
                        }
                    }
                }
            }
            // Stats combine the local user's favorite actor data with the costumes from the
            // profile record and the optional series info; no star attribute and no event data are
            // passed.
            var stas = new MUOutputStatus.Status(actorData, pd.favoriteActor.costumes, dt, MUStarAttr.None, (UU.JWDataList<MUSelectPerformanceJWData.EventSpecialData>)null);
            this.rhythm = stas.rhythm.ToString();
            this.technique = stas.technique.ToString();
            this.physical = stas.physical.ToString();
            this.charisma = stas.charisma.ToString();
        }
    }

    public MUActorController actor { get { return this._actor; } set { this._actor = value; } }
    /// <summary>
    /// The user name, rank and ID come from the local user's data, not from pd; only the comment
    /// and the stats panel use the profile record.
    /// </summary>
    public void Init(MUProfileJWData.ProfileData pd, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList)
    {
        UpdateUserName();
        this._cmt.text = pd.comment;
        _profile.UpdateInfo(pd, seriesList);
    }

    public void UpdateUserName()
    {
        var userData = MUGameManager.instance.ownUserData;
        _userName.text = userData.name;
        _rank.text = userData.rank.ToString();
        // Adds an "ID:" prefix, so user 123 is shown as ID:123.
        _userId.text = string.Format("ID:{0}", userData.userId.ToString());
    }

    /// <summary>
    /// Only the input field changes; nothing is sent or stored here.
    /// </summary>
    public void UpdateComment(string newComment)
    {
        this._cmt.text = newComment;
    }

    /// <summary>
    /// Applies the appearance first, then plays a one-shot bow with the same arguments that
    /// SetMotion uses.
    /// </summary>
    public void SetActorAppearance(MUActorAppearance appearance)
    {
        _actor.appearance = appearance;
        _actor.PlayOneShot(MUActor.MotionID.Bow, 1f, 0f, -0.1f, 0f, null);
    }

    public void SetMotion(int id)
    {
        var fa = MUGameManager.instance.ownUserData.favoriteActorAppearances;
        // The override motions for id are applied when GetMotions runs its callback; the bow
        // starts right after the request, without waiting for that callback.
        MUActor.GetMotions(id, (MUActor.OverrideMotionDictionary result) =>
        {
            _actor.actor.SetOverrideMotions(result);
        });
        _actor.PlayOneShot(MUActor.MotionID.Bow, 1f, 0f, -0.1f, 0f, null);
    }
}
