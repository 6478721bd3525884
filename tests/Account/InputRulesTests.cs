using System;
using Xunit;

/// The input rules of the take-over and refund dialogs: which entries let their decide button be pressed (the dialogs as
/// the title and the menu open them).
public class InputRulesTests : AccountTest
{
	/// <summary>
	/// A new device id for each test, so the title knows no user.
	/// </summary>
	public InputRulesTests() : base("new-device-" + Guid.NewGuid().ToString("N")) { }

	// The take-over's "引き継ぎ": a code of 16 characters or more and a password of 8 or more.
	[Theory]
	[InlineData("ABCDEFGHJKLMNPQ", "momo1234", false)]
	[InlineData("ABCDEFGHJKLMNPQR", "momo123", false)]
	[InlineData("ABCDEFGHJKLMNPQR", "momo1234", true)]
	public void TakeOverNeedsALongEnoughCodeAndPassword(string code, string password, bool on)
	{
		Boot();
		Click("TakeOverButton");
		Type("_code", code);
		Type("_pass", password);
		Assert.Equal(on, IsOn("引き継ぎ"));
	}

	// The issued code's "設定": a password of 8 characters or more, repeated the same; the help line says what is missing.
	[Theory]
	[InlineData("", "", "パスワードを入力してください", false)]
	[InlineData("momo123", "momo123", "パスワードの文字数を８文字以上にしてください", false)]
	[InlineData("momo1234", "", "確認用パスワードを入力してください", false)]
	[InlineData("momo1234", "momo1235", "パスワードと確認用パスワードが違います", false)]
	[InlineData("momo1234", "momo1234", "設定ボタンをタップしてください", true)]
	public void SetPasswordNeedsItTwiceAndLongEnough(string password, string again, string help, bool on)
	{
		Boot();
		// as MUDCMenuDialog.CreateId opens it with the issued code
		MUInheritingDataDialog.ShowInheritingDataDialogCreate("引き継ぎコード発行", "ABCDEFGHJKLMNPQR");
		// The confirmation field gets an x first, so the Type below changes it even when again is
		// empty.
		Type("_passwordagain", "x");
		Type("_password", password);
		Type("_passwordagain", again);
		Assert.True(Shows(help));
		Assert.Equal(on, IsOn("設定"));
	}

	// The refund form's "次へ" (button 1): only with every field filled; "戻る" from the bank page keeps the first page's entries.
	[Theory]
	[InlineData("", "hanako@mail.example", "090-0000-0000", false)]
	[InlineData("山田花子", "", "090-0000-0000", false)]
	[InlineData("山田花子", "hanako@mail.example", "", false)]
	[InlineData("山田花子", "hanako@mail.example", "090-0000-0000", true)]
	public void RefundNextNeedsEveryField(string name, string mail, string phone, bool on)
	{
		Boot("TitleEnd");
		// as MUTitleEndScene.StartGame opens it after login
		MUDCRefund.Show(1, 1200);
		Type("_fullNameInput", name);
		Type("_mailAddressInput", mail);
		Type("_phoneNumberInput", phone);
		Assert.Equal(on, IsOn("次へ"));
		// Only the case that can go on is taken to the second page.
		if (!on) return;

		Click("次へ");
		WaitShows("振り込みに関する情報(2/2)");
		// The bank page starts empty, so its own 次へ is off.
		Assert.False(IsOn("次へ"));
		Click("戻る");
		WaitShows("振り込みに関する情報(1/2)");
		Assert.Equal(name, WaitFor("_fullNameInput").GetComponent<UnityEngine.UI.InputField>().text);
		Assert.True(IsOn("次へ"));
	}
}
