/*
 * Covers costume reinforcement: fetching parameter lists, confirming and running a closet refine,
 * and reading an experience table. The two refine requests take the same send-data type and differ
 * only in endpoint, so the same data object can be passed to both. ExpList and ExpTable are JWData
 * models whose PropertyProcess maps response keys onto their private fields. ExpList nests an
 * ExpTable under the result key.
 */
using System.Collections.Generic;
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class CostumeReinforce
		{
			/// <summary>
			/// コスチューム強化用パラメータ一覧
			/// </summary>
			public class ParameterList : SApi
			{
				MUCostumeReinforceJWData.ParameterListSendData _data;

				/// <summary>
				/// 初期化
				/// </summary>
				public ParameterList(MUCostumeReinforceJWData.ParameterListSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					_data = data_;
				}

				public override string      name { get { return "costume/parameterList"; } }
				public override string      json { get { return _data.GetJson(); } }
			}

			public class ClosetRefineCostumeConfirm : SApi
			{
				MUCostumeReinforceJWData.ClosetRefineCostumeSendData _data;

				/// <summary>
				/// 初期化
				/// </summary>
				public ClosetRefineCostumeConfirm(MUCostumeReinforceJWData.ClosetRefineCostumeSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					_data = data_;
				}

				public override string      name { get { return "closet/refineCostumeConfirm"; } }
				public override string      json { get { return _data.GetJson(); } }
			}

			public class ClosetRefineCostume : SApi
			{
				MUCostumeReinforceJWData.ClosetRefineCostumeSendData _data;

				/// <summary>
				/// 初期化
				/// </summary>
				public ClosetRefineCostume(MUCostumeReinforceJWData.ClosetRefineCostumeSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					_data = data_;
				}

				public override string      name { get { return "closet/refineCostume"; } }
				public override string      json { get { return _data.GetJson(); } }
			}

			public class CostumeExpList : SApi
			{
				int _equipexpid;

				/// <summary>初期化。</summary>
				/// <param name="id_">アクターが装備するコスチュームのID。</param>
				/// <param name="onResponce_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public CostumeExpList(int id_, OnResponse onResponce_) : base(onResponce_)
				{
					_equipexpid = id_;
				}

				public override string name { get { return "costume/expList"; } }
				/// <summary>
				/// The id is sent quoted as text, so 12 becomes {"equipExpId":"12"}.
				/// </summary>
				public override string json { get { return "{\"equipExpId\":\"" + _equipexpid + "\"}"; } }
			}

			public class ExpList : JWData
			{
				ExpTable _exptable;

				public ExpList()
				{
				}

				public ExpTable            exptable { get { return _exptable; } }

				/// <summary>
				/// Maps the "result" key of the response onto an ExpTable; until processing runs,
				/// exptable returns null because the field starts unset.
				/// </summary>
				protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
				{
					proc.DataProperty<ExpTable>(  "result",       ref _exptable,       this);
				}
			}

			public class ExpTable : JWData
			{
				int _costumelevelid;
				List<int> _list;

				public ExpTable()
				{
				}

				public List<int> list        { get { return _list; } }
				public int costumelevelid    { get { return _costumelevelid; } }

				protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
				{
					// default(int), which is 0, is given as the fallback for costumeLevelId, while
					// list is read with no fallback argument.
					proc.Property(  "costumeLevelId",ref _costumelevelid,default(int));
					proc.Property(  "list",       ref _list);
				}
			}
		}
	}
}
