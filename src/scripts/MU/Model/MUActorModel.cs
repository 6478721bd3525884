/*
 * Wraps an actor's skinned body, hand, eye and mouth renderers so callers can tint them and swap
 * their meshes and textures. A mesh swap copies another renderer's shared mesh and rebinds its
 * bones by name onto this model's own skeleton under the target renderer's root bone. Awake sets
 * the tint to black, and hand state is read from two serialized bit fields.
 */
using UnityEngine;
using System;

public class MUActorModel : MonoBehaviour
{
	[SerializeField]
	private Transform _eye;
	[SerializeField]
	private Transform _handR;

	[SerializeField]
	private SkinnedMeshRenderer[] _bodyRenderers;
	[SerializeField]
	private SkinnedMeshRenderer _handRRenderer;
	[SerializeField]
	private SkinnedMeshRenderer _handLRenderer;
	[SerializeField]
	private SkinnedMeshRenderer _eyeRenderer;
	[SerializeField]
	private SkinnedMeshRenderer _mouthRenderer;

#pragma warning disable 0169
	[SerializeField]
	private UU.IntBits4 _rightHand;
	[SerializeField]
	private UU.IntBits4 _leftHand;
#pragma warning restore


	/// <summary>
	/// Reading material gives each renderer its own material instance, so the tint reaches only
	/// this model and not other users of the shared material.
	/// </summary>
	public Color additiveColor
	{
		set
		{
			foreach (SkinnedMeshRenderer renderer in _bodyRenderers)
			{
				renderer.material.color = value;
			}
			_handRRenderer.material.color = value;
			_handLRenderer.material.color = value;
			_eyeRenderer.material.color = value;
			_mouthRenderer.material.color = value;
		}
	}
	public Transform eye { get { return _eye; } }
	public Transform handR { get { return _handR; } }

	public SkinnedMeshRenderer rightHandMeshRenderer
	{
		get { return _handRRenderer; }
		set
		{
			SetSkinnedMesh(_handRRenderer, value);
		}
	}
	public SkinnedMeshRenderer leftHandMeshRenderer
	{
		get { return _handLRenderer; }
		set
		{
			SetSkinnedMesh(_handLRenderer, value);
		}
	}

	public MUActor.HandType leftHand { get { return (MUActor.HandType)_leftHand.value; } }
	public MUActor.HandType rightHand { get { return (MUActor.HandType)_rightHand.value; } }

	/// <summary>
	/// Resets both hand values to 0, so leftHand and rightHand then return the HandType cast from
	/// 0.
	/// </summary>
	public void ClearMotionStatus()
	{
		_leftHand.value = 0;
		_rightHand.value = 0;
	}

	public int bodyRendererCount { get { return _bodyRenderers.Length; } }
	/// <summary>
	/// An index at or past the renderer count is ignored.
	/// </summary>
	public void SetBodyMesh(int no, SkinnedMeshRenderer value) { if (no < _bodyRenderers.Length) SetSkinnedMesh(_bodyRenderers[no], value); }

	public int bodyMeshCount { get { return _bodyRenderers.Length; } }
	public SkinnedMeshRenderer GetBodyMesh(int no) { return _bodyRenderers.SafeGet(no); }

	public void ClearBodyMesh()
	{
		foreach (SkinnedMeshRenderer renderer in _bodyRenderers)
		{
			SetSkinnedMesh(renderer, null);
		}
	}
	public void SetBodyTexture(int no, Texture value)
	{
		if (no < _bodyRenderers.Length)
		{
			_bodyRenderers[no].material.mainTexture = value;
			// Body slot 0 also supplies the texture for both hands, so the hands match the main
			// body part.
			if (no == 0)
			{
				_handLRenderer.material.mainTexture = value;
				_handRRenderer.material.mainTexture = value;
			}
		}
	}
	public Texture GetBodyTexture(int no) { return no<_bodyRenderers.Length ? _bodyRenderers[no].material.mainTexture : null; }
	public void ClearBodyTexture()
	{
		foreach (SkinnedMeshRenderer renderer in _bodyRenderers)
		{
			renderer.material.mainTexture = null;
		}
	}

	public Texture eyeTexture
	{
		get { return _eyeRenderer.material.mainTexture; }
		set { _eyeRenderer.material.mainTexture = value; }
	}
	public Texture mouthTexture
	{
		get { return _mouthRenderer.material.mainTexture; }
		set { _mouthRenderer.material.mainTexture = value; }
	}

	/// <summary>
	/// Given a source renderer, the target takes its mesh, switches to the add-color unlit shader
	/// with a black tint, and gets one bone per source bone, found by matching names among the
	/// transforms under its own root bone. A name with no match leaves that bone null. Given null,
	/// the mesh, material and bones are cleared.
	/// </summary>
	private static void SetSkinnedMesh(SkinnedMeshRenderer smr, SkinnedMeshRenderer newSmr)
	{
		if (newSmr != null)
		{
			smr.sharedMesh = newSmr.sharedMesh;
			smr.material.shader = MUShader.UnlitTextureAddColor;
			smr.material.color = Color.black;
			Transform[] bones = new Transform[newSmr.bones.Length];
			Transform[] cbones = smr.rootBone.GetComponentsInChildren<Transform>();
			for (int i = 0; i < newSmr.bones.Length; i++)
			{
				string name = newSmr.bones[i].name;
				bones[i] = Array.Find(cbones, c => c.name == name);
			}
			smr.bones = bones;
		}
		else
		{
			smr.sharedMesh = null;
			smr.material = null;
			smr.bones = null;
		}
	}

	// Use this for initialization
	void Awake ()
	{
		additiveColor = Color.black;
	}

}
