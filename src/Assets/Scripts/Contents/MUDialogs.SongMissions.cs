/*
 * Opens the song mission dialog and the reward and detail dialogs shown over it. Each is built
 * from a content object placed in a content dialog.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 楽曲マイソロジー(楽曲ごとのミッション)のダイアログ。
/// </summary>
public partial class MUDialogs {
	public static void ShowSongMissions(MURepertoireMissionData.MissionSetData missions, Action ok = null, Action completion = null) {
		var content = MUDCSongMissions.GetContent();
		content.SetContent(missions);
		MUContentDialog.GetContentDialog().ShowWithButton("楽曲マイソロジー", content, ok, CloseText, null, null, completion);
	}

	/// <summary>楽曲マイソロジーの上に、獲得した報酬を重ねる。</summary>
	public static void AddSongMissionRewards(List<MURepertoireMissionData.MissionData> missions) {
		var content = MUDCSongMissionRewards.GetContent();
		content.SetContent(missions);
		// Passes false, false, as AddSongMissionDetail does for the other dialog shown over the
		// mission dialog.
		MUContentDialog.GetContentDialog(false, false).ShowWithButton("報酬獲得", content, null, CloseText);
	}

	/// <summary>楽曲マイソロジーの上に、報酬を取れなかった項目の詳細を重ねる。</summary>
	public static void AddSongMissionDetail(MURepertoireMissionData.MissionData mission) {
		var content = MUDCSongMissionDetail.GetContent();
		content.SetContent(mission);
		// No title; only the detail content and a close button.
		MUContentDialog.GetContentDialog(false, false).ShowWithButton(null, content, null, CloseText);
	}
}
