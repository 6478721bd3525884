/*
 * Opens a content dialog where the player picks one character from an actor list, then passes the
 * chosen id to the caller's completion callback.
 */
using System;
using UnityEngine;
using UU;

public class MUWaitingRoomDialogs : MUDialogs {

	public static void ChangeCast (int charaId, JWDataList<MUWaitingRoomJWData.ActorList> actorInfoList, Action<int> completion){
		MUWaitingRoomChangeCastDialogContent content = MUWaitingRoomChangeCastDialogContent.GetContent ();
		content.SetContent(actorInfoList, charaId);
		// Reads selectedId only when the callback runs, so it reflects the dialog's state at that
		// moment.
		Action cb = () => {
			completion(content.selectedId);
		};
		MUContentDialog.GetContentDialog(false, true)
			.ShowWithButton("キャラ選択", content, cb, "決定", () => {}, "戻る", null);
	}

}
