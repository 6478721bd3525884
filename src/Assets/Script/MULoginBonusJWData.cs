/*
 * Holds the classes that the login bonus response is parsed into through JWData.PropertyProcess.
 * Each class names the keys it reads, the field each key fills and a default for when the key is
 * absent. LoginBonusResponceData carries a list of LoginBonusData, each with its dates, button
 * text, today's entry and one item per day. AddResourcesRequests walks from a bonus down to
 * today's voice and each day's item and appends load requests. The voice clip is only filled in
 * once its request completes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UU;

public class MULoginBonusJWData : MonoBehaviour
{
	public class HomeSetupData : JWData
	{
		public List<MUUIListItemView.Info> iteminfo;

		public MULoginBonusJWData.AggregateResultResponce arr;
	}

	/// <summary>
	/// ログインボーナス集計結果を格納
	/// </summary>
	public class AggregateResultResponce : JWData
	{
	    private int _hellocount;
	    public int hellocount { get { return _hellocount; } }

	    private int _getmoney;
	    public int getmoney { get { return _getmoney; } }

	    private int _callsingercount;
	    public int callsingercount { get { return _callsingercount; } }

		private List<PlayBonusList> _playbonuslist;
		public List<PlayBonusList> playbonuslist { get { return _playbonuslist; } }


		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
	    {
			// The key spelled halloCount fills the hellocount property; each count defaults to 0.
			proc.Property ("halloCount", ref _hellocount, 0);
			proc.Property ("getMoney", ref _getmoney, 0);
			proc.Property ("callSingerCount", ref _callsingercount, 0);
	        // Reads a nested list of PlayBonusList entries from usePlayBonusList, passing this
	        // object as their parent.
	        proc.DataProperty<PlayBonusList>("usePlayBonusList", ref _playbonuslist, this);
	    }

	}

	/// <summary>
	/// ログインボーナス集計結果を格納
	/// </summary>
	public class PlayBonusList : JWData
	{
		private int _actorid;
		public int actorid { get { return _actorid; } }

		private int _popularity;
		public int popularity { get { return _popularity; } }

		private int _getPopularity;
		public int getPopularity { get { return _getPopularity; } }


		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
			// Each entry ties an actor id to a popularity value and the popularity gained, all
			// defaulting to 0.
			proc.Property ("actorId", ref _actorid, 0);
			proc.Property ("popularity", ref _popularity, 0);
			proc.Property ("getPopularity", ref _getPopularity, 0);
		}

	}

	public class LoginBonusResponceData : JWData
	{
		private List<LoginBonusData> _loginBonus;
		public List<LoginBonusData> loginBonus { get { return _loginBonus; } }

		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
			// The scene sorts this list by priority and shows each bonus in that order.
			proc.DataProperty<LoginBonusData>("loginBonus", ref _loginBonus, this);
		}
	}

	public class LoginBonusData : JWData
	{
		private int _loginbonusid;
		public int loginbonusid { get { return _loginbonusid; } }

		private int _priority;
		public int priority { get { return _priority; } }

		private DateTime _start;
		public DateTime start { get { return _start; } }

		private DateTime _end;
		public DateTime end { get { return _end; } }

		private string _bgresourceid;
        public string bgresourceid { get { return _bgresourceid; } }

        private string _btnname;
        public string btnname { get { return _btnname; } }

        private string _url;
        public string url { get { return _url; } }

		private LoginBonusToDayData _today;
		public LoginBonusToDayData today { get { return _today; } }

		private List<LoginBonusItemInfo> _list;
		public List<LoginBonusItemInfo> list { get { return _list; } }

		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
			proc.Property ("loginBonusId", ref _loginbonusid, 0);
			proc.Property ("priority", ref _priority, 0);
			// Missing dates stay at default(DateTime). The scene formats start and end as
			// month/day for the period text.
			proc.Property ("startDate", ref _start, default(DateTime));
			proc.Property ("endDate", ref _end, default(DateTime));
			proc.Property ("bgimgId", ref _bgresourceid, string.Empty);
            // The button name and URL default to an empty string, which the campaign screen treats
            // as no button.
            proc.Property ("buttonName", ref _btnname, string.Empty);
            proc.Property ("buttonUrl", ref _url, string.Empty);
			proc.DataProperty<LoginBonusToDayData>("today", ref _today, this);
			proc.DataProperty<LoginBonusItemInfo>("list", ref _list, this);
		}

		public void AddResourcesRequests(List<UUResources.IRequest> requests)
		{
            // Today's voice and every day's item are appended to the same list, so they load in
            // one group.
            if (_today != null)
            {
                _today.AddResourcesRequests(requests);
            }

			if (_list != null) {
				foreach (LoginBonusItemInfo i in _list) {
					i.AddResourcesRequests(requests);
				}
			}
		}
	}
		
	public enum EffectType
	{
		normal,		// 通常
		special,	// 限定
	}

	public class LoginBonusToDayData : JWData
	{
		private EffectType _effecttype;
		public EffectType effecttype { get { return _effecttype; } }

		private int _day;
		public int day { get { return _day; } }

		private string _speak;
		public string speak { get { return _speak; } }

        private AudioClip _speakAudioClip;
        public AudioClip speakAudioClip { get { return _speakAudioClip; } }

        private string _message;
        public string message { get { return _message; } }

        private string _actor;
        public string actor { get { return _actor; } }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
			// The effect type is read from a string through this table. The scene uses it to
			// choose which screen prefab to load.
			proc.ValueFromStringProperty("effectType", ref _effecttype,
				new Dictionary<string, EffectType>()
				{
					{"normal", EffectType.normal},
					{"special", EffectType.special},
				});
			// day counts from 1 and marks which item in the list is today's.
			proc.Property ("day", ref _day, 0);
			proc.Property ("speak", ref _speak, string.Empty);
			proc.Property ("message", ref _message, string.Empty);
			proc.Property ("actor", ref _actor, string.Empty);
		}

		/// <summary>
		/// Adds the resources requests.
		/// </summary>
		public void AddResourcesRequests(List<UUResources.IRequest> requests)
		{
			// _speak names the voice resource. The callback stores the loaded clip, so
			// speakAudioClip is only set after the request group finishes.
			MUAudioVoice.AddResourceRequests(requests, _speak, result =>
				{
					_speakAudioClip = result.asset;
				});
		}

	}

	public class LoginBonusItemInfo : JWData
	{
		private int _day;
		public int day { get { return _day; } }

		private LoginBonusItemData _info;
		public LoginBonusItemData info { get { return _info; } }

		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
			proc.Property ("day", ref _day, 0);
			proc.DataProperty<LoginBonusItemData>("info", ref _info, this);
		}

		/// <summary>
		/// Adds the resources requests.
		/// </summary>
		public void AddResourcesRequests(List<UUResources.IRequest> requests)
		{
			// Days without item info add no requests.
			if (_info != null) {
				_info.AddResourcesRequests (requests);
			}
		}
	}

	public class LoginBonusItemData : MUItemData
	{
		/// <summary>
		/// Reads the shared item fields first, then fills the held count from the num key. The icon
		/// groups display that count as ×count.
		/// </summary>
		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent) {
			base.PropertyProcess(proc, parent);
			proc.Property ("num", ref _have, 0);
		}
	}



}
