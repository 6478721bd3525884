/*
 * Base for UI canvases that caches the required CanvasGroup and the GameObject's name. Both are
 * filled lazily, so the group property works even if it is read before Awake has run.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
///	\ingroup  DESIGN_UIBASE
public class MUBaseCanvas : MonoBehaviour
{
	protected CanvasGroup _group;

	private string _canvasName;

	public CanvasGroup group{
		get { return  SetCanvasGroup(); }
	}
	public string canvasName{
		get { return _canvasName; }
	}

	// Use this for initialization
	void Awake ()
	{
		_group = GetComponent<CanvasGroup> ();
		_canvasName = gameObject.name;
	}

	/// <summary>
	/// Fetches and caches the group on first use if Awake has not yet run; later calls return the
	/// cached one.
	/// </summary>
	public CanvasGroup SetCanvasGroup(){
		if(_group == null){
			_group = GetComponent<CanvasGroup> ();
			_canvasName = gameObject.name;
		}
		return _group;
	}
	///	@brief	ボタンの有効無効の切り替え
	///	@param[in]	isEnable	ボタンの有効無効
	public virtual void SetButtonEnable(bool isEnable){
		
	}
}
