/*
 * Turns the "data" array of a voteBroadcastEvent message into a list of voteBroadcastEvent objects
 * through JSON and hands it to ResponseSuccess, with no logging or sorting.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

public class VoteBroadcastEvent : IResponse
{
	public Action<List<voteBroadcastEvent>> ResponseSuccess = a => { };
	private SFSObject responseParams;
	private ISFSArray voteBroadcastEventData;
	private List<voteBroadcastEvent> voteBroadcastEventList;

	public string Name { get { return "voteBroadcastEvent"; } }

	public void HandleResponse(BaseEvent evt)
	{
		try
		{
			responseParams = (SFSObject) evt.Params["params"];
			voteBroadcastEventData = responseParams.GetSFSArray("data");
			// Elements map by field name; an empty array sends an empty list to subscribers.
			voteBroadcastEventList =
				JsonConvert.DeserializeObject<List<voteBroadcastEvent>>(voteBroadcastEventData.ToJson());

		}
		catch (Exception e)
		{
			// The callback runs only if the try block finishes; otherwise this exception carries
			// Name and stack trace.
			throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
		}

		ResponseSuccess(voteBroadcastEventList);
	}

	public bool CheckData()
	{
		return true;
	}
}
