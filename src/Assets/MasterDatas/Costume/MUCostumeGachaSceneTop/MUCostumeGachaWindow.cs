/*
 * Builds the window for one gacha series from its data: banner, name, previous and next buttons,
 * and one cloned button per entry in gachaButtonList. UpdateShowCos shows the series' featured
 * costumes starting from the first. When there is more than one, a coroutine moves to the next
 * every three seconds and wraps around. Each step passes the costume master record, when found, to
 * setInfo and the ID to updateMainCostume. UnUpdate stops that cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ガチャ 1 シリーズの窓: バナー, ガチャボタン (gachaButtonList の数だけ), 前後の窓へ, 目玉衣装を順に見せる
public class MUCostumeGachaWindow : MonoBehaviour
{
    private const float SHOW_INTERVAL = 3.0f;

    [SerializeField]
    private Image _banner;
    [SerializeField]
    private Text _seriesName;
    [SerializeField]
    private Button _gachaButtonTemplate;
    [SerializeField]
    private Button _prevButton;
    [SerializeField]
    private Button _nextButton;

    private MUCostumeGachaJWData.GachaSeriesData _gachaseriesData;
    private Action<MUCostumeMasterData> _setInfo;
    private Action<int> _updateMainCostume;
    private int _showIndex;
    private Coroutine _showCoroutine;

    public MUCostumeGachaJWData.GachaSeriesData gachaseriesData
    {
        get { return _gachaseriesData; }
    }

    public void Init(Action prev, Action next, Action<string, MUCostumeGachaJWData.GachaButtonData> gachaAction, Action<MUCostumeMasterData> setInfo, Action<int> updateMainCostume, MUCostumeGachaJWData.GachaSeriesData gachaseries)
    {
        _gachaseriesData = gachaseries;
        _setInfo = setInfo;
        _updateMainCostume = updateMainCostume;
        gameObject.SetActive(true);

        _banner.sprite = gachaseries.bannerSprite;
        _seriesName.text = gachaseries.name;
        _prevButton.onClick.AddListener(() => prev());
        _nextButton.onClick.AddListener(() => next());

        foreach (var buttonData in gachaseries.gachaButtonList)
        {
            // Copies the loop variable so each button's listener keeps its own entry.
            var data = buttonData;
            // The template stays as the source; clones go under the template's parent and are
            // activated, while the template's own active state is left alone.
            var button = Instantiate(_gachaButtonTemplate, _gachaButtonTemplate.transform.parent, false);
            button.name = "Gacha" + data.different;
            button.gameObject.SetActive(true);
            // The label is the entry name plus the cost: the item name, " x" and the amount when
            // itemData is set, otherwise "タカラット " and the amount, e.g. "Single タカラット 300".
            button.GetComponentInChildren<Text>().text = data.name + " " + (data.itemData != null ? data.itemData.name + " x" : "タカラット ") + data.mainUseAmount;
            button.onClick.AddListener(() => gachaAction(gachaseries.name + " " + data.name, data));
        }
    }

    public MUCostumeGachaJWData.GachaMainCostumeData.CostumeData GetCurrentMainCostumeData()
    {
        // Uses the first ID of the entry at the shown index, the same one ShowCostume displayed.
        return new MUCostumeGachaJWData.GachaMainCostumeData.CostumeData(_gachaseriesData.mainCostumeData.costumeIds[_showIndex].costumeIdList[0]);
    }

    // 目玉衣装を先頭から順に見せる
    public void UpdateShowCos()
    {
        UnUpdate();
        _showIndex = 0;
        ShowCostume();
        if (_gachaseriesData.mainCostumeData.costumeIds.Count > 1)
        {
            _showCoroutine = StartCoroutine(coShowCostumes());
        }
    }

    public void UnUpdate()
    {
        if (_showCoroutine != null)
        {
            StopCoroutine(_showCoroutine);
            _showCoroutine = null;
        }
    }

    private IEnumerator coShowCostumes()
    {
        while (true)
        {
            yield return new WaitForSeconds(SHOW_INTERVAL);
            // With three entries the index runs 0, 1, 2, 0 and so on.
            _showIndex = (_showIndex + 1) % _gachaseriesData.mainCostumeData.costumeIds.Count;
            ShowCostume();
        }
    }

    private void ShowCostume()
    {
        int costumeId = _gachaseriesData.mainCostumeData.costumeIds[_showIndex].costumeIdList[0];
        var master = MUCostumeMasterData.cache.AtId(costumeId);
        if (master != null)
        {
            _setInfo(master);
        }
        _updateMainCostume(costumeId);
    }
}
