// Spine (spine-unity runtime): a plain stand-in of the renderer (third-party; no registry serves it), written from the
// game's calls. SkeletonGraphic is a UI Graphic whose skeleton keeps its skin and whose animation state keeps the
// animations set per track; nothing is drawn and no skeleton file is read: a skin is found by name or, as the data
// is not read, made with that name; the skeleton's size is the graphic's rectangle; the data asset holds the
// graphic's material for its atlas.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
	public class Skin
	{
		public string Name { get; private set; }

		public Skin(string name)
		{
			Name = name;
		}
	}

	public class SkeletonData
	{
		public float width;
		public float height;

		public List<Skin> Skins { get; private set; }

		public SkeletonData()
		{
			Skins = new List<Skin> { new Skin("default") };
		}

		internal Skin FindSkin(string name)
		{
			foreach (var skin in Skins)
				if (skin.Name == name)
					return skin;
			return null;
		}
	}

	public class Skeleton
	{
		readonly SkeletonData _data;

		public Skin Skin { get; private set; }

		public Skeleton(SkeletonData data)
		{
			_data = data;
			Skin = data.Skins[0];
		}

		public void SetSkin(string skinName)
		{
			var skin = _data.FindSkin(skinName);
			if (skin == null)
			{
				skin = new Skin(skinName);
				_data.Skins.Add(skin);
			}
			Skin = skin;
		}

		public void SetSlotsToSetupPose()
		{
			// the slots show the set skin's attachments; there is nothing to draw here
		}
	}

	public class AnimationState
	{
		// track -> the animation set on it (its name, whether it loops)
		readonly Dictionary<int, KeyValuePair<string, bool>> _tracks = new Dictionary<int, KeyValuePair<string, bool>>();

		public void SetAnimation(int trackIndex, string animationName, bool loop)
		{
			_tracks[trackIndex] = new KeyValuePair<string, bool>(animationName, loop);
		}

		public void ClearTracks()
		{
			_tracks.Clear();
		}
	}
}

namespace Spine.Unity
{
	public class AtlasAssetBase : ScriptableObject
	{
		public Material[] materials;
	}

	public class SkeletonDataAsset : ScriptableObject
	{
		public AtlasAssetBase[] atlasAssets;
	}

	public class SkeletonGraphic : MaskableGraphic
	{
		SkeletonDataAsset _skeletonDataAsset;
		SkeletonData _skeletonData;
		Skeleton _skeleton;
		AnimationState _animationState;

		public SkeletonDataAsset skeletonDataAsset
		{
			get
			{
				if (_skeletonDataAsset == null)
				{
					var atlas = ScriptableObject.CreateInstance<AtlasAssetBase>();
					atlas.materials = new[] { material };
					_skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
					_skeletonDataAsset.atlasAssets = new[] { atlas };
				}
				return _skeletonDataAsset;
			}
		}

		public SkeletonData SkeletonData
		{
			get
			{
				if (_skeletonData == null)
				{
					_skeletonData = new SkeletonData();
					var rt = transform as RectTransform;
					if (rt != null)
					{
						_skeletonData.width = rt.rect.width;
						_skeletonData.height = rt.rect.height;
					}
				}
				return _skeletonData;
			}
		}

		public Skeleton Skeleton
		{
			get { return _skeleton ?? (_skeleton = new Skeleton(SkeletonData)); }
		}

		public AnimationState AnimationState
		{
			get { return _animationState ?? (_animationState = new AnimationState()); }
		}
	}
}
