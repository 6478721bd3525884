/*
 * Fills the cast-selection dialog with one list entry per actor in the scene data and marks the
 * current actor as selected. Pressing an entry records its id as current and opens costume
 * selection. Confirming passes the edited data to the scene's UpdateActor. Cancelling opens
 * EditCastCancell, which ends in either UpdateActor or UpdateActorCancel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MUGalleryCastDialogContent : MUDialogContent
{
    [SerializeField] private MUUIListViewController _lvc;

    MUGalleryScene.GallerySceneData _setupdata;

    public static MUGalleryCastDialogContent GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUGalleryCastDialogContent>
        ("Dialog/MUGalleryCastDialogContent");
    }

    public MUGalleryScene.GallerySceneData setupdata
    {
        get
        {
            return _setupdata;
        }
    }
    public void SetContent(MUGalleryScene.GallerySceneData setupdata)
    {
        _setupdata = setupdata;

        List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();

        foreach (MUGalleryScene.GallerySceneData.ActorData actor in _setupdata.actor)
        {
            MUGalleryCastListItemView.CastInfo info = new MUGalleryCastListItemView.CastInfo(actor.actorid, actor.displayName, actor.icon);
            infos.Add(info);

            // isSelect is set after the info is added; the list holds the same object, so the flag
            // still applies.
            if(setupdata.actorInfo.currentActorId ==  actor.actorid)
            {
                info.isSelect = true;
            }
        }
        _lvc.SetItemInfos(infos);
    }

    public void SetContentCancell(MUGalleryScene.GallerySceneData setupdata)
    {
        // Restores the previous actor before rebuilding, so the highlight returns to it.
        setupdata.actorInfo.currentActorId = setupdata.actorInfo.prevActorId;    
        SetContent(setupdata);
    }

    public void OnPushCast(MUUIListViewController lvc)
    {
        MUGalleryCastListItemView.CastInfo info = lvc.selectedInfo as MUGalleryCastListItemView.CastInfo;

        // The current id changes before the costume dialog opens, so a cancel depends on
        // prevActorId to undo it.
        _setupdata.actorInfo.currentActorId = info.id;

        MUGalleryDialog.SelectCostume(_setupdata, info.id, (MUGalleryScene.GallerySceneData editeddata) =>
        {
            CallUpdateActor(editeddata);
        }, (MUGalleryScene.GallerySceneData Cancell) =>
        {
            MUGalleryDialog.EditCastCancell(Cancell, (MUGalleryScene.GallerySceneData c) =>
            {
                CallUpdateActor(c);
            }, (MUGalleryScene.GallerySceneData cancell) =>
            {
                CallUpdateActorCancell(cancell);
            });
        });
    }

    public void CallUpdateActor(MUGalleryScene.GallerySceneData data)
    {
        // Finds the active MUGalleryScene again on each call.
        FindObjectOfType<MUGalleryScene>().UpdateActor(data);
    }

    public void CallUpdateActorCancell(MUGalleryScene.GallerySceneData data)
    {
        FindObjectOfType<MUGalleryScene>().UpdateActorCancel(data);
    }
}
