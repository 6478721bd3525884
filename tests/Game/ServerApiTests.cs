using System.Collections;
using System.Collections.Generic;
using System.IO;
using MUServerStandIn;
using UnityEngine;
using Weltavan.ServerApi;
using Xunit;

/// The game's server API layer (UUServerApi/SApi/MUServerApi) against the server stand-in over loopback HTTP.
public class ServerApiTests : GameTest
{
	public ServerApiTests() : base("test-device-" + System.Guid.NewGuid().ToString("N")) { }

	List<string> _calls = new List<string>();
	bool _completed;

	UUServerApi.OnResponse Record(string name, System.Action<UUServerApi.Response> read = null)
	{
		return (api, response) => {
			_calls.Add(name + ":" + response.code);
			if (read != null) read(response);
		};
	}

	void Invoke(params UUServerApi.IApi[] apis)
	{
		// Without this reset, a true left by an earlier batch would hide a batch whose completion
		// never ran.
		_completed = false;
		MUServerApi.instance.InvokeWWW(apis, () => _completed = true);
		// The asserts after each Invoke count on the batch finishing within these five frames.
		Frames(5);
	}

	[Fact]
	public void NewDeviceIsToldToCreateThenLogsInWithTheNameItSent()
	{
		int policyVersion = 0;
		Invoke(
			new SApis.User.Exists(MUDeviceId.id, UU.DeviceInfo.platform, Record("exists")),
			new SApis.General.Login(Record("login", r => policyVersion = UU.SafeValue.GetInt(r.data, "policyVersion", 0))),
			new SApis.Config.Get(Record("config")));
		// login 204 stops the batch (Uncontinued) and still completes it, so the title can create the user
		Assert.Equal(new[] { "exists:0", "login:" + (int)UU.ServerApi.ErrorCode.AUTH_USER_NOT_EXIST }, _calls);
		Assert.True(_completed);
		// GetInt falls back to 0 when the key is missing, so a value above 0 shows the refused
		// login still sent policyVersion.
		Assert.True(policyVersion > 0);

		_calls.Clear();
		Invoke(new SApis.User.Create(MUDeviceId.id, UU.DeviceInfo.platform, "はじめ", string.Empty, Record("create")));
		Assert.Equal(new[] { "create:0" }, _calls);

		_calls.Clear();
		string name = null;
		Invoke(
			new SApis.User.Exists(MUDeviceId.id, UU.DeviceInfo.platform, Record("exists")),
			new SApis.General.Login(Record("login")),
			new SApis.User.GeneralInfo(Record("generalInfo", r => name = UU.SafeValue.GetString((IDictionary)r.data, "name", null))));
		Assert.Equal(new[] { "exists:0", "login:0", "generalInfo:0" }, _calls);
		Assert.True(_completed);
		Assert.Equal("はじめ", name);
	}

	[Fact]
	public void ErrorCodeStopsTheBatchUnlessTheApiPassesItThrough()
	{
		// default: a refused name stops the batch and its completion is not called
		Invoke(
			new SApis.User.Create(MUDeviceId.id, UU.DeviceInfo.platform, string.Empty, string.Empty, Record("create")),
			new SApis.Config.Get(Record("config")));
		Assert.Equal(new[] { "create:" + (int)UU.ServerApi.ErrorCode.AUTH_USER_NAME_INVALID }, _calls);
		Assert.False(_completed);

		// PassThrough: conversion/check's 700 (the day changed) lets the batch go on
		Invoke(new SApis.User.Create(MUDeviceId.id, UU.DeviceInfo.platform, "ふつか", string.Empty, Record("create")),
			new SApis.General.Login(Record("login")), new SApis.Conversion.Check(Record("check")));
		// Moving Now ahead a day after a logged-in batch makes the next conversion/check answer
		// 700.
		Now = Now.AddDays(1);
		_calls.Clear();
		Invoke(new SApis.Conversion.Check(Record("check")), new SApis.Config.Get(Record("config")));
		Assert.Equal(new[] { "check:700", "config:0" }, _calls);
		Assert.True(_completed);
	}

	[Fact]
	public void UnreachableServerShowsTheNetworkErrorAndRetryGoesOn()
	{
		// FreePort gives a port with nothing listening on it, so the request fails, no callback
		// runs and the retry button stays up.
		PointGameAt("http://127.0.0.1:" + MUServerStandIn.Server.FreePort() + "/api/");
		Invoke(new SApis.Config.Get(Record("config")));
		Assert.Empty(_calls);
		Assert.False(_completed);
		var retry = Engine.Find("リトライ");
		Assert.NotNull(retry);

		PointGameAt(Server.ApiUrl);
		Assert.True(Engine.Click(retry));
		Frames(5);
		Assert.Equal(new[] { "config:0" }, _calls);
		Assert.True(_completed);
	}
}
