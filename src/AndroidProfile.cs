/*
 * Holds an Android player's profile behind ISocialProfileData. The constructor fills the id, auth
 * key and first name, and the getters, GetSex and GetAge turn the raw string fields into values
 * for callers. Only uid, authKey and first_name are set here; the other fields keep their empty
 * defaults unless they are assigned from outside.
 */
using UnityEngine;

public class AndroidProfile : ISocialProfileData
{
    public string uid;
    public string first_name = "";
    public string last_name = string.Empty;
    public string sex = string.Empty;
    public string bdate = string.Empty;
    public string photo = string.Empty;
    public string photo_medium = string.Empty;
    public string photo_big = string.Empty;
    
    private string authKey = string.Empty;

    public AndroidProfile(string net_id, string userName)
    {
        // The user id comes from the device identifier, not from net_id, so every account on one
        // device gets the same uid; net_id only becomes the auth key.
        uid = SystemInfo.deviceUniqueIdentifier;
        authKey = net_id;
        first_name = userName;
    }
    
    public string AuthKey { get { return authKey; } }
    public string userId { get { return uid; } }
    public string firstName { get { return first_name; } }
    public string lastName { get { return last_name; } }
    public string avatarSmallUrl { get { return photo; } }
    public string photoMiddleUrl { get { return photo_medium; } }
    public string photoLargeUrl { get { return photo_big; } }


    public string GetSex()
    {
        // "2" gives "Male", "1" gives "Female", and any other value, including empty, gives
        // "Unknown".
        string _sex = "Unknown";
        if (sex == "2")
        {
            _sex = "Male";
        }
        if (sex == "1")
        {
            _sex = "Female";
        }
        return _sex;
    }

    public int GetAge()
    {
        int _age = 0;
        // An empty bdate, or a date without a year, gives age 0; a full "d.m.yyyy" date gives the
        // age in whole years.
        if (bdate != string.Empty)
        {
            string[] dateParams = bdate.Split('.');
            // A non-numeric part makes int.Parse throw, and a null bdate would throw at Split.
            if (dateParams.Length == 3)
            {
                // The parts are passed in split order, so "12.5.1990" sends 12, 5 and 1990.
                _age = Utils.GetAgeFromBirthDate(int.Parse(dateParams[0]), int.Parse(dateParams[1]), int.Parse(dateParams[2]));
            }
        }
        return _age;
    }

    public string GetUniqueId()
    {
        return uid;
    }

    public PlatformSocial GetPlatform()
    {
        return PlatformSocial.android;
    }

    public void SetAuthKey(string ak)
    {
        authKey = ak;
    }
}
