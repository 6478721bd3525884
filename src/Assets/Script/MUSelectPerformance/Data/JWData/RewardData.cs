/*
 * Describes one reward item read from itemId, resourceId, num and name, and can queue a load of
 * its icon. AddResourcesRequests appends a texture request for the icon to a list the caller owns;
 * when that request completes, its callback stores a sprite in image, so image stays null until a
 * request runs and succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using UU;
using static UUResources;

namespace MUSelectPerformanceJWData {
	/// <summary>
	/// MUStageEventInfoから取るデータ
	/// </summary>
    public class RewardData : UU.JWData
    {

        [UnityEngine.SerializeField()]
        private int _itemId;

        [UnityEngine.SerializeField()]
        private int _num;

        [UnityEngine.SerializeField()]
        private string _name;
        [UnityEngine.SerializeField()]
        private string _resourceId;

        /// <summary>
        /// Not serialized or parsed; set only by the callback in AddResourcesRequests.
        /// </summary>
        private UnityEngine.Sprite _image;

        public RewardData()
        {
        }

        public int itemId
        {
            get
            {
                return _itemId;
            }
        }
        public int num
        {
            get
            {
                return _num;
            }
        }
        public string resourceId
        {
            get
            {
                return _resourceId;
            }
        }
        public string name
        {
            get
            {
                return _name;
            }
        }

        public UnityEngine.Sprite image
        {
            get
            {
                return _image;
            }
        }
        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
        {
            proc.Property("itemId", ref _itemId, 0);
            proc.Property("resourceId", ref _resourceId, string.Empty);
            proc.Property("num", ref _num, 0);
            proc.Property("name", ref _name, string.Empty);
        }
        public void AddResourcesRequests(System.Collections.Generic.List<UUResources.IRequest> requests)
        {
            // A null or empty resource id adds nothing, so image keeps its current value.
            if (!string.IsNullOrEmpty(_resourceId))
            {
                // The asset path is the resource id under an "icon" folder, joined by
                // Path.Combine; for id "r1" it is "icon", the platform separator, then "r1".
                requests.Add(new UUResources.Request<UnityEngine.Texture2D>(System.IO.Path.Combine("icon", _resourceId), (UUResources.OnCompletion<UnityEngine.Texture2D>)((result) =>
                {
                    if (result.code == UUResources.Code.SUCCESS)
                    {
                        _image = result.asset.ToSprite();
                    }
                    else
                    {
                        // A failed load clears image, even if an earlier load had set it.
                        _image = null;
                    }
                }), null));
            }
        }
    }
	
}
