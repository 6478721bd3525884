/*
 * Stage mark that reports itself as the ActionRelease element type. It keeps its target-validity
 * flag and hit slot in plain backing fields, and enlarges itself to 1.5 scale after the base
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUACSOActionRelease : MUACSOMarkWithSA
{
	bool _isValidTarget;
	MUActSlot _hitSlot;
	
	public override Weltavan.ActionPart.Stage.ElementType elementType
	{
		get
		{
			return Weltavan.ActionPart.Stage.ElementType.ActionRelease;
		}
	}

	public override bool isValidTarget
	{
		get
		{
			return _isValidTarget;
		}
		set
		{
			_isValidTarget = value;
		}
	}

	public override MUActSlot hitSlot
	{
		get
		{
			return _hitSlot;
		}
		set
		{
			_hitSlot = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		this.SetLocalScaleXY(1.5f);
	}
}
