/*
 * Drives the training scene's animators and loads the student and coach models. Callers add the
 * load requests for both actors; student requests read the appearances set by
 * SetStudentAppearances. After loading, PlayTrainingAnimation sets the triggers, and
 * OnfinishAnimation hands control back to the training scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainingAnimator : MonoBehaviour 
{
	private const string specialtrigger = "SpecialTraining";
	private const string selftrainingtrigger = "SelfTraining";

	private const string setintegerKey = "level";

	private const string special_Key_Sora = "special_1";
	private const string special_Key_Mizu = "special_2";
	private const string special_Key_Hibiki = "special_3";

	[SerializeField]
	MUActorController _actor;

	[SerializeField]
	MUActorController _coachactor;

	[SerializeField]
	Animator _TrainingAnimation;

	[SerializeField]
	Animator _sceneanimation;

	[SerializeField]
	Animator _coachAnimation;

	MUActorAppearance ap_dummy0 = 15003002115ul;
	MUActorAppearance ap_dummy1 = 2003301ul;

	/// <summary>
	/// Special trainings map coach 11, 14 and 15 to their own keys, and any other coach falls back
	/// to the Hibiki key. Other trainings use effecttype itself as the trigger name.
	/// </summary>
	string animationtrriger(MUTrainingJWData.MUTrainingTrainingListItemViewInfo info)
	{
		if (info.detaildata.isspecialtraining == true)
		{
			switch (info.detaildata.coachid)
			{
				case 11:
					return special_Key_Sora;
				case 14:
					return special_Key_Mizu;
				case 15:
					return special_Key_Hibiki;
			}
			return special_Key_Hibiki;
		}
		return info.detaildata.effecttype;
	}

	/// <summary>
	/// Once the appearances load, the student model is applied, and override motions are requested
	/// for the first appearance's chara.
	/// </summary>
	public void AddStudenetActorResourcesRequests(List<UUResources.IRequest> requests)
	{
		requests.Add(MUActor.GetLoadRequests(_actor.appearances, MUActSetData.def, (code, ars, motions) =>
		{
			_actor.SetAppearance(ars, motions);
			MUActor.GetMotions(_actor.appearances[0].chara, result => 
			{
				_actor.actor.SetOverrideMotions(result);
			});
		}));
	}

	/// <summary>
	/// Same as the student path, but the appearances and the motion id are passed in rather than
	/// read from the controller.
	/// </summary>
	public void AddCoachActorResourcesRequests(List<UUResources.IRequest> requests,int id,MUActorAppearances ap)
	{
		requests.Add(MUActor.GetLoadRequests(ap, MUActSetData.def, (code, ars, motions) =>
		{
			_coachactor.SetAppearance(ars, motions);
			MUActor.GetMotions(id, result => 
			{
				_coachactor.actor.SetOverrideMotions(result);
			});
		}));
	}

	/// <summary>
	/// The training scene is looked up at call time rather than held in a field.
	/// </summary>
	public void OnfinishAnimation()
	{
		MUTrainingScene _mainscene = FindObjectOfType<MUTrainingScene>();
		_mainscene.OnFinishDialog();
	}

	/// <summary>
	/// Special trainings fire the coach, scene and student triggers. Normal trainings fire the
	/// scene and student triggers, and also set the student's "level" integer to effectfintype.
	/// </summary>
	public void PlayTrainingAnimation(MUTrainingJWData.MUTrainingTrainingListItemViewInfo info)
	{
		if (info.detaildata.isspecialtraining == true)
		{
			// スペシャルトレ（事前にコーチが出てくる演出）
			SetTriggerCoach(animationtrriger(info));
			SetTriggerScene(specialtrigger);
			SetTriggerStudent(animationtrriger(info));
		}
		else
		{
			SetTriggerScene(selftrainingtrigger);			
			SetTriggerStudent(animationtrriger(info));
			SetIntegerStudent(info.detaildata.effectfintype);
		}
		
	}

	public void SetStudentAppearances(MUActorAppearances app)
	{
		_actor.appearances = app;
	}

	void SetTriggerStudent(string trigger)
	{
		_TrainingAnimation.SetTrigger(trigger);
	}

	void SetIntegerStudent(int id)
	{
		_TrainingAnimation.SetInteger(setintegerKey, id);
	}

	void SetTriggerScene(string trigger)
	{
		_sceneanimation.SetTrigger(trigger);
	}
	void SetTriggerCoach(string trigger)
	{
		_coachAnimation.SetTrigger(trigger);
	}
}
