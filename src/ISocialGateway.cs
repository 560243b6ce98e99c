/*
 * Social network gateway: ids and platform of the current user, wall posting, and the owner's
 * profile data.
 */
using System;

public interface ISocialGateway : IDisposable
{
    string GetId();

    string GetNetId();

    PlatformSocial GetPlatform();

    //отправка сообщений на стену
    void WallPost(string message, string pictureUrl);

    //получение данных профиля
    ISocialProfileData GetOwnerProfile();
}

/// <summary>
/// Profile data from a social platform; every property is get-only, and the auth key changes only
/// through SetAuthKey.
/// </summary>
public interface ISocialProfileData
{
    string userId { get; }
    string AuthKey { get; }
    string firstName { get; }
    string lastName { get; }
    string avatarSmallUrl { get; }
    string photoMiddleUrl { get; }
    string photoLargeUrl { get; }
    string GetSex();
    int GetAge();
    string GetUniqueId();
    PlatformSocial GetPlatform();
    void SetAuthKey(string ak);
}
