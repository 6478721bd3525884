/*
 * Shows one actor's profile. It writes the name looked up for an id into a window of text fields
 * and fills the other fields with fixed labels. It then clears the actor container and loads that
 * id's prefab through an asynchronous request group. On success the new instance is parented under
 * the container.
 */
using UnityEngine;
using UnityEngine.UI;
using static UUResources;
using System.Collections.Generic;

public class MUCastListProfile : MUBaseCanvas
{

    /// <summary>
    /// Groups the window's Text references so the inspector can wire them up as one serialized
    /// field.
    /// </summary>
    [System.Serializable]
    public class ProfileWindow
    {
        [SerializeField] private Text _actorName;
        [SerializeField] private Text _cv;
        [SerializeField] private Text _age;
        [SerializeField] private Text _come;
        [SerializeField] private Text _animal;
        [SerializeField] private Text _beStar;
        [SerializeField] private Text _summary;

        /// <summary>
        /// Only the name comes from the caller, so each call overwrites all six other fields with
        /// the same fixed strings.
        /// </summary>
        public void UpdateWindowInfo(string actorName)
        {
            _actorName.text = actorName;
            _cv.text        = "CV:不明";
            _age.text       = "年齢:不明";
            _come.text      = "出身:不明";
            _animal.text    = "動物:不明";
            _beStar.text    = "ビースター能力:不明";
            _summary.text   = "不明";
        }
    }

    //***********************************************************************
    // シリアライズ変数
    //***********************************************************************
    //ウィンドウの配置物
    [SerializeField] ProfileWindow _profileWindow;

    //アクターを配置するObj
    [SerializeField] GameObject _actorContainer;

    //***********************************************************************
    // メソッド
    //***********************************************************************

    public void SetProfileWindowInfo(int id)
    {
        string fileName;

        // The lookup's return value is ignored, so an unknown id still goes on and the name text
        // gets whatever the lookup leaves in fileName.
        MUADCharacterID.characterID.TryGetValue(id, out fileName);

        _profileWindow.UpdateWindowInfo(fileName);

        //キャラの配置されたものを全て消します
        foreach (Transform child in _actorContainer.transform)
        {
            // Destroy is deferred to the end of the frame, so the old children still exist until
            // then; the new actor arrives later, once the asynchronous load finishes.
            Destroy(child.gameObject);
        }

        //キャラの配置されたIDからPrefabのパスに変換します
        string characterID = string.Empty;
        MUADCharacterID.characterDefaultPrefabID.TryGetValue(id,out characterID);

        // The single request loads in the "actor2d" group, and its callback may run after this
        // method has returned.
        RequestGroup.LoadGroup(

            new List<IRequest>()
            {
                new Request<GameObject>(
                    characterID,
                    result =>
                    {
                        // Any result code other than Success is dropped silently and leaves the
                        // container empty.
                        if (result.code == ResultCode.Success)
                        {
                            GameObject obj = Instantiate(
                                result.asset,
                                Vector3.zero,
                                Quaternion.identity) as GameObject;

                            // Passing false keeps the zero position as the local position, so the
                            // actor sits at the container's origin.
                            obj.transform.SetParent(_actorContainer.transform, false);
                        }
                        return;
                    })
            }.ToArray(),
            "actor2d",
            LoadMode.Both,
            null,
            null);
    }
}
