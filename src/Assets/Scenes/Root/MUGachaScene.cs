/*
 * Loads and runs the gacha scene. SetupScene resolves the entry data, then chains the GachaInfo
 * call, an ItemInfo call when any button names an item, the costume MasterList call and one
 * grouped resource load, reporting progress before calling completion. Loaded series are split by
 * tabId into two lists held in fields. ShowGachaDialog checks payment and records the series id,
 * and the result-screen buttons show queued dialogs from _resultCanvas one at a time before
 * leaving. coShowCreateCostumePerformance hides the scene cameras while a spawned presentation
 * object plays until the player clicks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UU;

public partial class MUGachaScene : MUScene
{
	/// <summary>
	/// Entry parameter for the scene; OnPushMoveTopMenuButton passes one built from _seriesId on to
	/// the next scene.
	/// </summary>
	public class SetupData
	{
		public readonly int seriesId;

		public SetupData()
		{
			seriesId = 0;
		}

		public SetupData(int seriesId_)
		{
			seriesId = seriesId_;
		}
	}

	public enum Mode
	{
		Top,
		Result
	}

	private const float DefaultDelayTime = 0.2f;

	private SetupData _setupData;

	[SerializeField]
	private MUCostumeGachaUIMenu _uiCanvas;

	[SerializeField]
	private MUUILoadBackground _uiBackground;

	[SerializeField]
	private MUGachaSceneTop _uiTop;

	[SerializeField]
	private MUCostumeGachaResult _resultCanvas;

	private GameObject _showObj;

	[SerializeField]
	private List<Camera> _cameraList;

	private Mode _mode;

	/// <summary>
	/// Series with tabId 1, sorted by orderNo once loading finishes.
	/// </summary>
	private List<MUCostumeGachaJWData.GachaSeriesData> _costumeGachaList;

	/// <summary>
	/// Series with any other tabId, kept in the order the server sent them.
	/// </summary>
	private List<MUCostumeGachaJWData.GachaSeriesData> _materialGachaList;

	/// <summary>
	/// Series id read from _uiTop in ShowGachaDialog and carried into the next scene's SetupData.
	/// </summary>
	private int _seriesId;

	protected override GameObject GetDialogRoot()
	{
		return _uiCanvas.GetDialogRoot();
	}

	public override string bgmName => "bgm_04";

	public override void SetupScene(object data, Action<float> progress, Action completion)
	{
		// Accepts a SetupData or a string parsed into a series id. Anything else, null included,
		// falls back to seriesId 0.
		_setupData = (data as SetupData);
		if (_setupData == null)
		{
			if (data is string str)
			{
				_setupData = new SetupData(UUExt.SafeParseInt(str));
			}
			else
			{
				_setupData = new SetupData();
			}
		}
		// Progress reaches 0.1 after GachaInfo and 0.2 in SetupScene2, and the resource load fills
		// the remaining 0.8.
		float progressValue = 0f;
		MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.CostumeGacha.GachaInfo(delegate(UUServerApi.IApi api, UUServerApi.Response responce)
		{
			MUCostumeGachaJWData.GachaTopData gachaTopData = JWData.Create<MUCostumeGachaJWData.GachaTopData>(responce.data);
			List<MUCostumeGachaJWData.GachaSeriesData> gachaSeriesList = gachaTopData.gachaSeriesList;
			List<int> itemIds = new List<int>();
			foreach (MUCostumeGachaJWData.GachaSeriesData gachaSeries in gachaSeriesList)
			{
				foreach (MUCostumeGachaJWData.GachaButtonData gachaButton in gachaSeries.gachaButtonList)
				{
					// Collects each distinct mainItemId other than 0, 1 and 2, so only those ids
					// are sent to ItemInfo.
					if (!itemIds.Contains(gachaButton.mainItemId) && gachaButton.mainItemId != 0 && gachaButton.mainItemId != 1 && gachaButton.mainItemId != 2)
					{
						itemIds.Add(gachaButton.mainItemId);
					}
				}
			}
			progressValue += 0.1f;
			progress.Invoke(progressValue);
			// When no ids remain, the ItemInfo call is skipped and setup goes straight on.
			if (itemIds.Count > 0)
			{
				MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Item.ItemInfo(delegate(UUServerApi.IApi api2, UUServerApi.Response responce2)
				{
					JWDataList<MUItemData> itemDataList = JWData.Create<JWDataList<MUItemData>>(responce2.data.AsDictionary(), "result");
					foreach (MUCostumeGachaJWData.GachaSeriesData gachaSeries in gachaSeriesList)
					{
						foreach (MUCostumeGachaJWData.GachaButtonData gachaButton in gachaSeries.gachaButtonList)
						{
							// Attaches item data to every button using that item. ShowGachaDialog
							// relies on itemData to choose ticket payment over tacarat.
							foreach (MUItemData itemData in itemDataList)
							{
								if (itemData.itemId == gachaButton.mainItemId)
								{
									gachaButton.SetItemData(itemData);
								}
							}
						}
					}
					SetupScene2(progressValue, gachaSeriesList, progress, completion);
				}, itemIds));
			}
			else
			{
				SetupScene2(progressValue, gachaSeriesList, progress, completion);
			}
		}));
	}

	private void SetupScene2(float progressValue, List<MUCostumeGachaJWData.GachaSeriesData> gachaSeriesList, Action<float> progress, Action completion)
	{
		progressValue += 0.1f;
		progress(progressValue);
		List<int> cosIdList = new List<int>();
		foreach (MUCostumeGachaJWData.GachaSeriesData gachaSeries in gachaSeriesList)
		{
			foreach (MUCostumeGachaJWData.GachaMainCostumeData.CostumeIdListData costumeIdList in gachaSeries.mainCostumeData.costumeIds)
			{
				// Only the first id of each costume id list is requested, and an id shared by
				// several series is sent once.
				if (!cosIdList.Contains(costumeIdList.costumeIdList[0]))
				{
					cosIdList.Add(costumeIdList.costumeIdList[0]);
				}
			}
		}
		MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Costume.MasterList(cosIdList, delegate(UUServerApi.IApi api, UUServerApi.Response responce)
		{
			JWDataList<MUCostumeMasterData> costumeMasterList = JWData.Create<JWDataList<MUCostumeMasterData>>(responce.data);
			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
			// Background and canvas requests, one banner texture per series and the tutorial slide
			// all load as a single group.
			_uiBackground.AddResourcesRequests(requests);
			_uiCanvas.AddResourcesRequests(requests);
			Dictionary<string, Sprite> bannerSprites = new Dictionary<string, Sprite>();
			foreach (MUCostumeGachaJWData.GachaSeriesData gachaSeries in gachaSeriesList)
			{
				requests.Add(new UUResources.Request<Texture>(gachaSeries.bannerPath, delegate(UUResources.Result<Texture> result)
				{
					// Banners are keyed by path so each series can look up its sprite after the
					// group finishes.
					bannerSprites.Add(result.path, result.asset.ToSprite());
				}));
			}
			MUTutorialSlide tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Gacha, requests);
			UUResources.RequestGroup.LoadGroup(requests.ToArray(), delegate
			{
				foreach (MUCostumeGachaJWData.GachaSeriesData gachaSeries in gachaSeriesList)
				{
					if (bannerSprites.TryGetValue(gachaSeries.bannerPath, out Sprite bannerSprite))
					{
						gachaSeries.SetBannerSprite(bannerSprite);
					}
				}
				_costumeGachaList = new List<MUCostumeGachaJWData.GachaSeriesData>();
				_materialGachaList = new List<MUCostumeGachaJWData.GachaSeriesData>();
				foreach (MUCostumeGachaJWData.GachaSeriesData gachaSeries in gachaSeriesList)
				{
					if (gachaSeries.tabId == 1)
					{
						_costumeGachaList.Add(gachaSeries);
					}
					else
					{
						_materialGachaList.Add(gachaSeries);
					}
				}
				// Ascending orderNo; orders 3, 1, 2 become 1, 2, 3.
				_costumeGachaList.Sort((MUCostumeGachaJWData.GachaSeriesData a, MUCostumeGachaJWData.GachaSeriesData b) => a.orderNo - b.orderNo);
				OnPushGachaTypeButton();
				_mode = Mode.Top;
				_uiCanvas.UpdateSceneLabel("Top");
				MUTutorialSlide.Show(tutorialSlide, null);
				completion();
			}, delegate(float pv)
			{
				// Maps group progress pv in 0..1 onto 0.2..1.0; pv 0.5 reports 0.6.
				progress(0.2f + pv * 0.8f);
			});
		}));
	}

	/// <summary>
	/// Both entry points confirm through a dialog, then start the same performance for num pulls.
	/// Cancelling does nothing.
	/// </summary>
	public void ShowSingleGachaPerformance(int num)
	{
		MUCostumeGachaDialogs.ShowSingleGacha(num, delegate
		{
			StartCoroutine(coShowCreateCostumePerformance(num));
		}, delegate
		{
		});
	}

	public void ShowMultiGachaPerformance(int num)
	{
		MUCostumeGachaDialogs.ShowMultiGacha(num, delegate
		{
			StartCoroutine(coShowCreateCostumePerformance(num));
		}, delegate
		{
		});
	}

	private IEnumerator coShowCreateCostumePerformance(int num)
	{
		List<MUCostumeData> showResultList = new List<MUCostumeData>();
		MUOwnUserData userData = MUGameManager.instance.ownUserData;
		for (int i = 0; i < num; i++)
		{
			// Random.Range with int bounds excludes the upper bound, so the index stays inside the
			// cache.
			int random = UnityEngine.Random.Range(0, MUCostumeMasterData.cache.Count);
			int cosId = MUCostumeMasterData.cache.At(random).id;
			// An unowned costume is created and added to the user's costumes. An owned one gets a
			// fresh instance for display only, leaving the collection unchanged.
			MUCostumeData cosData = userData.costumes.AtId(cosId);
			if (cosData == null)
			{
				cosData = MUCostumeData.New(MUCostumeMasterData.cache.AtId(cosId));
				userData.SafeAddCostume(cosData);
				showResultList.Add(cosData);
				continue;
			}
			cosData = MUCostumeData.New(MUCostumeMasterData.cache.AtId(cosId));
			showResultList.Add(cosData);
		}
		yield return new WaitForSeconds(0.1f);
		_uiCanvas.fadeImage.enabled = true;
		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, 1f, 0f, 0f, 1f);
		yield return new WaitForSeconds(0.98f);
		// Scene cameras stay off while the presentation object, spawned at x 4000 away from the
		// scene, renders.
		foreach (Camera camera in _cameraList)
		{
			camera.gameObject.SetActive(false);
		}
		GameObject showObject = UnityEngine.Object.Instantiate(_showObj, Vector3.right * 4000f, Quaternion.identity) as GameObject;
		MUCreateCostumeCompletionManager cpManager = showObject.GetComponent<MUCreateCostumeCompletionManager>();
		cpManager.Init(showResultList[0]);
		showObject.SetActive(value: true);
		Animator anim = showObject.GetComponent<Animator>();
		// Holds the presentation until a left mouse click or tap.
		while (!UnityEngine.Input.GetMouseButtonDown(0))
		{
			AnimatorStateInfo currentAnimatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);
			yield return null;
		}
		// Waits for the presentation's own fade-out time before destroying it and restoring the
		// cameras.
		yield return new WaitForSeconds(cpManager.FadeOout());
		UnityEngine.Object.Destroy(showObject);
		foreach (Camera camera in _cameraList)
		{
			camera.gameObject.SetActive(value: true);
		}
		// Fades the overlay back, then disables it after the same 0.2 seconds.
		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, 0.2f, 0f, 1f, 0f);
		yield return new WaitForSeconds(0.2f);
		_uiCanvas.fadeImage.enabled = false;
	}

	/// <summary>
	/// On Top this leaves the scene. Otherwise it shows pending costume updates one at a time, and
	/// each dialog callback removes its entry and re-enters until the list is empty.
	/// </summary>
	public void OnPushReturnButton()
	{
		if (_mode == Mode.Top)
		{
			MUGameManager.instance.GoBackToPrevScene();
			return;
		}
		if (_resultCanvas.updateCostumeInfoList.Count != 0)
		{
			MUCostumeGachaDialogs.ShowUpdateCostume(_resultCanvas.updateCostumeInfoList[0], delegate
			{
				_resultCanvas.updateCostumeInfoList.RemoveAt(0);
				OnPushReturnButton();
			});
		}
	}

	public void OnPushMoveTopMenuButton()
	{
		// Queues drain in order: costume updates, given materials, then extra bonuses. Each dialog
		// callback removes its entry and re-enters. The change to CreateCostume happens only once
		// extraBonusList is null.
		if (_resultCanvas.updateCostumeInfoList.Count != 0)
		{
			MUCostumeGachaDialogs.ShowUpdateCostume(_resultCanvas.updateCostumeInfoList[0], delegate
			{
				_resultCanvas.updateCostumeInfoList.RemoveAt(0);
				OnPushMoveTopMenuButton();
			});
		}
		else if (_resultCanvas.givedMaterialList.Count != 0)
		{
			MUCostumeGachaDialogs.ShowCostumeMaterial(_resultCanvas.givedMaterialList[0], delegate
			{
				_resultCanvas.givedMaterialList.RemoveAt(0);
				OnPushMoveTopMenuButton();
			});
		}
		else if (_resultCanvas.extraBonusList != null)
		{
			if (_resultCanvas.extraBonusList.Count != 0)
			{
				MUCostumeGachaDialogs.ShowExtraBonus(_resultCanvas.extraBonusList[0], delegate
				{
					_resultCanvas.extraBonusList.RemoveAt(0);
					if (_resultCanvas.extraBonusList.Count == 0)
					{
						// Clears the bonus info after the last bonus has been shown.
						_resultCanvas.SetExtraBonusInfo(null);
					}
					OnPushMoveTopMenuButton();
				});
			}
		}
		else
		{
			MUGameManager.instance.ChangeScene(MUSceneID.CreateCostume, new SetupData(_seriesId), MUSceneTransitionType.QuickStar);
		}
	}

	public void OnPushGachaTypeButton(UnityEngine.UI.Toggle t = null)
	{
	}

	public void ShowGachaDialog(string title, MUCostumeGachaJWData.GachaButtonData gachaData)
	{
		// Buttons with item data pay in tickets; mainUseAmount 10 with 3 held reports 7 missing.
		// Other buttons pay in tacarat, and a shortfall offers the shop.
		if (gachaData.itemData != null)
		{
			if (gachaData.mainUseAmount > gachaData.itemData.have)
			{
				MUDialogs.Show("チケット不足", "チケットが不足しています\nあと<color=orange>" + (gachaData.mainUseAmount - gachaData.itemData.have) + "</color>枚", delegate
				{
				}, "閉じる");
				return;
			}
		}
		else if (MUGameManager.instance.ownUserData.tacarat < gachaData.mainUseAmount)
		{
			MUDialogs.Show("タカラット不足", "タカラットが不足しています", delegate
			{
				MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Takaratto, null, "閉じる");
			}, "タカラット購入へ", null, "閉じる");
			return;
		}
		// Recorded before confirmation so the result flow can return to this series.
		_seriesId = _uiTop.currentSeriesId;
		MUCostumeGachaDialogs.ShowGacha(title, gachaData, delegate
		{
			// Only COSTUME gachas start a performance on confirm.
			if (MUCostumeGachaJWData.GachaDataType.COSTUME == gachaData.gachaType)
			{
				if (gachaData.itemData != null)
				{
					StartCoroutine(coShowCreateCostumePerformance(gachaData));
				}
				else
				{
					StartCoroutine(coShowCreateCostumePerformance(gachaData));
				}
			}
		}, delegate
		{
		});
	}
}
