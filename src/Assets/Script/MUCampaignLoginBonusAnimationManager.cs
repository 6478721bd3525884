/*
 * Lays out a campaign login bonus calendar of item icons, marks the days before the current one as
 * done, stamps the current day's icon when the result starts, and can show a link button. The base
 * Init fills _items and _index and then calls the InitItem override here. The button setup in this
 * class's Init runs only after that.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCampaignLoginBonusAnimationManager : MULoginBonusAnimationManagerBase
{
	[SerializeField] private GameObject _btn;
	[SerializeField] private Text _btntext;

	private string _url;

	public GameObject iconContainer;
	private string _period;

	public override void Init (MULoginBonusJWData.LoginBonusData data, int index, string period, string message, AudioClip voice)
	{
		base.Init (data, index, period, message, voice);
		// The button is activated only when both the button name and the URL are non-empty. Both
		// default to an empty string when the data lacks them.
		if(data.btnname.Length != 0 && data.url.Length != 0){
			_url = data.url;
			_btn.SetActive(true);
			_btntext.text = data.btnname;
		}
	}
	
	public override void InitItem ()
	{
		float x;
		float y;

		float containerX;
		float containerY;
		
		// Up to seven icons share one centred row, 214 apart. For example, 7 items start at x =
		// -642 and end at 642 in a 1654 by 368 container, while 1 item sits at 0 in a container
		// 368 wide.
		if (_items.Count <= 7)
		{
			x = -642 * (_items.Count - 1) / 6f;
			y = 0;

			containerX = 368f + 1286 * (_items.Count - 1) / 6f;
			containerY = 368f;
		}
		else
		{
			// More than seven items use two rows, the first at y = 115 and the second at y = -115,
			// in a fixed 1654 by 596 container.
			x = -642;
			y = 115f;

			containerX = 1654f;
			containerY = 596f;
		}
		
		for (int i = 0; i < _items.Count; i++)
		{
			var item = _items [i];

			var group = (GameObject)Instantiate (_itemIconGroupPrefab);
			group.GetComponent<MUCampaignLoginBonusItemIconGroup> ().Init (item);

			// _index is the day number counted from 1, so the icon at position _index-1 is
			// today's. It is kept for OnStartResult to stamp.
			if (i == _index-1)
			{
				group.transform.parent = iconContainer.transform;
				_itemIconGroup = group;
			}
			else
			{
				group.transform.parent = iconContainer.transform;
			}

			group.transform.localPosition = new Vector3 (x, y, 0);

			x += 214f;
			// After the seventh icon, x and y reset so the following icons start the second row.
			if (i == 6)
			{
				x = -642;
				y = -115f;
			}
			// Icons for days before today play the done animation.
			if (i < _index-1)
			{
				group.GetComponent<MUCampaignLoginBonusItemIconGroup> ().Dane();
			}
		}

		RectTransform rect = (RectTransform)iconContainer.GetComponent (typeof(RectTransform));
		rect.sizeDelta = new Vector2 (containerX, containerY);
	}

	public override void OnStartResult ()
	{
		// Relies on InitItem having recorded today's group, which requires _index to fall between
		// 1 and the item count.
		_itemIconGroup.GetComponent<MUCampaignLoginBonusItemIconGroup> ().Stamp ();
	}

	public void OnPressBtn()
	{
		// _url is only assigned when Init activated the button.
		Application.OpenURL (_url);
	}
}
