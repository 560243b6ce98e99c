/*
 * Holds a profile from the rambler network behind ISocialProfileData. The constructor sets the
 * user id, the other fields are assigned directly, and the auth key is set through SetAuthKey.
 */
using System;

public class RamblerProfile : ISocialProfileData
{
	public string uid;

	public string age;

	public string gender;

	public string pic128x128;

	public string first_name;

	public string last_name;

	public string photo;

	public string photo_medium;

	public string photo_big;

	private string authKey;

	public RamblerProfile(string userId)
	{
		this.uid = userId;
	}

	public void SetAuthKey(string ak)
	{
		this.authKey = ak;
	}

	public string AuthKey
	{
		get { return this.authKey; }
	}

	public string userId
	{
		get { return this.uid; }
	}

	public string firstName
	{
		get { return this.first_name; }
	}

	public string lastName
	{
		get { return this.last_name; }
	}

	public string avatarSmallUrl
	{
		get { return this.photo; }
	}

	public string photoMiddleUrl
	{
		get { return this.photo_medium; }
	}

	public string photoLargeUrl
	{
		get { return this.photo_big; }
	}

	public string GetSex()
	{
		string result = "Unknown";
		if (this.gender == "male")
		{
			result = "Male";
		}

		if (this.gender == "female")
		{
			result = "Female";
		}

		return result;
	}

	public int GetAge()
	{
		// Treats age as a birth year, so "1990" yields the current UTC year minus 1990, ignoring
		// month and day. int.Parse throws on null or non-numeric text.
		return DateTime.UtcNow.Year - int.Parse(this.age);
	}

	public string GetUniqueId()
	{
		// Prefixed ids such as "rambler_42" keep this network's ids apart from others.
		return "rambler_" + this.uid;
	}

	public PlatformSocial GetPlatform()
	{
		return PlatformSocial.rambler;
	}
}
