/*
 * Singer selection dialog. SetContent first loads a texture for every button, and only when the
 * whole group has finished does it disable all buttons and re-enable those whose ids are in the
 * given list. It then highlights the current singer. A push is matched to its ButtonState through
 * the button's GameObject name, which SetEnable copies into singerName. The caller reads the
 * result from selectSingerId.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;



public class MUSelectPerformanceSingerDialogContent : MUDialogContent
{
    [SerializeField]
    private List<ButtonState> _buttonList = null;
    /// <summary>
    /// Stays -1 until SetContent's completion runs or a button is pushed.
    /// </summary>
    private int _selectSingerid = -1;

    [System.Serializable]
    public class ButtonState
    {
        [SerializeField]
        private int _id = 0;

        [SerializeField]
        private MUUIButton _button = null;

        [SerializeField]
        private Image _select = null;

        [SerializeField]
        private string _spName = null;

        private string _singerName = null;

        /// <summary>
        /// Tint for buttons that cannot be chosen; enabled buttons are tinted white.
        /// </summary>
        private Color32 _nonActiceColor = new Color32(128, 128, 128, 255);

        public string singerName
        {
            set
            {
                _singerName = value;
            }
            get
            {
                return _singerName;
            }
        }

        public int id
        {
            get
            {
                return _id;
            }
        }

        public MUUIButton button
        {
            get
            {
                return _button;
            }
        }

        public string spName
        {
            get
            {
                return _spName;
            }
        }

        public void SetSelectEffect(bool isActive)
        {
            _select.gameObject.SetActive(isActive);
        }

        public void SetEnable(bool isEnable)
        {
            // OnPushSelectSinger matches on this name, so a button is recognised only after
            // SetEnable has run on it at least once.
            _singerName = _button.name;
            _button.enabled = isEnable;
            _button.image.color = (isEnable == true ) ? Color.white : _nonActiceColor;
        }
    }



    public static MUSelectPerformanceSingerDialogContent GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent <MUSelectPerformanceSingerDialogContent>("Dialog/MUSelectPerformanceSingerDialogContent");
    }

    /// <summary>
    /// 歌手IDディクショナリを更新する
    /// </summary>
    /// <param name="singerIdList"></param>
    /// <param name="currentSingerId"></param>
    public void SetContent(List<int> singerIdList,int currentSingerId)
    {
        // The buttons are set up only after every texture request in the group has finished.
        GetResourcesAction(() =>
        {
            // Init。使用しないボタンは不可視にすることにしました。
            foreach (var b in _buttonList)
            {
                // Disabling everything first leaves the buttons whose ids are not in singerIdList
                // greyed out.
                b.SetEnable(false);
            }

            // 現在選択中の歌手IDをフィールド変数にセット
            _selectSingerid = currentSingerId;
            // ボタン状態のIDを渡す
            foreach (var id in singerIdList)
            {
                // The current id is stored before this loop so that SetActive can highlight the
                // matching button as it enables it.
                SetActive(id);
            }
        });
    }

     /// <summary>
    /// 渡されたIDに対応するボタンを操作する
    /// </summary>
    /// <param name="id"></param>
    void SetActive(int id)
    {
        // Every ButtonState with a matching id is enabled, so duplicate ids in the inspector all
        // light up.
        foreach (var b in _buttonList)
        {
            if (b.id == id)
            {
                b.SetEnable(true);

                // 初期設定
                if (_selectSingerid == b.id)
                {
                    // Reuses the push handler to draw the initial highlight.
                    OnPushSelectSinger(b.button);
                }
            }
        }
    }

    /// <summary>
    /// コールバック込みでリソースロードを行います。
    /// </summary>
    /// <param name="completion"></param>
    void GetResourcesAction(System.Action completion)
    {
        // IDなどを設定したリクエストをリストに格納して返す
        var requestList = new List<UUResources.IRequest>();

        // One request per button for "ui/" plus its spName.
        foreach (var b in _buttonList)
        {
            requestList.Add(
                new UUResources.Request<Texture2D>(
                    "ui/" + b.spName,
                    (result) =>
                    {
                        // A failed load leaves that button's existing sprite unchanged.
                        if (result.asset != null)
                        {
                            var spSize = new Vector2(result.asset.width, result.asset.height);
                            // The sprite covers the whole texture and has a centred pivot.
                            var spImage = Sprite.Create(result.asset, new Rect(Vector2.zero, spSize), Vector2.one / 2);
                            spImage.name = result.asset.name;

                            foreach (var target in _buttonList)
                            {
                                // Matches the loaded texture's name against spName, so buttons
                                // sharing an spName get the same sprite, and a texture whose name
                                // differs from spName is never assigned.
                                if (spImage.name == target.spName)
                                {
                                    target.button.image.sprite = spImage;
                                }
                            }
                        }
                    })
            );
        }

        // リソース全てのロードが終わったらボタンを表示する
        UUResources.RequestGroup.LoadGroup(requestList.ToArray(),
            (result) =>
            {
                // Runs whatever the group result is, including after failed loads.
                completion();
            }
        );
    }



    /// <summary>
    /// 押された歌手ボタンの見た目の演出
    /// </summary>
    /// <param name="btn"></param>
    public void OnPushSelectSinger(MUUIButton btn)
    {
        foreach (var b in _buttonList)
        {
            // All highlights are cleared first. If several buttons match, the id of the last match
            // is kept.
            b.SetSelectEffect(false);

            if (b.singerName == btn.name)
            {
                b.SetSelectEffect(true);
                _selectSingerid = b.id;
            }
        }
    }

    /// <summary>
    /// フィールド変数経由で現在選ばれている歌手IDを返す
    /// </summary>
    public int selectSingerId
    {
        get
        {
            return _selectSingerid;
        }
    }
}
