/*
 * Loads motions for appearances[0].chara: standard motions with actSet at initialisation, and
 * override motions set on _actor each time UpdateMotion runs.
 */
using uTools;
using UnityEngine;

public class MUCostumeSettingActorController : MUActorController {

    public void UpdateMotion()
    {
        MUActor.GetMotions(appearances[0].chara, (MUActor.OverrideMotionDictionary result)=>
        {
			_actor.SetOverrideMotions(result);
        });
    }

	protected override void InitMotions(System.Action<MUActor.OverrideMotionDictionary> completion)
	{
		MUActor.GetStandardMotions(appearances[0].chara, actSet, completion);
	}
}
