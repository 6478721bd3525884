/*
 * Sets up a login-bonus animation that shows a day sprite and places up to seven item icon groups
 * at fixed spots alternating between y = 140 and y = -230. The group for the current day goes into
 * the front container and is kept, so OnStartResult can spotlight it. Every other group goes into
 * the back container.
 */
using UnityEngine;

public class MULoginBonusAnimationManager : MULoginBonusAnimationManagerBase {

    public GameObject iconContainer_f;
    public GameObject iconContainer_b;

    public UnityEngine.UI.Image dayImage;

    public Sprite[] daySprites;

    public override void Init(MULoginBonusJWData.LoginBonusData data, int index, string period, string message, AudioClip voice)
    {
        base.Init(data, index, period, message, voice);

        // index is 1-based, so day 1 selects daySprites[0].
        SetDaySprite(index - 1);
    }

    private void SetDaySprite(int day)
    {
        this.dayImage.sprite = daySprites[day];
    }

    public override void InitItem()
    {

        // Seven slots, so at most seven items can be placed before positions[i] goes out of range.
        Vector3[] positions = {
            new Vector3(-260, 140, 0), new Vector3(-108, -230, 0), new Vector3(59, 140, 0),
            new Vector3(220, -230, 0), new Vector3(378, 140, 0),   new Vector3(547, -230),
            new Vector3(695, 140, 0)
        };

        for (var i = 0; i < _items.Count; i++)
        {
            var itemIconGroup = Instantiate<GameObject>(_itemIconGroupPrefab);
            itemIconGroup.GetComponent<MULoginBonusItemIconGroup>().Init(_items[i]);

           // _index is 1-based like the day sprite; item 0 is the current one on day 1.
           if ( i == (_index - 1))
           {
               itemIconGroup.transform.parent = iconContainer_f.transform;
               _itemIconGroup = itemIconGroup;
           }
            else
            {
                itemIconGroup.transform.parent = iconContainer_b.transform;
            }

            // Setting parent keeps the world position, so the local position is assigned
            // afterwards.
            itemIconGroup.transform.localPosition = positions[i];
        }

    }


    public override void OnStartResult()
    {
        // _itemIconGroup is set only by InitItem when some item matches _index - 1, so InitItem
        // must run first.
        _itemIconGroup.GetComponent<MULoginBonusItemIconGroup>().Spotlight();
    }
}
