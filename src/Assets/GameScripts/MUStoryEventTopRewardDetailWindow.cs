/*
 * Fills the reward costume detail window from one feature of the event reward data, point or
 * ranking, and shows or hides it. Both public entry points go through SetFeature, which writes the
 * summary and the four stats as text and then sets the window active from the flag.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベント報酬衣装の詳細ウィンドウ（pt報酬・ランキング報酬の衣装のステータス）
/// </summary>
public class MUStoryEventTopRewardDetailWindow : MonoBehaviour
{
  [SerializeField] Text _summary = null;
  [SerializeField] Text _rhythm = null;
  [SerializeField] Text _technique = null;
  [SerializeField] Text _physical = null;
  [SerializeField] Text _charisma = null;

  // pt報酬の衣装を表示（active: 開いた状態にするか）
  public void SetInfo(MUSelectPerformanceJWData.EventRewardData data, bool active)
  {
    SetFeature(data.GetFeature("point"), active);
  }

  // ランキング報酬の衣装を表示
  public void SetRankingInfo(MUSelectPerformanceJWData.EventRewardData data, bool active)
  {
    SetFeature(data.GetFeature("ranking"), active);
  }

  void SetFeature(MUSelectPerformanceJWData.EventRewardData.EventFeatureData feature, bool active)
  {
    _summary.text = feature.summary;
    _rhythm.text = feature.GetRhythm().ToString();
    _technique.text = feature.GetTechnique().ToString();
    _physical.text = feature.GetPhysical().ToString();
    _charisma.text = feature.GetCharisma().ToString();
    // Set last, so the texts are filled even when the window stays hidden.
    gameObject.SetActive(active);
  }
}
