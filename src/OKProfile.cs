/*
 * Holds a profile from the ok network behind ISocialProfileData. With no constructor, every field,
 * uid included, is filled by direct assignment, and the auth key is set through SetAuthKey.
 */
using System;

public class OKProfile : ISocialProfileData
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
		// Gender arrives as the exact lowercase words "male" or "female"; any other value gives
		// "Unknown".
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
		// age is read as a birth year: "1990" gives the current UTC year minus 1990. Null or
		// non-numeric text makes int.Parse throw.
		return DateTime.UtcNow.Year - int.Parse(this.age);
	}
	public string GetUniqueId()
	{
		return "ok_" + this.uid;
	}
	public PlatformSocial GetPlatform()
	{
		return PlatformSocial.ok;
	}
}
