/*
 * Gives read-only access to an inspector-assigned BgmManager and two AudioSource fields, se and
 * voice.
 */
using UnityEngine;

public class MUADAudioManager : MonoBehaviour
{
	[SerializeField]
	private BgmManager _bgm;
	public BgmManager bgm { get { return this._bgm; } }
	[SerializeField]
	private AudioSource _se;
	public AudioSource se { get { return this._se; } }
	[SerializeField]
	private AudioSource _voice;
	public AudioSource voice { get { return this._voice; } }
}
