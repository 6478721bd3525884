/*
 * List row for one training entry, refreshed through UpdateStatus from the view info that the base
 * list assigns. It shows one of two layouts: a detail panel when the entry has detail data, or a
 * plain item panel otherwise. Favor and money shortfalls are marked by colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUTrainingTrainingListItem : MUUIListItemView 
{
	[SerializeField]
	private GameObject _inneritemobj;
	[SerializeField]
	private GameObject _trainingitemobj;
	[SerializeField]
	private GameObject _countObj;

	MUTrainingJWData.MUTrainingTrainingListItemViewInfo _data;

	[SerializeField]
	Image _image;
	[SerializeField]
	Text _traininggroupText;
	[SerializeField]
	Text _trainingdescriptionText;
	[SerializeField]
	Text _trainingfavorText;
	[SerializeField]
	Text _trainingneenennuText;
	[SerializeField]
	Text[] _grayouttexts;
	[SerializeField]
	Image[] _grayoutimage;
	[SerializeField]
	Text _trainingcounttext;
	[SerializeField]
	GameObject[] _counts;
	[SerializeField]
	GameObject[] _countson;

	RectTransform rect;

	public MUTrainingJWData.MUTrainingTrainingListItemViewInfo data { get { return _data; } }

	/// <summary>
	/// ステータスを反映する、表示を更新する
	/// </summary>
	public override void UpdateStatus()
	{
		base.UpdateStatus();

		// The RectTransform is cached on first use and reused on later refreshes.
		if (rect == null)
		{
			rect = gameObject.GetComponent<RectTransform>();
		}

		// The index is zero-padded to three digits, so index 7 gives "trainingItemButton_007".
		_button.buttonId = string.Format("trainingItemButton_{0:000}", index);

		rect.localScale = Vector3.one;

		_data = info as MUTrainingJWData.MUTrainingTrainingListItemViewInfo;

		_image.sprite = _data.image;

		// Both panels are hidden first, so each refresh ends with exactly one of them active.
		_inneritemobj.SetActive(false);
		_trainingitemobj.SetActive(false);
		if (data.detaildata != null)
		{
			_inneritemobj.SetActive(true);

			// Each value turns red on its own shortfall. The image below goes gray if either one
			// falls short, e.g. favor 5 against a required 10.
			if (_data.fav < data.detaildata.restrictedFavor)
			{
				_trainingfavorText.color = Color.red;
			}
			else
			{
				_trainingfavorText.color = Color.black;
			}

			if (_data.enne < data.detaildata.useMoney)
			{
				_trainingneenennuText.color = Color.red;

			}
			else
			{
				_trainingneenennuText.color = Color.black;
			}

			if (_data.fav < data.detaildata.restrictedFavor || _data.enne < data.detaildata.useMoney)
			{
				_image.color = Color.gray;
			}
			else
			{
				_image.color = Color.white;
			}

			_trainingfavorText.text = data.detaildata.restrictedFavor.ToString();
			_trainingneenennuText.text = data.detaildata.useMoney.ToString();
		}
		else
		{
			_image.color = Color.white;
			_trainingitemobj.SetActive(true);
			// With a max count of zero or less, the count display is hidden.
			if (data.data.trainingMaxCount  <= 0)
			{
				_countObj.SetActive(false);	
			}
		}
	}
		
}
