/*
 * Base class for login bonus screens. The scene queues background and actor resources through
 * AddResourcesRequests, then calls Init with one bonus's data, then Play, and listens to
 * onFinishAnimation. Init copies the items and index, sets the period text and calls the virtual
 * InitItem so subclasses can lay out icons. A tap only advances the screen once the animator
 * reaches the result state; the screen then either notifies subscribers or destroys itself.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;
using UnityEngine.UI;

public class MULoginBonusAnimationManagerBase : MonoBehaviour
{
	[FormerlySerializedAs("animator")] [SerializeField] private Animator _animator;
	[SerializeField] private MUUILoadBackground _background;
	[SerializeField] private MUUIActor2D _actor2d;

	[FormerlySerializedAs("itemIconGroupPrefab")] [SerializeField] protected GameObject _itemIconGroupPrefab;

	[FormerlySerializedAs("periodText")] [SerializeField] private Text _periodText;

	protected GameObject _itemIconGroup;
	protected int _index;

	protected List<MUItemData> _items;

	private AudioClip _voice;
	private string _message;

	private void Awake()
	{
		MUGameManager.instance.UpdateResolution (this.gameObject, true);
	}

	public event System.Action onFinishAnimation;

	private void SetPeriodText(string text)
	{
		// The period text is optional in the prefab, so a missing reference is skipped.
		if (_periodText != null)
		{
			_periodText.text = text;
		}
	}

	public void AddResourcesRequests(List<UUResources.IRequest> requests, string imagename)
	{
		if (_background != null)
		{
			_background.AddResourcesRequestsLoginBonus(requests, imagename);
		}
		if (_actor2d != null)
		{
			_actor2d.AddResourcesRequests(requests);
		}
	}

	public virtual void Init (MULoginBonusJWData.LoginBonusData data, int index, string period, string message, AudioClip voice)
	{
		_items = new List<MUItemData>();
		_index = index;		// _index番目のアイテムは黄色枠
		for(int i=0;i<data.list.Count; i++){
			// Each entry's info is a LoginBonusItemData, which derives from MUItemData; the items
			// keep the order of the data's list.
			_items.Add ((MUItemData)data.list[i].info);
		}

		this._message = message;
		this._voice = voice;

		SetPeriodText (period);
		InitItem ();
	}

	public void Play()
	{
		_animator.Play ("start");
	}

	public void PlayVoice()
	{
		_actor2d.PlayVoice (_message, _voice);
	}

	public virtual void InitItem ()
	{
		
	}

	public void OnTapScreen()
	{
		// Taps are ignored until layer 0 reaches the Main.result state.
		if (_animator.GetCurrentAnimatorStateInfo (0).fullPathHash == Animator.StringToHash ("Main.result"))
		{
			SetTrigger("touch");
			// When a subscriber exists, destroying this object is left to it.
			if (onFinishAnimation != null) {
				onFinishAnimation();
			} 
			else {
				Destroy (this.gameObject);
			}
		}
	}

	private void SetTrigger(string value)
	{
		_animator.SetTrigger(value);
	}

	public virtual void OnStartResult(){}


}
