/*
 * Stage-start step sequence. Each index returns a step function and null past the end; the steps
 * play the animation states in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MUACGEStageStart99 : MUGameEvent
{
	List<Func<bool>> _steps;

	/// <summary>
	/// Returning null for an index past the last step is what ends the sequence.
	/// </summary>
	protected override Func<bool> GetStepFunc(int index)
	{
		return (index < _steps.Count) ? _steps[index] : null;
	}

	Animator animator
	{
		get
		{
			return this.GetComponent<Animator>();
		}
	}

	void Awake()
	{
		_steps = new List<Func<bool>>() {
			() => { return true; },
			() => { animator.Play("WhiteIn"); return true; },
			() => { animator.Play("ShowTime"); return true; }
		};
	}
}
