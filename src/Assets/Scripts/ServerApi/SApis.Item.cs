/*
 * Requests item details by id list and content groups by id, and both send the ids as one
 * comma-separated string.
 */
using System;
using System.Collections.Generic;
using SafeValue  = UU.SafeValue;
using JWData     = UU.JWData;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		/// <summary>アイテム（メダル・募金箱・委任状）関連のAPI。</summary>
		public static partial class Item
		{
			/// <summary>アイテム（メダル・募金箱・委任状）取得用API。</summary>
			public class ItemInfo : SApi
			{
				public List<int> _ids;
				/// <summary>初期化。</summary>
				/// <param name="ids">itemIdのリスト。</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public ItemInfo(OnResponse onResponse_, List<int> ids = null) : base(onResponse_)
				{
					// A null ids argument keeps this new empty list, which json turns into a
					// request for all items; a non-null list is stored by reference, so later
					// changes to it before json is read are included.
					_ids = new List<int>();
					if (ids != null) 
					{
						_ids = ids;
					}
				}
				public override string name { get { return "item/list"; } }
				public override string json 
				{ 
					get 
					{ 
						// An empty list, whether passed in or left from a null argument, asks for
						// every item with the value "all"; otherwise ids [4,9] become "4,9" once
						// the brackets are stripped.
						if (_ids.Count == 0) 
						{
							return "{\"itemIds\":\"all\"}"; 
						}
						return "{\"itemIds\":\"" + JWData.ToJson(_ids).Replace("[", string.Empty).Replace("]", string.Empty) + "\"}";
					} 
				}
			}

			/// <summary>コンテントグループ取得用API。</summary>
			public class ContentGroup : SApi
			{
				List<int>  _ids;
				/// <summary>初期化。</summary>
				/// <param name="id">contentGroupIdのリスト。</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public ContentGroup(int id, OnResponse onResponse_) : base(onResponse_) {_ids = new List<int>(){id}; }
				/// <summary>
				/// The list is kept by reference; the single-id constructor wraps its id in a new
				/// list so that both forms share the same json path.
				/// </summary>
				public ContentGroup(List<int> ids, OnResponse onResponse_) : base(onResponse_) {_ids = ids; }

				public override string name { get { return "contentgroup/list"; } }
				public override string json { get { return "{\"contentgroupIds\":\"" + JWData.ToJson(_ids).Replace("[", string.Empty).Replace("]", string.Empty) + "\"}"; } }
			}
		}
	}
}
