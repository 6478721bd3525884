/*
 * Fetches the user's owned costumes and fills in missing master data with a follow-up request.
 * UserList.Completion parses the result array, replaces the response data with the typed list, and
 * collects the costumes whose isNoneMasterData flag is set. If there are any, it sends MasterList
 * for just those ids and waits for that callback before finishing. MasterList.Completion parses
 * its own result, stores it through MUCostumeMasterData.AddCache and replaces the response data in
 * the same way.
 */
using System;
using System.Collections.Generic;
using UU;
using SafeValue  = UU.SafeValue;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class Costume
		{
			const string Prefix = "costume/";	// 参考用のprefix。

			/// <summary>所持しているコスチーム取得用API。</summary>
			public class UserList : SApi
			{
				public const string Name = "costume/userList";
				public string       _costumeIds;

				public UserList(bool all, OnResponse onResponse_) : base(onResponse_)
				{
					// Passing false leaves the id text null, which makes json return an empty
					// string instead of an object.
					_costumeIds = all ? "all" : null;
				}

				public UserList(List<int> ids, OnResponse onResponse_) : base(onResponse_)
				{
					// Square brackets are stripped from the serialized list, so ids [3,7] are sent
					// as the single string "3,7" under costumeIds.
					_costumeIds = JWData.ToJson(ids).Replace("[", string.Empty).Replace("]", string.Empty);
				}

				public override string   name { get { return Name; } }
				public override string   json { get { return _costumeIds != null ? "{\"costumeIds\":\"" + _costumeIds + "\"}" : string.Empty; } }

				public override void Completion(UUServerApi.Response responseData, Action completion)
				{
					var MUCostumeDatalist = JWData.Create<JWDataList<MUCostumeData>>(SafeValue.AsDictionary(responseData.data), "result");

					var ids = new List<int>();
					var noneMasterCostumes = new List<MUCostumeData>();
					foreach(var costume in MUCostumeDatalist)
					{
						if(costume.isNoneMasterData)
						{
							ids.Add(costume.id);
							noneMasterCostumes.Add(costume);
						}
					}

					responseData.ReplaceData(MUCostumeDatalist);

					if(ids.Count > 0)
					{
						// Completion is held back until this callback has called UpdateMasterData
						// on every collected costume; if the callback never runs, the caller's
						// completion never runs either.
						MUServerApi.instance.InvokeWWW(new SApis.Costume.MasterList(ids, (api, masterResponseData) =>
						{
							foreach(var costume in noneMasterCostumes)
							{
								costume.UpdateMasterData();
							}
							completion();
						}));
					}
					else
					{
						completion();
					}
				}
			}

			public class MasterList : SApi
			{
				public string       _costumeIds;

				/// <summary>初期化。</summary>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public MasterList(OnResponse onResponse_) : base(onResponse_)
				{
					_costumeIds = null;
				}

				public MasterList(List<int> ids, OnResponse onResponse_) : base(onResponse_)
				{
					_costumeIds = JWData.ToJson(ids).Replace("[", string.Empty).Replace("]", string.Empty);
				}


				public override string      name { get { return "costume/masterList"; } }
				public override string      json { get { return _costumeIds != null ? "{\"costumeIds\":\"" + _costumeIds + "\"}" : string.Empty; } }


				public override void Completion(UUServerApi.Response responseData, Action completion)
				{
					var itemList = JWData.Create<JWDataList<MUCostumeMasterData>>(SafeValue.AsDictionary(responseData.data), "result");

					MUCostumeMasterData.AddCache(itemList);

					responseData.ReplaceData(itemList);

					completion();
				}
			}
		}
	}
}
