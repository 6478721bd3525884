/*
 * List row for a how-to entry that shows the entry's title plus a tips button and a movie button.
 * Each button is visible only when its string is non-empty. Clicks are relayed to the onTips and
 * onMovie events of the row's HowtoInfo.
 */
using UnityEngine;

public class MUDCHowtoItemView : MUUIListItemView
{
	[SerializeField]
	protected MUUIButton _movieButton = null;

	void Awake()
	{
		_button.onClick.AddListener(OnTips);
		_movieButton.onClick.AddListener(OnMovie);
	}

	public override void UpdateStatus ()
	{
		var info = this.info as MUDCHowtoItemView.HowtoInfo;
		
		_label.text = info.text;
		
		this._button.SetActive(!string.IsNullOrEmpty(info.tips));
		this._movieButton.SetActive(!string.IsNullOrEmpty(info.movieUrl));
	}

	void OnTips()
	{
		var info = this.info as MUDCHowtoItemView.HowtoInfo;
		info.InvokeOnTips();
	}

	void OnMovie()
	{
		var info = this.info as MUDCHowtoItemView.HowtoInfo;
		info.InvokeOnMovie ();
	}
	
	public class HowtoInfo : MUUIListItemView.Info
	{
		private string _tips;
		private string _movieUrl;
		
		public event System.Action onTips;
		public event System.Action onMovie;
		
		public string tips {
			get { return _tips; }
		}

		public string movieUrl {
			get { return _movieUrl; }
		}

		/// <summary>
		/// Removes every subscriber from both events.
		/// </summary>
		public void ClearEvents()
		{
			onTips = null;
			onMovie = null;
		}
		
		public void InvokeOnTips()
		{
			if (onTips != null)
			{
				onTips();
			}
		}
		
		public void InvokeOnMovie()
		{
			if (onMovie != null)
			{
				onMovie();
			}
		}
		
		/// <summary>
		/// Reads title into the base label text, and tips and movieUrl into their fields. Each
		/// defaults to an empty string, which keeps the matching button hidden in UpdateStatus.
		/// </summary>
		protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			proc.Property ("title", ref _text, string.Empty);
			proc.Property ("tips", ref _tips, string.Empty);
			proc.Property ("movieUrl", ref _movieUrl, string.Empty);
		}
	}
}
