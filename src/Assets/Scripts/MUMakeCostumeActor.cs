/*
 * Shows a preview actor through its own camera and dresses it from costume data. SetDrawMode
 * resets the actor's rotation when showing, then starts a coroutine that waits one frame before
 * switching the camera and raycast blocking and playing a bow motion. SetCostume builds appearance
 * elements from a CostumeInfo and a character id and writes them onto the actor.
 */
using UnityEngine;
using System.Collections;


public class MUMakeCostumeActor : MUBaseCanvas {

    [SerializeField] MUActorController _actor;
    [SerializeField] Camera _camera;
    IEnumerator _co;

    public void SetDrawMode(bool isShow)
    {
        // Stopping the earlier coroutine first means that when calls come quickly, only the latest
        // delayed switch runs.
        if (_co != null) {StopCoroutine(_co);} _co = null;
        _co = coDelayShow(isShow);
        if(isShow)
        {
            _actor.transform.rotation = Quaternion.identity;
        }
        StartCoroutine(_co);
        
    }

    private IEnumerator coDelayShow(bool isShow)
    {
        // The camera, raycast blocking and bow motion change one frame after the call, not at
        // once.
        yield return null;
        _camera.gameObject.SetActive(isShow);
        _group.blocksRaycasts = isShow;
        _actor.PlayOneShot(MUActor.MotionID.Bow, 1f, 0f, -0.1f, 0f, null);
    }

    public void SetCostume(MUMakeCostumeCreateCostume.CostumeInfo info,int cId )
    {
        // A separateId of 1 sets one appearance carrying that id. Any other value fills
        // appearances[0] and appearances[1] with separate values 2 and 3, both using the same
        // group and costume ids.
        if (info.separateId == 1)
        {
            MUActorAppearance.Elements el = new MUActorAppearance.Elements();
            el.chara = cId;
            el.costumeGroup = info.groupId;
            el.costume = info.costumeId;
            el.costumeSeparate = info.separateId;
            el.costumeColor = 1;
            _actor.appearance = el;
         }
        else
        {
            MUActorAppearance.Elements cu = new MUActorAppearance.Elements();
            cu.chara = cId;
            cu.costumeGroup = info.groupId;
            cu.costume = info.costumeId;
            cu.costumeSeparate = 2;
            cu.costumeColor = 1;
            _actor.appearances[0] = cu;

            MUActorAppearance.Elements cd = new MUActorAppearance.Elements();
            cd.chara = cId;
            cd.costumeGroup = info.groupId;
            cd.costume = info.costumeId;
            cd.costumeSeparate = 3;
            cd.costumeColor = 1;
            _actor.appearances[1] = cd;
        }
    }

}
