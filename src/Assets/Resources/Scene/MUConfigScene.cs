/*
 * Runs the configuration screen. It loads a background texture, restores the config content's
 * scroll value from scene data, and routes the OK, cancel, rhythm-timing and controller buttons.
 * OK and cancel both pass to the config content first, then return to the previous scene, or go to
 * Home when there is none.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Weltavan;
using static UUResources;

public class MUConfigScene : MUScene
{
	[SerializeField]
	private MUDCConfig _dcConfig;
	[SerializeField]
	private GameObject _dialogRoot;
	[SerializeField]
	private RawImage _background;

	protected override GameObject GetDialogRoot()
	{
		return this._dialogRoot;
	}

	/// <summary>
	/// If data is not null it must be a boxed float, because any other type throws on the cast.
	/// Completion runs from the group load callback, and progress receives the group's progress
	/// values.
	/// </summary>
	public override void SetupScene(object data, Action<float> progress, Action completion)
	{
		if (data != null)
		{
			this._dcConfig.contentPosition = (float)data;
		}

		List<IRequest> resourceList = new List<IRequest>();

		resourceList.Add(new Request<Texture>(Path.Combine("bg2d", "bgi_0090"), (Result<Texture> result) =>
		{
			this._background.texture = result.asset; }));

		RequestGroup.LoadGroup(resourceList.ToArray(), (Result<UnityEngine.Object> result) =>
		{
			completion();
			},
			(float pv) =>
			{
				progress(pv);
				},
		null, 16);
	}
	public void OnOk()
	{
		this._dcConfig.OnOk();
		MUDialogs.Show("設定", "設定完了しました", delegate
		{
			if (!MUGameManager.instance.GoBackToPrevScene())
			{
				MUGameManager.instance.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar, MUSceneTransitionType.Fade, true, null);
			}
		}, null, null, null, null);
	}
	public void OnCancel()
	{
		this._dcConfig.OnCancel();
		if (!MUGameManager.instance.GoBackToPrevScene())
		{
			MUGameManager.instance.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar, MUSceneTransitionType.Fade, true, null);
		}
	}
	public void OnRhythmTiming()
	{
		// Passes contentPosition as scene data, which is the same kind of value that SetupScene
		// casts back to float.
		MUGame.ChangeScene(MUSceneID.ConfigRhythmTiming, this._dcConfig.contentPosition, MUSceneTransitionType.Fade);
	}
	public void OnControllerSettings()
	{
		MUDCEditACController.Show();
	}
}
