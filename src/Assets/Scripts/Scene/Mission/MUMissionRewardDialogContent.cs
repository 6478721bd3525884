/*
 * Body of the mission reward dialog: GetContent instantiates it from the named prefab path, and
 * SetContent writes the given text into its reward label.
 */
using UnityEngine;
using UnityEngine.UI;
public class MUMissionRewardDialogContent : MUDialogContent
{
	//---------------------------------------------------------------------------------------------
	//アタッチ物
	//---------------------------------------------------------------------------------------------
	[SerializeField] Text _getItemText;

	//---------------------------------------------------------------------------------------------
	//生成と破棄
	//---------------------------------------------------------------------------------------------
	public static MUMissionRewardDialogContent GetContent()
	{
		return InstantiateAndGetComponent<MUMissionRewardDialogContent>("Dialog/MUMissionRewardDialogContent");
	}

	public void SetContent(string str)
	{
		// This replaces any earlier text, so one instance can show another reward.
		_getItemText.text = str;
	}
}
