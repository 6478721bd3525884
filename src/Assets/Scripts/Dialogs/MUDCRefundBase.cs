/*
 * Shared base for the refund pages. It holds the RefundData being edited and keeps the parent
 * dialog's button at index 1 in step with CanNext. Setting data fills the page through UpdateData,
 * and Start plus every input change call UpdateValue.
 */
using UnityEngine;

/// <summary>
/// 返金ダイアログ
/// </summary>
public class MUDCRefundBase : MUDialogContent
{
#region member
    protected RefundData _data;
#endregion

#region public
    public class RefundData
    {
        public int paidTacarat;
        public int userId;
        public string fullName;
        public string mailAddress;
        public string phoneNumber;

        public BankData bank = new BankData();
    }

    public class BankData
    {
        public string bankName;
        public string branchName;
        public string accountType;
        public string accountNumber;
        public string accountHolder;
    }
#endregion

#region protected
    /// <summary>
    /// Assigning data immediately calls UpdateData, so subclasses must have their UI references
    /// ready when it is set.
    /// </summary>
    protected RefundData data
    {
        get
        {
            return _data;
        }
        set
        {
            _data = value;
            UpdateData();
        }
    }

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		UpdateValue();
	}

	protected void OnValueChanged(string value)
	{
		UpdateValue();
	}

	protected virtual void UpdateData()
	{
	}

	protected virtual bool CanNext()
	{
		return false;
	}

	private void UpdateValue()
	{
		var parent = this.parentDialog;
		// With no parent dialog there is no button to update, so the call is skipped.
		if(parent != null)
		{
			parent.SetButton(1, CanNext());
		}
	}
#endregion
}
