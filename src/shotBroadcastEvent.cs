/*
 * shotBroadcastEvent copies the two values of a shotBroadcastDeserialize record into read-only
 * properties at construction.
 */
using UnityEngine;

public class shotBroadcastEvent
{

	public int pid { get; private set; }
	public int tid { get; private set; }

	public shotBroadcastEvent(shotBroadcastDeserialize data)
	{
		this.pid = data.pid;
		this.tid = data.tid;
	}

}

public class shotBroadcastDeserialize
{
	public int pid;
	public int tid;
}
