/*
 * Fills the costume parameter panel. The two-argument UpdateCostumeInfo hands the costume's
 * basedata to the view and then sets the character's name and ruby labels for the given id.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCostumeSettingParameterWindow : MonoBehaviour
{
	private MUCostumeWindowInfo.CostumeWindowInfo currentCostume;

	[SerializeField]
	private MUCostumeWindowInfo.CostumeWindow _view;

	[SerializeField]
	private Text _charactorName;

	[SerializeField]
	private Text _charactorNameRuby;

	public void UpdateCostumeInfo(MUCostumeWindowInfo.CostumeWindowInfo param, int charaid)
	{
		_view.SetInfo(param.basedata);
		UpdateCostumeInfo(charaid);
	}

	public void UpdateCostumeInfo(int charaid)
	{
		_charactorName.text = MUChara.Infos.GetName(charaid);
		_charactorNameRuby.text = GetCharactorNameRuby(charaid);
	}

	private string GetCharactorNameRuby(int charaid)
	{
		// Ruby strings are fixed for ids 1 through 8, and any other id shows the placeholder text.
		switch (charaid)
		{
		case 1:
			return "たてがみ もも";
		case 2:
			return "きたさき あやり";
		case 3:
			return "さくま ななせ";
		case 4:
			return "くろと ましろ";
		case 5:
			return "まほろば ゆら";
		case 6:
			return "こもり わおん";
		case 7:
			return "ほてい はつひ";
		case 8:
			return "みつめ なお";
		default:
			return "Charactor NameRuby";
		}
	}
}
