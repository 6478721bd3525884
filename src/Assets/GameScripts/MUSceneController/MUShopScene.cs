/*
 * Runs the shop scene. SetupScene sends the lineup request and the "shop" voice situation request
 * in one batch. Its completion delegate then queues the resources for the background, the actor,
 * the voice, the menu and the tutorial slide, and loads them as one group. After loading,
 * ExtractListItem splits the lineup into per-category lists sorted by display order,
 * UpdateTopItemInfo turns each non-empty list into a top banner, and the scene's completion is
 * called. Pressing a banner opens MUShopDialog for that category, which fetches its own lineup
 * from the server.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Weltavan;
using UU;
using static Weltavan.ServerApi.SApis;

using JWData = MUShopJWData;

public class MUShopScene : MUScene
{
	[SerializeField] private MUUILoadBackground _background;
	[SerializeField] MUUIListViewController topListViewController;
	[SerializeField] MUUIMenuRef _uiMenuRef;
	[SerializeField] GameObject _dialogRootObj;
	[SerializeField] private List<MUTutorialSlideDialog.SlideInfo> _desList;
	[SerializeField] private MUUIActor2D _actor2d;

	/// <summary>
	/// Category lists are filled by ExtractListItem and read by UpdateTopItemInfo to decide which
	/// banners appear and whether they show a sale mark.
	/// </summary>
	List<JWData.MUShopLineUpData> _takarattolist = new List<JWData.MUShopLineUpData>();
	List<JWData.MUShopLineUpData> _ticketlist = new List<JWData.MUShopLineUpData>();
	List<JWData.MUShopLineUpData> _ennulist = new List<JWData.MUShopLineUpData>();
	List<JWData.MUShopLineUpData> _limituplist = new List<JWData.MUShopLineUpData>();
	List<JWData.MUShopLineUpData> _speciallist = new List<JWData.MUShopLineUpData>();
	List<JWData.MUShopLineUpData> _eventlist = new List<JWData.MUShopLineUpData>();

	/// <summary>
	/// Banner textures; each is assigned to the top entry of its matching category.
	/// </summary>
	[SerializeField] Texture ennubanar;
	[SerializeField] Texture limitbanar;
	[SerializeField] Texture musicbanar;
	[SerializeField] Texture takarattobanar;
	[SerializeField] Texture ticketbanar;
	[SerializeField] Texture eventbanar;

	/// <summary>
	/// Set by the NormalLineUp response callback and later passed to ExtractListItem from the
	/// resource-load callback in SetupScene.
	/// </summary>
	JWData.MUShopLineUpDatas datas;

	/// <summary>
	/// Stays null when the situation response does not parse, so every later use checks for null
	/// first.
	/// </summary>
	MUVoiceJWData.VoicePlayData _voicePlayData;

	protected override GameObject GetDialogRoot ()
	{
		return _dialogRootObj;
	}

	public override string bgmName {
		get {
			return "bgm_03";
		}
	}

	public override void SetupScene(object data, Action<float> progress, Action completion)
	{
		MUServerApi.instance.InvokeWWW(
			new UUServerApi.IApi[] {
			new MUServerApisShop.NormalLineUp(delegate(UUServerApi.IApi api, UUServerApi.Response responce)
				{
					// Progress reaches 0.1 after the lineup response and 0.2 after the voice
					// response; resource loading covers the rest.
					progress(0.1f);
					datas = UU.JWData.Create<JWData.MUShopLineUpDatas>(responce.data, null);
				}),
			new Weltavan.ServerApi.SApis.Voice.SituationList("shop",delegate(UUServerApi.IApi api, UUServerApi.Response responce){
				progress(0.2f);
				var situationData = MUVoiceJWData.VoiceSituationDataList.CreateWithResponseData( responce.data );
				if( situationData != null ){
					_voicePlayData = MUVoiceJWData.VoicePlayData.GetPlayData( situationData );
					// データ取得完了後キャラ設定でキャッシュ取得量が減る
					if( _voicePlayData != null ){
						// Only the entries for MUChara.ID.Mary are handed to the actor.
						_actor2d.voicePlayData = _voicePlayData.GetSTDataList( MUChara.ID.Mary );
					}
				}
			})
			},
			delegate()
				{
					// Requests are collected from every component so that they load as one group
					// with a single progress callback.
					var requests = new List<UUResources.IRequest>();
					
					_background.AddResourcesRequests( requests );
					_actor2d.AddResourcesRequests( requests );

					if( _voicePlayData != null ){
						_voicePlayData.AddResourcesRequests(requests);
					}
					
						_uiMenuRef.AddResourcesRequests( requests );
						// The returned slide handle is kept so it can be shown once the group has
						// loaded.
						var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed( MUTutorialSlide.SlideType.Shop, requests );

						UUResources.RequestGroup.LoadGroup( requests.ToArray(), delegate( UUResources.Result<UnityEngine.Object> result )
						{//ロード直後
							// The tutorial slide is shown first, then the lists are built;
							// ExtractListItem calls completion itself.
							MUTutorialSlide.Show( tutorialSlide );
							ExtractListItem(datas,completion);
						}, delegate( float pv )
						{//ロード中
							// Maps the load fraction pv (0 to 1) onto 0.2 to 1.0; for example, pv
							// 0.5 gives 0.2 + 0.4 = 0.6.
							progress( 0.2f + pv * 0.8f );
						} );
				} );
	}

	public override void StartScene ()
	{
		base.StartScene ();
		// The Normal situation voice starts only once the scene is running, after SetupScene has
		// filled the actor's voice data.
		_actor2d.PlayVoice( MUVoiceJWData.SituationType.Normal );
	}

	/// <summary>
	/// data and data.datas must be non-null. Entries whose display type is not one of the five
	/// filtered here go into no list.
	/// </summary>
	public void ExtractListItem(JWData.MUShopLineUpDatas data,Action completion)
	{
		//First,上半分
		//タカラット、エンヌ、上限UP、チケットをDisplayTypeから引っ張てくる

		//with DisplayOrderSortますね
		_takarattolist = data.datas.Where(t=>t.displaytype == JWData.DisplayType.Takaratto).ToList();
		// The comparator returns a.displayorder - b.displayorder, which sorts ascending; for
		// orders 3 and 1 it returns 2, so the item with order 1 comes first.
		_takarattolist.Sort((JWData.MUShopLineUpData a, JWData.MUShopLineUpData b) => { return a.displayorder - b.displayorder; });

		_ticketlist = data.datas.Where(t => t.displaytype == JWData.DisplayType.Ticket).ToList();
		_ticketlist.Sort((JWData.MUShopLineUpData a, JWData.MUShopLineUpData b) => { return a.displayorder - b.displayorder; });

		_ennulist = data.datas.Where(t => t.displaytype == JWData.DisplayType.Ennu).ToList();
		_ennulist.Sort((JWData.MUShopLineUpData a, JWData.MUShopLineUpData b) => { return a.displayorder - b.displayorder; });

		_limituplist = data.datas.Where(t => t.displaytype == JWData.DisplayType.Extension).ToList();
		_limituplist.Sort((JWData.MUShopLineUpData a, JWData.MUShopLineUpData b) => { return a.displayorder - b.displayorder; });

		_eventlist = data.datas.Where(t => t.displaytype == JWData.DisplayType.Event).ToList();
		_eventlist.Sort((JWData.MUShopLineUpData a, JWData.MUShopLineUpData b) => { return a.displayorder - b.displayorder; });

		// The top list is filled before completion, so the banners are in place when the scene
		// starts.
		UpdateTopItemInfo();
		completion();
	}

	/// <summary>
	/// Adds one banner per non-empty category in the fixed order event, takaratto, ticket, ennu,
	/// limit-up. For example, if only the ticket and ennu lists have items, the list view gets two
	/// entries, ticket then ennu. A banner is marked on sale if any item in its list has issale
	/// set.
	/// </summary>
	private void UpdateTopItemInfo()
	{
		var topitems = new List<MUUIListItemView.Info>();

		if(_eventlist.Count != 0)
		{
			var info = new JWData.ShopTopInfo();
			info.banarimage = eventbanar;
			// The delegate calls the category's press handler, so a banner opens the same dialog
			// as the matching button.
			info.action = delegate { OnPressEvent(); };
			if (_eventlist.Any(t => t.issale == true))
				info.issale = true;
			topitems.Add(info);
		}

		if(_takarattolist.Count != 0)
		{
			var info = new JWData.ShopTopInfo();
			info.banarimage = takarattobanar;
			info.action = delegate { OnPressTakaratto(); };
			if (_takarattolist.Any(t => t.issale == true))
				info.issale = true;
			topitems.Add( info );
		}

		if (_ticketlist.Count != 0)
		{
			var info = new JWData.ShopTopInfo();
			info.banarimage = ticketbanar;
			info.action = delegate { OnPressTicket(); };
			if (_ticketlist.Any(t => t.issale == true))
				info.issale = true;
			topitems.Add(info);
		}

		if (_ennulist.Count != 0)
		{
			var info = new JWData.ShopTopInfo();
			info.banarimage = ennubanar;
			info.action = delegate { OnPressEnnu(); };
			if (_ennulist.Any(t => t.issale == true))
				info.issale = true;
			topitems.Add(info);
		}

		if (_limituplist.Count != 0)
		{
			var info = new JWData.ShopTopInfo();
			info.banarimage = limitbanar;
			info.action = delegate { OnPressLimit(); };
			if (_limituplist.Any(t => t.issale == true))
				info.issale = true;
			topitems.Add(info);
		}

		topListViewController.SetItemInfos( topitems );
	}

	public void OnPressBackButton()
	{
		MUGameManager.instance.GoBackToPrevScene();
	}

	public void OnPressSpecial()
	{

	}

	public void OnPressTakaratto()
	{
		// For this type, ShowShopItemListDialog shows a sale-ended notice instead of an item list.
		MUShopDialog.ShowShopItemListDialog(JWData.DisplayType.Takaratto);
	}

	public void OnPressTicket()
	{
		MUShopDialog.ShowShopItemListDialog(JWData.DisplayType.Ticket);
	}

	public void OnPressEnnu()
	{
		MUShopDialog.ShowShopItemListDialog(JWData.DisplayType.Ennu);
	}

	public void OnPressMusic()
	{
		// Music purchases go to a separate scene with a fade instead of opening a dialog.
		MUGame.ChangeScene(MUSceneID.MusicPurchase, MUSceneTransitionType.Fade);
	}

	public void OnPressLimit()
	{
		MUShopDialog.ShowShopItemListDialog(JWData.DisplayType.Extension);
	}

	public void OnPressEvent()
	{
		Debug.Log("Event");
		MUShopDialog.ShowShopItemListDialog(JWData.DisplayType.Event);
	}

}
