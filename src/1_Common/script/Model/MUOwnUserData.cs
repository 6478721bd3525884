/// <summary>
/// Holds the player's own resources on top of the shared user data: experience, enne, tickets with
/// timed recovery, and free and paid tacarat. Each setter for enne, ticket, ticketMax, freeTacarat
/// and paidTacarat raises its event only when the value actually differs. Reading goes through
/// PropertyProcess, which writes the fields directly and then raises all three events once the read
/// is done. UpdateTicket uses game time against a recovery interval to add tickets and returns the
/// seconds left until the next one.
/// </summary>
public class MUOwnUserData : MUUserData
{
	public delegate void OnChangedStatus(MUOwnUserData data);
	public event OnChangedStatus onChangedEnne;
	public event OnChangedStatus onChangedTacarat;
	public event OnChangedStatus onChangedTicket;
	
	private int _exp;
	private int _nextExp;
	private int _enne;
	private int _ticket;
	private int _ticketMax;
	private System.DateTime _ticketLastRecovery;
	private int _freeTacarat;
	private int _paidTacarat;
	
	public int	exp { get { return _exp; } set { _exp = value; } }
	public int	nextExp { get { return _nextExp; } set { _nextExp = value; } }
	public int	enne { get { return _enne; } set { if (_enne != value) { _enne = value; if (onChangedEnne != null) { onChangedEnne(this); } } } }
	public int	ticket { get { return _ticket; } set { if (_ticket != value) { _ticket = value; if (onChangedTicket != null) { onChangedTicket(this); } } } }
	public int	ticketMax { get { return _ticketMax; } set { if (_ticketMax != value) { _ticketMax = value; if (onChangedTicket != null) { onChangedTicket(this); } } } }
	public bool	isMaxTicket { get { return _ticket >= _ticketMax; } }
	public System.DateTime ticketLastRecovery { get { return _ticketLastRecovery; } }
	public int	freeTacarat { get { return _freeTacarat; } set { if (_freeTacarat != value) { _freeTacarat = value; if (onChangedTacarat != null) { onChangedTacarat(this); } } } }
	public int	paidTacarat { get { return _paidTacarat; } set { if (_paidTacarat != value) { _paidTacarat = value; if (onChangedTacarat != null) { onChangedTacarat(this); } } } }
	public int	tacarat { get { return _freeTacarat + _paidTacarat; } }
	
	/// <summary>
	/// Widens the field to long for the processor, then clamps anything above int.MaxValue, e.g.
	/// 3000000000 becomes 2147483647.
	/// </summary>
	private void ReadPropertyLongToInt(UU.JWData.PropertyProcessor proc, string name, ref int result)
	{
		long tmp = result;
		proc.Property(name, ref tmp, result);
		result = (tmp > int.MaxValue) ? int.MaxValue : (int)tmp;
	}
	
	protected override void	PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
	{
		// Base user properties are handled before this class's own keys.
		base.PropertyProcess(proc, parent);
		ReadPropertyLongToInt(proc, "userExp", ref _exp);
		ReadPropertyLongToInt(proc, "nextExp", ref _nextExp);
		ReadPropertyLongToInt(proc, "freeGem", ref _freeTacarat);
		ReadPropertyLongToInt(proc, "paidGem", ref _paidTacarat);
		ReadPropertyLongToInt(proc, "money", ref _enne);
		ReadPropertyLongToInt(proc, "stamina", ref _ticket);
		ReadPropertyLongToInt(proc, "staminaMax", ref _ticketMax);
		// There is no public setter for the last recovery time, so only this call and UpdateTicket
		// change it.
		proc.Property("staminaLastRecovery", ref _ticketLastRecovery);
		
		// The fields above were written directly, bypassing the setters, so listeners are told
		// here even when nothing changed.
		if (proc.isReader)
		{
			if (onChangedEnne != null)
			{
				onChangedEnne(this);
			}
			if (onChangedTicket != null)
			{
				onChangedTicket(this);
			}
			if (onChangedTacarat != null)
			{
				onChangedTacarat(this);
			}
		}
	}
	
	public void	FullTicket()
	{
		// Assigns through the ticket setter so that onChangedTicket fires.
		if (ticket < _ticketMax) { ticket = _ticketMax; }
	}
	
	public int	UpdateTicket()
	{
		// At or above the cap, no recovery runs and the last recovery time is not advanced.
		if (isMaxTicket) { return 0; }
		
		var oldTicket = _ticket;
		var sec = MUGameManager.instance.ticketRecoverySec;
		var span = MUGameTime.time - _ticketLastRecovery;
		// Adds one ticket per full interval and moves the recovery time forward by exactly one
		// interval, so leftover time carries over: with sec 300 and 700s elapsed, two tickets are
		// added, 100s remain and the method returns 200.
		while (UUTimeSpan.GetTickIntSeconds(span) >= sec)
		{
			_ticket += 1;
			_ticketLastRecovery += new System.TimeSpan(0, 0, sec);
			// Once the cap is reached, any remaining elapsed time is not counted.
			if (isMaxTicket) { break; }
			span = MUGameTime.time - _ticketLastRecovery;
		}
		
		// The loop changed the field directly, so the event is raised once here for the whole
		// batch.
		if (oldTicket != _ticket)
		{
			if (onChangedTicket != null)
			{
				onChangedTicket(this);
			}
		}
		
		if (isMaxTicket) { return 0; }
		return sec - UUTimeSpan.GetTickIntSeconds(span);
	}
}
