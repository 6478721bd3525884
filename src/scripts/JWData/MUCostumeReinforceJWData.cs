/*
 * Declares the data shapes for requesting costume parameter tables and for costume refinement.
 * Each is a JWData subclass whose PropertyProcess binds every field to a named key. Nested objects
 * and object lists go through DataProperty with the owner passed as parent, plain values and int
 * lists through Property. Response classes expose getters only, while most send classes expose
 * setters so callers fill them before sending.
 */
using UnityEngine;
using System.Collections.Generic;
using UU;

/// <summary>
/// The outer MonoBehaviour holds no state; it only nests the data classes.
/// </summary>
public class MUCostumeReinforceJWData : MonoBehaviour {

	/// <summary>
	/// The "result" key holds a list of ParameterList entries, each carrying its own costumeId.
	/// </summary>
	public class ParameterListResponce :JWData 
	{
		List<ParameterList> _list;
		public List<ParameterList> list
		{
			get{ return _list;}
		}

		protected override void PropertyProcess (JWData.PropertyProcessor proc,JWData parent)
		{
			proc.DataProperty("result",ref _list,this);
		}

	}

	public class ParameterList : JWData
	{
		int _costumeid;
		public int costumeid{
			get{ return _costumeid;}
		}

		List<Parameter> _list;
		public List<Parameter> list{
			get{ return _list;}
		}

		protected override void PropertyProcess (JWData.PropertyProcessor proc, JWData parent)
		{
			proc.Property("costumeId", ref _costumeid ,0);
			proc.DataProperty("list", ref _list , this);
		}

		/// <summary>
		/// One-based: index 1 reads _list[0]. Index 0 or an index past Count throws
		/// ArgumentOutOfRangeException. The three accessors below follow the same rule.
		/// </summary>
		public int RhythmAt(int index){

			return _list[index - 1].rhythm;
		}

		public int TechniqueAt(int index){

			return _list[index - 1].technique;
		}

		public int PhysicalAt(int index){
			return _list[index - 1].physical;
		}

		public int CharismaAt(int index){
			return _list[index - 1].charisma;
		}

	}

	public class Parameter : JWData
	{
		int _level;
		public int level{
			get{ return _level;}
		}

		int _rhythm;
		public int rhythm{
			get{ return _rhythm;}
		}

		int _technique;
		public int technique{
			get{ return _technique;}
		}

		int _physical;
		public int physical{
			get{ return _physical;}
		}

		int _charisma;
		public int charisma{
			get{ return _charisma;}
		}

		protected override void PropertyProcess (JWData.PropertyProcessor proc, JWData parent)
		{
			proc.Property("level",ref _level,0);
			proc.Property("rhythm",ref _rhythm,0);
			proc.Property("technique",ref _technique,0);
			proc.Property("physical",ref _physical,0);
			proc.Property("charisma",ref _charisma,0);
		}
	}

	/// <summary>
	/// Setters only; callers fill the costume id list and the min and max level before the data is
	/// sent.
	/// </summary>
	public class ParameterListSendData : JWData
	{
		List<int> _costumeids;
		public List<int> costumeids{
			set{ _costumeids = value;}
		}

		int _minlevel;
		public int minlevel{
			set{ _minlevel = value;}
		}
		int _maxlevel;
		public int maxlevel{
			set{ _maxlevel = value;}
		}
		protected override void PropertyProcess (JWData.PropertyProcessor proc, JWData parent)
		{
			proc.Property("costumeIds",ref _costumeids);
			proc.Property("minLevel",ref _minlevel,0);
			proc.Property("maxLevel",ref _maxlevel,0);
		}
	}

	/// <summary>
	/// 衣装強化のレスポンスデータクラス
	/// </summary>
	public class ClosetRefineResponseDataInfo : JWData
	{
		private bool _levelUp;
		public bool levelUp { get { return this._levelUp; } }

		private MUCostumeData _info;
		public MUCostumeData info { get { return this._info; } }

		protected override void PropertyProcess (JWData.PropertyProcessor proc, JWData parent)
		{
			proc.Property("levelUp",ref _levelUp, false);
			proc.DataProperty("info",ref _info, this);
		}
	}

	/// <summary>
	/// refineCostumeIds and nums are sent as separate keys, and nothing here keeps their lengths
	/// equal.
	/// </summary>
	public class ClosetRefineCostumeSendData : JWData
	{
		int _costumeId;
		public int costumeid{
			get{ return _costumeId;}
			set{ _costumeId = value;}
		}

		List<int> _refineCostumeIds;
		public List<int> refineCostumeIds {
			get{ return _refineCostumeIds;}
			set{ _refineCostumeIds = value;}
		}

		List<int> _nums;
		public List<int> nums{
			get{ return _nums;}
			set{ _nums = value;}
		}

		protected override void PropertyProcess (JWData.PropertyProcessor proc, JWData parent)
		{
			proc.Property("costumeId",ref _costumeId,0);
			proc.Property("refineCostumeIds",ref _refineCostumeIds);
			proc.Property("nums",ref _nums);
		}
	}





	/// <summary>
	/// Unlike the other response types, result has a setter as well as a getter.
	/// </summary>
	public class ClosetRefineCostumeData : JWData
	{
		List<MUCostumeData> _result;
		public List<MUCostumeData> result{
			get{ return _result;}
			set{ _result =value;}
		}

		protected override void PropertyProcess (JWData.PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("result",ref _result, this);
		}
	}




	/// <summary>
	/// 衣装強化のレスポンスデータクラス
	/// </summary>
	public class ClosetRefineResponseData :JWData
	{
		private ClosetRefineResponseDataInfo _result;
		public ClosetRefineResponseDataInfo result { get { return this._result; } }

		protected override void PropertyProcess (JWData.PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("result",ref _result, this);
		}
	}
}
