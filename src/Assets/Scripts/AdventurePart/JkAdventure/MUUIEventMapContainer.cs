/*
 * Hands the first event map that reports not interactable to the main menu manager. It subscribes
 * that map's ChangeScene to the static MoveScene event and stores the map's local position as the
 * move target, and _ismoveScene limits this to one map, once.
 */
using UnityEngine;
using System.Collections.Generic;

public class MUUIEventMapContainer : MonoBehaviour {

    [SerializeField]
    List<MUBaseScene> _eventMapList;

    bool _ismoveScene;

    // Use this for initialization
    void Start () {
        _ismoveScene = false;
    }

    void Update () {

        foreach (var data in _eventMapList) {

            if (data.GetInteractable()) {
                continue;
            }

            if (_ismoveScene) {
                continue;
            }

            MUUIMainMenuManager.MoveScene += data.ChangeScene;
            MUUIMainMenuManager._targetPos = data.gameObject.transform.localPosition;
            _ismoveScene = true;
        }
    }
}
