/*
 * First page of the three-page refund form, collecting name, mail address and phone number and
 * showing the paid tacarat and user id from the shared RefundData. Next opens page two with the
 * same RefundData object, so values written back by OnOk travel along. Each Show builds a fresh
 * content instance.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 返金ダイアログ
/// </summary>
public class MUDCRefund : MUDCRefundBase<MUDCRefund>
{
#region member
	[SerializeField] private Text _paidTacaratText;
	[SerializeField] private Text _userIdText;
    [SerializeField] private InputField _fullNameInput;
    [SerializeField] private InputField _mailAddressInput;
    [SerializeField] private InputField _phoneNumberInput;
#endregion

#region public
    public static void Show(int userId, int paidTacarat)
    {
		// Convenience overload that starts a new RefundData with only the user id and paid amount
		// set; the text fields start out null.
		Show(new RefundData()
        {
            userId = userId,
            paidTacarat = paidTacarat,
        });
    }

	public static void Show(RefundData data)
	{
		var content = GetContent(data);
		MUContentDialog.GetContentDialog().
			ShowWithButton("振り込みに関する情報(1/2)", content, () => MUDCRefund2.Show(data), "次へ", null, "閉じる");
	}
#endregion

#region protected
	protected override void Awake()
	{
		base.Awake();
		// Each edit re-evaluates CanNext through the base class, so the parent's button at index 1
		// follows whether all three fields are non-empty.
		_fullNameInput.onValueChanged.AddListener(OnValueChanged);
		_mailAddressInput.onValueChanged.AddListener(OnValueChanged);
		_phoneNumberInput.onValueChanged.AddListener(OnValueChanged);
	}

	protected override void UpdateData()
	{
		_paidTacaratText.text = MUTacarat.GetDisplayString(_data.paidTacarat) + "個";
		_userIdText.text = _data.userId.ToString();
        _fullNameInput.text = _data.fullName;
        _mailAddressInput.text = _data.mailAddress;
        _phoneNumberInput.text = _data.phoneNumber;
	}

	protected override bool CanNext()
	{
        return _fullNameInput.text.Length > 0 && _mailAddressInput.text.Length > 0 && _phoneNumberInput.text.Length > 0;
    }

    public override void OnOk()
    {
        _data.fullName = _fullNameInput.text;
        _data.mailAddress = _mailAddressInput.text;
        _data.phoneNumber = _phoneNumberInput.text;
    }
#endregion
}
