/*
 * Data classes that PropertyProcess binds to named keys. Each field gets a default when its key is
 * absent. Nested lists arrive as JWDataList and are copied into plain List fields. The tree runs
 * from CostumeAllDataList ("result") to per-actor CostumeDataList ("list"), to MakeCostumeData
 * ("recipe"), to NeedMaterialData. SendMakeCostumeData carries the three ids for a make request,
 * and MakedCostumeData holds the result: grade and max-level before/after pairs plus the costume
 * under the "info" key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UU;

namespace MUMakeCostumeJWData
{
    public class MakedCostumeData : JWData
    {
        private bool _gradeUp;
        private MUCostumeData _costumeData;
        private GradeData _grade;
        private MaxLevelData _maxLevel; 
        private int _givedMaterialId;

        public bool gradeUp { get { return _gradeUp; } }
        public MUCostumeData costumeData { get { return _costumeData; } }
        public GradeData grade { get { return _grade; } }
        public MaxLevelData maxLevel { get { return _maxLevel; } }
        public int givedMaterialId { get { return _givedMaterialId; } }
        
        /// <summary>
        /// The "info" key fills costumeData. grade and maxLevel are nested objects, each with its
        /// own before/after pair.
        /// </summary>
        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("gradeUp", ref _gradeUp, false);
            proc.Property("givedMaterialId", ref _givedMaterialId, 0);
            proc.DataProperty<GradeData>("grade", ref _grade, this);
            proc.DataProperty<MaxLevelData>("maxLevel", ref _maxLevel, this);
            proc.DataProperty<MUCostumeData>("info", ref _costumeData, this);
        }
        
        
        
        public class GradeData : JWData
        {
            private int _before;
            private int _after;
            
            public int before { get { return _before; } }
            public int after { get { return _after; } }
            protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
            {
                proc.Property("before", ref _before, 0);
                proc.Property("after", ref _after, 0);
            }
        }
        
        public class MaxLevelData : JWData
        {
            private int _before;
            private int _after;
            
            public int before { get { return _before; } }
            public int after { get { return _after; } }
            protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
            {
                proc.Property("before", ref _before, 0);
                proc.Property("after", ref _after, 0);
            }
        }
    }
    
    public class SendMakeCostumeData : JWData
    {
        private int costumeId;
        private int actorId;
        private int recipeId;

        /// <summary>
        /// Sets the three ids, which PropertyProcess then binds to keys of the same names.
        /// </summary>
        public SendMakeCostumeData(int costumeId_, int actorId_, int recipeId_)
        {
            costumeId = costumeId_;
            actorId = actorId_;
            recipeId = recipeId_;
        }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("costumeId", ref costumeId, 0);
            proc.Property("actorId", ref actorId, 0);
            proc.Property("recipeId", ref recipeId, 0);
        }
    }


    public class CostumeAllDataList : JWData
    {
        private List<CostumeDataList> _costumeDataList;

        public List<CostumeDataList> costumeDataList { get { return _costumeDataList; } }
        
        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            JWDataList<CostumeDataList> tempList = null;
            proc.DataProperty("result", ref tempList, this);

            // The list is created only when it is null, so if PropertyProcess runs again on the
            // same object, records are appended rather than replaced. The same pattern appears in
            // CostumeDataList and MakeCostumeData.
            if (_costumeDataList == null)
            {
                _costumeDataList = new List<CostumeDataList>();
            }

            foreach (CostumeDataList record in tempList)
            {
                _costumeDataList.Add(record);
            }
        }

        /// <summary>
        /// The loop does not stop at the first match, so the last list with that actorId wins. With
        /// two lists for actorId 5, the second is returned. It returns null when no list matches.
        /// </summary>
        public CostumeDataList GetCostumeDataList(int actorId)
        {
            CostumeDataList ret = null;
            foreach (CostumeDataList list in _costumeDataList)
            {
                if (list.actorId == actorId)
                {
                    ret = list;
                }
            }
            return ret;
        }

    }


    public class CostumeDataList : JWData
    {
        private int _actorId;
        private List<MakeCostumeData> _costumeList;

        public int actorId { get { return _actorId; } }
        public List<MakeCostumeData> costumeList { get { return _costumeList; } }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("actorId", ref _actorId, 0);

            JWDataList<MakeCostumeData> tempList = null;
            proc.DataProperty("list", ref tempList, this);

            if (_costumeList == null)
            {
                _costumeList = new List<MakeCostumeData>();
            }

            foreach (MakeCostumeData record in tempList)
            {
                _costumeList.Add(record);
            }
        }
    }
    /// <summary>
    /// One makeable costume: recipe and costume ids, rarity, resource id, name, two flags and the
    /// required materials. _spList is public and is not part of the data keys. CreateItemList
    /// assigns it.
    /// </summary>
    public class MakeCostumeData : JWData
    {
        private int _recipeid;
        private int _costumeId;
        private int _rarity;
        private string _resourceId;
        private string _name;
        private bool _haveFlg;
        private bool _limitedFlg;
        private List<NeedMaterialData> _materialList;
        public List<Sprite> _spList;
        public int recipeId { get { return _recipeid; } }
        public int costumeId { get { return _costumeId; } }
        public int rarity { get { return _rarity; } }
        public string resourceId { get { return _resourceId; } }
        public string name { get { return _name; }}
        public bool haveFlg { get { return _haveFlg; } }
        public bool limitedFlg { get { return _limitedFlg; } }
        public List<NeedMaterialData> materialList { get { return _materialList; } }
        
        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("recipeId", ref _recipeid, 0);
            proc.Property("costumeId", ref _costumeId, 0);
            proc.Property("resourceId", ref _resourceId, String.Empty);
            proc.Property("rarity", ref _rarity, 0);
            proc.Property("name", ref _name, String.Empty);
            proc.Property("haveFlg", ref _haveFlg, false);
            proc.Property("limitedFlg", ref _limitedFlg, false);

            JWDataList<NeedMaterialData> tempList = null;
            proc.DataProperty("recipe", ref tempList, this);

            if (_materialList == null)
            {
                _materialList = new List<NeedMaterialData>();
            }

            foreach (NeedMaterialData record in tempList)
            {
                _materialList.Add(record);
            }
        }

        public class NeedMaterialData : JWData
        {
            private int _itemId;
            private int _num;
            
            public int itemId { get { return _itemId; } }
            public int num { get { return _num; } }
            
            protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
            {
                proc.Property("itemId", ref _itemId, 0);
                proc.Property("num", ref _num, 0);
            }
        }

        /// <summary>
        /// Scans every sprite by name without stopping early, so the last match is returned, or
        /// null when none match. _spList must already be assigned.
        /// </summary>
        public Sprite GetSprite(string str)
        {
            Sprite ret = null;
            foreach (Sprite sp in _spList)
            {
                if (sp.name == str)
                {
                    ret = sp;
                }
            }
            return ret;

        }
    }
}
