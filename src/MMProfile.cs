/*
 * Holds a profile from the mm network behind ISocialProfileData. The constructor sets only the
 * user id. Names, photos and sex are assigned directly to the public fields, and the auth key is
 * set through SetAuthKey. The getters return the fields as stored, so unset ones other than bdate
 * read as null.
 */
using System;

public class MMProfile : ISocialProfileData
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

	public MMProfile(string userId)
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
		// Numeric sex codes: "2" gives Male and "1" gives Female; null or any other value leaves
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
			// A full date such as "1.2.1990" gives the age in whole years from its day, month and year;
			// a date without a year gives 0.
			if (array.Length == 3)
			{
				result = Utils.GetAgeFromBirthDate(int.Parse(array[0]), int.Parse(array[1]), int.Parse(array[2]));
			}
		}
		return result;
	}
	public string GetUniqueId()
	{
		// The "mm_" prefix keeps ids apart across networks, e.g. uid "42" gives "mm_42".
		return "mm_" + this.uid;
	}
	public PlatformSocial GetPlatform()
	{
		return PlatformSocial.mm;
	}
}
