/*
 * Confirmation page of the refund flow, showing every value gathered on the first two pages as
 * read-only text. Confirm builds a mail from the RefundData and hands a mailto URL to the
 * platform. Back reopens page two with the same data. CanNext always returns true, so the button
 * at index 1 is always enabled on this page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 返金ダイアログ
/// </summary>
public class MUDCRefund3 : MUDCRefundBase<MUDCRefund3>
{
#region member
    [SerializeField] private Text _paidTacaratText;
	[SerializeField] private Text _userIdText;
    [SerializeField] private Text _fullNameText;
    [SerializeField] private Text _mailAddressText;
    [SerializeField] private Text _phoneNumberText;
    [SerializeField] private Text _bankNameText;
    [SerializeField] private Text _branchNameText;
    [SerializeField] private Text _accountTypeText;
    [SerializeField] private Text _accountNumberText;
    [SerializeField] private Text _accountHolderText;
#endregion

#region public
	public static void Show(RefundData data)
	{
		var content = GetContent(data);
		MUContentDialog.GetContentDialog().
			ShowWithButton("振り込みに関する情報の確認", content, () => OpenMailer(data), "確認", () => MUDCRefund2.Show(data), "戻る");
	}

    /// <summary>
    /// Builds the subject and a body that holds a free-text area followed by a block listing all
    /// refund fields, then opens a mailto URL.
    /// </summary>
    public static void OpenMailer(RefundData data)
    {
        string mailSubject = "レジェンヌ有償タカラット返金に関するお問い合わせ";

        string contentBody =
        "こちらにお問い合わせ内容をご記入下さい。"
        + "\n※メールの着信設定を受信可能な状態にして頂きますよう、お願い致します。"
        + "\nまた、ドメイン指定などのメール設定を行っている場合は、「@mail.example」が受信できるように指定を解除していただいた上で、お問い合わせいただきますよう、お願い致します。"
                        + "\n\n---------※以下は消さないでください---------"
                        + "\n未使用残高数："+ MUTacarat.GetDisplayString(data.paidTacarat)
                        + "\nユーザーID：" + data.userId.ToString()
                        + "\n氏名：" + data.fullName
                        + "\nメールアドレス：" + data.mailAddress
                        + "\n電話番号：" + data.phoneNumber
                        + "\n銀行名：" + data.bank.bankName
                        + "\n支店名：" + data.bank.branchName
                        + "\n口座種別：" + data.bank.accountType
                        + "\n口座番号：" + data.bank.accountNumber
                        + "\n口座名義（カタカナ）：" + data.bank.accountHolder
                        + "\n---------------------------------------"
                        + "\n------------------備考------------------\n";

        // Subject and body are percent-escaped so that line breaks, spaces and non-ASCII text
        // survive inside the URL query, e.g. a newline becomes %0A and a space becomes %20.
        contentBody = System.Uri.EscapeDataString(contentBody);
        mailSubject = System.Uri.EscapeDataString(mailSubject);
        string mailTo = "support@mail.example";
    
        // Application.OpenURL hands the mail to the device's mail client; nothing here confirms
        // that it was sent.
        Application.OpenURL ("mailto:" + mailTo + "?subject=" + mailSubject + "&body=" +  contentBody);
    }
#endregion

#region protected
	protected override void UpdateData()
	{
		// The paid amount is formatted by MUTacarat with the 個 counter appended, matching page
		// one.
		_paidTacaratText.text = MUTacarat.GetDisplayString(_data.paidTacarat) + "個";
		_userIdText.text = _data.userId.ToString();
        _fullNameText.text = _data.fullName;
        _mailAddressText.text = _data.mailAddress;
        _phoneNumberText.text = _data.phoneNumber;
        _bankNameText.text = _data.bank.bankName;
        _branchNameText.text = _data.bank.branchName;
        _accountTypeText.text = _data.bank.accountType;
        _accountNumberText.text = _data.bank.accountNumber;
        _accountHolderText.text = _data.bank.accountHolder;
	}

	protected override bool CanNext()
	{
        return true;
    }
#endregion
}
