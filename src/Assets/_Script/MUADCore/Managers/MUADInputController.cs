/*
 * Shows only the option buttons whose bits are set in an options mask, and wires each shown button
 * to its callback. Init tests Skip, Auto, Log and Extra bits separately. For example, options =
 * SkipMode | ExtraMode shows the skip and menu buttons and hides auto and log.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// アドベンチャーパートのオプションボタン(スキップ・オート・ログ・メニューへ).
/// オプション(MUADOption の OR)にあるボタンだけを出す
/// </summary>
public class MUADInputController : MonoBehaviour
{
	/// <summary>
	/// チュートリアルなどで渡すオプション(MUADOption と同じ値)
	/// </summary>
	public static class Options
	{
		public const int None = 0;
		/// <summary>
		/// These constants take their values from MUADOption, so a mask built from them can be
		/// passed straight to Init.
		/// </summary>
		public const int Skip = MUADOption.SkipMode;
		public const int Go2MenuButton = MUADOption.ExtraMode;
	}

	[SerializeField]
	private Button _skipButton, _autoButton, _logButton, _menuButton;

	public void Init( int options, Action onSkip, Action onAuto, Action onLog, Action onMenu )
	{
		this.Setup( this._skipButton, ( options & MUADOption.SkipMode ) != 0, onSkip );
		this.Setup( this._autoButton, ( options & MUADOption.AutoMode ) != 0, onAuto );
		this.Setup( this._logButton, ( options & MUADOption.LogMode ) != 0, onLog );
		this.Setup( this._menuButton, ( options & MUADOption.ExtraMode ) != 0, onMenu );
	}

	private void Setup( Button button, bool isActive, Action action )
	{
		// The button is hidden when its bit is clear, and then no listener is added.
		button.SetActive( isActive );
		if ( isActive )
		{
			// The lambda invokes the action only at click time. Each Init call adds one more
			// listener to every shown button.
			button.onClick.AddListener( () => action() );
		}
	}
}
