/*
 * Shows a confirm dialog built from the actor name and costume data. okAction runs on the first
 * button, and the second button does nothing.
 */
using UnityEngine;
using System;
using MUMakeCostumeJWData;
public class MUMakeCostumeDialogs : MUDialogs
{

    public static void ShowCreateConfirm(string actorName, MakeCostumeData costumeData, Action okAction)
    {
        var dl = MUMakeCostumeCreateConfirmDialogContent.GetContent();
        dl.SetContent(actorName, costumeData);
        MUContentDialog.GetContentDialog().ShowWithButton("作製確認", dl, okAction, "はい", (() => { }), "いいえ", null);
    }

}
