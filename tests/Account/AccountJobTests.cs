using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// A new device agrees to the policy and registers a name (an unfit one is refused and asked again); the game
/// then logs in as the new user and starts the tutorial (its first step offers the batch download).
public class CreateAccountJobTests : AccountTest
{
	public CreateAccountJobTests() : base("new-device-" + Guid.NewGuid().ToString("N")) { }

	[Fact]
	public void NewDeviceAgreesRegistersANameAndLogsIn()
	{
		Boot();
		Click("_tapToStartButton");
		WaitShows("利用規約");
		Click("同意する");
		WaitShows("プレイヤー名登録");
		// 決定 stays off until a name has been typed.
		Assert.False(IsOn("決定"));
		Type("_nameInput", "運営です");
		Assert.True(IsOn("決定"));
		Click("決定");
		WaitShows("不適切なプレイヤー名です");
		// A refused name creates no user for the device.
		Assert.Null(Users()[Device]);
		Click("OK");
		WaitShows("プレイヤー名登録");
		Type("_nameInput", "はじめ");
		Click("決定");

		// The batch-download offer shows that the login succeeded and the tutorial's first step
		// has started.
		WaitShows("一括ダウンロード");
		var user = Users()[Device];
		Assert.Equal("はじめ", (string)user["name"]);
		Assert.Equal(1, (int)user["policyVersion"]);
		Assert.Equal("はじめ", MUGameManager.instance.ownUserData.name);
	}

	// Not agreeing to the policy leaves the device without a user (and the title as it was).
	[Fact]
	public void DisagreeingCreatesNoUser()
	{
		Boot();
		Click("_tapToStartButton");
		WaitShows("利用規約");
		Click("同意しない");
		Frames(10);
		Assert.False(Shows("プレイヤー名登録"));
		Assert.Null(Users()[Device]);
	}

	// Mistake: the service-end title refuses a new device ("新規アカウント作成は終了しました").
	[Fact]
	public void ServiceEndTitleRefusesNewAccounts()
	{
		Boot("TitleEnd");
		Click("_tapToStartButton");
		WaitShows("新規アカウント作成は\n終了しました。");
		Assert.True(Shows("サービス終了"));
		Assert.False(Shows("利用規約"));
		Assert.Null(Users()[Device]);
	}
}

/// New policy only: a user who agreed to an older policy is shown the current one; agreeing (user/policyAgree)
/// logs in and goes on Home.
public class PolicyAgreeJobTests : AccountTest
{
	public PolicyAgreeJobTests() : base("mu-standin-user-1")
	{
		// policyVersion 0 is below the current policy (1, as asserted below), so the policy is
		// shown again.
		ChangeState(users => users["mu-standin-user-1"]["policyVersion"] = 0);
	}

	[Fact]
	public void UserAgreesToTheNewPolicyAndGoesHome()
	{
		Boot();
		Click("_tapToStartButton");
		WaitShows("利用規約");
		Click("同意する");
		PassToHome();
		Assert.Equal(1, MUGameManager.instance.ownUserData.userId);
		Assert.Equal(1, (int)Users()[Device]["policyVersion"]);
	}
}

/// A new device takes over a user's data with the code and password the user set: a wrong password is
/// refused and the input asked again; then the user moves to this device, the code is void, and the game goes Home.
public class TakeOverJobTests : AccountTest
{
	const string Code = "TAKEOVER2345CODE";

	public TakeOverJobTests() : base("new-device-" + Guid.NewGuid().ToString("N"))
	{
		ChangeState(users => users["mu-standin-user-1"]["takeover"] = new JsonObject { ["id"] = Code, ["password"] = "momo1234" });
	}

	[Fact]
	public void TakeOverWithCodeAndPassword()
	{
		Boot();
		Click("TakeOverButton");
		WaitShows("引き継ぎコード入力");
		Type("_code", Code);
		Type("_pass", "momo9999");
		Click("引き継ぎ");
		WaitShows("引き継ぎ失敗");
		Assert.True(Shows("引き継ぎに失敗しました。\n「引き継ぎコード」及び「パスワード」が\n正しいものが入力されているかご確認ください。"));
		Click("再入力");
		WaitShows("引き継ぎコード入力");
		// After 再入力 the code is kept; only the password is typed again.
		Assert.Equal(Code, WaitFor("_code").GetComponent<UnityEngine.UI.InputField>().text);
		Type("_pass", "momo1234");
		Click("引き継ぎ");
		WaitShows("引き継ぎ成功");
		Click("閉じる");
		PassToHome();
		Assert.Equal(1, MUGameManager.instance.ownUserData.userId);

		var users = Users();
		// Taking over moves the user: the old device key is gone, this device holds user 1, and
		// the code is removed.
		Assert.Null(users["mu-standin-user-1"]);
		Assert.Equal(1, (int)users[Device]["userId"]);
		Assert.Null(users[Device]["takeover"]);
	}

	// 9109: a device that already has a user cannot take over; the code stays valid.
	[Fact]
	public void DeviceWithAUserCannotTakeOver()
	{
		// A copy of user 2 gives this device a user of its own before it tries to take over.
		ChangeState(users => users[Device] = users["mu-standin-user-2"].DeepClone());
		Boot();
		Click("TakeOverButton");
		Type("_code", Code);
		Type("_pass", "momo1234");
		Click("引き継ぎ");
		WaitShows("既にプレイヤー名の登録を行っているため\nこのゲームデータに引き継ぎを\n行うことが出来ません。");
		Assert.Equal(Code, (string)Users()["mu-standin-user-1"]["takeover"]["id"]);
	}
}

