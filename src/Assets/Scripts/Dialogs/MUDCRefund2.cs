/*
 * Second refund page, editing the five bank fields held in RefundData.bank. Next leads to the
 * confirmation page and Back reopens page one, both passing the same RefundData, so values copied
 * in by OnOk persist across pages.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 返金ダイアログ
/// </summary>
public class MUDCRefund2 : MUDCRefundBase<MUDCRefund2>
{
#region member
    [SerializeField] private InputField _bankNameInput;
    [SerializeField] private InputField _branchNameInput;
    [SerializeField] private InputField _accountTypeInput;
    [SerializeField] private InputField _accountNumberInput;
    [SerializeField] private InputField _accountHolderInput;
#endregion

#region public
	public static void Show(RefundData data)
	{
		var content = GetContent(data);
		MUContentDialog.GetContentDialog().
			ShowWithButton("振り込みに関する情報(2/2)", content, () => MUDCRefund3.Show(data), "次へ", () => MUDCRefund.Show(data), "戻る");
	}
#endregion

#region protected
	protected override void Awake()
	{
		base.Awake();
        _bankNameInput.onValueChanged.AddListener(OnValueChanged);
		_branchNameInput.onValueChanged.AddListener(OnValueChanged);
		_accountTypeInput.onValueChanged.AddListener(OnValueChanged);
		_accountNumberInput.onValueChanged.AddListener(OnValueChanged);
		_accountHolderInput.onValueChanged.AddListener(OnValueChanged);
	}

	protected override void UpdateData()
	{
        // Fills the inputs from the bank data; bank is created together with each RefundData, so
        // it is present unless it was replaced.
        _bankNameInput.text = _data.bank.bankName;
        _branchNameInput.text = _data.bank.branchName;
        _accountTypeInput.text = _data.bank.accountType;
        _accountNumberInput.text = _data.bank.accountNumber;
        _accountHolderInput.text = _data.bank.accountHolder;
    }

	protected override bool CanNext()
	{
        // All five fields must be non-empty for the button at index 1 to be enabled; whitespace
        // counts as content because only Length is checked.
        return _bankNameInput.text.Length > 0 && _branchNameInput.text.Length > 0 && _accountTypeInput.text.Length > 0 && _accountNumberInput.text.Length > 0 && _accountHolderInput.text.Length > 0;
    }

    public override void OnOk()
    {
        // Copies the edited values back into the shared bank data, so the confirmation page and
        // the mail body see them.
        _data.bank.bankName = _bankNameInput.text;
        _data.bank.branchName = _branchNameInput.text;
        _data.bank.accountType = _accountTypeInput.text;
        _data.bank.accountNumber = _accountNumberInput.text;
        _data.bank.accountHolder = _accountHolderInput.text;
    }
#endregion
}
