/*
 * Drives two stage actors, a performer and a singer, plus their camera. Each setter resolves an
 * appearance set, either from the owning user's actor data and costumes or from costume master
 * data, and assigns it to the controller. It then requests that character's motions from
 * MUActor.GetMotions, whose callback applies them to the actor. The performer setters compare
 * against the singer's current character, so the singer should be set before them to avoid showing
 * the same character twice.
 */
using System.Collections.Generic;
using UnityEngine;
using MUStory;

public class MUStoryRegularActor : MUBaseCanvas {
    [SerializeField]
    MUActorController _performer = null;

    [SerializeField]
    MUActorController _singer = null;

  
    [SerializeField]
    Camera _camera = null;

    public int GetPerformerId() {
        return _performer.appearance.chara;
    }

    public int GetSingerId() {
        return _singer.appearance.chara;
    }

    public MUActorAppearance GetPerformerApparance() {
        return _performer.appearance;
    }

    public MUActorAppearance GetSingerApparance() {
        return _singer.appearance;
    }

    public MUActorAppearances GetPerformerApparances() {
        return _performer.appearances;
    }
    public MUActorAppearances GetSingerApparances() {
        return _singer.appearances;
    }

    public void Init() {
        // Takes the user's favorite appearances, then loads motions for the character those
        // appearances resolve to.
        _performer.appearances = MUGameManager.instance.ownUserData.favoriteActorAppearances;
        int id = _performer.appearance.chara;
        MUActor.GetMotions((int)id,result => {
            _performer.actor.SetOverrideMotions(result);
        });
    }

    public void SetSingerAppearance(int id) {         
        var d = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)id);
        // An id with no actor data leaves the singer untouched and loads no motions.
        if (d != null) {
            _singer.appearances = d.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
            MUActor.GetMotions((int)id ,result => {
                _singer.actor.SetOverrideMotions(result);
            });
        } 
    }

    public void SetSingerAppearance(MUSelectPerformanceJWData.PlaySingerList singerData) {
        // A single costume sets one appearance; otherwise the first two costumes fill slots 0 and
        // 1 of a new set.
        if (singerData.costumes.Count == 1) {
            var data0 = MUCostumeMasterData.cache.AtId(singerData.costumes [0]);
            if(data0 == null) {
                return;
            }
            MUActorAppearance.Elements elements0 = new MUActorAppearance.Elements(data0.appearanceId);
            elements0.chara = data0.actorId;
            _singer.appearance = elements0;
            MUActor.GetMotions(data0.actorId,result => {
                _singer.actor.SetOverrideMotions(result);
            });
        } else {
            var appearance = new MUActorAppearances ();

            var data0 = MUCostumeMasterData.cache.AtId(singerData.costumes [0]);
            var data1 = MUCostumeMasterData.cache.AtId(singerData.costumes [1]);
            // If either costume is missing from the master cache, nothing changes.
            if(data0 == null || data1 == null) {
                return;
            }
            MUActorAppearance.Elements elements0 = new MUActorAppearance.Elements(data0.appearanceId);
            MUActorAppearance.Elements elements1 = new MUActorAppearance.Elements(data1.appearanceId);
            elements0.chara = data0.actorId;

            appearance [0] = elements0;
            appearance [1] = elements1;
            _singer.appearances = appearance;
            // Motions follow the first costume's actor only.
            MUActor.GetMotions(data0.actorId,result => {
                _singer.actor.SetOverrideMotions(result);
            });
        }
    }

    public void SetPerformerAppearance(List<int> useId) {
        MUActorData d = null;
        int charaId = MUGameManager.instance.ownUserData.favoriteActorAppearance.chara;
        charaId = _performer.appearance.chara;
        // When both actors are the same character, a random id from useId replaces the performer.
        // Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can be
        // drawn.
        if (_performer.charaId == _singer.charaId) {
            int id = useId [Random.Range (0,useId.Count)];
            d = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)id);
            charaId = id;
            _performer.appearances = d.GetActorAppearances (MUGameManager.instance.ownUserData.costumes);
        }
        // charaId is the performer's current character, or the newly drawn id.
        MUActor.GetMotions(charaId,result => {
            _performer.actor.SetOverrideMotions(result);
        }); 
    }

	public void SetPerformer(MUSelectPerformanceJWData.PlayLastLogData logData) {
		// A zero repertoire id falls back to the favorite appearances through Init.
		if(logData.repertoireId != 0) {
			var d = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)logData.performerId);
			_performer.appearances = d.GetActorAppearances (MUGameManager.instance.ownUserData.costumes);
			int charaId = _performer.appearance.chara;
			Debug.Log (charaId);
			MUActor.GetMotions(charaId,result => {
				_performer.actor.SetOverrideMotions(result);
			});
		}else {
			Init ();
		}
	}

    public void SetPerformerAppearance() {
        // Nothing happens when the two characters already differ.
        if (_performer.appearance.chara == _singer.appearance.chara) {
            MUActorData d = null;
            // The candidates are ids 1 to 8 minus the singer's own. For example, singer 3 leaves
            // seven ids, and an index from 0 to 6 is drawn.
            List<int> use = new List<int> (){ 1, 2, 3, 4, 5, 6, 7, 8 };   
            use.Remove ((int)_singer.appearance.chara);
            int id = use [Random.Range (0,use.Count)];
            d = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)id);
            int charaId = id;
            _performer.appearances = d.GetActorAppearances (MUGameManager.instance.ownUserData.costumes);
            MUActor.GetMotions(charaId,result => {
                _performer.actor.SetOverrideMotions(result);
            }); 
        }
    }

    public void SetPerformerCharaId(MUChara.ID charaId) {
        MUActorData d = null;
        d = MUGameManager.instance.ownUserData.GetActorData(charaId);
        _performer.appearances = d.GetActorAppearances (MUGameManager.instance.ownUserData.costumes);
        MUActor.GetMotions((int)charaId,result => {
            _performer.actor.SetOverrideMotions(result);
        }); 
    }

    /// <summary>
    /// Linear search for id in the list.
    /// </summary>
    private bool isExitId(int id,List<int> ids) {
        foreach (int i in ids) {
            if(id == i) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any controller in the list reports id from GetId.
    /// </summary>
    private bool isExitId(int id,List<MUSelectPerformanceActorController> singerList) {
        foreach (MUSelectPerformanceActorController s in singerList) {
            if(id == s.GetId ()) {
                return true;
            }
        }
        return false;
    }

    public void SetCameraActive(bool isActive) {
        _camera.gameObject.SetActive(isActive);

    }

}
