/*
 * Base component for a puppet accessory: it exposes its mesh root, joint node, sync nodes and the
 * accessories it requires, and changes its look through the skinned mesh renderer inherited from
 * MUPuppetParts. The texture and colour setters also switch the material to a MUShader shader.
 * Info identifies an accessory by group, id and colour with value equality, and InfoWithRequired
 * adds the accessories that must come with it. Physics members return null here for subclasses to
 * override.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>アクセサリの基底クラス</summary>
[ExecuteInEditMode]
public class MUPuppetAccessoryBase : MUPuppetParts
{
    // 表示用メッシュを格納するノード
    [SerializeField]
    protected GameObject _meshRoot;

    // アクセサリ全体を移動させるノード
    [SerializeField]
    protected GameObject _jointNode;

    // 必須アクセサリ
    [SerializeField]
    protected List<InfoWithRequired> _accessories;

    // トレイル、回転アクセサリ同期用のノード
    [SerializeField]
    protected MUPuppetSyncNode[] _syncNodes;

    // 追加素材のテクスチャー名
    [SerializeField]
    private List<string> _subTextureNames;

    public GameObject meshRoot { get { return _meshRoot; } }

    public GameObject jointNode { get { return _jointNode; } }

    public MUPuppetSyncNode[] syncNodes { get { return _syncNodes; } }

    /// <summary>
    /// Null in this base class; MUPuppetAccessoryWithPhysics overrides it, so callers must handle
    /// null.
    /// </summary>
    public virtual MUPuppet.BonePhysics physics { get { return null; } }

    public virtual List<MUPuppet.BonePhysics.JointInfo> jointInfos { get { return null; } }

    public List<InfoWithRequired> accessories { get { return _accessories; } }

    public virtual Texture texture
    {
        // Null when there is no renderer or material; otherwise the main texture of the renderer's
        // material.
        get { return _skinnedMeshRenderer != null && _skinnedMeshRenderer.material != null ? _skinnedMeshRenderer.material.mainTexture : null; }
        set
        {
            // Without a renderer and material the assignment is silently ignored; otherwise the
            // shader is also set to the unlit texture shader, replacing any additive-colour
            // shader.
            if (_skinnedMeshRenderer != null && _skinnedMeshRenderer.material != null)
            {
                _skinnedMeshRenderer.material.mainTexture = value;
                _skinnedMeshRenderer.material.shader = MUShader.UnlitTexture;
            }
        }
    }

    public List<String> subTextureNames { get { return _subTextureNames; } }

    /// <summary>
    /// idx counts extra materials only: material 0 carries the main texture, so idx 0 writes to
    /// materials[1]; if SafeGet yields null, nothing changes.
    /// </summary>
    public void SetSubTexture(int idx, Texture tex)
    {
        if (_skinnedMeshRenderer != null)
        {
            var mat = _skinnedMeshRenderer.materials.SafeGet(idx + 1);
            if (mat != null)
            {
                mat.mainTexture = tex;
                mat.shader = MUShader.UnlitTexture;
            }
        }
    }

    public Color additiveColor
    {
        set
        {
            // Setting a colour moves the material to the add-colour shader; a later texture
            // assignment switches it back to the plain unlit shader.
            if (_skinnedMeshRenderer.material.shader != MUShader.UnlitTextureAddColor) { _skinnedMeshRenderer.material.shader = MUShader.UnlitTextureAddColor; }
            _skinnedMeshRenderer.material.color = value;
        }
    }

    [Serializable]
    public class Info
    {
        [SerializeField]
        protected GroupId _groupId;

        [SerializeField]
        protected int _id;

        [SerializeField]
        protected int _color;

        public Info() { }

        public Info(GroupId groupId_, int id_, int color_)
        {
            _groupId = groupId_;
            _id = id_;
            _color = color_;
        }

        public GroupId groupId { get { return _groupId; } }

        public int id { get { return _id; } set { _id = value; } }

        public int color { get { return _color; } }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Runtime types must match, so an InfoWithRequired never equals a plain Info here, and
            // required lists are not compared.
            if (ReferenceEquals(obj, null) || GetType() != obj.GetType()) { return false; }
            var o = (Info)obj;
            return (_groupId == o._groupId && _id == o._id && _color == o._color);
        }

        public static bool operator ==(Info a, Info b)
        {
            // Unlike Equals this does not check runtime type, so an Info and an InfoWithRequired
            // with equal fields are ==.
            if (ReferenceEquals(a, b)) { return true; }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) { return false; }
            return (a._groupId == b._groupId && a._id == b._id && a._color == b._color);
        }

        public static bool operator !=(Info a, Info b)
        {
            return !(a == b);
        }
    }

    [Serializable]
    public class InfoWithRequired : Info
    {
        [SerializeField]
        private List<Info> _requiredAccessories;

        public InfoWithRequired(GroupId groupId_, int id_, int color_) : base(groupId_, id_, color_) { _requiredAccessories = null; }

        public InfoWithRequired(InfoWithRequired acc_, int color_)
        {
            _groupId = acc_._groupId;
            _id = acc_.id;
            // Colour 0 means keep acc_'s colour and copy its required list as is; the new list
            // holds the same Info instances as acc_.
            if (color_ == 0)
            {
                _color = acc_.color;

                _requiredAccessories = new List<Info>();
                foreach (var it in acc_._requiredAccessories) { _requiredAccessories.Add(it); }
            }
            else
            {
                _color = color_;

                _requiredAccessories = new List<Info>();
                // Example: color_ 5 turns required entries of colour 0 and 3 into a new Info of
                // colour 5 and the same colour-3 instance.
                foreach (var it in acc_._requiredAccessories)
                {
                    if (it.color == 0) { _requiredAccessories.Add(new Info(it.groupId, it.id, color_)); }
                    else { _requiredAccessories.Add(it); }
                }
            }
        }

        public List<Info> requiredAccessories { get { return _requiredAccessories; } }
    }

    public enum GroupId
    {
        /// <summary>
        /// Unknown is value 0, the default group of an Info built with the parameterless
        /// constructor.
        /// </summary>
        Unknown,
        C01_Hair,
        C02_Tail,
        C03_Head,
        C04_Neck,
        C05_Chest,
        C06_Back,
        C07_UpperArmR,
        C08_ArmR,
        C09_HandR,
        C10_WristR,
        C11_UpperArmL,
        C12_ArmL,
        C13_HandL,
        C14_WristL,
        C15_Hip,
        C16_ThighR,
        C17_LegR,
        C18_FootR,
        C19_AnkleR,
        C20_ThighL,
        C21_LegL,
        C22_FootL,
        C23_AnkleL,
    }
}
