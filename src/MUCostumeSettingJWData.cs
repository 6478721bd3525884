/*
 * Groups the JWData payload classes for the costume setting screen, and each class maps its
 * private fields to named keys in PropertyProcess. The send classes expose only setters, so a
 * caller fills them before the processor reads them. The receive classes expose only getters and
 * are populated by the processor. Only the nested edit-data class calls base.PropertyProcess, so
 * the other classes process no base-class keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUCostumeSettingJWData : MonoBehaviour
{
	public class MUCostumeSettingEditData : UU.JWData
	{
		private MUActorData _actor;

		protected int _tops;

		protected int _bottoms;

		public MUActorData actor
		{
			get
			{
				return _actor;
			}
		}

		public int tops
		{
			get
			{
				return _tops;
			}
		}

		public int bottoms
		{
			get
			{
				return _bottoms;
			}
		}

		public MUCostumeSettingEditData(MUActorData actor_)
		{
			_actor = actor_;
		}

		protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			base.PropertyProcess(proc, parent);
			proc.Property("tops", ref _tops, 0);
			proc.Property("bottoms", ref _bottoms, 0);
		}
	}

	public class CostumeSettingSeriesListSendData : UU.JWData
	{
		/// <summary>
		/// Unless a caller replaces it, the request carries the single entry "all".
		/// </summary>
		private List<string> _costumeSeriesIds = new List<string>
		{
			"all"
		};

		public List<string> costumeSeriesIds
		{
			set
			{
				_costumeSeriesIds = value;
			}
		}

		protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			proc.Property("costumeSeriesIds", ref _costumeSeriesIds);
		}
	}

	public class CostumeSettingSendData : UU.JWData
	{
		private int _actorid;

		private List<int> _position;

		private List<int> _costumeids;

		public int actorid
		{
			set
			{
				_actorid = value;
			}
		}

		public List<int> position
		{
			set
			{
				_position = value;
			}
		}

		public List<int> costumeids
		{
			set
			{
				_costumeids = value;
			}
		}

		protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			// The wire keys differ from the field names: actorId, positions and costumeIds.
			proc.Property("actorId", ref _actorid, 0);
			proc.Property("positions", ref _position);
			proc.Property("costumeIds", ref _costumeids);
		}
	}

	public class CostumeSettingSeriesList : UU.JWData
	{
		private List<CostumeSettingSeriesListInfo> _result;

		private int _actorid;

		public List<CostumeSettingSeriesListInfo> result
		{
			get
			{
				return _result;
			}
		}

		public int actorid
		{
			get
			{
				return _actorid;
			}
		}

		protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			// DataProperty is used here because each list entry is itself a JWData object, and
			// this instance is passed as their parent.
			proc.DataProperty("list", ref _result, this);
			// The id is read from the "lastUpdatedActorId" key and exposed through actorid.
			proc.Property("lastUpdatedActorId", ref _actorid, 0);
		}
	}

	public class CostumeSettingSeriesListInfo : UU.JWData
	{
		private int _costumeseriesid;

		private string _name;

		private string _summary;

		private float _bonusrhythm;

		private float _bonustechnique;

		private float _bonusphysical;

		private float _bonuscharisma;

		public int costumeseriesid
		{
			get
			{
				return _costumeseriesid;
			}
		}

		public string name
		{
			get
			{
				return _name;
			}
		}

		public string summary
		{
			get
			{
				return _summary;
			}
		}

		public float bonusrhythm
		{
			get
			{
				return _bonusrhythm;
			}
		}

		public float bonustechnique
		{
			get
			{
				return _bonustechnique;
			}
		}

		public float bonusphysical
		{
			get
			{
				return _bonusphysical;
			}
		}

		public float bonuscharisma
		{
			get
			{
				return _bonuscharisma;
			}
		}

		protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			proc.Property("costumeSeriesId", ref _costumeseriesid, 0);
			// When a key is absent, the strings default to empty and the four bonuses default to
			// 0f.
			proc.Property("name", ref _name, string.Empty);
			proc.Property("summary", ref _summary, string.Empty);
			proc.Property("bonusRhythm", ref _bonusrhythm, 0f);
			proc.Property("bonusTechnique", ref _bonustechnique, 0f);
			proc.Property("bonusPhysical", ref _bonusphysical, 0f);
			proc.Property("bonusCharisma", ref _bonuscharisma, 0f);
		}

		/// <summary>
		/// Sets all four bonus values to 1f, which differs from the 0f used when the keys are
		/// missing.
		/// </summary>
		public void ResetBonusParam()
		{
			_bonusrhythm = 1f;
			_bonustechnique = 1f;
			_bonusphysical = 1f;
			_bonuscharisma = 1f;
		}
	}
}
