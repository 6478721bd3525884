/*
 * Requests the actor gallery list with an empty-string body and holds no state beyond its
 * callback.
 */
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class MUServerApisGallery 
		{
			public class GalleryList : SApi
			{
				public GalleryList(OnResponse onResponce_) : base(onResponce_)
				{ 
				}

				public override string name { get { return "actor/galleryList"; } }
				public override string json { get { return string.Empty; } }
			}
		}
	}
}
