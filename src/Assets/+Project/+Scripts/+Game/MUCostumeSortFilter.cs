/*
 * Narrows and orders a list of costume entries for the costume list view.
 * GetSortFilteredCostumesData runs the whole pipeline: it filters by actor id, optionally by
 * costume type, then by the rarity and attribute tabs, and finally sorts by the chosen stat in the
 * chosen direction. All of these steps are driven by the integer tab ids held in a SortData.
 * SortData loads those four ids from the stored CostumeSortSetting string and writes them back
 * when Apply is called, and TabID supplies their shared numbering. A filter that keeps every entry
 * returns the very list it was given, and every sort works in place, so the caller's own list can
 * end up reordered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MUCostumeSortFilter : MonoBehaviour
{
    /// <summary>
    /// Applies only the actor and costume-type filters. With the default All type,
    /// FilterCostumesFromCostumeType keeps every entry and orders them by costume type, then id.
    /// Each kept entry is converted with as, so an entry that is not a MUUIListItemView.Info
    /// becomes a null element.
    /// </summary>
    public List<MUUIListItemView.Info> GetActorIDAndCostumeTypeSortFilteredCostumes(List<MUCostumeWindowInfo.CostumeWindowInfo> list, SortData sort, int filteractorid,MUCostumeWindowInfo.CostumeType costype = MUCostumeWindowInfo.CostumeType.All)
    {
        var filteredcostume = FilterCostumesFromActorID(list, filteractorid);
        filteredcostume = FilterCostumesFromCostumeType(filteredcostume,costype); 
        var ExChangeCostume = new List<MUUIListItemView.Info>();
        foreach (var information in filteredcostume)
        {
            ExChangeCostume.Add(information as MUUIListItemView.Info);
        }
        return ExChangeCostume;
    }

    /// <summary>
    /// Converts entries without filtering or reordering them. The result is a new list, so adding
    /// to or removing from it leaves the source list alone, but both lists hold the same entry
    /// objects.
    /// </summary>
    public List<MUUIListItemView.Info> ExChangeData(List<MUCostumeWindowInfo.CostumeWindowInfo> list)
    {
        var ExChangeCostume = new List<MUUIListItemView.Info>();
        foreach (var information in list)
        {
            ExChangeCostume.Add(information as MUUIListItemView.Info);
        }
        return ExChangeCostume;
    }

    /// <summary>
    /// The steps run in a fixed order: actor filter, type filter, rarity filter, attribute filter,
    /// then one sort. Example: with SortData's defaults (sort 1, sorttype 3, rarityfilter 10,
    /// filterattribute 15) and actor id 0, nothing is filtered out, and the list is sorted by
    /// rarity, highest first, with ties in ascending id.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> GetSortFilteredCostumesData(List<MUCostumeWindowInfo.CostumeWindowInfo> list, SortData sort,int filteractorid,MUCostumeWindowInfo.CostumeType costype = MUCostumeWindowInfo.CostumeType.All)
    {
        var filteredcostume = FilterCostumesFromActorID(list, filteractorid);
        // The type filter is skipped for All, so TypeSort's costume-type ordering is not applied
        // here, unlike in GetActorIDAndCostumeTypeSortFilteredCostumes. None still reaches
        // TypeSort.
        if (costype != MUCostumeWindowInfo.CostumeType.All)
        {
            filteredcostume = FilterCostumesFromCostumeType(filteredcostume, costype);
        }
        // Maps rarity tab ids to rarity values: RaritySS (11) keeps rarity 4, RaritySR 3,
        // RaritySR_H 2 and RaritySR_L 1. RarityAll and any unmatched id fall through to 0, which
        // keeps every entry.
        switch (sort.rarityfilter)
        {
            case (int)MUCostumeSortFilter.TabID.RaritySS:
                filteredcostume = FilterCostumeFromRarity(filteredcostume, 4);
                break;
            case (int)MUCostumeSortFilter.TabID.RaritySR:
                filteredcostume = FilterCostumeFromRarity(filteredcostume, 3);
                break;
            case (int)MUCostumeSortFilter.TabID.RaritySR_H:
                filteredcostume = FilterCostumeFromRarity(filteredcostume, 2);
                break;
            case (int)MUCostumeSortFilter.TabID.RaritySR_L:
                filteredcostume = FilterCostumeFromRarity(filteredcostume, 1);
                break;
            default:
                filteredcostume = FilterCostumeFromRarity(filteredcostume, 0);
                break;
        }
        // Attribute tabs map to MUStarAttr values. AttributeAll and any unmatched id pass None,
        // which keeps every entry.
        switch (sort.filterattribute)
        {
            case (int)MUCostumeSortFilter.TabID.AttributeSora:
                filteredcostume = FilterCostumeFromStarAttribute(filteredcostume, MUStarAttr.Sora);
                break;
            case (int)MUCostumeSortFilter.TabID.AttributeMizu:
                filteredcostume = FilterCostumeFromStarAttribute(filteredcostume, MUStarAttr.Mizu);
                break;
            case (int)MUCostumeSortFilter.TabID.AttributeHibiki:
                filteredcostume = FilterCostumeFromStarAttribute(filteredcostume, MUStarAttr.Hibiki);
                break;
            default:
                filteredcostume = FilterCostumeFromStarAttribute(filteredcostume, MUStarAttr.None);
                break;
        }
        // Chooses the stat key, and sort.sort gives the direction. An unmatched sorttype, SortNone
        // included, leaves the order the filters produced.
        switch (sort.sorttype)
        {
            case (int)MUCostumeSortFilter.TabID.SortR:
                filteredcostume = SortCostumeFromRarity(filteredcostume, sort.sort);
                break;
            case (int)MUCostumeSortFilter.TabID.SortLv:
                filteredcostume = SortCostumeFromLevel(filteredcostume, sort.sort);
                break;
            case (int)MUCostumeSortFilter.TabID.SortAll:
                filteredcostume = SortCostumeFromAllStatus(filteredcostume, sort.sort);
                break;
            case (int)MUCostumeSortFilter.TabID.SortRhythm:
                filteredcostume = SortCostumeFromRhythm(filteredcostume, sort.sort);
                break;
            case (int)MUCostumeSortFilter.TabID.SortTechnique:
                filteredcostume = SortCostumeFromTechnique(filteredcostume, sort.sort);
                break;
            case (int)MUCostumeSortFilter.TabID.SortPhysical:
                filteredcostume = SortCostumeFromPhysical(filteredcostume, sort.sort);
                break;
            case (int)MUCostumeSortFilter.TabID.SortCharisma:
                filteredcostume = SortCostumeFromCharisma(filteredcostume, sort.sort);
                break;
            default:
                break;
        }
        return filteredcostume;
    }





    /// <summary>
    /// Sorts in place with List.Sort and returns the same list. Only Ascending (2) sorts upward;
    /// any other value, including SortNone and Descending, sorts downward. Ties on rarity go by
    /// ascending id in both directions: two rarity-4 entries with ids 7 and 3 put id 3 first.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> SortCostumeFromRarity(List<MUCostumeWindowInfo.CostumeWindowInfo> list, int sort)
    {
        if (sort == (int)TabID.Ascending)
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = a.rarity - b.rarity;
                return res != 0 ? res : a.id - b.id;
            });
        }
        else
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = b.rarity - a.rarity;
                return res != 0 ? res : a.id - b.id;
            });
        }

        return list;
    }

    /// <summary>
    /// Follows the same in-place rules as SortCostumeFromRarity, keyed on currentlevel.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> SortCostumeFromLevel(List<MUCostumeWindowInfo.CostumeWindowInfo> list, int sort)
    {
        if (sort == (int)TabID.Ascending)
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b) {
                var res = a.currentlevel - b.currentlevel;
                return res != 0 ? res : a.id - b.id;
            });
        }
        else
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = b.currentlevel - a.currentlevel;
                return res != 0 ? res : a.id - b.id;
            });
        }

        return list;
    }

    /// <summary>
    /// Follows the same in-place rules, keyed on allstatus, with ties by ascending id.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> SortCostumeFromAllStatus(List<MUCostumeWindowInfo.CostumeWindowInfo> list, int sort)
    {
        if (sort == (int)TabID.Ascending)
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = a.allstatus - b.allstatus;
                return res != 0 ? res : a.id - b.id;
            });
        }
        else
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = b.allstatus - a.allstatus;
                return res != 0 ? res : a.id - b.id;
            });
        }

        return list;
    }

    /// <summary>
    /// Follows the same in-place rules, keyed on rhythm.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> SortCostumeFromRhythm(List<MUCostumeWindowInfo.CostumeWindowInfo> list, int sort)
    {
        if (sort == (int)TabID.Ascending)
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = a.rhythm - b.rhythm;
                return res != 0 ? res : a.id - b.id;
            });
        }
        else
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = b.rhythm - a.rhythm;
                return res != 0 ? res : a.id - b.id;
            });
        }

        return list;
    }

    /// <summary>
    /// Follows the same in-place rules, keyed on technique.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> SortCostumeFromTechnique(List<MUCostumeWindowInfo.CostumeWindowInfo> list, int sort)
    {
        if (sort == (int)TabID.Ascending)
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = a.technique - b.technique;
                return res != 0 ? res : a.id - b.id;
            });
        }
        else
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = b.technique - a.technique;
                return res != 0 ? res : a.id - b.id;
            });
        }

        return list;
    }

    /// <summary>
    /// Follows the same in-place rules, keyed on physical.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> SortCostumeFromPhysical(List<MUCostumeWindowInfo.CostumeWindowInfo> list, int sort)
    {
        if (sort == (int)TabID.Ascending)
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = a.physical - b.physical;
                return res != 0 ? res : a.id - b.id;
            });
        }
        else
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = b.physical - a.physical;
                return res != 0 ? res : a.id - b.id;
            });
        }

        return list;
    }

    /// <summary>
    /// Follows the same in-place rules, keyed on charisma.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> SortCostumeFromCharisma(List<MUCostumeWindowInfo.CostumeWindowInfo> list, int sort)
    {
        if (sort == (int)TabID.Ascending)
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = a.charisma - b.charisma;
                return res != 0 ? res : a.id - b.id;
            });
        }
        else
        {
            list.Sort(delegate (MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
            {
                var res = b.charisma - a.charisma;
                return res != 0 ? res : a.id - b.id;
            });
        }

        return list;
    }

    /// <summary>
    /// A rarity of 0 returns the input list itself. Any other value builds a new list of the
    /// entries whose basedata.rarity matches, keeping their relative order.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> FilterCostumeFromRarity(List<MUCostumeWindowInfo.CostumeWindowInfo> list, int rarity)
    {
        if (rarity == 0)
        {
            return list;
        }
        else
        {
            return list.Where(id => id.basedata.rarity == rarity).ToList();
        }
    }

    /// <summary>
    /// None returns the input list itself. Any other value builds a new list of the entries whose
    /// basedata.starAttr matches, keeping their order.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> FilterCostumeFromStarAttribute(List<MUCostumeWindowInfo.CostumeWindowInfo> list, MUStarAttr attr)
    {
        if (attr == MUStarAttr.None)
        {
            return list;
        }
        else
        {
            return list.Where(id => id.basedata.starAttr == attr).ToList();
        }
    }

    /// <summary>
    /// An actor id of 0 means no filter and returns the input list itself. Any other value builds a
    /// new list of the entries whose basedata.actorid equals charaid.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> FilterCostumesFromActorID(List<MUCostumeWindowInfo.CostumeWindowInfo> list, int charaid = 0)
    {
        if (charaid == 0)
        {
            return list;
        }
        else
        {
            return list.Where(id => id.basedata.actorid == charaid).ToList();
        }
    }


    /// <summary>
    /// None and All keep every entry but reorder the input list in place by costume type. Any other
    /// type returns a new list holding only that type, in input order.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> FilterCostumesFromCostumeType(List<MUCostumeWindowInfo.CostumeWindowInfo> list, MUCostumeWindowInfo.CostumeType type = MUCostumeWindowInfo.CostumeType.None)
    {
        if (type == MUCostumeWindowInfo.CostumeType.None || type == MUCostumeWindowInfo.CostumeType.All)
        {
            return TypeSort(list);
        }
        else
        {
            return list.Where(id => id.costumeType == type).ToList();
        }
    }

    /// <summary>
    /// Orders by the numeric value of the costumeType enum, with ties by ascending id, sorting the
    /// given list in place.
    /// </summary>
    public List<MUCostumeWindowInfo.CostumeWindowInfo> TypeSort(List<MUCostumeWindowInfo.CostumeWindowInfo> list)
    {
        list.Sort(delegate(MUCostumeWindowInfo.CostumeWindowInfo a, MUCostumeWindowInfo.CostumeWindowInfo b)
        {
            var res = a.costumeType - b.costumeType;
            return res != 0 ? res : a.id - b.id;
        });
        return list;
    }

    /// <summary>
    /// Holds the four tab ids that drive GetSortFilteredCostumesData. The property setters change
    /// only the in-memory values; Apply must be called to persist them.
    /// </summary>
    public class SortData : UU.JWData
    {
        [SerializeField] private int _sorttype;
        [SerializeField] private int _sort;
        [SerializeField] private int _filterattribute;
        [SerializeField] private int _rarityfilter;

        public SortData()
        {
            string data = null;
            // The stored value is comma separated in the order sort, sorttype, rarityfilter,
            // filterattribute, and it needs at least four fields for spl[3] to exist.
            if (MUStorageParam<MUConfigParam>.Read("CostumeSortSetting", out data))
            {
                string[] spl = data.Split(new char[] { ',' });
                _sort = UUExt.SafeParseInt(spl[0]);
                _sorttype = UUExt.SafeParseInt(spl[1]);
                _rarityfilter = UUExt.SafeParseInt(spl[2]);
                _filterattribute = UUExt.SafeParseInt(spl[3]);
            }
            else
            {
                // With no stored value, the defaults are a descending rarity sort with no rarity
                // or attribute filter. They are saved as "1,3,10,15" so later constructions read
                // them back.
                _sort = (int)TabID.Descending;
                _sorttype = (int)TabID.SortR;
                _rarityfilter = (int)TabID.RarityAll;
                _filterattribute = (int)TabID.AttributeAll;

                string newconfigdata = _sort + "," + _sorttype + "," + _rarityfilter + "," + _filterattribute;
                MUStorageParam<MUConfigParam>.Write("CostumeSortSetting", newconfigdata);
            }
        }

        public int sorttype
        {
            get
            {
                return _sorttype;
            }
            set
            {
                _sorttype = value;
            }
        }

        public int sort
        {
            get
            {
                return _sort;
            }
            set
            {
                _sort = value;
            }
        }

        public int filterattribute
        {
            get
            {
                return _filterattribute;
            }
            set
            {
                _filterattribute = value;
            }
        }

        public int rarityfilter
        {
            get
            {
                return _rarityfilter;
            }
            set
            {
                _rarityfilter = value;
            }
        }

        /// <summary>
        /// Writes the fields in the same order the constructor parses them. Changing the order on
        /// one side without the other would swap settings on the next load.
        /// </summary>
        public void Apply()
        {
            string newconfigdata = _sort + "," + _sorttype + "," + _rarityfilter + "," + _filterattribute;
            MUStorageParam<MUConfigParam>.Write("CostumeSortSetting", newconfigdata);
        }
    }

    /// <summary>
    /// One numbering is shared by the direction, sort, rarity and attribute tabs, so each member
    /// has a distinct int. These ints are stored in CostumeSortSetting, so inserting or reordering
    /// members changes what already-stored settings mean.
    /// </summary>
    public enum TabID
    {
        SortNone,
        Descending,
        Ascending,
        SortR,
        SortLv,
        SortAll,
        SortRhythm,
        SortTechnique,
        SortPhysical,
        SortCharisma,
        RarityAll,
        RaritySS,
        RaritySR,
        RaritySR_H,
        RaritySR_L,
        AttributeAll,
        AttributeSora,
        AttributeMizu,
        AttributeHibiki
    }
}
