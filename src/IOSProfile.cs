/*
 * Holds the player profile for iOS sign-in and serves it through ISocialProfileData. Identity
 * comes from the device rather than the network: the user id is the device's unique identifier,
 * and the passed network id becomes the auth key. Photos, sex and birth date start empty, so
 * GetSex gives "Unknown" and GetAge 0 until they are set.
 */
using System;

using UnityEngine;

public class IOSProfile : ISocialProfileData
{
	public string uid;
	public string first_name;

	public string last_name = string.Empty;

	public string sex = string.Empty;

	public string bdate = string.Empty;

	public string photo = string.Empty;

	public string photo_medium = string.Empty;

	public string photo_big = string.Empty;

	private string authKey = string.Empty;

	public IOSProfile(string net_id, string userName)
	{
		// The device identifier, not net_id, becomes uid, so userId and GetUniqueId both return it
		// without any prefix.
		this.uid = UnityEngine.SystemInfo.deviceUniqueIdentifier;
		this.authKey = net_id;
		this.first_name = userName;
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
		// Sex codes are "2" for Male and "1" for Female; any other value, including empty, stays
		// "Unknown".
		if (this.sex == "2")
		{
			result = "Male";
		}

		if (this.sex == "1")
		{
			result = "Female";
		}

		return result;
	}

	public int GetAge()
	{
		int result = 0;
		if (this.bdate != string.Empty)
		{
			string[] array = this.bdate.Split(new char[]
			{
				'.'
			});
			// A full "d.m.yyyy" date gives the age in whole years; a date without a year gives 0. A
			// non-numeric part throws FormatException.
			if (array.Length == 3)
			{
				result = Utils.GetAgeFromBirthDate(int.Parse(array[0]), int.Parse(array[1]), int.Parse(array[2]));
			}
		}

		return result;
	}

	public string GetUniqueId()
	{
		return this.uid;
	}

	public PlatformSocial GetPlatform()
	{
		return PlatformSocial.ios;
	}

	public void SetAuthKey(string ak)
	{
		this.authKey = ak;
	}
}
