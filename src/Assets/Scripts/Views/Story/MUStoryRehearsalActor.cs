/*
 * Canvas holding the rehearsal's 3D performer and its camera. Init, SetPerformer and
 * SetPerformerCharaId assign the performer's appearance set from the user's favourite, from a
 * last-play log or from a chosen character. They then request that character's override motions,
 * which are applied to the actor in a callback. Other scripts read the current character id and
 * appearance back through the getters and switch the camera with SetCameraActive.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUStoryRehearsalActor : MUBaseCanvas
{
    [SerializeField]
    private MUActorController _performer = null;

    [SerializeField]
    private Camera _camera = null;

    /// <summary>
    /// The id is read from the current appearance, so it reflects whichever appearance set was
    /// assigned last.
    /// </summary>
    public int GetPerformerId()
    {
        return this._performer.appearance.chara;
    }

    public MUActorAppearance GetPerformerApparance()
    {
        return this._performer.appearance;
    }

    public MUActorAppearances GetPerformerApparances()
    {
        return this._performer.appearances;
    }

    public void Init()
    {
        _performer.appearances = MUGameManager.instance.ownUserData.favoriteActorAppearances;

        MUActorData actordata = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)this._performer.appearance.chara);

        int chara = this._performer.appearance.chara;
        // GetMotions delivers its result through the callback, which may run after Init has
        // returned.
        MUActor.GetMotions(chara, (MUActor.OverrideMotionDictionary result) =>
        {
              this._performer.actor.SetOverrideMotions(result);
          });
    }

    public void SetPerformerAppearance(List<int> useId)
    {
        MUActorData actordata = null;

        int chara = MUGameManager.instance.ownUserData.favoriteActorAppearance.chara;
        chara = this._performer.appearance.chara;

        MUActor.GetMotions(chara, (MUActor.OverrideMotionDictionary result) =>
        {
            this._performer.actor.SetOverrideMotions(result);
        });
    }

    public void SetPerformer(MUSelectPerformanceJWData.PlayLastLogData logData)
    {
        // A repertoireId of 0 falls back to Init's favourite appearance. Any other value restores
        // the logged performer, with appearances built from the user's costume store.
        if (logData.repertoireId != 0)
        {
            MUActorData actordata = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)logData.performerId);

            this._performer.appearances = actordata.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);

            // The character is read back from the newly assigned appearances rather than from
            // logData.performerId.
            int chara = this._performer.appearance.chara;
            Debug.Log(chara);

            MUActor.GetMotions(chara, (MUActor.OverrideMotionDictionary result) =>
            {
                this._performer.actor.SetOverrideMotions(result);
            });
        }
        else
        {
            this.Init();
        }
    }

    public void SetPerformerAppearance()
    {
    }

    public void SetPerformerCharaId(MUChara.ID charaId)
    {
        MUActorData actordata = MUGameManager.instance.ownUserData.GetActorData(charaId);

        this._performer.appearances = actordata.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
        // Unlike SetPerformer, motions here are requested for charaId directly.
        MUActor.GetMotions((int)charaId, (MUActor.OverrideMotionDictionary result) =>
        {
            this._performer.actor.SetOverrideMotions(result);
        });
    }

    /// <summary>
    /// Linear scan that returns true on the first match; an empty list gives false.
    /// </summary>
    private bool isExitId(int id, List<int> ids)
    {
        foreach (int i in ids)
        {
            if (id == i)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same test, comparing against each singer's GetId().
    /// </summary>
    private bool isExitId(int id, List<MUSelectPerformanceActorController> singerList)
    {
        foreach (MUSelectPerformanceActorController singer in singerList)
        {
            if (id == singer.GetId())
            {
                return true;
            }
        }
        return false;
    }

    public void SetCameraActive(bool isActive)
    {
        this._camera.gameObject.SetActive(isActive);
    }
}
