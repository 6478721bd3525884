/*
 * Defines three JWData types for account identifiers: one exposes an id read-only, and two carry
 * settable id and password fields, with the last also carrying a device id and OS. Each maps its
 * fields to named keys in PropertyProcess, with empty strings as defaults.
 */
using UnityEngine;
using UU;

public class CreateIdReponce : UU.JWData {

	public CreateIdReponce ()
	{
	
	}
	private string _pid;
	
	public string pid {
		get{ return _pid; }
	}

	protected override void PropertyProcess (UU.JWData.PropertyProcessor proc, UU.JWData parent)
	{
		// Maps the "id" key to _pid, the only value here, exposed through the read-only pid
		// property.
		proc.Property ("id", ref _pid, string.Empty);
	}
}
public class SetIdAndPasswordSendData : UU.JWData {

	public SetIdAndPasswordSendData ()
	{
	
	}
	private string _ids;
	private string _password;

	public string ids {
		get{ return _ids; }
		set{ _ids = value; }
	}

	public string password {
		get{ return _password; }
		set{ _password = value; }
	}

	protected override void PropertyProcess (UU.JWData.PropertyProcessor proc, UU.JWData parent)
	{
		proc.Property ("id", ref _ids, string.Empty);
		proc.Property ("password", ref _password, string.Empty);
	}
}
public class TakeOverSendData : UU.JWData {

	public TakeOverSendData ()
	{
	
	}
	private string _os;
	private string _ids;
	private string _password;
	private string _deviceid;

	public string os {
		get{ return _os; }
		set{ _os = value; }
	}

	public string ids {
		get{ return _ids; }
		set{ _ids = value; }
	}

	public string password {
		get{ return _password; }
		set{ _password = value; }
	}

	public string deviceid {
		get{ return _deviceid; }
		set{ _deviceid = value; }
	}

	protected override void PropertyProcess (UU.JWData.PropertyProcessor proc, UU.JWData parent)
	{
		// Uses the same "id" and "password" keys as SetIdAndPasswordSendData and adds deviceId and
		// os.
		proc.Property ("deviceId", ref _deviceid, string.Empty);
		proc.Property ("os", ref _os, string.Empty);
		proc.Property ("id", ref _ids, string.Empty);
		proc.Property ("password", ref _password, string.Empty);
	}
}
