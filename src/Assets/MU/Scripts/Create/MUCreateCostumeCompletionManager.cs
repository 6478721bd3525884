/*
 * Fills the name and rarity labels of a completion screen, either from a character ID and count or
 * from one of two costume types. FadeOout starts an alpha tween on _fadeImage and returns its
 * one-second length so the caller can wait for it.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

// 衣装作製/ガチャの完成演出 (gachacutin/costumegachacompletionmanager). 画面タッチで呼び出し側が FadeOout する
public class MUCreateCostumeCompletionManager : MonoBehaviour {

	public Animator animator;
	public Image _fadeImage;
	public Text _nameLabel;
	public Text _rarityLabel;

	// 作製したキャラクターと個数
	public void Init(ulong characterId, int num)
	{
		string cname = null;
		MUADCharacterID.characterID.TryGetValue((int)characterId, out cname);
		_nameLabel.text = (cname ?? string.Empty) + " x" + num;
		_rarityLabel.text = string.Empty;
	}

	public void Init(MUCostumeData costume)
	{
		SetLabels(costume.name, costume.rarity);
	}

	public void Init(MUMakeCostumeJWData.MakeCostumeData costume)
	{
		SetLabels(costume.name, costume.rarity);
	}

	private void SetLabels(string costumeName, int rarity)
	{
		_nameLabel.text = costumeName ?? string.Empty;
		// Rarity 3 gives "★★★"; zero or negative leaves the label empty.
		_rarityLabel.text = rarity > 0 ? new string('★', rarity) : string.Empty;
	}

	public float FadeOout()
	{
		float time = 1.0f;
		uTweenAlpha.Begin(_fadeImage.gameObject, time, 0, 0, 1.0f);
		return time;
	}
}
