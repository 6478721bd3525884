/*
 * Acts as a UI action button that tints its body and highlight images by color type, flashes the
 * highlight briefly, and shows the highlight and plays particles while held. It can also fake a
 * tap as a press followed by a timed release. Press and release check isDown, so repeated calls in
 * the same state do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アクションボタン.
/// </summary>
public class MUACUIActionButton : MUUIButton
{
	[SerializeField]
	private Image _body = null;
	[SerializeField]
	private Image _highlight = null;
	[SerializeField]
	private ParticleSystem[] _downParticles = null;

	private UUUpdate _highlightWait	= null;
	private UUUpdate _tapWait		= null;
	private MUActAttr _colorType;

	//

	public MUActAttr colorType
	{
		get { return _colorType; }
		set { _colorType = value; UpdateColorType(); }
	}

	/// <summary>
	/// UpdateColorType indexes this by the integer value of MUActAttr, so that value must stay
	/// within 0 to 3 or the lookup throws.
	/// </summary>
	private readonly static Color[] s_colors	=
	{
		new Color32(255, 255, 255, 255),
		new Color32(255, 132, 213, 255),
		new Color32(255, 242, 26, 255),
		new Color32(80, 255, 19, 255),
	};

	//

	/// <summary>
	/// 開始時処理.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		_soundType				= MUButtonSoundType.None;
	}

	/// <summary>
	/// カラータイプの更新.
	/// </summary>
	private void UpdateColorType()
	{
		if (_body != null)
		{
			_body.color			= s_colors[(int)_colorType];
		}
		if (_highlight != null)
		{
			_highlight.color	= s_colors[(int)_colorType];
		}
	}

	/// <summary>
	/// ハイライトする.
	/// </summary>
	public void Highlight()
	{
		// While held the highlight is already on, so no flash starts. Otherwise each call restarts
		// the 0.3-second timer, so repeated calls extend one flash rather than stacking timers.
		if (isDown) { return; }
		_highlight.gameObject.SetActive(true);

		UUUpdate.Stop(_highlightWait);
		_highlightWait	= UUUpdateWait.New(0.3f, (bool finished) =>
		{
			_highlight.gameObject.SetActive(false);
		});
		this.Loop(_highlightWait);
	}

	/// <summary>
	/// ダウン通知.
	/// </summary>
	public override void InvokeOnDown()
	{
		if (isDown)	{ return; }
		base.InvokeOnDown();

		// Stopping both timers first keeps an earlier flash or tap timer from hiding the highlight
		// or releasing the button during this press.
		UUUpdate.Stop(ref _tapWait);
		UUUpdate.Stop(ref _highlightWait);

		_highlight.gameObject.SetActive(true);

		foreach (ParticleSystem particle in _downParticles)
		{
			particle.Play();
		}

		_onDown();
	}

	/// <summary>
	/// アップ通知.
	/// </summary>
	public override void InvokeOnUp()
	{
		if(!isDown) { return; }
		base.InvokeOnUp();

		_highlight.gameObject.SetActive(false);

		_onUp();
	}

	/// <summary>
	/// タップ（押してすぐ離す）.
	/// </summary>
	public void InvokeTap(float duration)
	{
		// If the button is already held, this press is ignored, but the timer below still releases
		// it after duration seconds.
		InvokeOnDown();

		UUUpdate.Stop(_tapWait);
		_tapWait	= UUUpdateWait.New(duration, (bool finished)=>
		{
			InvokeOnUp();
			_tapWait	= null;
		});
		this.Loop(_tapWait);
	}
}
