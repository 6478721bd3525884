/*
 * Base game event that starts its Animator on Play, stores a completion callback, and runs it on
 * Completion. By default it destroys its GameObject afterwards.
 */
using System;
using UnityEngine;

public class MUACGameEvent : UUMonoBehaviour
{
	protected Action _completion;

	protected Animator animator
	{
		get
		{
			return this.GetComponent<Animator>();
		}
	}

	protected virtual bool autoDestroy
	{
		get
		{
			return true;
		}
	}

	protected virtual void Start()
	{
		// シェーダーだけ使用できるように差し替え
		var ParticleSystemRenderers = this.GetComponentsInChildren<ParticleSystemRenderer>(true);
		foreach (var ParticleSystemRenderer in ParticleSystemRenderers)
		{
			// Reloads each particle material's shader by name, replacing it with the shader of
			// that name that Shader.Find returns.
			ParticleSystemRenderer.sharedMaterial.shader = Shader.Find(ParticleSystemRenderer.sharedMaterial.shader.name);
		}
	}

	public virtual void Play(Action completion)
	{
		var Animator = animator;
		if (Animator)
		{
			Animator.enabled = true;
			// A zero-time update applies the first animation pose at once, before the next frame.
			Animator.Update(0f);
		}

		// A later Play call overwrites the earlier callback.
		_completion = completion;
	}

	public virtual void Completion()
	{
		if (_completion != null)
		{
			_completion();
		}

		// Subclasses can override autoDestroy to keep the object after completion.
		if (autoDestroy)
		{
			Destroy(this.gameObject);
		}
	}

	protected virtual void OnDestroy()
	{
	}
}
