/*
 * Builds the newRoundVoteEvent request for a parent room; MakeRequest returns the same empty
 * SFSObject created in the constructor on every call, and SetParamRequest ignores its arguments.
 */
using Sfs2X.Entities.Data;


public class NewRoundVoteEvent : IRequest
{
	private  string _parentRoom;
	private ISFSObject _roomSend;
	
	public NewRoundVoteEvent(string parentRoom)
	{
		_parentRoom = parentRoom;
		_roomSend = SFSObject.NewInstance();
	}

	public string Name { get { return "newRoundVoteEvent"; } }
	public string ParentRoom { get { return _parentRoom; } }
	public ISFSObject MakeRequest()
	{
		return _roomSend;
	}

	public void SetParamRequest(params object[] param)
	{
	}
}
