using UnityEngine;
using UnityEngine.Events;

///	@brief		指定キーを押したら呼ばれる
//	@details 	指定キーを押したら呼ばれる
public class MUKeyEvent : MonoBehaviour
{

	[SerializeField]
	private KeyCode _keyCode;
	///	@brief		指定キーを押したら呼ばれる
	///	@details 	指定キーを押したら呼ばれる
	public UnityEvent onDown;

	///	@brief	指定キー
	public KeyCode keyCode {
		set{ _keyCode = value; }
		get{ return _keyCode; }
	}

	void Update ()
	{
		if (Input.GetKeyDown (_keyCode)) {
			onDown.Invoke ();
		}
	}
}
