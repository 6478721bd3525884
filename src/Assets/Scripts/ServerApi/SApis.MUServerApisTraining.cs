/*
 * Lists training actors, runs a training, and fetches training state. The list and execute
 * requests serialize their send data with GetJson(true) when json is read, while TrainingActorGet
 * sends an empty string.
 */
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class MUServerApisTraining
		{
			public class TrainingActorList : SApi
			{
				MUTrainingJWData.TrainingListSendData data;

				public TrainingActorList(MUTrainingJWData.TrainingListSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					data = data_;
				}

				public override string name { get { return "training/actor/list"; } }
				public override string json { get { return data.GetJson(true); } }
			}

			public class TrainingActorExe : SApi
			{
				MUTrainingJWData.TrainingExeSendData data;

				/// <summary>
				/// The send data is kept by reference, so edits made to it after construction
				/// change the body that json returns.
				/// </summary>
				public TrainingActorExe(MUTrainingJWData.TrainingExeSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					data = data_;
				}

				public override string name { get { return "training/actor/exe"; } }
				public override string json { get { return data.GetJson(true); } }
			}

			public class TrainingActorGet : SApi
			{
				public TrainingActorGet(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string name { get { return "training/actor/get"; } }
				public override string json { get { return string.Empty; } }
			}
		}
	}
}
