/*
 * Controls the 3D character preview. It moves the actor and its pedestal together, and toggles the
 * effect container, the detail container and the actor camera. It also swaps the actor's
 * appearance from a packed ID. On Start it reveals the effect container's children one at a time,
 * a second apart. EnableSetting groups the effect, position and camera calls that the menu
 * canvases make after a short delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Weltavan;
using static Weltavan.ServerApi.SApis;

public class MUCreateCostumeCharacterManager : MonoBehaviour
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

    public void SetEffectEnable(bool isEnable)
    {
        _effectContainer.SetActive(isEnable);
    }

    public void SetCharPosX(float x, float y)
    {
        Vector3 currentPos = _actor.transform.localPosition;
        _actor.transform.localPosition = new Vector3(x, y, currentPos.z);
        // The pedestal gets the same x and y as the actor and reuses the actor's z, so the two
        // stay stacked.
        _pedestal.transform.localPosition = new Vector3(x, y, currentPos.z);
    }

    public void SetCharPos(Vector2 pos)
    {
        Vector3 currentPos = _actor.transform.localPosition;
        _actor.transform.localPosition = new Vector3(pos.x, pos.y, currentPos.z);
        _pedestal.transform.localPosition = new Vector3(pos.x, pos.y, currentPos.z);
    }

    public void EnableSetting(bool effect, bool camera, Vector2 pos)
    {
        SetEffectEnable(effect);
        SetCharPos(pos);
        SetCameraActive(camera);
    }

    IEnumerator coShowEffects(float delay)
    {
        // GetComponentInChildren<Transform> returns the container's own Transform, and iterating a
        // Transform yields its direct children. Each child is activated and then followed by a
        // wait of delay seconds.
        foreach (Transform t in _effectContainer.GetComponentInChildren<Transform>())
        {
            t.gameObject.SetActive(true);
            yield return new WaitForSeconds(delay);
        }
    }

    // 一時的に作っている
    public void ResetRotate()
    {
        // 3Dオブジェクトの回転をリセット
        uTools.uTweenRotation.Begin(_actor.gameObject, _actor.gameObject.transform.rotation.eulerAngles, Vector3.zero);
    }

    // 一時的に作成
    public void ChangeActorCostume(UInt64 cID)
    {
        _actor.appearance = (MUActorAppearance)cID;
    }

    /// <summary>
    /// 単純な表示物
    /// </summary>
    /// <param name="isActive"></param>
    public void SetDetailActive(bool isActive)
    {
        _showDetailContainer.SetActive(isActive);
    }

    // カメラの切り替え
    public void SetCameraActive(bool isActive)
    {
        _actorCamera.gameObject.SetActive(isActive);
        _pedestal.gameObject.SetActive(isActive);
        // Every camera toggle also tweens the actor's rotation back to zero, so the preview is
        // reset whether the camera is switched on or off.
        ResetRotate();
    }

}
