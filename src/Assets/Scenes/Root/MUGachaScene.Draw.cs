/*
 * Coroutine for one costume draw. It sends the draw request and waits for the parsed reply. It
 * then refreshes the tacarat balances and costume master data, and loads the completion prefab.
 * Next it fades out, turns off the scene cameras, and shows the performance until the primary
 * mouse button is pressed. Finally it destroys the performance, restores the cameras, and fades in
 * on the result screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UU;

// ガチャを引く: サーバで引き, タカラットを読み直し, 完成演出 (タッチで閉じる) の後に結果を見せる
public partial class MUGachaScene
{
	private IEnumerator coShowCreateCostumePerformance(MUCostumeGachaJWData.GachaButtonData gachaData)
	{
		MUCostumeGachaJWData.DrawCostumeData drawCostumeData = null;
		// The callbacks write into captured locals, and the coroutine polls those locals each
		// frame.
		MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.CostumeGacha.CostumeDrawing(delegate(UUServerApi.IApi api, UUServerApi.Response responce)
		{
			drawCostumeData = JWData.Create<MUCostumeGachaJWData.DrawCostumeData>(responce.data);
		}, gachaData.different));
		// The loop exits only once the callback has set drawCostumeData.
		while (drawCostumeData == null)
		{
			yield return null;
		}
		bool loaded = false;
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
			new Weltavan.ServerApi.SApis.User.TacaratInfo(delegate(UUServerApi.IApi api, UUServerApi.Response responce)
			{
				MUCostumeGachaJWData.TacaratData tacarat = JWData.Create<MUCostumeGachaJWData.TacaratData>(responce.data);
				MUGameManager.instance.ownUserData.freeTacarat = tacarat.free;
				MUGameManager.instance.ownUserData.paidTacarat = tacarat.paid;
			}, null),
			new Weltavan.ServerApi.SApis.Costume.MasterList(delegate(UUServerApi.IApi api, UUServerApi.Response responce)
			{
				// Runs inside a callback started after drawCostumeData was set; only costumes
				// flagged isNoneMasterData call UpdateMasterData.
				foreach (MUCostumeData costume in drawCostumeData.costumeList)
				{
					if (costume.isNoneMasterData)
					{
						costume.UpdateMasterData();
					}
				}
			}),
		}, delegate
		{
			// The prefab load starts only in the callback passed with both requests; loaded turns
			// true when that resource group finishes.
			UUResources.RequestGroup.LoadGroup(new UUResources.IRequest[] {
				new UUResources.Request<GameObject>(System.IO.Path.Combine("gachacutin", "costumegachacompletionmanager"), delegate(UUResources.Result<GameObject> result)
				{
					_showObj = result.asset;
				}),
			}, delegate
			{
				loaded = true;
			});
		});
		while (!loaded)
		{
			yield return null;
		}

		// The fade image goes from transparent to opaque over DefaultDelayTime, and the cameras
		// switch off only after that wait.
		_uiCanvas.fadeImage.enabled = true;
		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, DefaultDelayTime, 0f, 0f, 1f);
		yield return new WaitForSeconds(DefaultDelayTime);
		foreach (Camera camera in _cameraList)
		{
			camera.gameObject.SetActive(false);
		}
		GameObject performance = Object.Instantiate(_showObj, Vector3.right * 4000f, Quaternion.identity) as GameObject;
		MUCreateCostumeCompletionManager cpManager = performance.GetComponent<MUCreateCostumeCompletionManager>();
		// Only the first drawn costume goes to the performance; the result screen gets the full
		// lists.
		cpManager.Init(drawCostumeData.costumeList[0]);
		performance.SetActive(true);
		while (!Input.GetMouseButtonDown(0))
		{
			yield return null;
		}
		// Waits for the duration FadeOout returns before destroying the instance.
		yield return new WaitForSeconds(cpManager.FadeOout());
		Object.Destroy(performance);
		foreach (Camera camera in _cameraList)
		{
			camera.gameObject.SetActive(true);
		}

		// The result screen is set up while the fade image is still opaque; the image then fades
		// out and is disabled.
		_mode = Mode.Result;
		_uiTop.gameObject.SetActive(false);
		_resultCanvas.gameObject.SetActive(true);
		_resultCanvas.SetResultIcon(drawCostumeData.costumeList, drawCostumeData.resultDataList, drawCostumeData.extraBonusList);
		_uiCanvas.UpdateSceneLabel("Result");
		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, DefaultDelayTime, 0f, 1f, 0f);
		yield return new WaitForSeconds(DefaultDelayTime);
		_uiCanvas.fadeImage.enabled = false;
	}
}
