/*
 * Forwards the subscriptionCanceled server event to ResponseSuccess without reading any payload.
 */
using System;
using Sfs2X.Core;

public class SubscriptionCanceledEvent : IResponse
{

    public Action ResponseSuccess = () => { };
	
	public string Name { get { return "subscriptionCanceled"; } }
	
	public void HandleResponse(BaseEvent evt)
	{
		ResponseSuccess();
	}

	
	public bool CheckData()
	{
		return true;
	}
}
