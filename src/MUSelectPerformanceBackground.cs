/*
 * Switches a canvas background image between five preset sprites, one per screen state of
 * performance selection. Only the event top-select sprite can be replaced from code.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUSelectPerformanceBackGround : MUBaseCanvas
{
	public enum SpriteType
	{
		COMMON,						//通常時
		SELECT_CAST,				//キャスト選択
		EVENT_TOP_SELECT,			//トップ公演
		EVENT_SELECT_CAST,			//イベントキャスト
		EVENT_SELECT_MUSIC,			//イベント楽曲選択
		Length,
	};

	[SerializeField]
	private Image _bgImage = null;

	[SerializeField]
	private Sprite _commomSprite = null;

	[SerializeField]
	private Sprite _selectCastSprite = null;

	[SerializeField]
	private Sprite _eventTopSelect = null;

	/// <summary>
	/// Write-only. A new sprite set here appears only on the next SetBackGround call with
	/// EVENT_TOP_SELECT, because the image is not refreshed here.
	/// </summary>
	public Sprite eventTopSelect{
        set
        {
            _eventTopSelect = value;
        }
    }

	[SerializeField]
	private Sprite _eventCastSelect = null;

	[SerializeField]
	private Sprite _eventSelectMusic = null;

	/// <summary>
	/// Length, or any value outside the listed cases, matches no branch and leaves the current
	/// sprite as it is.
	/// </summary>
	public void SetBackGround (SpriteType type)
	{
		switch (type) {
		case SpriteType.COMMON:
			_bgImage.sprite = _commomSprite;
			break;
		case SpriteType.SELECT_CAST:
			_bgImage.sprite = _selectCastSprite;
			break;
		case SpriteType.EVENT_TOP_SELECT:
			_bgImage.sprite = _eventTopSelect;
			break;
		case SpriteType.EVENT_SELECT_CAST:
			_bgImage.sprite = _eventCastSelect;
			break;
		case SpriteType.EVENT_SELECT_MUSIC:
			_bgImage.sprite = _eventSelectMusic;
			break;
		}
	}
}
