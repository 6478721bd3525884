/*
 * Stage-resume event that adds nothing to MUACGameEvent.
 */
using UnityEngine;

public class MUACGEStageResume : MUACGameEvent 
{
}
