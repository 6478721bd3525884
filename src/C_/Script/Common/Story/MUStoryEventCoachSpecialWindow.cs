/*
 * The special event tab window is shown or hidden by the scene manager. Its buttons fade into the
 * story event scene, ask to confirm a mission change, show the rule slides and open a reward info
 * dialog. The rule slides are built once and kept for later presses.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static UUResources;

public class MUStoryEventCoachSpecialWindow : MonoBehaviour
{
    [SerializeField] private MUStoryEventCoachMission _missionview;

    public void SetActiveWindow(bool b)
    {
        gameObject.SetActive(b);
    }

    public void OnPressEventPerformance()
    {
        MUGameManager.instance.ChangeScene(
            MUSceneID.StoryEvent,
            MUSceneTransitionType.Fade,
            MUSceneTransitionType.Fade,
            true
            );
    }

    public void OnPressChangeMission()
    {
        Debug.Log(MUGameManager.instance.ownUserData.enne);
        // The remaining enne is worked out only for the message. For example, 1200 enne shows 700.
        MUDialogs.Show("課題変更確認", "500エンヌを使用して\n現在の課題を変更しますか？\n\n変更後エンヌ:" + (MUGameManager.instance.ownUserData.enne - 500) + "\n\n<color=red>現在の課題の進行率はリセットされます</color>", () =>
        {
            MUDialogs.Show("課題変更完了", "変更しました\n[変更後の課題詳細]\n\n", () => { }, "閉じる", null);
        }, "変更する", () => { }, "変更しない", () => { });
    }

    /// <summary>
    /// Stays null until the first rule press and is reused after that.
    /// </summary>
    private List<MUTutorialSlideDialog.SlideInfo> slide = null;

    public void DummyRule()
    {
        List<string> slideId = new List<string>
        {
            "tutorial_event_01","tutorial_event_02","tutorial_event_03","tutorial_event_04"
        };

        if (slide == null)
        {
            // The list is assigned before its resources finish loading, so a second press during
            // the load takes the else branch.
            slide = new List<MUTutorialSlideDialog.SlideInfo>();
            List<IRequest> requests = new List<IRequest>();
            foreach (var str in slideId)
            {
                MUTutorialSlideDialog.SlideInfo info = new MUTutorialSlideDialog.SlideInfo();
                info.SetName(str);
                info.AddResourcesRequests(requests);
                slide.Add(info);
            }
            RequestGroup.LoadGroup(requests.ToArray(), result =>
            {
                MUTutorialSlideDialog.GetContentDialog(false, true).ShowWithButton(slide, null, null, null, null, null, null);
            });
        }
        else
        {
            MUTutorialSlideDialog.GetContentDialog(false, true).ShowWithButton(slide, null, null, null, null, null, null);
        }
    }

    public void OnPressEventrule()
    {
        DummyRule();
    }
    public void OnPressAchievereward()
    {
        MUCommonItemInfoDialogContent.Show(
            "達成報酬",
            "iti000101",
            "タカラット",
            MUItemData.ItemType.Takaratto,
            string.Empty,
            33,
            null,
            "閉じる"
        );
    }
}
