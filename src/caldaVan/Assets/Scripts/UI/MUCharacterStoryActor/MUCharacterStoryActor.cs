/*
 * Loads the 2D actor for a character key into the canvas. The key is looked up in a list set in
 * the Inspector to find a resource name, and then a load request for that actor's prefab is added
 * to a shared request list. When the load succeeds, the prefab is instantiated, moved down by its
 * skeleton height, and placed under the image container.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MUCharacterStoryActor : MUBaseCanvas {

    private const string ROOT_PATH = "actor2d/";

    /// <summary>
    /// Serializable so the key-to-name pairs can be edited in the Inspector.
    /// </summary>
    [Serializable]
    public class CharaID {
        public int key;
        public string cName;
    }

    [SerializeField]private GameObject _Imagecontainer;

    [SerializeField]private List<CharaID> _charaIDList;

    public void AddResourcesRequests (List<UUResources.IRequest> requests,int key) {

        string charaName = string.Empty;
        // The whole list is scanned without stopping, so if the same key appears more than once,
        // the last match wins.
        foreach (CharaID chara in _charaIDList) {
            if (chara.key == key) {
                charaName = chara.cName;
            }
        }

        // An unknown key adds no request, so no actor is created.
        if (charaName == string.Empty) {
            return;
        }

        // The load path is built as the root folder, the character name, and the "_00100" suffix.
        requests.Add(new UUResources.Request<GameObject>(ROOT_PATH+charaName+"_00100",result => {
            if (result.code == UUResources.LoadResultCode.Success) {
                var pref = Instantiate(result.asset, Vector3.zero, Quaternion.identity) as GameObject;
                var graphic = (Spine.Unity.SkeletonGraphic)pref.GetComponent<Spine.Unity.SkeletonGraphic>();

                float charatall = graphic.SkeletonData.height + 120;

                // The actor is placed below the origin by its skeleton height plus 120; for
                // example, a height of 800 puts it at y = -920.
                pref.transform.localPosition = Vector3.up * -charatall;
                // Because the parent is set with worldPositionStays false, the local position
                // assigned above is kept relative to the container.
                pref.transform.SetParent(_Imagecontainer.transform, false);


            }
        }));
    }
}
