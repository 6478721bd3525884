/*
 * Drives the 3D actor on the ranking screen. It shows or hides the actor camera, places the actor
 * and its pedestal together, and dresses the actor from costume master data. When the component
 * starts, it runs a coroutine that switches on the effect children one at a time.
 * UpdateMainCostume fetches a motion set for the chosen costume's actor and plays a bow once that
 * set arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uTools;

public class MUStoryEventRankingActor : MUBaseCanvas
{
    [SerializeField] private GameObject _effectContainer;
    [SerializeField] private MUActorController _actor;
    [SerializeField] private GameObject _pedestal;
    [SerializeField] private GameObject _showDetailContainer;
    [SerializeField] private Camera _actorCamera;

    void Start()
    {
        StartCoroutine(coShowEffects(1f));
    }

    //アクターカメラ
    public void SetDrawMode(bool isShow)
    {
        _actorCamera.gameObject.SetActive(isShow);
        ResetRotate();
        _group.blocksRaycasts = isShow;
    }
    public ulong GetId()
    {
        return _actor.appearance.id;
    }

    //エフェクト表示の基礎
    public void SetEffectEnable(bool isEnable)
    {
        _effectContainer.SetActive(isEnable);
    }
    /// <summary>
    /// Only the x and y of the local position change; the actor's current z is kept and copied to
    /// the pedestal so that both stay aligned.
    /// </summary>
    public void SetCharPosX(float x,float y)
    {
        var pos = _actor.transform.localPosition;
        _actor.transform.localPosition = new Vector3(x,y,pos.z);
        _pedestal.transform.localPosition = new Vector3(x, y, pos.z);
    }
    public void SetCharPos(Vector2 pos)
    {
        var lpos = _actor.transform.localPosition;
        _actor.transform.localPosition = new Vector3(pos.x, pos.y, lpos.z);
        _pedestal.transform.localPosition = new Vector3(pos.x, pos.y, lpos.z);
    }
    /// <summary>
    /// The camera argument is not read here; only the effect flag and the position are applied.
    /// </summary>
    public void EnableSetting(bool effect, bool camera, Vector2 pos)
    {
        SetEffectEnable(effect);
        SetCharPos(pos);
    }

    /// <summary>
    /// GetComponentInChildren&lt;Transform&gt; returns the container's own Transform, and iterating
    /// it yields its direct children. Each child is turned on, then the coroutine waits `delay`
    /// seconds, so with Start's 1f, three children appear at 0s, 1s and 2s.
    /// </summary>
    IEnumerator coShowEffects(float delay)
    {
        foreach (Transform t in _effectContainer.GetComponentInChildren<Transform>())
        {
            t.gameObject.SetActive(true);
            yield return new WaitForSeconds(delay);
        }
    }

    public void ResetRotate()
    {
        // A tween of zero duration from the current Euler angles to Vector3.zero sets the rotation
        // to identity at once.
        uTools.uTweenRotation.Begin(_actor.gameObject, _actor.gameObject.transform.rotation.eulerAngles, Vector3.zero,0f);
    }

    public void ChangeActorCostume(ulong cID)
    {
        _actor.appearance = (MUActorAppearance)cID;
    }

    private void SetDetailActive(bool isActive)
    {
        _showDetailContainer.SetActive(isActive);
    }
    
    /// <summary>
    /// A single id sets one appearance and two ids fill slots 0 and 1 of an appearances set. Any
    /// other count changes nothing. If any id has no master entry, the method returns before
    /// touching the actor.
    /// </summary>
    public void ChangeActor(List<int> costumeIds)
    {
        if (costumeIds.Count == 1)
        {
            var costumeElem = MUCostumeMasterData.cache.AtId(costumeIds[0]);
            if (costumeElem == null)
                return;

            var appearance = new MUActorAppearance.Elements(costumeElem.appearanceId);
            appearance.chara = costumeElem.actorId;
            _actor.appearance = (MUActorAppearance)appearance;
        }
        else if (costumeIds.Count == 2)
        {
            MUActorAppearances costumes = new MUActorAppearances();

            var costumeElemC = MUCostumeMasterData.cache.AtId(costumeIds[0]);
            var costumeElemD = MUCostumeMasterData.cache.AtId(costumeIds[1]);

            if (costumeElemC == null
                || costumeElemD == null)
                return;

            var appearanceC = new MUActorAppearance.Elements(costumeElemC.appearanceId);
            var appearanceD = new MUActorAppearance.Elements(costumeElemD.appearanceId);
            appearanceC.chara = costumeElemC.actorId;

            costumes[0] = (MUActorAppearance)appearanceC;
            costumes[1] = (MUActorAppearance)appearanceD;
            _actor.appearances = costumes;
        }
    }

    /// <summary>
    /// The appearance is applied at once, but the motions arrive through a callback. Override
    /// motions are set before the Bow one-shot so that the bow uses this costume actor's motion
    /// set.
    /// </summary>
    public void UpdateMainCostume(int costumeId)
    {
        var costumeElemC = MUCostumeMasterData.cache.AtId(costumeId);
        if (costumeElemC == null)
            return;
        var appearanceC = new MUActorAppearance.Elements(costumeElemC.appearanceId);
        appearanceC.chara = costumeElemC.actorId;
        _actor.appearance = (MUActorAppearance)appearanceC;
        MUActor.GetMotions(costumeElemC.actorId, result =>
        {
            _actor.actor.SetOverrideMotions(result);
            _actor.PlayOneShot(MUActor.MotionID.Bow);
        });
    }
}
