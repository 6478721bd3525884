/*
 * Drives the profile scene. Setup runs as a chain: it fetches the costume series master list, then
 * the own profile, then loads the costume, background, UI canvas and tutorial slide requests as
 * one group. Only after that load does it initialize the top menu and show the tutorial. Setup and
 * the button handlers share _pd and _seriesList, and the handlers refresh _pd after server calls.
 * The handlers open dialogs for picking a favorite actor, renaming and editing the comment, and
 * send each change to the server.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class MUProfileManager : MUScene
{
	//--------------------------------------------------------------------
	//アタッチ
	//--------------------------------------------------------------------
	[SerializeField] MUProfileUIMenu	_uiCanvas;
	[SerializeField] MUProfileBackGround      _bgCanvas;
	[SerializeField] MUProfileTop       _topMenuCanvas;
	
	//--------------------------------------------------------------------
	//カスタム
	//--------------------------------------------------------------------
	[SerializeField]
	List<MUTutorialSlideDialog.SlideInfo>   _desList;
	//--------------------------------------------------------------------
	//インスタンス変数
	//--------------------------------------------------------------------
	MUProfileJWData.ProfileData _pd;
	/// <summary>
	/// Filled once during setup and passed unchanged to each top menu Init.
	/// </summary>
	MUCostumeSettingJWData.CostumeSettingSeriesList _seriesList;

	MUActorSelector          _actorSelector;
	
	
	protected override GameObject GetDialogRoot()
	{
		return _uiCanvas.dialogRoot;
	}
	
	public override void SetupScene(object data, Action<float> progress, Action completion)
	{
		// Created when setup starts; the favorite-actor handler waits for its loading to finish
		// before it shows the selector.
		_actorSelector = MUActorSelector.CreateAndLoadResources(transform);
		
		CallCostumeMasterDataApi(() =>{
			progress(0.1f);
			CallUserDataApi(() => {
				
				progress(0.2f);
				//各キャンバスにお渡しする
				List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
				AddCostumeTextureRequest(requests);	
			
				_bgCanvas.AddResourcesRequests(requests);
				_uiCanvas.AddResourcesRequests(requests);
				MUTutorialSlide tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Profile, requests);
				// The top menu is initialized only in the group's completion callback, and both
				// API callbacks have already run by then, so _pd and _seriesList are filled.
				UUResources.RequestGroup.LoadGroup(requests.ToArray(), (UUResources.Result<UnityEngine.Object> result) => {
					_topMenuCanvas.Init(_pd, _seriesList); //フレーム数内で　new した　プロパティが効かないようだから
					MUTutorialSlide.Show(tutorialSlide); //結果表示後
					completion();
				}, (float pv) => {
					// The two API steps report 0.1 and 0.2, and load progress fills the rest. For
					// example, pv 0.5 gives 0.2 + 0.4 = 0.6, and pv 1 gives 1.0.
					progress(0.2f + pv * 0.8f);
				}, null, 16);	
			});
			
		});
		
		
	}
	
	private void CallUserDataApi(Action completion) 
	{
		MUServerApi.instance.InvokeWWW(
			new UUServerApi.IApi[] {
			new Weltavan.ServerApi.SApis.Profile.ProfileGet(MUGameManager.instance.ownUserData.userId, (UUServerApi.IApi api, UUServerApi.Response responce) => {
				// Replaces _pd with the object found under the profile key of the response data.
				_pd = UU.JWData.Create<MUProfileJWData.ProfileData>(UU.SafeValue.AsDictionary(responce.data), "profile");
			})},
			() => {
				completion();
			}
		);
	}
	
	private void CallCostumeMasterDataApi(Action completion) 
	{
		MUServerApi.instance.InvokeWWW(
			new UUServerApi.IApi[] {
			new Weltavan.ServerApi.SApis.MUServerApisEditCostume.MasterSeriesList(new MUCostumeSettingJWData.CostumeSettingSeriesListSendData(), (UUServerApi.IApi api, UUServerApi.Response responce) => {
				_seriesList = UU.JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesList>(UU.SafeValue.AsDictionary(responce.data), "result");
			})},
			() => {
				completion();
			}
		);
	}
	
	// テクスチャのリクエストのみ
	private void CallCostumeTextureRequest(Action completion) 
	{
		//各着せ替えの必要アイテムのリクエストを追加する
		List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
		AddCostumeTextureRequest(requests);	
		
		// Loads only the costume request, with no progress callback; this refreshes the actor
		// after the favorite changes.
		UUResources.RequestGroup.LoadGroup(requests.ToArray(), (UUResources.Result<UnityEngine.Object> result) => {
			completion();
		}, null, null, 16);	
	}
	
	
	/// <summary>
	/// Builds the load request from the own user's favorite appearances. Its callback applies the
	/// loaded resources and motions to the top menu actor, so _topMenuCanvas.actor must exist when
	/// loading finishes.
	/// </summary>
	private void AddCostumeTextureRequest(List<UUResources.IRequest> requests)
	{
	// 着せ替え情報

		MUActorAppearances actorAppearances = MUGameManager.instance.ownUserData.favoriteActorAppearances;
		// 着せ替えリソース取得リクエストを追加（自動でスロットは空にしてくれる）
		requests.Add(MUActor.GetLoadRequests(actorAppearances, MUActSetData.def,
		                                     (UUResources.ResultCode code, MUActor.ResourceSet ars, MUActor.OverrideMotionDictionary motions) => {
			
			_topMenuCanvas.actor.SetAppearance(ars, motions);
		}));
		
	}
	
	/// <summary>
	/// [EVENT] キャスト三人衆をお気に入りに選択するのなり
	/// </summary> 
	public void OnPushSelectCastActorButton()
	{
		System.Action completion = () => {
			MUGameManager.Tutorial.InvokeExternalEvent("profile_SelectedFavorite");
		};
		_actorSelector.WaitLoading(() => {
			
			// Preselects the current favorite so the dialog opens on it.
			_actorSelector.selectedActor = MUGameManager.instance.ownUserData.favoriteActorId;
			MUDCActorSelector.Show(_actorSelector, () => {
				int actorId = (int)_actorSelector.selectedActor;
				// SetFavoriteActor and then ProfileGet are batched in this order. The ProfileGet
				// handler rereads the profile and copies the new favorite into the user data.
				MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]{
					new Weltavan.ServerApi.SApis.Profile.SetFavoriteActor(actorId, (UUServerApi.IApi api, UUServerApi.Response responce) => {

				}),
				new Weltavan.ServerApi.SApis.Profile.ProfileGet (MUGameManager.instance.ownUserData.userId, (UUServerApi.IApi api, UUServerApi.Response responce) => {
					MUGameManager.instance.BeginWWWProgress();
					_pd = UU.JWData.Create<MUProfileJWData.ProfileData>(UU.SafeValue.AsDictionary(responce.data), "profile");
					// Copies the server's favorite id into the own user data before the costume
					// request is rebuilt.
					MUGameManager.instance.ownUserData.favoriteActorId = (MUChara.ID)_pd.favoriteActor.actorId;
					
					// 着せ替えを更新
					CallCostumeTextureRequest(() => {

						// UIを更新する
						_topMenuCanvas.Init(_pd, _seriesList);
						_topMenuCanvas.SetMotion(actorId);
						completion();
						// The progress overlay started when the profile arrived ends only after
						// the costume refresh and the UI update.
						MUGameManager.instance.EndWWWProgress();
					});
				})
				});
			}, completion, "お気に入り選択", "設定", "閉じる");
		});
		
	}
	
	/// <summary>
	/// プレイヤー名の編集OK通知を受け取る
	/// </summary> 
	public void OnPushChangeName()
	{
		// 現在設定中のプレイヤー名を取得する
		var user = MUGameManager.instance.ownUserData;
		MUDialogs.ShowEditUserName(user.name, (string newName) => {
			
			MUServerApi.instance.InvokeWWW( new UUServerApi.IApi[] {
				new Weltavan.ServerApi.SApis.Profile.SetNickName (newName, (UUServerApi.IApi api, UUServerApi.Response responce) => {
				// Code 0 updates the cached name and then refreshes the menu, and 402 shows a
				// rejection dialog; any other code shows nothing.
				if (responce.code == 0) {
					user.name = newName;
					_topMenuCanvas.UpdateUserName();
					// プレイヤー名の変更が成功した
					MUDialogs.Show("名前変更", "　　　プレイヤー名を変更しました　　　");
				} else if (responce.code == 402) {
					// プレイヤー名の変更が失敗した
					MUDialogs.Show ("登録エラー", "不適切な表現が含まれています。");
				}
			}),},
		() => {
				
			});
		}, null, null);
	}
	
	
	/// <summary>
	/// 自己紹介の編集
	/// </summary> 
	public void OnPushEditComment()
	{
		MUProfileDialogs.ShowComment((string newComment) => {
			
			MUServerApi.instance.InvokeWWW( new UUServerApi.IApi[] {
				new Weltavan.ServerApi.SApis.Profile.SetComment (newComment, (UUServerApi.IApi api, UUServerApi.Response responce) => {
				if (responce.code == 0) {
					// On success the menu gets the new text directly and the profile is not
					// reloaded, so _pd.comment keeps its old value.
					_topMenuCanvas.UpdateComment(newComment);
					MUDialogs.Show("自己紹介編集", "　　　編集完了しました　　　");
				} else if (responce.code == 402) {
					MUDialogs.Show ("登録エラー", "不適切な表現が含まれています。");
				}
			}),},
			() => {
				
			});
		}, null, () => {
		});
		
	}

	
	/// <summary>
	/// [EVENT] 戻るボタンを押した
	/// </summary>
	public void OnPushReturnButton()
	{
		MUGameManager.instance.GoBackToPrevScene();
	}
}
