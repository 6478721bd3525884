/*
 * Shows the owned user's enne, ticket and tacarat counts and a countdown to the next ticket. It
 * also opens a shop list from each add button. UpdateStatus wires the buttons and data-change
 * events once, as soon as the user data exists, and then refreshes all three counts. Update polls
 * ticket recovery every frame. OnDestroy removes the data-change handlers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUUIUserStatus : MonoBehaviour {
	[SerializeField]
	private Text _enneNumberText = null;

	[SerializeField]
	private MUUIButton _enneAddButton;

	[SerializeField]
	private Text _ticketNumberText = null;
    [SerializeField]
    private Text _ticketNextText;
    [SerializeField]
    private MUUIButton _ticketAddButton;

    [SerializeField]
	private Text _tacaratNumberText = null;
	[SerializeField]
	private MUUIButton _tacaratAddButton;
	
	
	/// <summary>
	/// Set once the wiring succeeds, so repeated UpdateStatus calls never add the listeners twice.
	/// </summary>
	private bool _initUserStatus = false;
    /// <summary>
    /// Holds the last nonzero recovery seconds shown, so the countdown text is rebuilt only when
    /// the value changes.
    /// </summary>
    private int _ticketRecoverySec = 0;

    private int enne {
		set { _enneNumberText.text = MUEnne.GetDisplayString(value); }
	}

	private int tacarat {
		set { _tacaratNumberText.text = MUTacarat.GetDisplayString(value); }
	}
	
	protected virtual void Awake()
    {
	}

	protected virtual void Start()
    {
		UpdateStatus();
	}

	private void SetTicket(int value, int maxValue)
    {
		_ticketNumberText.text = MUTicket.GetDisplayString(value, maxValue);
	}

	private void UpdateEnne(MUOwnUserData data)
    {
		enne = data.enne;
	}

	private void UpdateTicket(MUOwnUserData data)
    {
		SetTicket(data.ticket, data.ticketMax);
	}

	private void UpdateTacarat(MUOwnUserData data)
    {
		tacarat = data.tacarat;
	}
	
	private void InitUserStatus()
    {
		if (_initUserStatus == true) {
			return;
		}

		var ownUserData = MUGameManager.instance.ownUserData;
		// When no user data exists yet, nothing is wired and the flag stays false. A later
		// UpdateStatus call can then retry.
		if (ownUserData == null) {
			return;
		}

		_initUserStatus = true;

		_enneAddButton.onClick.AddListener(OnEnneAdd);
        _ticketAddButton.onClick.AddListener(OnTicketAdd);
		_tacaratAddButton.onClick.AddListener(OnTacaratAdd);

		ownUserData.onChangedEnne += UpdateEnne;
		ownUserData.onChangedTicket += UpdateTicket;
		ownUserData.onChangedTacarat += UpdateTacarat;
	}

    protected virtual void Update()
    {
        var data = MUGameManager.instance.ownUserData;

        if (data == null)
        {
            return;
        }

        //最大まで時間的に回復するときの処理
        if (data.isMaxTicket)
        {
            // When tickets are full, the countdown is cleared and UpdateTicket isn't called this
            // frame.
            _ticketNextText.text = null;
            return;
        }

        int recoverysec;

        recoverysec = data.UpdateTicket();

        // When the value reaches 0 the text is cleared, but the stored value is kept. The clearing
        // repeats each frame until a new nonzero value arrives.
        if (_ticketRecoverySec != recoverysec)
        {
            if (recoverysec != 0)
            {
                // Example: 125 seconds becomes a TimeSpan of 2 minutes 5 seconds. It is then
                // formatted by UUTimeSpan after a fixed prefix.
                TimeSpan tspan = new TimeSpan(0, 0, recoverysec);
                _ticketNextText.text = "あと " + UUTimeSpan.ToStringUUFormat(tspan);

                _ticketRecoverySec = recoverysec;
            }
            else
            {
                _ticketNextText.text = null;
            }
        }
    }

	protected virtual void OnDestroy()
    {
		var ownUserData = MUGameManager.instance.ownUserData;
		if (ownUserData == null) {
			return;
		}

		// These run against the current user data. Handlers never added are simply not found by
		// the event removal.
		ownUserData.onChangedEnne -= UpdateEnne;
		ownUserData.onChangedTicket -= UpdateTicket;
		ownUserData.onChangedTacarat -= UpdateTacarat;
	}

	public virtual void UpdateStatus()
    {
		// Called before reading the data, so the first refresh that finds user data also
		// subscribes to its changes.
		InitUserStatus();

		var ownUserData = MUGameManager.instance.ownUserData;
		if (ownUserData == null) {
			return;
		}
		UpdateEnne(ownUserData);
		UpdateTicket(ownUserData);
		UpdateTacarat(ownUserData);
	}

    private void OnEnneAdd() {
        Debug.Log(UUDebug.ToLog(string.Empty));
        MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Ennu);
    }

	private void OnTicketAdd() {
        MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Ticket);
        Debug.Log(UUDebug.ToLog(string.Empty));
    }

	private void OnTacaratAdd() {
        MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Takaratto);
        Debug.Log(UUDebug.ToLog(string.Empty));
    }
}
