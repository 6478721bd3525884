/*
 * Holds each character's default top and bottom item ids in two static eight-entry tables.
 */
using UnityEngine;

public class MUCostumeSettingDefaultCostume : MonoBehaviour
{
	public static ulong[] defaultTops = new ulong[8]
	{
		11002201uL,
		11001202uL,
		11001203uL,
		11001204uL,
		11001205uL,
		11001206uL,
		11002207uL,
		11002208uL
	};

	public static ulong[] defaultBottoms = new ulong[8]
	{
		11001301uL,
		11001302uL,
		11001303uL,
		11001304uL,
		11001305uL,
		11001306uL,
		11001307uL,
		11001308uL
	};

	/// <summary>
	/// The id is 1-based, so GetTops(1) returns defaultTops[0], and ids outside 1–8 throw
	/// IndexOutOfRangeException.
	/// </summary>
	public static ulong GetTops(int id)
	{
		return defaultTops[id - 1];
	}

	public static ulong GetBottoms(int id)
	{
		return defaultBottoms[id - 1];
	}
}
