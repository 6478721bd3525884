/*
 * Keeps the costume ID passed to Init, plays the sound clip once at full volume, and starts a
 * one-second alpha tween on the fade image, returning that duration to the caller.
 */
using UnityEngine;
using uTools;
using UnityEngine.UI;

public class MUCostumeReinforceCompletionManager : MonoBehaviour {


	public Animator animator;
	public Image _fadeImage;
	private ulong _costumeId;
	public MUItemIcon itemIcon;
	public AudioClip se;
	
	public void Init(ulong ID)
	{
		_costumeId = ID;
	}

	void StartSE()
	{
		MUGameManager.instance.PlaySEOneShot(se,1.0f);
	}
	public float FadeOout()
	{
		float time = 1.0f;
		uTools.uTweenAlpha.Begin(_fadeImage.gameObject,time,0,0,1.0f);
		return time;
	}
}
