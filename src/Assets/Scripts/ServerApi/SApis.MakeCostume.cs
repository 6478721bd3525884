/*
 * Collects the costume-making requests: all items, the costume recipes, and making a costume.
 * ItemData always asks for every item, which gives the same body as Item.ItemInfo built without
 * ids.
 */
using SafeValue      = UU.SafeValue;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class MakeCostume
		{
			public class ItemData : SApi
			{
				public ItemData(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string name { get { return "item/list"; } }
				public override string json { get { return "{\"itemIds\":\"all\"}"; } }
			}
			public class RecipeData : SApi
			{
				public RecipeData(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string name { get { return "closet/showCostumeRecipe"; } }
				public override string json { get { return "{\"list\":\"\"}"; } }
			}
			public class MakeCostumed : SApi
			{
				string _j;
				public MakeCostumed(string j, OnResponse onResponce_) : base(onResponce_)
				{
					_j = j;
				}

				public override string name { get { return "closet/makeCostume"; } }
				/// <summary>
				/// The caller must supply the full JSON body, which is returned exactly as passed.
				/// </summary>
				public override string json { get { return _j; } }
			}
		}
	}
}
