/*
 * Fills a stage-clear results screen from one play record. SetData writes the stage name,
 * difficulty label, score, best score, per-judgement hit counts and max combo into
 * inspector-assigned Text fields. It then picks the attribute icon and rank sprites from inspector
 * arrays.
 */
using UnityEngine;
using UnityEngine.UI;
using Weltavan.ActionPart;

public class MUACGEStageCompleteResultPanel : MonoBehaviour
{
	[SerializeField]
	private Text _stageDisplayName;
	[SerializeField]
	private Text _stageDifficultyName;
	[SerializeField]
	private Text _score;
	[SerializeField]
	private Text _highScore;
	[SerializeField]
	private Text _perfectCount;
	[SerializeField]
	private Text _excellentCount;
	[SerializeField]
	private Text _goodCount;
	[SerializeField]
	private Text _missCount;
	[SerializeField]
	private Text _comboCount;
	[SerializeField]
	private Image _rank;
	[SerializeField]
	private Sprite[] _rankImages;
	[SerializeField]
	private Image _stageAttrIcon;
	[SerializeField]
	private Sprite[] _stageAttrImages;

	public MUACGEStageCompleteResultPanel()
	{
	}

	public void SetData(MUACPlayData data)
	{
		this._stageDisplayName.text = data.stageDisplayName;
		this._stageDifficultyName.text = MUStageDifficulty.Infos[data.stageDifficultyType].richText;
		this._stageAttrIcon.sprite = UUExt.SafeGet<Sprite, MUStarAttr>(this._stageAttrImages, data.stageStarAttr);
		// When the attribute lookup yields no sprite, the icon object is deactivated rather than
		// showing an empty image.
		if (this._stageAttrIcon.sprite == null)
		{
			this._stageAttrIcon.gameObject.SetActive(false);
		}
		this._score.text = MUScore.GetDisplayString(data.score);
		// The best score is read from the finish response's mission data, not from this play's own
		// score.
		this._highScore.text = MUScore.GetDisplayString(data.finishResponse.missions.maxScore);
		this._perfectCount.text = MUScore.GetDisplayString(data.GetHitLevelCount(MUNotesHitLevel.Perfect));
		this._excellentCount.text = MUScore.GetDisplayString(data.GetHitLevelCount(MUNotesHitLevel.Excellent));
		this._goodCount.text = MUScore.GetDisplayString(data.GetHitLevelCount(MUNotesHitLevel.Good));
		this._missCount.text = MUScore.GetDisplayString(data.GetHitLevelCount(MUNotesHitLevel.Miss));
		this._comboCount.text = MUScore.GetDisplayString(data.maxCombo);
		this._rank.sprite = UUExt.SafeGet<Sprite>(this._rankImages, data.rank);
		// When a rank sprite is found, the image is resized to the sprite's own rect size, so rank
		// graphics of different sizes are not stretched.
		if (this._rank.sprite != null)
		{
			this._rank.rectTransform.sizeDelta = this._rank.sprite.rect.size;
		}
		return;
	}
}
