/*
 * Holds a profile from the torvelin network behind ISocialProfileData. The constructor takes the
 * user id, and the remaining public fields are assigned directly. SetAuthKey stores the key that
 * AuthKey returns. Sex and birth date are kept as raw strings and are only interpreted when GetSex
 * and GetAge are called.
 */
using System;

public class TORVELINProfile : ISocialProfileData
{
    public string uid;
    public string first_name;
    public string last_name;
    public string sex;
    public string photo;
    public string photo_medium;
    public string photo_big;
    private string authKey;
    /// <summary>
    /// Starts empty so that GetAge returns 0 when no birth date has been set; a null bdate would
    /// instead reach Split and throw.
    /// </summary>
    public string bdate = string.Empty;
    public TORVELINProfile(string userId)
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
        // Sex codes are compared as strings: "2" is Male and "1" is Female, while null, empty or
        // any other code gives "Unknown".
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
            // A full "day.month.year" date gives the age in whole years as of today. A date
            // without a year gives age 0.
            if (array.Length == 3)
            {
                result = Utils.GetAgeFromBirthDate(int.Parse(array[0]), int.Parse(array[1]), int.Parse(array[2]));
            }
        }
        return result;
    }
    public string GetUniqueId()
    {
        // The "torvelin_" prefix separates this network's ids from the others, e.g. "7" becomes
        // "torvelin_7".
        return "torvelin_" + this.uid;
    }
    public PlatformSocial GetPlatform()
    {
        return PlatformSocial.torvelin;
    }
}
