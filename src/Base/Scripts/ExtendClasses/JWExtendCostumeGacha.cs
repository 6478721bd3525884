/*
 * Turns a costume-gacha draw response into read-only objects through the JWData PropertyProcess
 * hook, where each class binds its fields to named keys on the processor it is given.
 * DrawCostumeData reads four lists: drawn costumes, per-costume effect entries, extra bonuses and
 * given-material results. Its nested EffectData, ResultData and ExtraBonus classes each parse one
 * element of those lists. TacaratData separately reads a free and a paid gem count.
 */
using System.Collections.Generic;
using UnityEngine;
using UU;

namespace MUCostumeGachaJWData
{
    public class DrawCostumeData : JWData
    {
        UU.JWDataList<MUCostumeData> _costumeList;
        List<ResultData> _resultDataList;
        List<EffectData> _effectDataList;
        List<ExtraBonus> _extraBonusList;

        public DrawCostumeData()
        {
        }

        public List<EffectData> effectDataList
        {
            get { return _effectDataList; }
        }

        public List<ResultData> resultDataList
        {
            get { return _resultDataList; }
        }

        public List<ExtraBonus> extraBonusList
        {
            get { return _extraBonusList; }
        }

        public UU.JWDataList<MUCostumeData> costumeList
        {
            get { return _costumeList; }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            // Key names differ from property names: "result" fills costumeList and
            // "givedMaterialList" fills resultDataList, so renaming a property must not change
            // these strings.
            proc.DataProperty("result", ref _costumeList, this);
            proc.DataProperty("effectList", ref _effectDataList, this);
            proc.DataProperty("extraBonus", ref _extraBonusList, this);
            // Each element of this list is parsed by ResultData, which itself reads a nested list
            // under the same "givedMaterialList" key.
            proc.DataProperty("givedMaterialList", ref _resultDataList, this);
        }

        public class EffectData : JWData
        {
            int _costumeId;
            List<string> _text;
            List<string> _voice;
            List<string> _cutin;
            List<AudioClip> _clip;
            List<Sprite> _sprite;

            public EffectData()
            {
            }

            public int costumeId
            {
                get { return _costumeId; }
            }

            public List<string> text
            {
                get { return _text; }
            }

            public List<string> voice
            {
                get { return _voice; }
            }

            public List<string> cutin
            {
                get { return _cutin; }
            }

            protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
            {
                // Effect text, voice and cut-in entries are kept as string lists bound to the
                // costume id read here, with 0 passed as the default.
                proc.Property("costumeId", ref _costumeId, 0);
                proc.Property("text", ref _text);
                proc.Property("voice", ref _voice);
                proc.Property("cutin", ref _cutin);

                // Clip and sprite lists are replaced by new empty lists on every PropertyProcess
                // call, so anything added to them earlier is dropped if the object is processed
                // again; nothing in this class adds to them.
                _clip = new List<AudioClip>();
                _sprite = new List<Sprite>();
            }

            public List<AudioClip> clip
            {
                get { return _clip; }
            }

            public List<Sprite> sprite
            {
                get { return _sprite; }
            }
        }

        public class ResultData : JWData
        {
            int _costumeId;
            int _givedCount;
            MUItemData _itemData;

            public ResultData()
            {
            }

            public int costumeId
            {
                get { return _costumeId; }
            }

            public int givedCount
            {
                get { return _givedCount; }
            }

            public MUItemData givedMaterial
            {
                get { return _itemData; }
            }

            protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
            {
                // Materials are collected into a fresh local list each time, and only the first
                // one is kept: a two-item list keeps element 0 and discards the other.
                List<MUItemData> _givedMaterialList = new List<MUItemData>();

                proc.Property("costumeId", ref _costumeId, 0);
                proc.Property("givedCount", ref _givedCount, 0);
                proc.DataProperty("givedMaterialList", ref _givedMaterialList, this);

                // An empty list leaves _itemData unchanged, so givedMaterial is null on a newly
                // built object.
                if (_givedMaterialList.Count > 0)
                {
                    _itemData = _givedMaterialList[0];
                }
            }
        }

        public class ExtraBonus : JWData
        {
            int _num;
            MUItemData _description;

            public ExtraBonus()
            {
            }

            public int num
            {
                get { return _num; }
            }

            public MUItemData description
            {
                get { return _description; }
            }

            protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
            {
                proc.Property("num", ref _num, 0);
                // The description is parsed as a nested MUItemData object, not as text.
                proc.DataProperty("description", ref _description, this);
            }
        }
    }

    #region Tacarat

    public class TacaratData : JWData
    {
        private int _free;
        private int _paid;

        public TacaratData()
        {
        }

        public int free
        {
            get { return _free; }
        }

        public int paid
        {
            get { return _paid; }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            // JSON keys freeGem and paidGem map to the free and paid properties, each with a
            // default of 0.
            proc.Property("freeGem", ref _free, 0);
            proc.Property("paidGem", ref _paid, 0);
        }
    }

    #endregion
}
