/*
 * Turns game and menu events into MasterAudio sound playback by fixed group names, and keeps music
 * and effect muting in line with the saved preferences in Prefs. Awake makes sure a MasterAudio
 * object exists, applies the saved music and SFX flags, and caches the lobby playlist controller
 * with its starting volume. OnSceneLoaded is hooked in Awake and unhooked in OnDestroy. In the
 * Lobby scene it starts lobby music and registers for language changes once. In any scene other
 * than Start, Lobby and Loading it fades lobby music out and reapplies the saved flags. The Play
 * methods are fire-and-forget calls that pick one of the string constants by enum value or flag,
 * with no state of their own.
 */
using DarkTonic.MasterAudio;
using SmartLocalization;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reached through the inherited Instance property, which finds or creates the single SoundManager.
/// Being created that way also runs Awake, so the first Instance read sets up MasterAudio and the
/// scene hook.
/// </summary>
public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
    /// <summary>
    /// Hidden from the Inspector and filled by Awake only when no MasterAudio instance exists yet;
    /// it holds the loaded prefab, not the spawned copy.
    /// </summary>
    [HideInInspector]
    public MasterAudio MasterAudioPrefab;

    /// <summary>
    /// Every constant below is a sound group name handed to MasterAudio, so each string must match
    /// a group configured there. Renaming a group means changing the string here, not the constant
    /// name.
    /// </summary>
    private const string BigButtonClick = "BigButtonClick";
    private const string UsualButtonClick = "UsualButtonClick";
    private const string InactiveButtonClick = "InactiveButtonClick";
    private const string OptionScreenSwipe = "OptionScreenSwipe";
    private const string ModaleWindowStart = "ModaleWindowStart";
    private const string NotEnoughResource = "NotEnoughResource";
    private const string StockStart = "StockStart";
    private const string RightNotificationStart = "RightNotificationStart";
    private const string WeaponBuy = "WeaponBuy";
    private const string ArmoryBuy = "ArmoryBuy";
    private const string UpgradeStart = "UpgradeStart";
    private const string UnlockStart = "UnlockStart";
    private const string BattleWin = "BattleWin";
    private const string BattleScore = "BattleScore";
    private const string AwardRank = "AwardRank";
    private const string VoiceBattleWin = "BattleVoiceWin";
    private const string VoiceBattleLose = "BattleVoiceLose";
    private const string FirstBlood = "FirstBlood";
    private const string DropGrenade = "DropGrenade";
    private const string TokenResurrection = "TokenResurrection";
    private const string PlayerJoinBattleRoom = "PlayerJoinBattleRoom";
    private const string PlayerKillRow = "PlayerKillRow";
    private const string PlayerRevenge = "PlayerRevenge";

    /// <summary>
    /// Enemy variants, chosen by PlayGunShoot when isEnemyShoot is true.
    /// </summary>
    private const string Enemy_AK74_Shoot = "Enemy_AK74_Shoot";
    private const string Enemy_AUG_Shoot = "Enemy_AUG_Shoot";
    private const string Enemy_Famas_Shoot = "Enemy_Famas_Shoot";
    private const string Enemy_L115_Shoot = "Enemy_L115_Shoot";
    private const string Enemy_L85_Shoot = "Enemy_L85_Shoot";
    private const string Enemy_M16_Shoot = "Enemy_M16_Shoot";
    private const string Enemy_Orsis_Shoot = "Enemy_Orsis_Shoot";
    /// <summary>
    /// The Steyr constants in this and the later groups hold names containing "Scout", so the
    /// MasterAudio groups for weapon_steyr are looked up under those Scout names.
    /// </summary>
    private const string Enemy_Steyr_Shoot = "Enemy_Scout_Shoot";
    private const string Enemy_SVD_Shoot = "Enemy_SVD_Shoot";
    private const string Enemy_Vintorez_Shoot = "Enemy_Vintorez_Shoot";
    private const string Enemy_ARX160_Shoot = "Enemy_ARX160_Shoot";
    private const string Enemy_SSG08_Shoot = "Enemy_SSG08_Shoot";
    private const string Enemy_SV98_Shoot = "Enemy_SV98_Shoot";
    private const string Enemy_Scar_Shoot = "Enemy_Scar_Shoot";
    private const string Enemy_SR25_Shoot = "Enemy_SR25_Shoot";
    private const string Enemy_DXL3_Shoot = "Enemy_DXL3_Shoot";
    private const string Enemy_AKAlpha_Shoot = "Enemy_AKAlpha_Shoot";
    private const string Enemy_HK416_Shoot = "Enemy_HK416_Shoot";

    /// <summary>
    /// Ability, grenade and hit sounds, played by the ability and hit methods further down.
    /// </summary>
    private const string ChangePositionStart = "ChangePositionStart";
    private const string ChangePositionFinish = "ChangePositionFinish";
    private const string NightVisionStart = "NightVisionStart";
    private const string NightVisionFinish = "NightVisionFinish";
    private const string FlashGrenadePull = "FlashGrenadePull";
    private const string FlashGrenadeExplosion = "FlashGrenadeExplosion";
    private const string FlashGrenadeBounce = "FlashGrenadeBounce";
    private const string PlayerGroanThrow = "PlayerGroanThrow";
    /// <summary>
    /// Groan shared by every HitPlayer case, always scheduled later than the impact sound in
    /// PlayHitPlayer.
    /// </summary>
    private const string HitPlayerGroans = "HitPlayerGroans";
    private const string HitPlayerHead = "HitPlayerHead";
    private const string HitPlayerBody = "HitPlayerBody";
    private const string HitPlayerMunition = "HitPlayerMunition";
    private const string HitPlayerRicochet = "HitPlayerRicochet";
    private const string HitPlayerNear = "HitPlayerNear";
    /// <summary>
    /// Surface impact sounds, one per PlayerHitSound value handled in PlayPlayerHit.
    /// </summary>
    private const string PlayerHitConcrete = "PlayerHitConcrete";
    private const string PlayerHitGround = "PlayerHitGround";
    private const string PlayerHitMetal = "PlayerHitMetal";
    private const string PlayerHitWood = "PlayerHitWood";
    private const string PlayerHitBonus = "PlayerHitBonus";
    private const string PlayerHitWater = "PlayerHitWater";
    private const string PlayerHitGlass = "PlayerHitGlass";
    private const string PlayerHitRubber = "PlayerHitRubber";
    private const string PlayerHitSand = "PlayerHitSand";

    /// <summary>
    /// Player-side shot names. ARX160 alone has a separate last-bullet variant.
    /// </summary>
    private const string AK74_Shoot = "AK74_Shoot";
    private const string AUG_Shoot = "AUG_Shoot";
    private const string Famas_Shoot = "Famas_Shoot";
    private const string L115_Shoot = "L115_Shoot";
    private const string L85_Shoot = "L85_Shoot";
    private const string M16_Shoot = "M16_Shoot";
    private const string Orsis_Shoot = "Orsis_Shoot";
    private const string Steyr_Shoot = "Scout_Shoot";
    private const string SVD_Shoot = "SVD_Shoot";
    private const string Vintorez_Shoot = "Vintorez_Shoot";
    private const string ARX160_Shoot = "ARX160_Shoot";
    private const string ARX160_Shoot_Last = "ARX160_Shoot_Last";
    private const string SSG08_Shoot = "SSG08_Shoot";
    private const string SV98_Shoot = "SV98_Shoot";
    private const string Scar_Shoot = "Scar_Shoot";
    private const string SR25_Shoot = "SR25_Shoot";
    private const string DXL3_Shoot = "DXL3_Shoot";
    private const string AKAlpha_Shoot = "AKAlpha_Shoot";
    private const string HK416_Shoot = "HK416_Shoot";


    /// <summary>
    /// Magazine eject names, one for each weapon that PlayEjectMagazine handles.
    /// </summary>
    private const string AK74_EjectMagazine = "AK74_EjectMagazine";
    private const string AUG_EjectMagazine = "AUG_EjectMagazine";
    private const string Famas_EjectMagazine = "Famas_EjectMagazine";
    private const string L115_EjectMagazine = "L115_EjectMagazine";
    private const string L85_EjectMagazine = "L85_EjectMagazine";
    private const string M16_EjectMagazine = "M16_EjectMagazine";
    private const string Orsis_EjectMagazine = "Orsis_EjectMagazine";
    private const string Steyr_EjectMagazine = "Scout_EjectMagazine";
    private const string SVD_EjectMagazine = "SVD_EjectMagazine";
    private const string Vintorez_EjectMagazine = "Vintorez_EjectMagazine";
    private const string ARX160_EjectMagazine = "ARX160_EjectMagazine";
    private const string SSG08_EjectMagazine = "SSG08_EjectMagazine";
    private const string SV98_EjectMagazine = "SV98_EjectMagazine";
    private const string Scar_EjectMagazine = "Scar_EjectMagazine";
    private const string SR25_EjectMagazine = "SR25_EjectMagazine";
    private const string DXL3_EjectMagazine = "DXL3_EjectMagazine";
    private const string AKAlpha_EjectMagazine = "AKAlpha_EjectMagazine";
    private const string HK416_EjectMagazine = "HK416_EjectMagazine";    

    /// <summary>
    /// Inject names for each weapon. The four HitMagazine names in this group are the only ones
    /// PlayHitMagazine plays.
    /// </summary>
    private const string AK74_InjectMagazine = "AK74_InjectMagazine";
    private const string AUG_InjectMagazine = "AUG_InjectMagazine";
    private const string Famas_InjectMagazine = "Famas_InjectMagazine";
    private const string L115_InjectMagazine = "L115_InjectMagazine";
    private const string L85_InjectMagazine = "L85_InjectMagazine";
    private const string M16_InjectMagazine = "M16_InjectMagazine";
    private const string Orsis_InjectMagazine = "Orsis_InjectMagazine";
    private const string Steyr_InjectMagazine = "Scout_InjectMagazine";
    private const string SVD_InjectMagazine = "SVD_InjectMagazine";
    private const string SVD_HitMagazine = "SVD_HitMagazine";
    private const string Vintorez_InjectMagazine = "Vintorez_InjectMagazine";
    private const string ARX160_InjectMagazine = "ARX160_InjectMagazine";
    private const string SSG08_InjectMagazine = "SSG08_InjectMagazine";
    private const string SSG08_HitMagazine = "SSG08_HitMagazine";
    private const string SV98_InjectMagazine = "SV98_InjectMagazine";
    private const string SV98_HitMagazine = "SV98_HitMagazine";
    private const string Scar_InjectMagazine = "Scar_InjectMagazine";
    private const string Scar_HitMagazine = "Scar_HitMagazine";
    private const string SR25_InjectMagazine = "SR25_InjectMagazine";
    private const string DXL3_InjectMagazine = "DXL3_InjectMagazine";
    private const string AKAlpha_InjectMagazine = "AKAlpha_InjectMagazine";
    private const string HK416_InjectMagazine = "HK416_InjectMagazine";

    /// <summary>
    /// The start-bolt group has no ARX160 entry, so PlayStartBolt sends weapon_arx160 to its error
    /// branch, while the end-bolt group below does include ARX160.
    /// </summary>
    private const string AK74_StartBolt = "AK74_StartBolt";
    private const string AUG_StartBolt = "AUG_StartBolt";
    private const string Famas_StartBolt = "Famas_StartBolt";
    private const string L115_StartBolt = "L115_StartBolt";
    private const string L85_StartBolt = "L85_StartBolt";
    private const string M16_StartBolt = "M16_StartBolt";
    private const string Orsis_StartBolt = "Orsis_StartBolt";
    private const string Steyr_StartBolt = "Scout_StartBolt";
    private const string SVD_StartBolt = "SVD_StartBolt";
    private const string Vintorez_StartBolt = "Vintorez_StartBolt";
    private const string SSG08_StartBolt = "SSG08_StartBolt";
    private const string SV98_StartBolt = "SV98_StartBolt";
    private const string Scar_StartBolt = "Scar_StartBolt";
    private const string SR25_StartBolt = "SR25_StartBolt";
    private const string DXL3_StartBolt = "DXL3_StartBolt";
    private const string AKAlpha_StartBolt = "AKAlpha_StartBolt";
    private const string HK416_StartBolt = "HK416_StartBolt";

    private const string AK74_EndBolt = "AK74_EndBolt";
    private const string AUG_EndBolt = "AUG_EndBolt";
    private const string Famas_EndBolt = "Famas_EndBolt";
    private const string L115_EndBolt = "L115_EndBolt";
    private const string L85_EndBolt = "L85_EndBolt";
    private const string M16_EndBolt = "M16_EndBolt";
    private const string Orsis_EndBolt = "Orsis_EndBolt";
    private const string Steyr_EndBolt = "Scout_EndBolt";
    private const string SVD_EndBolt = "SVD_EndBolt";
    private const string Vintorez_EndBolt = "Vintorez_EndBolt";
    private const string ARX160_EndBolt = "ARX160_EndBolt";
    private const string SSG08_EndBolt = "SSG08_EndBolt";
    private const string SV98_EndBolt = "SV98_EndBolt";
    private const string Scar_EndBolt = "Scar_EndBolt";
    private const string SR25_EndBolt = "SR25_EndBolt";
    private const string DXL3_EndBolt = "DXL3_EndBolt";
    private const string AKAlpha_EndBolt = "AKAlpha_EndBolt";
    private const string HK416_EndBolt = "HK416_EndBolt";

    /// <summary>
    /// Played by PlayMagazineLocker for whatever weapon is passed.
    /// </summary>
    private const string SR25_MagazineLocker = "SR25_MagazineLocker";

    /// <summary>
    /// Zoom names, selected by ZoomSoundType in PlayGunZoom.
    /// </summary>
    private const string Zoom_Start = "Zoom_Start";
    private const string Zoom_End = "Zoom_End";
    private const string Zoom_Activate = "Zoom_Activate";
    private const string Zoom_Deactivate = "Zoom_Deactivate";
    private const string Zoom_In = "Zoom_In";
    private const string Zoom_Out = "Zoom_Out";

    /// <summary>
    /// Gun_StartReloading is the fallback for every weapon except the four with their own
    /// start-reload sound.
    /// </summary>
    private const string Gun_StartReloading = "Gun_StartReloading";
    private const string AKAlpha_StartReloading = "AKAlpha_StartReloading";
    private const string SR25_StartReloading = "SR25_StartReloading";
    private const string DXL3_StartReloading = "DXL3_StartReloading";
    private const string HK416_StartReloading = "HK416_StartReloading";

    private const string Shell_Drop = "Shell_Drop";


    /// <summary>
    /// Set in Awake to the first playlist controller whose name contains "Lobby". OnSceneLoaded
    /// reads it in the Lobby and default branches without checking it, so those branches rely on
    /// such a controller existing.
    /// </summary>
    private PlaylistController lobbyPlayListController;
    /// <summary>
    /// Lobby playlist volume captured in Awake. The fade-out callback writes it back after fading
    /// to 0, so the next StartPlaylist plays at the original level instead of silence.
    /// </summary>
    private float _lobbyPrevVolume;
    /// <summary>
    /// Makes the language subscription happen once. Without it, every reload of the Lobby scene
    /// would add OnLanguageChanged again and run it several times per change.
    /// </summary>
    private bool  _isRegisterLangChange;

    /// <summary>
    /// Order matters: MasterAudio must exist before the mute calls and before
    /// PlaylistController.Instances is searched. The early return after a failed load skips all of
    /// those steps.
    /// </summary>
    private void Awake()
    {
        // Subscribed before the prefab check, so the scene hook stays in place even when Awake
        // returns early.
        SceneManager.sceneLoaded += OnSceneLoaded;

        // MasterAudio.Instance converts to false when no MasterAudio object is present, and only
        // then is a prefab loaded and spawned.
        if (!MasterAudio.Instance)
        {
            // Takes the first MasterAudio component found among the Resources assets as the prefab
            // to spawn.
            MasterAudioPrefab = Resources.LoadAll<MasterAudio>(string.Empty)[0];
            if (MasterAudioPrefab != null)
            {
                Instantiate(MasterAudioPrefab);
            }
            else
            {
                Debug.LogError("Can't find MasterAudio prefab in resource file for load!.");
                return;
            }
        }

        // Applies the saved music flag at startup. Playlists are only muted here, never unmuted,
        // because nothing has been muted yet.
        if (!Prefs.GetMusicFlag())
        {
            MasterAudio.MuteAllPlaylists();
        }

        // Same for effects: only a false SFX flag acts, muting every eligible bus.
        if (!Prefs.GetSFXFlag())
        {
            SetMuteAllBusses(true);
        }


        // List.Find returns null when no controller name contains "Lobby", and the check below
        // then skips caching the volume.
        lobbyPlayListController = PlaylistController.Instances.Find(o => o.ControllerName.Contains("Lobby"));

        if (lobbyPlayListController)
        {
            _lobbyPrevVolume = lobbyPlayListController.PlaylistVolume;
        }
    }

    /// <summary>
    /// Unhooks both event handlers so neither the scene manager nor the language manager keeps
    /// calling a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        // Checked first so LanguageManager.Instance is read only when one already exists.
        if (LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
        }
    }

    #region Language
       /// <summary>
       /// Invoked by LanguageManager on each language change. It reads the current code from
       /// Localization, not from the passed manager.
       /// </summary>
       private void OnLanguageChanged(LanguageManager langManager)
    {
        SetMasterAudioLanguage(Localization.GetCurrentLangCode());
    }
    private void SetMasterAudioLanguage(string langCode)
    {
        // Only the exact code matching ELangCode.ru selects Russian. Any other code, for example
        // "de", falls back to English.
        SystemLanguage systemLang = langCode.Equals(ELangCode.ru.ToString()) ? SystemLanguage.Russian : SystemLanguage.English;

        Debug.LogFormat("SetMasterAudioLanguage. langCode: {0}. systtemLang: {1}", langCode, systemLang);

        // MasterAudio picks localized clip variations from this setting.
        MasterAudio.DynamicLanguage = systemLang;
    }
    #endregion

    #region Sound Setting
    /// <summary>
    /// Mutes or unmutes every bus except those whose name contains "[". Those are left as they are
    /// in both directions, so SFX toggles never touch them.
    /// </summary>
    private void SetMuteAllBusses(bool isMute = true)
    {
        foreach (var bName in MasterAudio.Instance.BusNames)
        {
            if (!bName.Contains("["))
            {
                if (isMute)
                {
                    MasterAudio.MuteBus(bName);
                }
                else
                {
                    // The extra true argument is passed on each unmute, and the mute path passes
                    // nothing extra.
                    MasterAudio.UnmuteBus(bName, true);
                }
            }
        }
    }
 
    /// <summary>
    /// Applies and saves the effects setting, then returns the value passed in so callers can
    /// assign the result directly. True unmutes, false mutes.
    /// </summary>
    public bool SetSFX(bool isActive)
    {
        SetMuteAllBusses(!isActive);
        Prefs.SetSFXFlag(isActive);
        return isActive;
    }

    /// <summary>
    /// Changes effect muting for the moment only. The next load of a scene outside Start, Lobby and
    /// Loading reapplies the saved flag and undoes this.
    /// </summary>
    public void SetSFXWithOutSaving(bool isActive)
    {
        Debug.Log("SetSFXWithOutSaving : " + isActive);
        SetMuteAllBusses(!isActive);
    }

    /// <summary>
    /// Music counterpart of SetSFX: it mutes or unmutes all playlists, saves the flag and returns
    /// the input.
    /// </summary>
    public bool SetMusic(bool isActive)
    {
        if (!isActive)
            MasterAudio.MuteAllPlaylists();
        else
            MasterAudio.UnmuteAllPlaylists();
        Prefs.SetMusicFlag(isActive);
        return isActive;
    }

    /// <summary>
    /// Temporary music override, undone the same way as SetSFXWithOutSaving when the default scene
    /// branch reapplies Prefs.
    /// </summary>
    public void SetMusicWithOutSaving(bool isActive)
    {
        Debug.Log("SetMusicWithOutSaving : " + isActive);
        if (!isActive)
            MasterAudio.MuteAllPlaylists();
        else
            MasterAudio.UnmuteAllPlaylists();
    }
    #endregion

    #region Scene Loading

    /// <summary>
    /// Dispatches on the loaded scene's name. Start and Loading keep whatever audio state is
    /// current, Lobby starts the menu music, and every other scene ends it.
    /// </summary>
    public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        switch (scene.name)
        {
            case "Start":
                break;

            case "Lobby":
                // First Lobby load only: registers for later changes and applies the current
                // language at once, since the event fires only when the language changes.
                if (!_isRegisterLangChange)
                {
                    _isRegisterLangChange = true;
                    LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
                    SetMasterAudioLanguage(Localization.GetCurrentLangCode());
                }

                // Starts the lobby playlist only if no clip is current, so coming back to Lobby
                // while the music still plays does not restart it from the top.
                if (!lobbyPlayListController.CurrentPlaylistClip)
                {
                    lobbyPlayListController.StartPlaylist(lobbyPlayListController.startPlaylistName);
                }
                break;
            case "Loading":
                break;


            // Any other scene name, for example a battle map, lands here.
            default:
                if (lobbyPlayListController.CurrentPlaylistClip)
                {
                    // Fades lobby music to volume 0 over 5, then stops the playlist and puts the
                    // cached volume back. Without that restore, the next lobby visit would start
                    // at 0.
                    lobbyPlayListController.FadeToVolume(0, 5,
                        ()=>
                        {
                            lobbyPlayListController.StopPlaylist(stopImmediate: false);
                            lobbyPlayListController._playlistVolume =_lobbyPrevVolume;
                        });
                }

                // Reapplies the saved music and SFX flags, both muting and unmuting, which clears
                // any WithOutSaving overrides made earlier.
                if (!Prefs.GetMusicFlag())
                {
                    MasterAudio.MuteAllPlaylists();
                }
                else
                {
                    MasterAudio.UnmuteAllPlaylists();
                }

                if (!Prefs.GetSFXFlag())
                {
                    SetMuteAllBusses(true);
                }
                else
                {
                    SetMuteAllBusses(false);
                }

                break;
        }
    }

    #endregion

    #region PlayButtonClick
    /// <summary>
    /// Maps the three ButtonSoundType values to click sounds. Any other value plays nothing and
    /// logs nothing.
    /// </summary>
    public void PlayButtonClick(ButtonSoundType buttonType)
    {
        switch (buttonType)
        {
            case ButtonSoundType.BIG:
                MasterAudio.PlaySoundAndForget(BigButtonClick);
                break;
            case ButtonSoundType.USUAL:
                MasterAudio.PlaySoundAndForget(UsualButtonClick);
                break;
            case ButtonSoundType.INACTIVE:
                MasterAudio.PlaySoundAndForget(InactiveButtonClick);
                break;
        }
    }

    /// <summary>
    /// The parameterless Play methods in this region each trigger one fixed menu sound group.
    /// </summary>
    public void PlayOptionScreenSwipe()
    {
        MasterAudio.PlaySoundAndForget(OptionScreenSwipe);
    }

    public void PlayWeaponBuy()
    {
        MasterAudio.PlaySoundAndForget(WeaponBuy); 
    }

    public void PlayArmoryBuy()
    {
        MasterAudio.PlaySoundAndForget(ArmoryBuy); 
    }

    public void PlayUpgradeStart()
    {
        MasterAudio.PlaySoundAndForget(UpgradeStart); 
    }

    public void PlayUnlockStart()
    {
        MasterAudio.PlaySoundAndForget(UnlockStart); 
    }

    public void PlayStockStart()
    {
        MasterAudio.PlaySoundAndForget(StockStart); 
    }

    public void PlayRightNotificationStart()
    {
        MasterAudio.PlaySoundAndForget(RightNotificationStart);
    }

    public void PlayModaleWindowStart()
    {
        MasterAudio.PlaySoundAndForget(ModaleWindowStart);
    }

    public void PlayNotEnoughResource()
    {
        MasterAudio.PlaySoundAndForget(NotEnoughResource); 
    }
    #endregion

    #region PlayMenuEnd
    /// <summary>
    /// With isAddVoice set, the win voice is queued first and the win sting right after. Both start
    /// in the same call, so they overlap.
    /// </summary>
    public void PlayBattleWin(bool isAddVoice)
    {
        if (isAddVoice)
        {
            MasterAudio.PlaySoundAndForget(VoiceBattleWin);
        }
        MasterAudio.PlaySoundAndForget(BattleWin);
    }

    /// <summary>
    /// Plays the score sound together with the losing voice line.
    /// </summary>
    public void PlayBattleScore()
    {
        MasterAudio.PlaySoundAndForget(BattleScore);
        MasterAudio.PlaySoundAndForget(VoiceBattleLose);
    }

    public void PlayAwardRank()
    {
        MasterAudio.PlaySoundAndForget(AwardRank); 
    }

    public void PlayVoiceBattleWin()
    {
        MasterAudio.PlaySoundAndForget(VoiceBattleWin); 
    }

    public void PlayVoiceBattleLose()
    {
        MasterAudio.PlaySoundAndForget(VoiceBattleLose); 
    }

    public void PlayFirstBlood()
    {
        MasterAudio.PlaySoundAndForget(FirstBlood); 
    }

    public void PlayGrenadeDrop()
    {
        MasterAudio.PlaySoundAndForget(DropGrenade);
    }

    public void PlayTokenResurrection()
    {
        MasterAudio.PlaySoundAndForget(TokenResurrection);
    }

    public void PlayPlayerJoinBattleRoom()
    {
        MasterAudio.PlaySoundAndForget(PlayerJoinBattleRoom); 
    }

    /// <summary>
    /// Appends the count to the base name, for example killsCount 3 plays the group
    /// "PlayerKillRow3". A group must exist for each count a caller passes.
    /// </summary>
    public void PlayPlayerKillRow(int killsCount)
    {
        MasterAudio.PlaySoundAndForget(PlayerKillRow + killsCount); 
    }

    public void PlayPlayerRevenge()
    {
        MasterAudio.PlaySoundAndForget(PlayerRevenge); 
    }
    #endregion

    #region Ability
    /// <summary>
    /// Each surface impact plays at full volume (1) after a random delay of 0 to 0.1, so several
    /// hits in one frame are spread out. An unhandled surface value logs an error and plays
    /// nothing.
    /// </summary>
    public void PlayPlayerHit(PlayerSound.PlayerHitSound playerHitType)
    {
        switch (playerHitType)
        {
            case PlayerSound.PlayerHitSound.CONCRETE:
                MasterAudio.PlaySoundAndForget(PlayerHitConcrete, 1, null, UnityEngine.Random.Range(0f, 0.1f));
                break;
            case PlayerSound.PlayerHitSound.GROUND:
                MasterAudio.PlaySoundAndForget(PlayerHitGround, 1, null, UnityEngine.Random.Range(0f, 0.1f));
                break;
            case PlayerSound.PlayerHitSound.METAL:
                MasterAudio.PlaySoundAndForget(PlayerHitMetal, 1, null, UnityEngine.Random.Range(0f, 0.1f));
                break;
            case PlayerSound.PlayerHitSound.WOOD:
                MasterAudio.PlaySoundAndForget(PlayerHitWood, 1, null, UnityEngine.Random.Range(0f, 0.1f));
                break;
            case PlayerSound.PlayerHitSound.BONUS:
                MasterAudio.PlaySoundAndForget(PlayerHitBonus, 1, null, UnityEngine.Random.Range(0f, 0.1f)); 
                break;
            case PlayerSound.PlayerHitSound.WATER:
                MasterAudio.PlaySoundAndForget(PlayerHitWater, 1, null, UnityEngine.Random.Range(0f, 0.1f)); 
                break;
            case PlayerSound.PlayerHitSound.GLASS:
                MasterAudio.PlaySoundAndForget(PlayerHitGlass, 1, null, UnityEngine.Random.Range(0f, 0.1f)); 
                break;
            case PlayerSound.PlayerHitSound.SAND:
                MasterAudio.PlaySoundAndForget(PlayerHitSand, 1, null, UnityEngine.Random.Range(0f, 0.1f)); 
                break;
            case PlayerSound.PlayerHitSound.RUBBER:
                MasterAudio.PlaySoundAndForget(PlayerHitRubber, 1, null, UnityEngine.Random.Range(0f, 0.1f));
                break;
            default:
                Debug.LogError("No player hit sound for " + playerHitType);
                break;
        }
    }

    /// <summary>
    /// Impact sounds start 0.05 to 0.15 after the call and the groan 0.2 to 0.3 after it. Because
    /// those ranges do not overlap, the groan always follows the impact.
    /// </summary>
    public void PlayHitPlayer(PlayerSound.HitPlayerSound hitPlayerType)
    {
        switch (hitPlayerType)
        {
            case PlayerSound.HitPlayerSound.HEAD:
                MasterAudio.PlaySoundAndForget(HitPlayerHead, 1, null, UnityEngine.Random.Range(0.05f, 0.15f));
                MasterAudio.PlaySoundAndForget(HitPlayerGroans, 1, null, UnityEngine.Random.Range(0.2f, 0.3f));
                break;
            case PlayerSound.HitPlayerSound.BODY:
                MasterAudio.PlaySoundAndForget(HitPlayerBody, 1, null, UnityEngine.Random.Range(0.05f, 0.15f));
                MasterAudio.PlaySoundAndForget(HitPlayerGroans, 1, null, UnityEngine.Random.Range(0.2f, 0.3f));
                break;
            case PlayerSound.HitPlayerSound.MUNITION:
                MasterAudio.PlaySoundAndForget(HitPlayerMunition, 1, null, UnityEngine.Random.Range(0.05f, 0.15f));
                MasterAudio.PlaySoundAndForget(HitPlayerGroans, 1, null, UnityEngine.Random.Range(0.2f, 0.3f));
                break;
            case PlayerSound.HitPlayerSound.NEAR:
                MasterAudio.PlaySoundAndForget(HitPlayerNear, 1, null, UnityEngine.Random.Range(0.05f, 0.15f));

                // Integer Random.Range(1, 100) returns 1 to 99, so the test passes for rolls 1 to
                // 9, which is 9 of 99 outcomes.
                int chance = 10; // вероятность 10%

                if (chance > UnityEngine.Random.Range(1, 100))
                    MasterAudio.PlaySoundAndForget(HitPlayerGroans, 1, null, UnityEngine.Random.Range(0.2f, 0.3f));
                break;
            default:
                Debug.LogError("No hit player sound for " + hitPlayerType);
                break;
        }
    }

    /// <summary>
    /// Only ChangePosition and NightVision have start sounds. Other ability types are silent
    /// without an error.
    /// </summary>
    public void PlayStartAbility(AbilityType abilityType)
    {
        switch (abilityType)
        {
            case AbilityType.ChangePosition:
                MasterAudio.PlaySoundAndForget(ChangePositionStart);
                break;
            case AbilityType.NightVision:
                MasterAudio.PlaySoundAndForget(NightVisionStart);
                break;
        }
    }

    /// <summary>
    /// Mirrors PlayStartAbility with the finish sounds, and other ability types are silent here as
    /// well.
    /// </summary>
    public void PlayFinishAbility(AbilityType abilityType)
    {
        switch (abilityType)
        {
            case AbilityType.ChangePosition:
                MasterAudio.PlaySoundAndForget(ChangePositionFinish);
                break;
            case AbilityType.NightVision:
                MasterAudio.PlaySoundAndForget(NightVisionFinish);
                break;
        }
    }

    /// <summary>
    /// The grenade and groan methods below each play one fixed sound immediately.
    /// </summary>
    public void PlayFlashGrenadeBounce()
    {
        MasterAudio.PlaySoundAndForget(FlashGrenadeBounce); 
    }

    public void PlayFlashGrenadeExplosion()
    {
        MasterAudio.PlaySoundAndForget(FlashGrenadeExplosion); 
    }

    public void PlayFlashGrenadePull()
    {
        MasterAudio.PlaySoundAndForget(FlashGrenadePull); 
    }

    public void PlayPlayerGroanThrow()
    {
        MasterAudio.PlaySoundAndForget(PlayerGroanThrow);
    }
    #endregion

    #region PlayGunShoot
    /// <summary>
    /// Chooses the enemy or player shot by isEnemyShoot and passes volumeValue and delayTime on
    /// unchanged. isLastBullet has an effect only for weapon_arx160. Unknown weapons log an error
    /// and play nothing.
    /// </summary>
    public void PlayGunShoot(WeaponType weaponType, bool isLastBullet = false, float volumeValue = 1, bool isEnemyShoot = false, float delayTime = 0)
    {
        switch (weaponType)
        {
            case WeaponType.weapon_ak:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_AK74_Shoot : AK74_Shoot, volumeValue, null, delayTime);
                break;
            case WeaponType.weapon_aug:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_AUG_Shoot : AUG_Shoot, volumeValue, null, delayTime);  
                break;
            case WeaponType.weapon_famas:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_Famas_Shoot : Famas_Shoot, volumeValue, null, delayTime); 
                break;
            case WeaponType.weapon_L115:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_L115_Shoot : L115_Shoot, volumeValue, null, delayTime);
                break;
            case WeaponType.weapon_L85:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_L85_Shoot : L85_Shoot, volumeValue, null, delayTime);
                break;
            case WeaponType.weapon_m16:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_M16_Shoot : M16_Shoot, volumeValue, null, delayTime);
                break;
            case WeaponType.weapon_orsis:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_Orsis_Shoot : Orsis_Shoot, volumeValue, null, delayTime);
                break;
            case WeaponType.weapon_steyr:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_Steyr_Shoot : Steyr_Shoot, volumeValue, null, delayTime);
                break;
            case WeaponType.weapon_svd:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_SVD_Shoot : SVD_Shoot, volumeValue, null, delayTime);
                break;
            case WeaponType.weapon_vintorez:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_Vintorez_Shoot : Vintorez_Shoot, volumeValue, null, delayTime);
                break;
            case WeaponType.weapon_arx160:
                // The enemy flag wins over isLastBullet. For example, isEnemyShoot=false with
                // isLastBullet=true plays ARX160_Shoot_Last, while isEnemyShoot=true plays
                // Enemy_ARX160_Shoot whatever isLastBullet is.
                MasterAudio.PlaySoundAndForget((isEnemyShoot ? Enemy_ARX160_Shoot : isLastBullet ? ARX160_Shoot_Last : ARX160_Shoot), volumeValue, null, delayTime); 
                break;
            case WeaponType.weapon_ssg08:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_SSG08_Shoot : SSG08_Shoot, volumeValue, null, delayTime);
                break;
            case WeaponType.weapon_sv98:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_SV98_Shoot : SV98_Shoot, volumeValue, null, delayTime);
                break;
            case WeaponType.weapon_scar:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_Scar_Shoot : Scar_Shoot, volumeValue, null, delayTime);
                break;
            case WeaponType.weapon_sr25:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_SR25_Shoot : SR25_Shoot, volumeValue, null, delayTime);
                break;
            case WeaponType.weapon_dxl3:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_DXL3_Shoot : DXL3_Shoot, volumeValue, null, delayTime); 
                break;
            case WeaponType.weapon_akalpha:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_AKAlpha_Shoot : AKAlpha_Shoot, volumeValue, null, delayTime); 
                break;
            case WeaponType.weapon_hk416:
                MasterAudio.PlaySoundAndForget(isEnemyShoot ? Enemy_HK416_Shoot : HK416_Shoot, volumeValue, null, delayTime);
                break;
            default:
                Debug.LogError("No shoot sound for " + weaponType);
                break;
        }
    }

    /// <summary>
    /// Four weapons have their own start-reload sound. Every other weapon, including values with no
    /// entry anywhere, plays the shared Gun_StartReloading with no error.
    /// </summary>
    public void PlayStartReloading(WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.weapon_akalpha:
                MasterAudio.PlaySoundAndForget(AKAlpha_StartReloading);
                break;
            case WeaponType.weapon_dxl3:
                MasterAudio.PlaySoundAndForget(DXL3_StartReloading);
                break;
            case WeaponType.weapon_sr25:
                MasterAudio.PlaySoundAndForget(SR25_StartReloading);
                break;
            case WeaponType.weapon_hk416:
                MasterAudio.PlaySoundAndForget(HK416_StartReloading);
                break;
            default:
                MasterAudio.PlaySoundAndForget(Gun_StartReloading);
                break;
        }
    }

    /// <summary>
    /// Plays the SR25 locker sound no matter which weaponType is passed.
    /// </summary>
    public void PlayMagazineLocker(WeaponType weaponType)
    {
        MasterAudio.PlaySoundAndForget(SR25_MagazineLocker);
    }
    #endregion
    /// <summary>
    /// One eject sound per weapon, looked up by the constant of the same prefix. Weapons not listed
    /// log an error.
    /// </summary>
    public void PlayEjectMagazine(WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.weapon_ak:
                MasterAudio.PlaySoundAndForget(AK74_EjectMagazine);
                break;
            case WeaponType.weapon_aug:
                MasterAudio.PlaySoundAndForget(AUG_EjectMagazine);
                break;
            case WeaponType.weapon_famas:
                MasterAudio.PlaySoundAndForget(Famas_EjectMagazine);
                break;
            case WeaponType.weapon_L115:
                MasterAudio.PlaySoundAndForget(L115_EjectMagazine);
                break;
            case WeaponType.weapon_L85:
                MasterAudio.PlaySoundAndForget(L85_EjectMagazine);
                break;
            case WeaponType.weapon_m16:
                MasterAudio.PlaySoundAndForget(M16_EjectMagazine);
                break;
            case WeaponType.weapon_orsis:
                MasterAudio.PlaySoundAndForget(Orsis_EjectMagazine);
                break;
            case WeaponType.weapon_steyr:
                MasterAudio.PlaySoundAndForget(Steyr_EjectMagazine);
                break;
            case WeaponType.weapon_svd:
                MasterAudio.PlaySoundAndForget(SVD_EjectMagazine);
                break;
            case WeaponType.weapon_vintorez:
                MasterAudio.PlaySoundAndForget(Vintorez_EjectMagazine);
                break;
            case WeaponType.weapon_arx160:
                MasterAudio.PlaySoundAndForget(ARX160_EjectMagazine);
                break;
            case WeaponType.weapon_ssg08:
                MasterAudio.PlaySoundAndForget(SSG08_EjectMagazine);
                break;
            case WeaponType.weapon_sv98:
                MasterAudio.PlaySoundAndForget(SV98_EjectMagazine);
                break;
            case WeaponType.weapon_scar:
                MasterAudio.PlaySoundAndForget(Scar_EjectMagazine);
                break;
            case WeaponType.weapon_sr25:
                MasterAudio.PlaySoundAndForget(SR25_EjectMagazine);
                break;
            case WeaponType.weapon_dxl3:
                MasterAudio.PlaySoundAndForget(DXL3_EjectMagazine);
                break;
            case WeaponType.weapon_akalpha:
                MasterAudio.PlaySoundAndForget(AKAlpha_EjectMagazine);
                break;
            case WeaponType.weapon_hk416:
                MasterAudio.PlaySoundAndForget(HK416_EjectMagazine);
                break;
            default:
                Debug.LogError("No eject magazine sound for " + weaponType);
                break;
        }
    }

    /// <summary>
    /// Same mapping as PlayEjectMagazine, but with the inject names.
    /// </summary>
    public void PlayInjectMagazine(WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.weapon_ak:
                MasterAudio.PlaySoundAndForget(AK74_InjectMagazine);
                break;
            case WeaponType.weapon_aug:
                MasterAudio.PlaySoundAndForget(AUG_InjectMagazine);
                break;
            case WeaponType.weapon_famas:
                MasterAudio.PlaySoundAndForget(Famas_InjectMagazine);
                break;
            case WeaponType.weapon_L115:
                MasterAudio.PlaySoundAndForget(L115_InjectMagazine);
                break;
            case WeaponType.weapon_L85:
                MasterAudio.PlaySoundAndForget(L85_InjectMagazine);
                break;
            case WeaponType.weapon_m16:
                MasterAudio.PlaySoundAndForget(M16_InjectMagazine);
                break;
            case WeaponType.weapon_orsis:
                MasterAudio.PlaySoundAndForget(Orsis_InjectMagazine);
                break;
            case WeaponType.weapon_steyr:
                MasterAudio.PlaySoundAndForget(Steyr_InjectMagazine);
                break;
            case WeaponType.weapon_svd:
                MasterAudio.PlaySoundAndForget(SVD_InjectMagazine);
                break;
            case WeaponType.weapon_vintorez:
                MasterAudio.PlaySoundAndForget(Vintorez_InjectMagazine);
                break;
            case WeaponType.weapon_arx160:
                MasterAudio.PlaySoundAndForget(ARX160_InjectMagazine);
                break;
            case WeaponType.weapon_ssg08:
                MasterAudio.PlaySoundAndForget(SSG08_InjectMagazine);
                break;
            case WeaponType.weapon_sv98:
                MasterAudio.PlaySoundAndForget(SV98_InjectMagazine);
                break;
            case WeaponType.weapon_scar:
                MasterAudio.PlaySoundAndForget(Scar_InjectMagazine);
                break;
            case WeaponType.weapon_sr25:
                MasterAudio.PlaySoundAndForget(SR25_InjectMagazine);
                break;
            case WeaponType.weapon_dxl3:
                MasterAudio.PlaySoundAndForget(DXL3_InjectMagazine);
                break;
            case WeaponType.weapon_akalpha:
                MasterAudio.PlaySoundAndForget(AKAlpha_InjectMagazine);
                break;
            case WeaponType.weapon_hk416:
                MasterAudio.PlaySoundAndForget(HK416_InjectMagazine);
                break;
            default:
                Debug.LogError("No inject magazine sound for " + weaponType);
                break;
        }
    }

    /// <summary>
    /// Only SVD, Scar, SV98 and SSG08 make a sound. The listed weapons above are silent on purpose,
    /// and any other weapon, for example weapon_arx160 or weapon_sr25, reaches the error branch.
    /// </summary>
    public void PlayHitMagazine(WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.weapon_ak:
            case WeaponType.weapon_steyr:
            case WeaponType.weapon_m16:
            case WeaponType.weapon_vintorez:
            case WeaponType.weapon_famas:
            case WeaponType.weapon_aug:
            case WeaponType.weapon_L115:
            case WeaponType.weapon_L85:
            case WeaponType.weapon_akalpha:
            case WeaponType.weapon_orsis:
            case WeaponType.weapon_dxl3:
            case WeaponType.weapon_hk416:
                break;
            case WeaponType.weapon_svd:
                MasterAudio.PlaySoundAndForget(SVD_HitMagazine);
                break;
            case WeaponType.weapon_scar:
                MasterAudio.PlaySoundAndForget(Scar_HitMagazine);
                break;
            case WeaponType.weapon_sv98:
                MasterAudio.PlaySoundAndForget(SV98_HitMagazine);
                break;
            case WeaponType.weapon_ssg08:
                MasterAudio.PlaySoundAndForget(SSG08_HitMagazine);
                break;          
            default:
                Debug.LogError("No hit magazine sound for " + weaponType);
                break;
        }
    }

    /// <summary>
    /// Covers the same weapons as PlayEndBolt except weapon_arx160, which falls to the error log
    /// here.
    /// </summary>
    public void PlayStartBolt(WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.weapon_ak:
                MasterAudio.PlaySoundAndForget(AK74_StartBolt);
                break;
            case WeaponType.weapon_aug:
                MasterAudio.PlaySoundAndForget(AUG_StartBolt);
                break;
            case WeaponType.weapon_famas:
                MasterAudio.PlaySoundAndForget(Famas_StartBolt);
                break;
            case WeaponType.weapon_L115:
                MasterAudio.PlaySoundAndForget(L115_StartBolt);
                break;
            case WeaponType.weapon_L85:
                MasterAudio.PlaySoundAndForget(L85_StartBolt);
                break;
            case WeaponType.weapon_m16:
                MasterAudio.PlaySoundAndForget(M16_StartBolt);
                break;
            case WeaponType.weapon_orsis:
                MasterAudio.PlaySoundAndForget(Orsis_StartBolt);
                break;
            case WeaponType.weapon_steyr:
                MasterAudio.PlaySoundAndForget(Steyr_StartBolt);
                break;
            case WeaponType.weapon_svd:
                MasterAudio.PlaySoundAndForget(SVD_StartBolt);
                break;
            case WeaponType.weapon_vintorez:
                MasterAudio.PlaySoundAndForget(Vintorez_StartBolt);
                break;
            case WeaponType.weapon_ssg08:
                MasterAudio.PlaySoundAndForget(SSG08_StartBolt);
                break;
            case WeaponType.weapon_sv98:
                MasterAudio.PlaySoundAndForget(SV98_StartBolt);
                break;
            case WeaponType.weapon_scar:
                MasterAudio.PlaySoundAndForget(Scar_StartBolt);
                break;
            case WeaponType.weapon_sr25:
                MasterAudio.PlaySoundAndForget(SR25_StartBolt);
                break;
            case WeaponType.weapon_dxl3:
                MasterAudio.PlaySoundAndForget(DXL3_StartBolt);
                break;
            case WeaponType.weapon_akalpha:
                MasterAudio.PlaySoundAndForget(AKAlpha_StartBolt);
                break;
            case WeaponType.weapon_hk416:
                MasterAudio.PlaySoundAndForget(HK416_StartBolt);
                break;
            default:
                Debug.LogError("No start bold sound for " + weaponType);
                break;
        }
    }

    /// <summary>
    /// Plays the bolt-closing sound for each weapon, including ARX160, and logs an error for
    /// anything else.
    /// </summary>
    public void PlayEndBolt(WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.weapon_ak:
                MasterAudio.PlaySoundAndForget(AK74_EndBolt);
                break;
            case WeaponType.weapon_aug:
                MasterAudio.PlaySoundAndForget(AUG_EndBolt);
                break;
            case WeaponType.weapon_famas:
                MasterAudio.PlaySoundAndForget(Famas_EndBolt);
                break;
            case WeaponType.weapon_L115:
                MasterAudio.PlaySoundAndForget(L115_EndBolt);
                break;
            case WeaponType.weapon_L85:
                MasterAudio.PlaySoundAndForget(L85_EndBolt);
                break;
            case WeaponType.weapon_m16:
                MasterAudio.PlaySoundAndForget(M16_EndBolt);
                break;
            case WeaponType.weapon_orsis:
                MasterAudio.PlaySoundAndForget(Orsis_EndBolt);
                break;
            case WeaponType.weapon_steyr:
                MasterAudio.PlaySoundAndForget(Steyr_EndBolt);
                break;
            case WeaponType.weapon_svd:
                MasterAudio.PlaySoundAndForget(SVD_EndBolt);
                break;
            case WeaponType.weapon_vintorez:
                MasterAudio.PlaySoundAndForget(Vintorez_EndBolt);
                break;
            case WeaponType.weapon_arx160:
                MasterAudio.PlaySoundAndForget(ARX160_EndBolt);
                break;
            case WeaponType.weapon_ssg08:
                MasterAudio.PlaySoundAndForget(SSG08_EndBolt);
                break;
            case WeaponType.weapon_sv98:
                MasterAudio.PlaySoundAndForget(SV98_EndBolt);
                break;
            case WeaponType.weapon_scar:
                MasterAudio.PlaySoundAndForget(Scar_EndBolt);
                break;
            case WeaponType.weapon_sr25:
                MasterAudio.PlaySoundAndForget(SR25_EndBolt);
                break;
            case WeaponType.weapon_dxl3:
                MasterAudio.PlaySoundAndForget(DXL3_EndBolt);
                break;
            case WeaponType.weapon_akalpha:
                MasterAudio.PlaySoundAndForget(AKAlpha_EndBolt);
                break;
            case WeaponType.weapon_hk416:
                MasterAudio.PlaySoundAndForget(HK416_EndBolt);
                break;
            default:
                Debug.LogError("No end bolt sound for " + weaponType);
                break;
        }
    }

    /// <summary>
    /// A single shared shell-drop sound, used for every weapon.
    /// </summary>
    public void PlayShellDrop()
    {
        MasterAudio.PlaySoundAndForget(Shell_Drop);
    }

    /// <summary>
    /// Maps the six ZoomSoundType values to their sounds. Any other value plays nothing and logs
    /// nothing.
    /// </summary>
    public void PlayGunZoom(ZoomSoundType zoomSoundType)
    {
        switch (zoomSoundType)
        {
            case ZoomSoundType.START:
                MasterAudio.PlaySoundAndForget(Zoom_Start);
                break;
            case ZoomSoundType.END:
                MasterAudio.PlaySoundAndForget(Zoom_End);
                break;
            case ZoomSoundType.ACTIVATE:
                MasterAudio.PlaySoundAndForget(Zoom_Activate);
                break;
            case ZoomSoundType.DEACTIVATE:
                MasterAudio.PlaySoundAndForget(Zoom_Deactivate);
                break;
            case ZoomSoundType.IN:
                MasterAudio.PlaySoundAndForget(Zoom_In);
                break;
            case ZoomSoundType.OUT:
                MasterAudio.PlaySoundAndForget(Zoom_Out);
                break;
        }
    }
}
