/*
 * Fills a dialog shown after training with the actor name and the stats that rose. The rank-up
 * sound plays on every SetContent call. Each of the four stats, rhythm, technique, physical and
 * charisma, is checked the same way. Its row is activated with a "before → after" string only when
 * its entry is non-null and the value strictly increased. Rows for other stats are left as they
 * are.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MUTrainingStatusUpDialogContent : MUDialogContent {
	
	[SerializeField] UnityEngine.UI.Text _actorname;
	[SerializeField] StatusObject _rhythmobj;
	[SerializeField] StatusObject _techniqueobj;
	[SerializeField] StatusObject _physicalobj;
	[SerializeField] StatusObject _charismaobj;
    [SerializeField] UnityEngine.UI.Text _statetext;
	[SerializeField] AudioClip _seRankUp;
	[SerializeField] MUAudioSE _audioSE;

    [Serializable]
	public class StatusObject {
        [SerializeField] GameObject obj;
        [SerializeField] UnityEngine.UI.Text value;
		
		public void SetInfo (string value_) {
			obj.SetActive(true);
			value.text = value_;
		}
	}
	
	/// <summary>
	/// Creates the dialog from the prefab at "Dialog/MUTrainingStatusUpDialogContent" and returns
	/// its component.
	/// </summary>
	public static MUTrainingStatusUpDialogContent GetContent() {
		return MUTrainingStatusUpDialogContent.InstantiateAndGetComponent<MUTrainingStatusUpDialogContent>("Dialog/MUTrainingStatusUpDialogContent");
	}
	
	public void SetContent(MUTrainingJWData.TrainingExeResponceData data, string actorname) {
		
		_actorname.text = actorname;
		
		_audioSE.PlayOneShot(_seRankUp, 1f);

        if (data.allstatus.rhythm != null)
        {
            // With before 12 and after 15, the row shows "12 → 15". With 15 and 15 the row is not
            // touched.
            if (data.allstatus.rhythm.rhythm.afterparam > data.allstatus.rhythm.rhythm.beforeparam)
            {
                _rhythmobj.SetInfo(data.allstatus.rhythm.rhythm.beforeparam.ToString() + " → " + data.allstatus.rhythm.rhythm.afterparam.ToString());
            }
        }
        if (data.allstatus.technique != null)
        {
            if (data.allstatus.technique.technique.afterparam > data.allstatus.technique.technique.beforeparam)
            {
                _techniqueobj.SetInfo(data.allstatus.technique.technique.beforeparam.ToString() + " → " + data.allstatus.technique.technique.afterparam.ToString());
            }
        }
        if (data.allstatus.physical != null)
        {
            if (data.allstatus.physical.physical.afterparam > data.allstatus.physical.physical.beforeparam)
            {
                _physicalobj.SetInfo(data.allstatus.physical.physical.beforeparam.ToString() + " → " + data.allstatus.physical.physical.afterparam.ToString());
            }
        }
        if (data.allstatus.charisma != null)
        {
            if (data.allstatus.charisma.charisma.afterparam > data.allstatus.charisma.charisma.beforeparam)
            {
                _charismaobj.SetInfo(data.allstatus.charisma.charisma.beforeparam.ToString() + " → " + data.allstatus.charisma.charisma.afterparam.ToString());
            }
        }
    }

}
