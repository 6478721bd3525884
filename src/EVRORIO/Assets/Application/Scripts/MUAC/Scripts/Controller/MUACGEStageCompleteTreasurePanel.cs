/*
 * Fills the stage-complete reward list and the friend-support area from a play result. SetData
 * builds item infos from the repeated drop rewards and happy boxes, pads the list with blank
 * sprites, and then sets up the friend's name, actor and follow buttons. FollowFriend depends on
 * the data stored by SetData, so SetData must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MUACGEStageCompleteTreasurePanel : MonoBehaviour
{
	[SerializeField]
	MUUIListViewController _treasureListView;

	[SerializeField]
	Text _friendNameText;

	[SerializeField]
	MUUIRenderImage _friendActorImage;

	[SerializeField]
	MUActorController _friendActor;

	[SerializeField]
	Image _friendFollowButtonGray;

	[SerializeField]
	MUUIButton _friendFollowButton;

	[SerializeField]
	Sprite _itemBlank;

	Weltavan.ActionPart.MUACPlayData _data;

	void Awake()
	{
		_friendFollowButtonGray.material.shader = MUShader.Custom2DGrayColor;
	}

	string GetLabel(MUGeneralItemData item)
	{
		// Gives a count label only for more than one item, so single items show no label.
		return item.num > 1 ? string.Format("x{0}", item.num) : null;
	}

	public void SetData(Weltavan.ActionPart.MUACPlayData data)
	{
		_data = data;

		var result = data.finishResponse;

		// ドロップアイテム
		var items = new List<MUUIListItemView.Info>();
		// The whole reward list is added once per drop count, so with 2 drops and 3 rewards there
		// are 6 entries.
		for (int i = 0; i < result.drop.dropCount; ++i)
		{
			// A rate above 1 uses TreasureInfo so each cell can show its multiplied count.
			// Otherwise the cells are plain general items.
			if (result.drop.dropRate > 1)
			{
				foreach (var item in result.drop.reward)
				{
					items.Add(new MUACGEStageCompleteTreasureItemView.TreasureInfo(result.drop.dropRate, item.num, GetLabel(item), item.sprite));
				}
			}
			else
			{
				foreach (var item in result.drop.reward)
				{
					items.Add(new MUUIListGeneralItemView.GeneralItemInfo(GetLabel(item), item.sprite));
				}					
			}
		}

		foreach (var box in result.happyBoxs)
		{
			items.Add(new MUUIListGeneralItemView.GeneralItemInfo(GetLabel(box), box.sprite));
		}

		// 合計8個になるように空白を追加
		if (items.Count <= 8)
		{
			// 見えている部分で完了しているので、SCROLL禁止
			_treasureListView.scrollEnabled = false;
			// With 5 items, 3 blanks are added so that 8 cells always fill the visible area.
			var blanks = 8 - items.Count;
			for (int i = 0; i < blanks; ++i)
			{
				items.Add(new MUUIListGeneralItemView.GeneralItemInfo(null, _itemBlank));
			}
		}
		else
		{
			// The number of blanks added equals the remainder. For example, 10 items leave a
			// remainder of 2, which gives 12 cells.
			var mods = items.Count % 4;
			for (int i = 0; i < mods; ++i)
			{
				items.Add(new MUUIListGeneralItemView.GeneralItemInfo(null, _itemBlank));
			}
		}

		_treasureListView.SetItemInfos(items);

		// フレンドサポートデータ
		if (data.startData.isFriendSinger)
		{
			_friendNameText.text = string.Format("{0} <size=22>ランク</size>{1}", data.startData.singerOwnerName, data.startData.singerOwnerRank);
			_friendActor.SetAppearance(result.singerARS, result.singerMotions);

			// フォロー済みならば、フォローボタンを有効にしない
			if (data.startData.isSingerFollowed)
			{
				UUExt.SetActive(_friendFollowButtonGray, true);
				_friendFollowButton.gameObject.SetActive(false);
			}
		}
		else
		{
			_friendNameText.text = "フレンドなし";
			UUExt.SetActive(_friendFollowButtonGray, true);
			_friendFollowButton.gameObject.SetActive(false);
			_friendActorImage.gameObject.SetActive(false);
		}
	}

	public void FollowFriend()
	{
		// The callback ignores the returned code. It swaps in the gray button in the same way as
		// an already-followed friend.
		MUFriendMg.Follow(_data.startData.singerOwnerId, (int code) => {

			UUExt.SetActive(_friendFollowButtonGray, true);
			_friendFollowButton.gameObject.SetActive(false);

		}, null);
	}
}
