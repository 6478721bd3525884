/// <summary>
/// A cancel flag for async handles, and a Cleanup contract.
/// </summary>
public interface UUIAsyncHandle {
	bool isCancel { get; } // キャンセルフラグ.
}

public interface UUIObject {
	void Cleanup();
}
