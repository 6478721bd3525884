/*
 * Builds and refreshes the list of the user's owned costumes for the reinforcement screen,
 * filtered by character and costume type. AddResourcesRequests creates one CostumeWindowInfo per
 * owned costume in the shared _costumes list and queues an icon load for each. It has to run
 * before Init, since every refresh reads only _costumes. Init, TypeChange and CharaChange set the
 * current actor id or category, then clear the list view and refill it through the sort filter
 * with the current actor, category and sort data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UU;

public class MUCostumeReinforceCostumeListWindow : MonoBehaviour {

	[SerializeField]
	GameObject _windowobject;

	[SerializeField]
	MUUIListViewController _listview;

    [SerializeField]
    private MUUICharactorTabButton[] tabs;

	int currentactorid;

	[SerializeField]
	MUUIToggleGroup tg;

	MUCostumeWindowInfo.CostumeType currentCostumeCategory;

    [SerializeField]
    MUCostumeSortFilter _sort;

    MUCostumeSortFilter.SortData _sortdata;

    /// <summary>
    /// The as cast yields null when nothing is selected or the selection is another Info type.
    /// </summary>
    public MUCostumeWindowInfo.CostumeWindowInfo selectedcontent{
		get{ return _listview.selectedInfo as MUCostumeWindowInfo.CostumeWindowInfo;}
	}

	public void Init(int actorid)
	{
		currentactorid = actorid;
		currentCostumeCategory = MUCostumeWindowInfo.CostumeType.All;
   
        // A new SortData on every Init, so sort settings from an earlier opening are not carried
        // over.
        _sortdata = new MUCostumeSortFilter.SortData();

        _listview.SetItemInfos(null);
        _listview.SetItemInfos(_sort.GetActorIDAndCostumeTypeSortFilteredCostumes(_costumes,_sortdata,currentactorid, currentCostumeCategory));

        MUUICharactorTabButton t = this.tabs.FirstOrDefault(id => (int)id.charactorID == currentactorid);

		// The button index is one less than the actor id, so actor 1 selects button 0.
		tg.InitButtons(actorid - 1);

	}

	/// <summary>
	/// Filled only by AddResourcesRequests and never cleared, so each call to it appends another
	/// full set of costumes.
	/// </summary>
	List<MUCostumeWindowInfo.CostumeWindowInfo> _costumes  = new List<MUCostumeWindowInfo.CostumeWindowInfo>();

	public void AddResourcesRequests(List<UUResources.IRequest> requests)
	{
		var costumes = MUGameManager.instance.ownUserData.costumes;

		foreach( var c in costumes){

			var info = new MUCostumeWindowInfo.CostumeWindowInfo(c,0);
			// The icon sprite is set only if the load succeeds; on failure costumeIconImage keeps
			// whatever it had.
			requests.Add(new UUResources.Request<Texture2D>(
				Path.Combine("icon",GetResourceid(c)),
				(result)=>{
					
					if (result.code == UUResources.ResultCode.Success)
					{
						info.costumeIconImage = result.asset.ToSprite();
					}

				},
				null
			));

			// The info is listed at once, before its icon load finishes, so rows can be drawn
			// before the icon arrives.
			_costumes.Add(info);
		}
	}

	public string GetResourceid (MUCostumeData basedata)
	{
		// D9 pads to at least nine digits without cutting longer ids: appearanceId 1234 gives
		// "ch000001234".
		var id = string.Format("{0:D9}", basedata.appearanceId);
		return "ch" +id;
	}


	public void UpdateItems()
	{
		var costumes = MUGameManager.instance.ownUserData.costumes;

        _listview.SetItemInfos(null);
        _listview.SetItemInfos(_sort.GetActorIDAndCostumeTypeSortFilteredCostumes(_costumes,_sortdata,currentactorid,currentCostumeCategory));

    }

    public void Show(bool active)
	{
		_windowobject.SetActive(active);
	}


    /// <summary>
    /// 衣装タイプを変更した際の処理
    /// </summary>
    /// <param name="type"></param>
	public void TypeChange(MUCostumeWindowInfo.CostumeType type)
	{
		// Only the category changes; actor id and sort data stay as they were.
		currentCostumeCategory = type;
		var costumes = MUGameManager.instance.ownUserData.costumes;

        _listview.SetItemInfos(null);
        _listview.SetItemInfos(_sort.GetActorIDAndCostumeTypeSortFilteredCostumes(_costumes,_sortdata,currentactorid,currentCostumeCategory));
    }

    /// <summary>
    /// キャラを変更した際の処理
    /// </summary>
    /// <param name="actorid"></param>
    public void CharaChange(int actorid)
    {
        // Only the actor changes; category and sort data stay as they were.
        currentactorid = actorid;
        var costumes = MUGameManager.instance.ownUserData.costumes;
        _listview.SetItemInfos(null);
        _listview.SetItemInfos(_sort.GetActorIDAndCostumeTypeSortFilteredCostumes(_costumes,_sortdata, currentactorid, currentCostumeCategory));
    }
}
