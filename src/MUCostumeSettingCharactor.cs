/*
 * Drives a costume-preview character by writing appearance values into a serialized actor
 * controller and playing visual feedback when the costume changes. CostumeChange first starts a
 * one-turn rotation tween, a random animator state and an effect restart, then stamps the
 * controller's current chara onto the incoming elements before storing one or two of them in
 * controller.appearances. The InitCostume overloads set up the controller from saved user
 * favorites (seeding defaults when none exist), from a whole appearances set, or from a single
 * element set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class MUCostumeSettingCharactor : MonoBehaviour
{
	[FormerlySerializedAs("puppet")]
	[SerializeField]
	public MUActor actor;

	[SerializeField]
	private MUActorController controller;

	public GameObject _effect;

	public Animator _animator;

	private List<AudioClip> voices;

	[SerializeField]
	private List<string> voicepath;

	private AudioSource source;

	public void CreateCharactor(ulong name_)
	{
		controller.appearance = (MUActorAppearance)name_;
	}

	public void CostumeChange(MUActorAppearance.Elements[] elem)
	{
		CostumeChangeAnimation();
		CostumeChangeMotion();
		StartCoroutine(CostumeChangeEffect());
		// A length of 1 replaces only slot 0; any other length uses the first two entries and
		// ignores the rest, and a zero-length array reaches elem[0] and throws
		// IndexOutOfRangeException.
		if (elem.Length == 1)
		{
			// Overwriting chara with the controller's current one keeps the new costume on the
			// character already shown.
			elem[0].chara = controller.appearance.chara;
			controller.appearances[0] = (MUActorAppearance)elem[0];
		}
		else
		{
			elem[0].chara = controller.appearance.chara;
			elem[1].chara = controller.appearance.chara;
			controller.appearances[0] = (MUActorAppearance)elem[0];
			controller.appearances[1] = (MUActorAppearance)elem[1];
		}
	}

	private IEnumerator CostumeChangeEffect()
	{
		// Switching off and then on again a frame later restarts the effect even if it was already
		// active.
		_effect.SetActive(false);
		yield return null;
		_effect.SetActive(true);
		yield return 0;
	}

	private void CostumeChangeAnimation()
	{
		// iTween's RotateBy counts in full turns, so y = 1 spins the object once around its local
		// y axis in 0.4 seconds.
		iTween.RotateBy(base.gameObject, iTween.Hash("y", 1, "time", 0.4f, "easeType", iTween.EaseType.easeOutQuad, "islocal", true));
	}

	private void CostumeChangeMotion()
	{
		// Unity's integer Random.Range excludes its upper bound, so this plays actor_motion_1
		// through actor_motion_4.
		_animator.Play("actor_motion_" + UnityEngine.Random.Range(1, 5));
	}

	public void InitCostume(int charaid)
	{
		MUActorAppearance.Elements elements = (MUActorAppearance.Elements)MUGameManager.instance.ownUserData.favoriteActorAppearance;
		// A chara of 0 is treated as no saved favorite; for example, charaid 3 gives chara 3 and
		// costume 3, with group, separate and color set to 1.
		if (elements.chara == 0)
		{
			elements.chara = charaid;
			elements.costumeGroup = 1;
			elements.costume = charaid;
			elements.costumeSeparate = 1;
			elements.costumeColor = 1;
		}
		controller.appearance = (MUActorAppearance)elements;
		// Writing the seeded elements back means later calls see a non-zero chara and keep them.
		MUGameManager.instance.ownUserData.favoriteActorAppearance = (MUActorAppearance)elements;
	}

	public void InitCostume(MUActorAppearances ap)
	{
		controller.appearances = ap;
	}

	public void InitCostume(MUActorAppearance.Elements elem)
	{
		controller.appearance = (MUActorAppearance)elem;
	}

	private string createpath(int charaid, string path)
	{
		// Ids 0 through 6 get the same "charaname" prefix; any other id returns path unchanged.
		switch (charaid)
		{
		case 0:
			return "charaname" + path;
		case 1:
			return "charaname" + path;
		case 2:
			return "charaname" + path;
		case 3:
			return "charaname" + path;
		case 4:
			return "charaname" + path;
		case 5:
			return "charaname" + path;
		case 6:
			return "charaname" + path;
		default:
			return path;
		}
	}
}
