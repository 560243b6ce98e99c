/*
 * Wraps one profile and answers identity queries from it; GetId and GetNetId forward to the
 * profile's user id and auth key.
 */
using System;

public class SocialGateway : ISocialGateway, IDisposable
{
	private ISocialProfileData _data;
	public SocialGateway(ISocialProfileData data)
	{
		this._data = data;
	}

	public string GetId()
	{
		return this._data.userId;
	}

	public string GetNetId()
	{
		return this._data.AuthKey;
	}

	public PlatformSocial GetPlatform()
	{
		// With no profile, the platform falls back to editor.
		if (this._data != null)
		{
			return this._data.GetPlatform();
		}

		return PlatformSocial.editor;
	}

	public void WallPost(string message, string pictureUrl)
	{
		throw new NotImplementedException();
	}

	public ISocialProfileData GetOwnerProfile()
	{
		return this._data;
	}

	public void Dispose()
	{

	}
}
