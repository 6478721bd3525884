/*
 * Dresses the event top screen's actor from one or two costume ids found in the costume master
 * cache. It then loads override motions for the first costume's actor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

using uTools;

public class MUStoryEventTopActor : MUBaseCanvas
{
    [SerializeField]
    private MUActorController _actor;

    [SerializeField]
    private Camera _camera;

    /// <summary>
    /// A list of exactly one id gives a single appearance, and any other count uses the first two
    /// ids as a pair. If a costume is missing from the cache, the method returns before changing
    /// the actor or loading motions.
    /// </summary>
    public void SetAppearance(List<int> costumeId)
	{
		int id = 0;
        if (costumeId.Count == 1)
        {
            var costume = MUCostumeMasterData.cache.AtId(costumeId[0]);
            if (costume == null)
            {
                return;
            }

            var a = new MUActorAppearance.Elements(costume.appearanceId);
            a.chara = costume.actorId;
            id = costume.actorId;

            _actor.appearance = a;
        }
        else
        {
            var appearances = new MUActorAppearances();

            var costume1 = MUCostumeMasterData.cache.AtId(costumeId[0]);
            var costume2 = MUCostumeMasterData.cache.AtId(costumeId[1]);
            if (costume1 == null || costume2 == null)
            {
                return;
            }

            var a1 = new MUActorAppearance.Elements(costume1.appearanceId);
            var a2 = new MUActorAppearance.Elements(costume2.appearanceId);
            // Only the first costume's chara is set, and its actorId also selects the motions.
            a1.chara = costume1.actorId;
            id = costume1.actorId;

            appearances[0] = a1;
            appearances[1] = a2;

            _actor.appearances = appearances;
        }

        MUActor.GetMotions(id,
        result =>
        {
            _actor.actor.SetOverrideMotions(result);
        });
    }

    public void SetCameraActive(bool isActive)
    {
        _camera.gameObject.SetActive(isActive);
    }
}
