using System;
using UnityEngine;

/// <summary>
/// ステップを順に進めるゲームイベント.
/// ステップ関数が true を返すとそのステップで待ち, NextStep (アニメーションイベント等) で次へ進む.
/// false を返すとすぐ次のステップへ進む. ステップが無くなると Completion.
/// </summary>
public class MUGameEvent : MUACGameEvent
{
	int _stepIndex = -1;

	protected virtual Func<bool> GetStepFunc(int index)
	{
		return null;
	}

	public override void Play(Action completion)
	{
		base.Play(completion);
		_stepIndex = -1;
		NextStep();
	}

	public void NextStep()
	{
		Func<bool> step;
		while ((step = GetStepFunc(++_stepIndex)) != null)
		{
			if (step())
			{
				return;
			}
		}
		Completion();
	}
}
