/*
 * Estimates server time by adding the device time elapsed since baseServerTime was last assigned.
 * Until one is set, time returns local device time.
 */
using System;
using UnityEngine;


public static class MUGameTime
{

	static DateTime s_baseDeviceTime;
	static DateTime s_baseServerTime = DateTime.MinValue;

	public static DateTime baseServerTime {
		get { return s_baseServerTime; }
		set { s_baseServerTime = value; s_baseDeviceTime = DateTime.Now; }
	}

	/// <summary>
	/// 基準サーバ時間と経過時間から算出した時間（基準時間が無い場合はローカルタイムが返る）
	/// </summary>
	public static DateTime time {
		get {return s_baseServerTime != DateTime.MinValue ? s_baseServerTime + (DateTime.Now - s_baseDeviceTime) : DateTime.Now; }
	}
}
