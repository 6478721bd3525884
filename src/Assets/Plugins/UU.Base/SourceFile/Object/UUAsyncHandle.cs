// 非同期処理のハンドル. Cancel されたかどうかを処理の側が見る.
public class UUAsyncHandle : UUIAsyncHandle {
	private bool _isCancel;

	/// <summary>
	/// Instances come only from New or a subclass.
	/// </summary>
	protected UUAsyncHandle() { }

	public static UUAsyncHandle New() {
		return new UUAsyncHandle();
	}

	public bool isCancel {
		get { return _isCancel; }
	}

	/// <summary>
	/// One-way: no member here clears the flag.
	/// </summary>
	public void Cancel() {
		_isCancel = true;
	}
}
