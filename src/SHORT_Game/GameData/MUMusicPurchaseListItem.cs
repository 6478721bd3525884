/*
 * Shows one purchasable music track as a list row and passes its two button presses on to other
 * code. The nested serializable info class holds the jacket sprite, title, detail text, price,
 * purchased flag and a preview audio clip. UpdateStatus casts the base list info to that class,
 * keeps it in data, fills the UI from it, and shows the buy button only while the track is not
 * purchased. The audition press hands this row to the purchase scene, and the purchase press opens
 * a dialog that receives data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUMusicPurchaseListItem : MUUIListItemView
{
	[Serializable] public class MUMusicPurchaseListItemViewInfo : MUUIListItemView.Info
	{
		[SerializeField] private Sprite _jacketicon;
		[SerializeField] private string _musictitle;
		[SerializeField] private string _musicdetail;
		[SerializeField] private int _musicvalue;
		[SerializeField] private bool _ispurchased;
		[SerializeField] private AudioClip _dummyresource;

		public AudioClip dummyresource
		{
			get { return _dummyresource; }
			set { _dummyresource = value; }
		}

		public bool ispurchased
		{
			get { return _ispurchased; }
			set { _ispurchased = value; }
		}

		public Sprite jacketicon
		{
			get { return _jacketicon; }
            set { _jacketicon = value; }
		}

		public string musictitle
		{
			get { return _musictitle; }
            set { _musictitle = value; }
		}

        public string musicdetail
        {
            get { return _musicdetail; }
            set { _musicdetail = value; }
        }

        public int musicvalue
        {
            get { return _musicvalue; }
            set { _musicvalue = value; }
        }
	}

	public override void UpdateStatus ()
	{
		base.UpdateStatus ();

		// The as cast yields null when info is a different Info subtype, so the lines below need
		// info to be a MUMusicPurchaseListItemViewInfo.
		MUMusicPurchaseListItemViewInfo d = this.info as MUMusicPurchaseListItemViewInfo;
		this.data = d;
		_jacketIcon.sprite = this.data.jacketicon;
		_musicTitle.text = this.data.musictitle;
		_musicDetail.text = this.data.musicdetail;
		// The price is written as a plain integer string with no currency formatting.
		_musicValue.text = this.data.musicvalue.ToString();

		if (this.data.ispurchased) {
			_buyButton.SetActive (false);
		} else {
			_buyButton.SetActive (true);
		}
	}

	public void OnPressAuditionBtn()
	{
		// The label is set before the scene runs; when the same row is pressed again, the scene's
		// StopMusic puts back the other label.
		this.currentStateText.text = "停止";
		GameObject.FindObjectOfType<MUMusicPurchaseScene> ().OnSelectedContent (this);
	}
	public void OnPresspurchaseBtn()
    {
        // The callback only hides the button; data.ispurchased is not changed here, so a later
        // UpdateStatus rebuilds the button from the flag.
        MUMusicPurchaseDialog.GetContentDialog(false).ShowWithButton(string.Empty, data, () => {
            _buyButton.SetActive(false);
        },null,null,null,null);
	}

	[SerializeField] private Image _jacketIcon;
	[SerializeField] private Text _musicTitle;
	[SerializeField] private Text _musicDetail;
	[SerializeField] private Text _musicValue;
	public Text currentStateText;

    [SerializeField] GameObject _buyButton;


	/// <summary>
	/// The scene's OnSelectedContent reads this to get the preview clip, so it must be set by
	/// UpdateStatus before any button press.
	/// </summary>
	public MUMusicPurchaseListItemViewInfo data;

}
