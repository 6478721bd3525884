/*
 * Sends costume edit requests: setting an actor's costume and fetching the master series list.
 * Each one serializes its send data only when json is read. ActorSetCostume uses the same endpoint
 * name as Actor.SetCostume but always supplies a body from its data.
 */
using UU;


namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class MUServerApisEditCostume
		{
			public class ActorSetCostume : SApi
			{
				MUCostumeSettingJWData.CostumeSettingSendData _data;

				public ActorSetCostume(MUCostumeSettingJWData.CostumeSettingSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					_data = data_;
				}

				public override string name { get { return "actor/setCostume"; } }
				public override string json { get { return _data.GetJson(); } }
			}

			public class MasterSeriesList : SApi
			{
				MUCostumeSettingJWData.CostumeSettingSeriesListSendData data_;

				public MasterSeriesList(MUCostumeSettingJWData.CostumeSettingSeriesListSendData data, OnResponse onResponce_) : base(onResponce_)
				{
					data_ = data;
				}

				public override string name { get { return "costume/masterSeriesList"; } }
				public override string json { get { return data_.GetJson(); } }
			}
		}
	}
}
