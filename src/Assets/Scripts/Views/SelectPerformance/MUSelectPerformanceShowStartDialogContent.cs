/*
 * Builds the confirmation dialog shown before a stage starts, with the stage icon, title, coloured
 * difficulty and ticket cost. It also shows the player's ticket count before and after paying the
 * cost.
 */
using UnityEngine;
using UnityEngine.UI;



public class MUSelectPerformanceShowStartDialogContent : MUDialogContent
{
    [SerializeField]
    private Image _element = null;

    [SerializeField]
    private Text _stageName = null;

    [SerializeField]
    private Text _difficulty = null;

    [SerializeField]
    private Text _cost = null;

    [SerializeField]
    private Text _befourAfter = null;

    public static MUSelectPerformanceShowStartDialogContent GetContent()
    {
        // Instantiates the dialog prefab from the given resource path and returns its component of
        // this type.
        return UUMonoBehaviour.InstantiateAndGetComponent<MUSelectPerformanceShowStartDialogContent>("Dialog/MUSelectPerformanceShowStartDialogContent");
    }

    public void SetContent(MUSelectPerformanceMusicUnit stageData)
    {
        _element.sprite = stageData.repertoire.stageIcon;
        _stageName.text = stageData.repertoire.music.title;
        Debug.Log(MUStageDifficulty.Infos[stageData.currentStage.difficulty].richText);
        _difficulty.text = MUStageDifficulty.Infos[stageData.currentStage.difficulty].richText;
        _cost.text = "x" + stageData.currentStage.cost.ToString();

        // Example: 10 tickets and a cost of 3 give "10→7", with the 7 in orange. Nothing clamps
        // the result, so 2 tickets and a cost of 3 show -1.
        int befour = MUGameManager.instance.ownUserData.ticket;
        var str = befour.ToString() + "→<color=orange>" + (befour - stageData.currentStage.cost).ToString() + "</color>";
        _befourAfter.text = str;
    }
}