/// Issuing a take-over code and going back to the title, from Home's menu.
public class MenuAccountJobTests : AccountTest
{
	public MenuAccountJobTests() : base("mu-standin-user-1") { }

	// "コード発行" issues a code (user/createId); two equal passwords of 8 characters set it; both are shown.
	[Fact]
	public void IssueATakeOverCode()
	{
		GoHome();
		Click("_menuButton");
		Click("TakeOverTop");
		CloseSlides();
		WaitShows("引き継ぎ設定");
		Click("コード発行");
		WaitShows("引き継ぎコード発行");
		string code = WaitFor("MUDCInheritingDataCreate(Clone)/_code").GetComponent<UnityEngine.UI.Text>().text;
		Assert.Equal(code, (string)Users()[Device]["takeover"]["id"]);
		Type("_password", "momo1234");
		Type("_passwordagain", "momo1234");
		Click("設定");
		WaitShows("引き継ぎコード設定完了");
		Assert.Equal(code, WaitFor("MUDCInheritingDataCreateResult(Clone)/_id").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(Shows("momo1234"));
		Assert.Equal("momo1234", (string)Users()[Device]["takeover"]["password"]);
	}

	// "タイトルへ" → "はい": the title the setting names, logged out (it shows the previous user's id).
	[Theory]
	[InlineData(MUSceneID.Title)]
	[InlineData(MUSceneID.TitleEnd)]
	public void ReturnToTitle(MUSceneID title)
	{
		var setting = typeof(MUGameSetting).GetField("_titleScene", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		GoHome();
		// MUGameSetting.instance is shared by every test, so the finally block puts the title back
		// to Title.
		setting.SetValue(MUGameSetting.instance, title);
		try {
			Click("_menuButton");
			Click("Title");
			WaitShows("タイトル画面へ戻りますか？");
			Click("はい");
			Assert.True(StepUntil(() => MUGameManager.instance.currentScene == title && !MUGameManager.instance.isTransitioningScene, 1000));
			Assert.NotNull(Engine.Find(title.ToString()));
			Assert.Equal(0, MUGameManager.instance.ownUserData.userId);
			// The id shows as nine digits, with userId 1 as "000000001".
			Assert.True(Shows("Ver." + MUGameManager.appVersion + "\nID 000000001"));
		}
		finally {
			setting.SetValue(MUGameSetting.instance, MUSceneID.Title);
		}
	}
}

/// The service-end title: after login the refund form (user id, paid Tacarat; name, mail, phone) → the bank → the
/// check → a mail to support with all of it.
public class RefundJobTests : AccountTest
{
	public RefundJobTests() : base("mu-standin-user-1")
	{
		ChangeState(users => users["mu-standin-user-1"]["paidGem"] = 1200);
	}

	[Fact]
	public void ApplyForARefundOfPaidTacarat()
	{
		Boot("TitleEnd");
		Click("_tapToStartButton");
		WaitShows("振り込みに関する情報(1/2)");
		// The paid gems set in the constructor (1200) show with a thousands separator.
		Assert.True(Shows("1,200個"));
		Assert.Equal("1", WaitFor("MUDCRefund(Clone)/_userIdText").GetComponent<UnityEngine.UI.Text>().text);
		Type("_fullNameInput", "山田花子");
		Type("_mailAddressInput", "hanako@mail.example");
		Type("_phoneNumberInput", "090-0000-0000");
		Click("次へ");
		WaitShows("振り込みに関する情報(2/2)");
		Type("_bankNameInput", "みらい銀行");
		Type("_branchNameInput", "本店");
		Type("_accountTypeInput", "普通");
		Type("_accountNumberInput", "1234567");
		Type("_accountHolderInput", "ヤマダハナコ");
		Click("次へ");
		WaitShows("振り込みに関する情報の確認");
		Assert.True(Shows("ヤマダハナコ"));

		var console = Console.Out;
		var output = new StringWriter();
		// OpenURL shows up only as a line written to Console, so it is captured here; restoring it
		// in finally keeps later output from being lost.
		Console.SetOut(output);
		try {
			Click("確認");
		}
		finally {
			Console.SetOut(console);
		}
		// Single requires exactly one OpenURL line.
		var url = output.ToString().Split('\n').Single(l => l.StartsWith("OpenURL: ")).Substring("OpenURL: ".Length).TrimEnd('\r');
		Assert.StartsWith("mailto:support@mail.example?subject=", url);
		// The 6 skips the length of "&body=".
		string body = Uri.UnescapeDataString(url.Substring(url.IndexOf("&body=") + 6));
		foreach (var line in new[] { "未使用残高数：1,200", "ユーザーID：1", "氏名：山田花子", "メールアドレス：hanako@mail.example", "電話番号：090-0000-0000",
			"銀行名：みらい銀行", "支店名：本店", "口座種別：普通", "口座番号：1234567", "口座名義（カタカナ）：ヤマダハナコ" }) {
			Assert.Contains(line, body);
		}
	}
}
