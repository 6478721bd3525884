/*
 * Holds voice records parsed from JW data and arranges them for playback. VoiceData is one clip
 * record whose AudioClip is filled in by a queued resource request. VoiceSituationData adds a
 * purpose, a time window and a selection mode, and wraps a nested VoiceData. VoicePlayData groups
 * situation records by actor id, then by situation type, into STData buckets that pick the next
 * voice either in order or at random. CallVoiceData instead fetches a situation list for one
 * purpose from the server, loads each referenced clip, and maps every record to its clip before
 * calling back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MUVoiceJWData {
    //音声データ
    public class VoiceData : UU.JWData {

        //音声ID
        private int  _voiceId;
        public int voiceId {
            get {
                return _voiceId;
            }
        }

        //キャラID
        private int  _actorId;
        public int actorId {
            get {
                return _actorId;
            }
        }

        //音声パス
        private string  _resourceId;
        public string resourceId {
            get {
                return _resourceId;
            }
        }

        //メッセージ
        private string  _message;
        public string message {
            get {
                return _message;
            }
        }

        //シチュエーション種類
        private string  _purposeList;
        public string purposeList {
            get {
                return _purposeList;
            }
        }

        //音声データ
        private AudioClip _clip;
        /// <summary>
        /// Null until the request queued by AddResourcesRequests completes, so Play does nothing
        /// before then.
        /// </summary>
        public AudioClip clip {
            get {
                return _clip;
            }
        }

        //基礎データに解析
        protected override void PropertyProcess( PropertyProcessor proc, UU.JWData parent ) {
            // Missing keys fall back to 0 or to empty strings.
            proc.Property( "voiceId", ref _voiceId, 0 );
            proc.Property( "actorId", ref _actorId, 0 );
            proc.Property( "resourceId", ref _resourceId, string.Empty );
            proc.Property( "message", ref _message, string.Empty );
            proc.Property( "purposeList", ref _purposeList, string.Empty );
        }


        public void AddResourcesRequests(List<UUResources.IRequest> requests) {
            // This only appends a request to the caller's list. The caller runs the load, and the
            // callback stores result.asset into _clip.
            MUAudioVoice.AddResourceRequests(requests, _resourceId, (UUResources.Result<AudioClip> result) => {
                _clip = result.asset;
            });
		}

		public void Play() {
            
			if (_clip != null) {
                MUGameManager.instance.PlayVoiceOneShot(_clip);
			}
		}
	}

    //ボイス情報（シチュエーション、時間）
    public class VoiceSituationData : UU.JWData {
        
        //シチュエーションID
        private int _situationId;
        public int situationId {
            get {
                return _situationId;
            }
        }

        //ボイス情報id
        private int _voiceId;
        public int voiceId {
            get {
                return _voiceId;
            }
        }

        //シチュエーション
        private string _purpose;
        public string purpose {
            get {
                return _purpose;
            }
        }

        //開始時刻
        private string _startTime;
        public string startTime {
            get {
                return _startTime;
            }
        }

        //終了時刻
        private string _endTime;
        public string endTime {
            get {
                return _endTime;
            }
        }

        //ボイス選択
        private SituationType _situationType;
        public SituationType situationType {
            get {
                return _situationType;
            }
        }

        //ボイス
        private VoiceData _voiceData;
        public VoiceData voiceData {
            get {
                return _voiceData;
            }
        }

        public AudioClip clip {
            get {
                // These forwarders return null or 0 when the record has no nested "desc" voice.
                return (_voiceData != null) ? _voiceData.clip : null;
            }
        }

        public string message {
            get {
                return (_voiceData != null) ? _voiceData.message : null;
            }
        }

        public int actorId {
            get {
                return (_voiceData != null) ? _voiceData.actorId : 0;
            }
        }

        //基礎データに解析
        protected override void PropertyProcess( PropertyProcessor proc, UU.JWData parent ) {
            
            proc.Property( "situationId", ref _situationId, 0 );
            proc.Property( "voiceId", ref _voiceId, 0 );

            proc.Property( "purpose", ref _purpose, string.Empty );
            proc.Property( "startTime", ref _startTime, string.Empty );
            proc.Property( "endTime", ref _endTime, string.Empty );

            //専用ボイス情報
            proc.DataProperty<VoiceData>( "desc", ref _voiceData, this );

            // Maps the strings "random" and "normal" to SituationType values.
            proc.ValueFromStringProperty<SituationType>("situationType", ref _situationType,
                new Dictionary<string,SituationType>(){
                        { "random", SituationType.Random },
                        { "normal", SituationType.Normal }
                    });
        }

        public void AddResourcesRequests(List<UUResources.IRequest> requests) {
            if(_voiceData != null) {
                _voiceData.AddResourcesRequests(requests);
            }
        }

        public void Play() {
            if(_voiceData != null) {
                _voiceData.Play();
            }
        }
    }

	//ボイス再生データ
	public class VoicePlayData {

		//キャラごとのシチュボイス情報
		public class STData {
			/// <summary>
			/// In Normal mode this is the index of the next voice to play; in Random mode it is the
			/// index of the last voice played.
			/// </summary>
			private int _playCount;
			/// <summary>
			/// Set from the first record placed in the bucket. GetPlayData buckets records by type,
			/// so every voice in a bucket shares this type.
			/// </summary>
			private SituationType _situationType = SituationType.Normal;
			private	List<VoiceSituationData>_voices = new List<VoiceSituationData>();

			public void AddResourcesRequests(List<UUResources.IRequest> requests) {
				foreach(var v in _voices) {
					v.AddResourcesRequests(requests);
				}
			}

			public VoiceSituationData GetPlayVSData() {
				switch(_situationType) {
					case SituationType.Normal: {
						// Example: with 3 voices and _playCount 2, the third voice is returned and
						// the counter wraps to 0. The modulo runs only after a voice was found.
						var vs = _voices.SafeGet(_playCount);
						if(vs != null) {
							_playCount = (_playCount + 1) % _voices.Count;
						}
						return vs;
					}
					case SituationType.Random:
						int id;
						// Rerolls while the pick equals the last voice played, so the same voice
						// is not repeated back to back unless the bucket holds only one voice.
						// Example: with 3 voices and 1 played last, the result is 0 or 2.
						do {
							id = Random.Range(0, _voices.Count);
						} while(_voices.Count > 1 && id == _playCount);
						{
							var vs = _voices.SafeGet(id);
							if(vs != null) {
								_playCount = id;
							}
							return vs;
						}
					default:
						break;
				}
				return null;
			}

			public AudioClip GetPlayClip() {
				var vs = GetPlayVSData();
				return (vs != null) ? vs.clip : null;
			}

			public void Play() {
				var vs = GetPlayVSData();
				if(vs != null) {
					vs.Play();
				}
			}

			/// <summary>
			/// Builds nested lists: the outer list is indexed by actorId and the inner one by
			/// (int)situationType. Buckets are created through ForceSet on first use. Records are
			/// appended in list order, and that order becomes the Normal playback order.
			/// </summary>
			public static List<STDataList> GetPlayData(UU.JWDataList<VoiceSituationData> vsList) {
				var plays = new List<STDataList>();
				foreach(var vs in vsList) {
					var sts = plays.SafeGet(vs.actorId);
					if(sts == null) {
						sts = new STDataList();
						plays.ForceSet(vs.actorId, sts);
					}
					var st = sts.SafeGet((int)vs.situationType);
					if(st == null) {
						st = new STData();
						st._situationType = vs.situationType;
						sts.ForceSet((int)vs.situationType, st);
					}
					st._voices.Add(vs);
				}
				return plays;
			}
		}

		/// <summary>
		/// Indexed by (int)SituationType; any slot may be null, which the methods below skip.
		/// </summary>
		public class STDataList : List<STData> {
			public void PlayForSituationType(SituationType id) {
				PlayForIndex((int)id);
			}

			public AudioClip GetPlayClipForSituationType(SituationType id) {
				return PlayClipForIndex((int)id);
			}

			public VoiceSituationData GetPlayVSDataForSituationType(SituationType id) {
				return GetPlayVSDataForIndex((int)id);
			}

			public void PlayForIndex(int id) {
				var sts = this.SafeGet(id);
				if(sts != null) {
					sts.Play();
				}
			}

			/// <summary>
			/// Returns the next clip without playing it, but it still advances the bucket's
			/// rotation.
			/// </summary>
			public AudioClip PlayClipForIndex(int id) {
				var sts = this.SafeGet(id);
				return (sts != null) ? sts.GetPlayClip() : null;
			}

			public VoiceSituationData GetPlayVSDataForIndex(int id) {
				var sts = this.SafeGet(id);
				return (sts != null) ? sts.GetPlayVSData() : null;
			}

			public void AddResourcesRequests(List<UUResources.IRequest> requests) {
				foreach(var st in this) {
					if(st != null) {
						st.AddResourcesRequests(requests);
					}
				}
			}
		}

		/// <summary>
		/// Set only by GetPlayData, so instances must come from that factory.
		/// </summary>
		private List<STDataList>	_plays;

		public static VoicePlayData GetPlayData(UU.JWDataList<VoiceSituationData> vsList) {
			var data = new VoicePlayData();
			data._plays = STData.GetPlayData(vsList);
			return data;
		}

		public void Play(MUChara.ID actorId, SituationType type) {
			Play((int)actorId, type);
		}

		/// <summary>
		/// An unknown actor or situation type is ignored silently.
		/// </summary>
		public void Play(int actorId, SituationType type) {
			var sts = _plays.SafeGet(actorId);
			if(sts != null) {
				sts.PlayForIndex((int)type);
			}
		}

		public STDataList GetSTDataList(MUChara.ID actorId) {
			return _plays.SafeGet((int)actorId);
		}

		/// <summary>
		/// This advances the bucket's rotation in the same way Play does.
		/// </summary>
		public VoiceSituationData GetPlayVSData(MUChara.ID actorId, SituationType type) {
			var sts = _plays.SafeGet((int)actorId);
			return (sts != null) ? sts.GetPlayVSDataForIndex((int)type) : null;
		}

		public void AddResourcesRequests(List<UUResources.IRequest> requests) {
			foreach(var sts in _plays) {
				if(sts != null) {
					sts.AddResourcesRequests(requests);
				}
			}
		}
    }

    //音声情報リスト
    //		SituaationsVoiceスキーマ
    public class VoiceSituationDataList : UU.JWDataList<VoiceSituationData>
    {

		public static VoiceSituationDataList CreateWithResponseData(System.Object responceData) {
			// Reads the list from the "result" entry of the response dictionary.
			return UU.JWData.Create<VoiceSituationDataList>(UU.SafeValue.AsDictionary(responceData), "result");
		}

		public void AddResourcesRequests(List<UUResources.IRequest> requests) {
            foreach(var d in this) {
                d.AddResourcesRequests(requests);
            }
        }

    }

    public class CallVoiceData {
        /// <summary>
        /// Keys are the situation records and values are their loaded clips; a value stays null
        /// until its load succeeds.
        /// </summary>
        private Dictionary<VoiceSituationData,AudioClip>    _voiceDic;

        public Dictionary<VoiceSituationData,AudioClip>  voiceDic {
            get{
                return _voiceDic;
            }
            
        }

        public void SetUp( string purpose, System.Action completion ) {
                        
            _voiceDic = new Dictionary<VoiceSituationData, AudioClip>();

            // Starts empty, so the completion step iterates nothing if no response was parsed.
            UU.JWDataList<VoiceSituationData> vsList = new UU.JWDataList<VoiceSituationData>();

            MUServerApi.instance.InvokeWWW(
                new UUServerApi.IApi[] {
                    new Weltavan.ServerApi.SApis.Voice.SituationList(
                        purpose,
                        (UUServerApi.IApi api, UUServerApi.Response responce) => {
                            // Replaces the list when the response arrives. The completion action
                            // given to InvokeWWW reads it afterwards.
                            vsList = UU.JWData.Create<UU.JWDataList<VoiceSituationData>>(
                                UU.SafeValue.AsDictionary(responce.data),
                                "result");
                        }
                    )
                },
                () => {
                    
                    _voiceDic = new Dictionary<VoiceSituationData,AudioClip>();
                    
                    // Every record starts with a null clip. Records without a nested voice are
                    // skipped below and keep null.
                    foreach(var d in vsList) {
                        _voiceDic.Add( d, null );
                    }
                    
                    var requests = new List<UUResources.IRequest>();
                    
                    foreach(var kvp in _voiceDic) {
                        if(kvp.Key.voiceData == null) {
                            continue;
                        }
                        // The request path is the lowercased resource id. The callback matches the
                        // loaded asset's name against that same lowercased id.
                        requests.Add( new UUResources.Request<AudioClip>( kvp.Key.voiceData.resourceId.ToLower(),
                           (UUResources.Result<AudioClip> result) => {
                               if (result.code == UUResources.ResultCode.Success) {
                                   var vsList2 = new List<VoiceSituationData>(_voiceDic.Keys);
                                   foreach (var temp in vsList2 )
                                   {

                                       // Every key is checked, so all records that share one
                                       // resource receive the same clip.
                                       if (temp.voiceData != null && result.asset.name == temp.voiceData.resourceId.ToLower())
                                       {
                                           _voiceDic[temp] = result.asset;
                                       }
                                   }
                               }
                               // Errors are only logged, and the matching entries keep a null
                               // clip.
                               if(result.code == UUResources.ResultCode.Error ) {
                                   Debug.Log("Error");
                                   Debug.Log(result.path);
                               }
                           }
                        ));
                    }

                    // The completion callback runs whenever the group callback fires, whatever the
                    // result.
                    UUResources.RequestGroup.LoadGroup(requests.ToArray(), "voice", UUResources.LoadMode.Both, (UUResources.Result<Object> result) => {
                        completion();
                    });
                }
            );
        }

    }
}
