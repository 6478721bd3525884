/*
 * Holds a resource id and a count, filled by PropertyProcess from the keys "itemId" and "cnt",
 * which fall back to an empty string and zero.
 */
using UnityEngine;
using UU;

namespace MUSelectPerformanceJWData
{
	public class AllDonationCount : UU.JWData
    {
		
		private string _resourceid;
		private int _count;
		
		public AllDonationCount()
		{
		}

		public string resourceid
		{
			get
			{
				return _resourceid;
			}
		}

		public int count
		{
			get
			{
				return _count;
			}
		}

		protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			
			proc.Property("itemId", ref _resourceid, string.Empty);
			proc.Property("cnt", ref _count, 0);
		}
	}
}
