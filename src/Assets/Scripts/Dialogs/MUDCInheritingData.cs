/*
 * Form for taking over game data with a code and a password. decidebuttonActive reports whether
 * both fields are long enough. Decide sends them, with the platform and device id, to the
 * take-over API: failure responses show a message, and success reinitializes the game, shows a
 * notice, then moves to the Home scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCInheritingData : MUDialogContent
{
	[SerializeField]
	InputField _code = null;

	public event System.Action onTextChanged;
	
	public string code {
		set {
			_code.text = value;
		} get {
			return _code.text;
		}
	}

	[SerializeField]
	InputField _pass = null;


	public event System.Action onRepeatTextChanged;
	
	public string pass {
		set {
			_pass.text = value;
		} get {
			return _pass.text;
		}
	}

	/// <summary>
	/// Raises both change events for one edit; each event is skipped when it has no subscribers.
	/// </summary>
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

	/// <summary>
	/// True only when the password has at least 8 characters and the code at least 16; a
	/// 7-character password or a 15-character code gives false.
	/// </summary>
	public bool decidebuttonActive()
	{

		if (string.IsNullOrEmpty(pass))
		{
			return false;
		}

		if (pass.Length <= 7) //文字数が8文字以上ある
		{
			return false;
		}

		if (string.IsNullOrEmpty(code))
		{
			return false;
		}

		if (code.Length < 16)
		{
			return false;
		}
		return true;
	}

	public static MUDCInheritingData GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCInheritingData>("Dialog/MUDCInheritingData");
	}

	public void SetContent(string code_, string pass_)
	{
		code = code_;
		pass = pass_;
	}

	public void Decide()
	{
		

		var send = new TakeOverSendData();

		// The platform name is sent lower-cased.
		send.os = UU.DeviceInfo.platform.ToString ().ToLower ();
		send.ids = _code.text;
		send.password = _pass.text;
		send.deviceid = MUDeviceId.id;

		MUServerApi.instance.InvokeWWW(
			new Weltavan.ServerApi.SApis.MUServerApisInheritingData.TakeOverData(
				send,
			(api, responce) => {
				//失敗
				if(responce.code == 9110)
				{
					// Code 9110 shows a failure message, and its button reopens the code input
					// dialog pre-filled with the values just sent.
					MUDialogs.Show ("引き継ぎ失敗","引き継ぎに失敗しました。\n「引き継ぎコード」及び「パスワード」が\n正しいものが入力されているかご確認ください。",()=>{
						MUInheritingDataDialog.ShowInheritingDataDialogTakeDataInput ("引き継ぎコード入力", send.ids, send.password, null, null, null);
					}, "再入力", null, null, null);
				}
				else if(responce.code == 9109)
				{
					// Code 9109 shows a failure message with only a close button; any other code
					// shows nothing here.
					MUDialogs.Show ("引き継ぎ失敗", "既にプレイヤー名の登録を行っているため\nこのゲームデータに引き継ぎを\n行うことが出来ません。", null, "閉じる", null);
				}
				

			}),
			 //成功
			()=>{
				//ゲーム再開処理
				MUGameManager.instance.Init (
					(responseCode, policyVersion)=>{
				}, true);
				
				
				//引き継ぎ成功画面表示
				MUDialogs.Show (
					"引き継ぎ成功", "データの引き継ぎが完了しました\n <color=red><size=28>使用した引き継ぎコードは無効となりましたので、\n再度同じゲームデータの引き継ぎを行う際には\nまた新たにゲーム内のメニューの\n「データ引き継ぎ」より引き継ぎコードの発行と\nパスワードの設定を行ってください。</size></color>", 
					()=>{
						// The move to the Home scene happens only after the success dialog is
						// closed.
						CallBack();
					},
					"閉じる", null,null,null);
				
			});

	}

	public void CallBack()
	{
		MUGame.ChangeScene (MUSceneID.Home, MUSceneTransitionType.QuickStar);
	}
}
