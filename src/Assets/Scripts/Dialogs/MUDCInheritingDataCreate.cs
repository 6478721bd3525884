/*
 * Form for issuing a take-over code: it shows the code and takes the password twice.
 * decidebuttonActive writes the first problem found, or a prompt to press set, into the help text.
 * TestCall sends the code and password to the server; on failure it reopens the create dialog, and
 * on success it shows the result dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCInheritingDataCreate : MUDialogContent
{
	[SerializeField]
	InputField _password = null;

	[SerializeField]
	InputField _passwordagain = null;

	[SerializeField]
	Text _code = null;

	[SerializeField]
	Text _help = null;

	public event System.Action onTextChanged;

	public event System.Action onRepeatTextChanged;

	public static MUDCInheritingDataCreate GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCInheritingDataCreate>("Dialog/MUDCInheritingDataCreate");
	}

	/// <summary>
	/// Checks stop at the first failure, in this order: empty password, fewer than 8 characters (7
	/// fails), empty confirmation, then mismatch.
	/// </summary>
	public bool decidebuttonActive()
	{
		if (string.IsNullOrEmpty(pass))
		{
			_help.text="パスワードを入力してください";
			return false;
		}
		
		if (pass.Length <= 7) //文字数が8文字以上ある
		{
			_help.text="パスワードの文字数を８文字以上にしてください";
			return false;
		}
		
		if (string.IsNullOrEmpty(passagain))
		{
			_help.text="確認用パスワードを入力してください";
			return false;
		}

		if(pass != passagain)
		{
			_help.text="パスワードと確認用パスワードが違います";
			return false;
		}

		_help.text="設定ボタンをタップしてください";
		return true;
	}

	public void OnValueChanged()
	{
		if (onTextChanged != null)
		{
			onTextChanged();
		}
		if (onRepeatTextChanged != null)
		{
			onRepeatTextChanged();
		}
	}
	

	public string pass {
		set {
			_password.text = value;
		} get {
			return _password.text;
		}
	}

	public string passagain {
		set {
			_passwordagain.text = value;
		} get {
			return _passwordagain.text;
		}
	}

	public void SetContent(string code_)
	{
		_code.text = code_;
	}

	public void TestCall()
	{

		//パスワードを二つ入れろ
		if (_password.text.Length == 0 || _passwordagain.text.Length == 0) {
			MUDialogs.Show ("発行失敗", "パスワードを入力してください", () => {
				MUInheritingDataDialog.ShowInheritingDataDialogCreate ("引き継ぎコード発行", _code.text, null, null, null, null, null);
			}, "再入力", null, "閉じる", null);
		} else if (_password.text == _passwordagain.text) {
			var send = new SetIdAndPasswordSendData ();

			send.ids = _code.text;
			send.password = _password.text;
			
			
			MUServerApi.instance.InvokeWWW (
				new Weltavan.ServerApi.SApis.MUServerApisInheritingData.SetIdAndPassword (
					send,
					(api, responce) => {
					
				// Any nonzero response code counts as failure and offers re-entry through a fresh
				// create dialog with the same code.
				if (responce.code != 0) {
					MUDialogs.Show ("発行失敗", "パスワードに不備があります", () => {
						
						MUInheritingDataDialog.ShowInheritingDataDialogCreate ("引き継ぎコード発行", _code.text, null, null, null, null, null);
						
					}, "再入力", null, "閉じる", null);
				}
				
				
				
			}), 
				() => {
					
					// Passes the sent code and password on so the result dialog can display them.
					MUInheritingDataDialog.ShowInheritingDataDialogCreateSucces (send.ids, send.password, null, null);
					
				});



		} else {
			MUDialogs.Show ("発行失敗", "パスワードと確認用パスワードが違います", () => {

				MUInheritingDataDialog.ShowInheritingDataDialogCreate ("引き継ぎコード発行", _code.text, null, null, null, null, null);

			}, "再入力", null, "閉じる", null);
		}

	}

}
