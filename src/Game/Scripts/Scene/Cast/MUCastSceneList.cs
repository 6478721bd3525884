/*
 * Builds the cast list by queuing one portrait load per actor into a single request group, plus an
 * extra event-story entry when event data is given outside the tutorial. The per-request callbacks
 * fill two shared local lists. The group callback then sorts them, hands them to the list view and
 * wires each click to a scene change.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UU;

public class MUCastSceneList : MonoBehaviour
{
	[SerializeField]
	MUUIListViewController _lvc;

	public void AddResourcesRequests(List<UUResources.IRequest> requests, List<MUCastListJWData.ActorProfile.Info> actorInfos, MUCastListJWData.EventStoryData eventStoryData)
	{
		// Unlocked actors and the event entry collect here, while locked ones collect separately
		// so they can be appended after.
		List<MUCastListActorListItemView.ItemInfo> itemInfos = new List<MUCastListActorListItemView.ItemInfo>();
		List<MUCastListActorListItemView.ItemInfo> lockItemInfos = new List<MUCastListActorListItemView.ItemInfo>();

		List<UUResources.IRequest> rl = new List<UUResources.IRequest>();

		//チュートリアル中に表示しないように変更
		if (eventStoryData != null && MUGameManager.Tutorial.isActive == false)
		{
			// The event entry uses id 8800 and index 0, and the click handler below sends id 8800
			// to the event story scene.
			rl.Add(new UUResources.Request<Texture2D>
				(
					"charaimage/castlist_actor_8800",
					result =>
					{
						if (result.code == UUResources.ResultCode.Success)
						{
							var info = new MUCastListActorListItemView.ItemInfo(0, result.asset.ToSprite(), 8800, eventStoryData.unreadCount, true);
							itemInfos.Add(info);
						}
					}
				)
			);
		}

		foreach (var actorInfo in actorInfos)
		{
			// The copy gives each callback its own actor reference; the path string above is built
			// immediately from actorInfo.
			var lamdaInfo = actorInfo;
			rl.Add(new UUResources.Request<Texture2D>
					(
						"charaimage/castlist_actor_"+ actorInfo.actorId,
						result =>
						{
							// A failed load adds nothing, so that actor simply does not appear in
							// the list.
							if (result.code == UUResources.ResultCode.Success)
							{
								//Texture 2 DからSpriteに変更
								var info = new MUCastListActorListItemView.ItemInfo(lamdaInfo.idx, result.asset.ToSprite(), lamdaInfo.actorId, lamdaInfo.unread, lamdaInfo.unlocked);
								if (lamdaInfo.unlocked)
								{
									itemInfos.Add(info);
								}
								else
								{
									lockItemInfos.Add(info);
								}
							}
						}
					)
				);
		}

		requests.Add
		(
			new UUResources.RequestGroup
			(
				rl.ToArray(),
				result =>
				{
					// Each group is sorted by ascending index, then the locked entries go after
					// the unlocked ones: unlocked idx 3,1 and locked idx 2 end up as 1,3,2.
					itemInfos.Sort((a, b) => a.index - b.index);
					lockItemInfos.Sort((a, b) => a.index - b.index);
					itemInfos.AddRange(lockItemInfos);

					// List<T> is invariant, so the derived items are copied into a list of the
					// base info type that SetItemInfos takes.
					var itemInfos2 =  new List<MUUIListItemView.Info>();
					foreach(var item in itemInfos)
					{
						itemInfos2.Add(item);
					}
					// The click listener below is added, not replaced, each time this group
					// callback runs.
					this._lvc.SetItemInfos(itemInfos2);
					//クリックリスナーを追加
					this._lvc.onClickItem.AddListener
					(
						index =>
						{
							// The index is a position in the list just set, so it maps back to the
							// sorted order built above.
							var itemInfo = this._lvc.itemInfos[index] as MUCastListActorListItemView.ItemInfo;

							if (itemInfo.actorId == 8800)
							{
								var setupData = MUEventStoryManager.EventStorySetUpData.New(eventStoryData);

								MUGame.ChangeScene(MUSceneID.EventStory, setupData, MUSceneTransitionType.QuickStar);
							}
							else
							{
								var data = MUCharacterStoryManager.SetupData.New(itemInfo.actorId);

								MUGame.ChangeScene(MUSceneID.CharacterStory, data, MUSceneTransitionType.QuickStar);
							}
						}
					);
				}
			)
		);
	}
}
