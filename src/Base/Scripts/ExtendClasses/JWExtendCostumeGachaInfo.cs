/*
 * Data classes for a gacha screen, filled through JWData property processing. GachaTopData holds a
 * list of series. Each series holds buttons and a featured-costume block, which holds lists of
 * costume ids. Each PropertyProcess maps server keys onto fields. bannerSprite and itemData are
 * never read from data and stay null until their setters run.
 */
using System.Collections.Generic;
using UnityEngine;
using UU;

namespace MUCostumeGachaJWData
{
    // ガチャボタンの種類
    public enum GachaDataType
    {
        /// <summary>
        /// Parsed from its name string by EnumStringProperty in GachaButtonData.
        /// </summary>
        COSTUME,
        MATERIAL,
    }

    public class GachaTopData : JWData
    {
        List<GachaSeriesData> _gachaSeriesList;

        public List<GachaSeriesData> gachaSeriesList
        {
            get { return _gachaSeriesList; }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            // DataProperty builds the nested JWData items and passes this object as their parent.
            proc.DataProperty("gachaSeriesList", ref _gachaSeriesList, this);
        }
    }

    public class GachaSeriesData : JWData
    {
        int _seriesId;
        int _tabId;
        int _orderNo;
        string _name;
        string _bannerPath;
        List<GachaButtonData> _gachaButtonList;
        GachaMainCostumeData _mainCostumeData;
        /// <summary>
        /// Not processed from data; filled only by SetBannerSprite.
        /// </summary>
        Sprite _bannerSprite;

        public int seriesId { get { return _seriesId; } }
        // 1: 衣装タブ, それ以外: 素材タブ
        public int tabId { get { return _tabId; } }
        public int orderNo { get { return _orderNo; } }
        public string name { get { return _name; } }
        public string bannerPath { get { return _bannerPath; } }
        public List<GachaButtonData> gachaButtonList { get { return _gachaButtonList; } }
        public GachaMainCostumeData mainCostumeData { get { return _mainCostumeData; } }
        public Sprite bannerSprite { get { return _bannerSprite; } }

        public void SetBannerSprite(Sprite sprite)
        {
            _bannerSprite = sprite;
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            // Scalar keys fall back to the given defaults, 0 or string.Empty, as passed to
            // Property.
            proc.Property("seriesId", ref _seriesId, 0);
            proc.Property("tabId", ref _tabId, 0);
            proc.Property("orderNo", ref _orderNo, 0);
            proc.Property("name", ref _name, string.Empty);
            proc.Property("bannerPath", ref _bannerPath, string.Empty);
            // Nested objects are built with this series as parent, so the buttons and costume data
            // sit under it.
            proc.DataProperty("gachaButtonList", ref _gachaButtonList, this);
            proc.DataProperty("mainCostumeData", ref _mainCostumeData, this);
        }
    }

    public class GachaButtonData : JWData
    {
        int _different;
        string _name;
        int _mainItemId;
        int _mainUseAmount;
        GachaDataType _gachaType;
        /// <summary>
        /// Left out of PropertyProcess; it is set only through SetItemData.
        /// </summary>
        MUItemData _itemData;

        // サーバがガチャを引き分けるボタンの ID
        public int different { get { return _different; } }
        public string name { get { return _name; } }
        // 消費アイテム (チケット). 0 ならタカラット
        public int mainItemId { get { return _mainItemId; } }
        public int mainUseAmount { get { return _mainUseAmount; } }
        public GachaDataType gachaType { get { return _gachaType; } }
        public MUItemData itemData { get { return _itemData; } }

        public void SetItemData(MUItemData itemData)
        {
            _itemData = itemData;
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            proc.Property("different", ref _different, 0);
            proc.Property("name", ref _name, string.Empty);
            proc.Property("mainItemId", ref _mainItemId, 0);
            proc.Property("mainUseAmount", ref _mainUseAmount, 0);
            // Unlike the other fields, this one is given no explicit default.
            proc.EnumStringProperty("gachaType", ref _gachaType);
        }
    }

    // 目玉衣装 (セットは 1 着, トップスとボトムスは 2 着で 1 組)
    public class GachaMainCostumeData : JWData
    {
        List<CostumeIdListData> _costumeIds;

        public List<CostumeIdListData> costumeIds { get { return _costumeIds; } }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            // Each entry is one group of ids: one id for a set, two for a tops and bottoms pair.
            proc.DataProperty("costumeIds", ref _costumeIds, this);
        }

        public class CostumeIdListData : JWData
        {
            List<int> _costumeIdList;

            public List<int> costumeIdList { get { return _costumeIdList; } }

            protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
            {
                // A plain list of ints, read with Property, not DataProperty.
                proc.Property("costumeIdList", ref _costumeIdList);
            }
        }

        /// <summary>
        /// Plain immutable holder for one costume id, not built by JWData.
        /// </summary>
        public class CostumeData
        {
            readonly int _costumeId;

            public CostumeData(int costumeId)
            {
                _costumeId = costumeId;
            }

            public int costumeId { get { return _costumeId; } }
        }
    }
}
