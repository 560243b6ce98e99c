/*
 * Holds a profile from the vk network behind ISocialProfileData. Without a constructor, uid and
 * the other public fields are assigned directly, and SetAuthKey stores the key that AuthKey
 * returns.
 */
using System;

public class VKProfile : ISocialProfileData
{
	public string uid;

	public string first_name;

	public string last_name;

	public string sex;

	public string photo;

	public string photo_medium;

	public string photo_big;

	private string authKey;

	public string bdate = string.Empty;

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
		// Numeric codes: "2" is Male and "1" is Female; anything else stays "Unknown".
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
			// A full "d.m.yyyy" date gives the age in whole years; a date without a year gives 0.
			if (array.Length == 3)
			{
				// The parts are day, month and year; a part that is not an integer makes int.Parse
				// throw FormatException.
				result = Utils.GetAgeFromBirthDate(int.Parse(array[0]), int.Parse(array[1]), int.Parse(array[2]));
			}
		}
		return result;
	}

	public string GetUniqueId()
	{
		// uid "42" becomes "vk_42", which keeps ids apart by network.
		return "vk_" + this.uid;
	}

	public PlatformSocial GetPlatform()
	{
		return PlatformSocial.vk;
	}
}
