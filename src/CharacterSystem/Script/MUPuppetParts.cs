/*
 * Base component for character parts. On Awake it removes the part's own Animator. If no
 * SkinnedMeshRenderer is assigned, it finds one in the children and strips its shadows, probes,
 * textures and shader down to an unlit setup. It then moves the hierarchy to the IgnoreRaycast
 * layer. The nested ID struct parses and formats fixed-width string identifiers that start with
 * the prefix "chm" or "cam".
 */
using System;
using UnityEngine;

/// <summary>キャラクターを構成するパーツのクラス</summary>
public class MUPuppetParts : MonoBehaviour
{
    [SerializeField]
    protected SkinnedMeshRenderer _skinnedMeshRenderer;

    public SkinnedMeshRenderer skinnedMeshRenderer { get { return _skinnedMeshRenderer; } }

    protected virtual void Awake()
    {
        UpdateBaseSetting();
    }

    protected virtual void UpdateBaseSetting()
    {
        var animator = GetComponent<Animator>();
        // DestroyImmediate removes the Animator within this Awake rather than at the end of the
        // frame.
        if (animator != null) { DestroyImmediate(animator); }

        // Render settings are changed only for a renderer found here, so a serialized renderer
        // keeps its own settings.
        if (_skinnedMeshRenderer == null)
        {
            _skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
            UpdateSkinnedMeshRenderer(_skinnedMeshRenderer);
        }

        // Only the renderer's layer is checked, so the hierarchy is re-layered only when that
        // object is not already IgnoreRaycast.
        if (_skinnedMeshRenderer != null && _skinnedMeshRenderer.gameObject.layer != MULayer.IgnoreRaycast)
        {
            this.SetLayerToAll(MULayer.IgnoreRaycast);
        }
    }

    protected virtual void UpdateSkinnedMeshRenderer(SkinnedMeshRenderer smr)
    {
        if (smr != null)
        {
            smr.receiveShadows = false;
            smr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            smr.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
            smr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

            if (smr.materials != null)
            {
                // Reading materials gives this renderer its own material instances, so the texture
                // and shader changes do not touch shared assets.
                foreach (var m in smr.materials)
                {
                    if (m != null)
                    {
                        m.mainTexture = null;
                        m.shader = MUShader.UnlitTexture;
                    }
                }
            }
        }
    }

    [Serializable]
    public struct ID
    {
        public IDType type;
        public int groupId;
        public int id;
        public int subId;
        public int color;

        /// <summary>
        /// A "chm" string needs at least 12 characters and a "cam" string at least 10. For example,
        /// "chm001002305" gives groupId 1, id 2, subId 3 and color 5, and "cam0100207" gives
        /// groupId 1, id 2 and color 7.
        /// </summary>
        public ID(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                switch (str.Substring(0, 3))
                {
                    case "chm":
                        type = IDType.CharaModel;
                        groupId = str.Substring(3, 3).SafeParseInt();
                        id = str.Substring(6, 3).SafeParseInt();
                        subId = str.Substring(9, 1).SafeParseInt();
                        color = str.Substring(10, 2).SafeParseInt();
                        break;
                    case "cam":
                        type = IDType.CharaAccessory;
                        groupId = str.Substring(3, 2).SafeParseInt();
                        id = str.Substring(5, 3).SafeParseInt();
                        subId = 0;
                        color = str.Substring(8, 2).SafeParseInt();
                        break;
                    default:
                        type = IDType.Invalid;
                        groupId = 0;
                        id = 0;
                        subId = 0;
                        color = 0;
                        break;
                }
            }
            else
            {
                type = IDType.Invalid;
                groupId = 0;
                id = 0;
                subId = 0;
                color = 0;
            }
        }

        public override string ToString()
        {
            switch (type)
            {
                case IDType.CharaModel:
                    // Fields are zero-padded to the widths the constructor reads, so groupId 1, id
                    // 2, subId 3 and color 5 become "chm001002305" again.
                    return string.Format("chm{0:000}{1:000}{2:0}{3:00}", groupId, id, subId, color);
                case IDType.CharaAccessory:
                    return string.Format("cam{0:00}{1:000}{2:00}", groupId, id, color);
            }
            // An Invalid ID formats as the enum name, which does not parse back to any prefix.
            return string.Format("{0}", IDType.Invalid);
        }
    }

    /// <summary>ID種別</summary>
    public enum IDType
    {
        /// <summary>
        /// Invalid is the zero value, so default(ID) has type Invalid.
        /// </summary>
        Invalid,
        CharaModel,
        CharaAccessory,
    }
}
