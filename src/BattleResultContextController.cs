/*
 * Runs the post-battle results screen: InitWindow gathers the player, static data, weapon, armory
 * and award services, resets every counter and slider, and reads the player's progress from before
 * the battle. It then fills the shared BattleResultContext with the background, map name, place,
 * statistics and rating, shows the pre-battle values as defaults, and builds the reward rows.
 * AddItemStatisticPointsTable, SetSliderPoints and SetSliderMastering animate from there, with
 * RepeatSliderPoints and RepeatSetSliderMastering chained as tween callbacks. SkipAllAnimation
 * jumps to the final values, and isSkipAnim then turns the animation calls into no-ops until the
 * next Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Keeps window state between InitWindow and the later animation calls; fields named _cache… hold
/// values from before the battle and fields named _current… hold values after it.
/// </summary>
public class BattleResultContextController : MonoBehaviour
{
    /// <summary>
    /// Hidden by InitWindow and shown by ShowButtonContinue once the rank animation finishes, is
    /// skipped, or has nothing to animate.
    /// </summary>
    [SerializeField]
    public Button ButtonContinueBattleResult;
    /// <summary>
    /// SetStars turns on exactly one of these star groups for mastering index 0, 1 or 2, and hides
    /// all three for any other index.
    /// </summary>
    public GameObject BronzeStars;
    public GameObject SilverStars;
    public GameObject GoldStars;
    /// <summary>
    /// TextMoney and TextPoints add up the rewards as each row is revealed; TextPointsExp and
    /// TextMastering show progress inside the current rank band or mastering band.
    /// </summary>
    public CounterSwitch TextMoney;
    public CounterSwitch TextPoints;
    public CounterSwitch TextPointsExp;
    public CounterSwitch TextMastering;
    /// <summary>
    /// SliderPointsExp follows base points (pointsBase) and SliderPointsExpBonus follows all points
    /// (resource_points); both start from the same fraction, so the gap between them shows the
    /// bonus.
    /// </summary>
    public SliderCounterSwitch SliderPointsExp;
    public SliderCounterSwitch SliderPointsExpBonus;
    public SliderCounterSwitch SliderMastering;
    /// <summary>
    /// Seconds between reward rows; row n appears after n times this value, e.g. 0.1s, 0.2s, 0.3s
    /// for the first three rows.
    /// </summary>
    [SerializeField]
    public float TimeDelayShowPointsTable = 0.1f;
    /// <summary>
    /// Award snapshot taken in InitWindow; SetStatistic, SetTableResourses,
    /// AddItemStatisticPointsTable and SkipAllAnimation read it.
    /// </summary>
    private AwardBattleData awards;
    private BattleRatingData battleRatingData;
    private IPlayerEntity _playerEntity;
    private IStaticData _staticData;
    private IWeapon _weaponEntity;
    private IArmory _armoryEntity;

    private BattleResultContext _battleResultContext;

    /// <summary>
    /// Rank level and total rank points from the cached pre-battle progress; SetSliderPoints
    /// derives the _current values from these plus the pending points.
    /// </summary>
    private int _cacheLevelPlayer;
    private int _currentLevelPlayer;
    private int _cacheExpPlayer;
    /// <summary>
    /// The "All" total includes bonus points and the "Clear" total counts only base points.
    /// </summary>
    private int _currentExpAllPlayer;
    private int _currentExpClearPlayer;

    /// <summary>
    /// The cached entry is null when the player had no mastering record for this location before
    /// the battle; the code then uses zero progress for it.
    /// </summary>
    private MasteringDeserializeData _cacheMasteringPlayer;
    private MasteringDeserializeData _currentMasteringPlayer;
    /// <summary>
    /// Lower and upper mastering thresholds around the cached progress, plus the highest unlockExp
    /// among this location's rows, where mastering is full.
    /// </summary>
    private Int32 _prevCachedMasteringPoints;
    private Int32 _nextCachedMasteringPoints;
    private Int32 _maxLocationMasteringPoints;
    /// <summary>
    /// Room rows whose location equals the last battle's location; their unlockExp values serve as
    /// the mastering thresholds passed to the Utils helpers.
    /// </summary>
    private List<RoomsBalanceData> _listMasteringLocations;
    private int _cacheLevelLocation;
    private int _currentLevelLocation;

    private string _cacheNameLocation;

    /// <summary>
    /// Highest rank level from static data; at this level or above, the full-bar branches are used
    /// instead of animating.
    /// </summary>
    private int _maxRang;

    private CachedPlayerProgress _cachedPlayerProgress;

    /// <summary>
    /// Points still to animate: seeded in SetTableResourses from pointsBase and resource_points,
    /// then reduced as each rank band is filled.
    /// </summary>
    private int _tempClearPointsExp;
    private int _tempAllPointsExp;

    /// <summary>
    /// Ranks still to animate: set to the level gain in SetSliderPoints and decremented by each
    /// RepeatSliderPoints call.
    /// </summary>
    private int _countRepeat;
    /// <summary>
    /// Ensures _playerEntity.CheckAwardRanks runs at most once per component; Reset does not clear
    /// it.
    /// </summary>
    private bool _isCheckedAwardRank;

    /// <summary>
    /// Delayed-row tweens are kept here so SkipAllAnimation can complete them early; _listTemp
    /// holds the rows that SetTableResourses builds.
    /// </summary>
    private readonly List<Tween> _tweensDelayPoints = new List<Tween>();
    private readonly List<NoSpecialClass> _listTemp = new List<NoSpecialClass>();
    /// <summary>
    /// Set by SkipAllAnimation or SetTrueSkip, and cleared only by Reset.
    /// </summary>
    private bool isSkipAnim;

    /// <summary>
    /// Set by ButtonBuyVip so CloseBattleResultWindow does not open the VIP window a second time.
    /// </summary>
    private bool _isPressedButtonBuyVip;

    /// <summary>
    /// The order of steps matters: services and the context must be fetched before Reset, which
    /// resets the context. Cached progress must be read before the thresholds are computed.
    /// SetChachedValues must run last, because it uses those thresholds and calls
    /// SetTableResourses, which seeds the points that SetSliderPoints later animates.
    /// </summary>
    public void InitWindow()
    {
        _playerEntity = MonoBehaviourSingleton<GameEnvironment>.Instance.Player;
        _staticData = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData;
        _weaponEntity = MonoBehaviourSingleton<GameEnvironment>.Instance.Weapon;
        _armoryEntity = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory;

        awards = MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.GetAwardBattle();
        _battleResultContext = LobbySceneManager.Instance.MainContext.BattleResultContext;

        Reset();

        _cachedPlayerProgress = _playerEntity.GetCachedPlayerProgress();

        _maxRang = _staticData.MaxRank();
        _cacheExpPlayer = _cachedPlayerProgress.allPoints;
        _cacheLevelPlayer = _cachedPlayerProgress.rankLevel;

        //------------------------------------------------------------------------------------
        _cacheNameLocation = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().location;
        // Copies the room data to a list and keeps every room of the last battle's location; the
        // cached and current mastering entries are found by the same name.
        _listMasteringLocations = _staticData.GetRoomData().ToList().FindAll(f => f.location == _cacheNameLocation);
        _cacheMasteringPlayer = _cachedPlayerProgress.mastering.Find(m => m.mapid == _cacheNameLocation);
        _currentMasteringPlayer = _playerEntity.GetData().mastering.Find(m => m.mapid == _cacheNameLocation);

        // The thresholds come from the cached entry, so the mastering animation starts in the band
        // the player was in before the battle.
        _prevCachedMasteringPoints = Utils.GetPrevMasteringValue(_listMasteringLocations, _cacheMasteringPlayer);
        _nextCachedMasteringPoints = Utils.GetNextMasteringValue(_listMasteringLocations, _cacheMasteringPlayer);
        // Enumerable.Max throws InvalidOperationException if no room row matches the location.
        _maxLocationMasteringPoints = _listMasteringLocations.Max(m => m.unlockExp);
        _cacheLevelLocation = Utils.GetMasteringIndex(_listMasteringLocations, _cacheMasteringPlayer);

        //------------------------------------------------------------------------------------
        SetBackgroundResult();
        SetNameMap();
        SetPlacePlayer();
        SetStatistic();
        SetRatingStamp();
        SetChachedValues();
        // Stays hidden until a rank animation path or a skip calls ShowButtonContinue.
        ButtonContinueBattleResult.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the context, counters and sliders to their reset state and empties the row and tween
    /// lists, so a reopened window does not show the previous battle's rows.
    /// </summary>
    private void Reset()
    {
        _battleResultContext.Reset();

        TextMoney.ResetValues();
        TextPoints.ResetValues();
        TextPointsExp.ResetValues();
        TextMastering.ResetValues();

        SliderMastering.ResetValues();
        SliderPointsExp.ResetValues();
        SliderPointsExpBonus.ResetValues();

        _listTemp.Clear();
        _tweensDelayPoints.Clear();

        isSkipAnim = false;
    }

    /// <summary>
    /// Animates mastering from the cached exp to the current exp inside the cached band. Example:
    /// prev 100, next 300, max 600, cached exp 150, current exp 250 gives all=200, cache=50,
    /// cur=150. That is not an unlock, so the text counts from 50 by 100 and the slider gets 0.25
    /// and 0.5. With a current exp of 320, the slider instead gets 0.25 and 1f, then chains
    /// RepeatSetSliderMastering because 300 &lt; 600.
    /// </summary>
    public void SetSliderMastering()
    {
        if (isSkipAnim)
        {
            return;
        }

        SetStars(_cacheLevelLocation);

        // Mastering was already at the location maximum before the battle: the text shows the top
        // band width and the slider is full, with no animation.
        if (_cacheMasteringPlayer != null && _cacheMasteringPlayer.exp >= _maxLocationMasteringPoints)
        {
            TextMastering.SetText(_maxLocationMasteringPoints - (float)_prevCachedMasteringPoints);
            SliderMastering.SetSlider(1f);
            return;
        }

        int all = _nextCachedMasteringPoints - _prevCachedMasteringPoints;
        // A missing cached entry counts as zero progress inside the band.
        int cache = (_cacheMasteringPlayer != null ? _cacheMasteringPlayer.exp - _prevCachedMasteringPoints : 0);
        int cur = _currentMasteringPlayer.exp - _prevCachedMasteringPoints;

        bool isUnlock = _currentMasteringPlayer.exp >= _nextCachedMasteringPoints;
        if (isUnlock)
        {
            // A lower tier was crossed, so the next band is animated from its callback. In the
            // else branch the top tier was reached, there is no further band, and the stars switch
            // to the new tier right away.
            if (_nextCachedMasteringPoints < _maxLocationMasteringPoints)
            {
                TextMastering.SetCountAndRestart(cache, all - cache, 0, null);
                SliderMastering.SetCountAndRestart(cache / (float)all, 1f, RepeatSetSliderMastering);
            }
            else
            {
                TextMastering.SetCountAndRestart(cache, all - cache, 0, null);
                SliderMastering.SetCountAndRestart(cache / (float)all, 1f);

                SetStars(Utils.GetMasteringIndex(_listMasteringLocations, _currentMasteringPlayer));
            }
        }
        else
        {
            TextMastering.SetCountAndRestart(cache, cur - cache, 0, null);
            SliderMastering.SetCountAndRestart(cache / (float)all, (cur - cache) / (float)all);
        }
    }

    /// <summary>
    /// Runs after a mastering band fills: it recomputes the band from the current entry and
    /// animates from zero. Example: current exp 320 with the next band 300..600 gives all=300,
    /// cur=20, so the text counts 0 to 20 and the slider gets 20/300.
    /// </summary>
    private void RepeatSetSliderMastering()
    {
        SetStars(Utils.GetMasteringIndex(_listMasteringLocations, _currentMasteringPlayer));

        int prev = Utils.GetPrevMasteringValue(_listMasteringLocations, _currentMasteringPlayer);
        int next = Utils.GetNextMasteringValue(_listMasteringLocations, _currentMasteringPlayer);
        int all = (next - prev);
        int cur = _currentMasteringPlayer.exp - prev;

        // Points the band-size label at the new band instead of the one SetChachedValues wrote.
        _battleResultContext.MasteringMaxPoints = Utils.SweetMoney((next - prev));

        TextMastering.SetCountAndRestart(0f, cur, 0, null);
        SliderMastering.SetCountAndRestart(0, cur / (float)all);
    }

    private void SetStars(int level)
    {
        BronzeStars.SetActive(level == 0);
        SilverStars.SetActive(level == 1);
        GoldStars.SetActive(level == 2);
    }

    /// <summary>
    /// Animates rank points from the pre-battle total. Example: cached level 3 with thresholds 1000
    /// and 1600, cached exp 1300, pointsBase 100, resource_points 200 gives allPoints=600 and no
    /// level-up. The text counts from 300 by 200, the base slider gets 0.5 and 100/600, and the
    /// bonus slider gets 0.5 and 200/600. The continue button then shows.
    /// </summary>
    public void SetSliderPoints()
    {
        if (isSkipAnim)
        {
            return;
        }

         // Relies on SetTableResourses having seeded the pending points, which happens in
         // InitWindow.
         _currentExpAllPlayer = _cacheExpPlayer + _tempAllPointsExp;
        _currentExpClearPlayer = _cacheExpPlayer + _tempClearPointsExp;
        _currentLevelPlayer = _staticData.GetRangFromExp(_currentExpAllPlayer);

        // The player was already at max rank: the bars are shown full at the last band's width,
        // and nothing is animated.
        if (_cacheLevelPlayer >= _maxRang)
        {
            int maxRangExp = _staticData.GetRanksDataFromLvl(_maxRang).exp;
            int maxPrevRangExp = _staticData.GetRanksDataFromLvl(_maxRang - 1).exp;

            TextPointsExp.SetText(maxRangExp - maxPrevRangExp);
            SliderPointsExp.SetSlider(1f);
            SliderPointsExpBonus.SetSlider(1f);
            _battleResultContext.IsProgressUnlock = false;
            ShowButtonContinue();

            return;
        }

        int currentRang = _cacheLevelPlayer < _maxRang ? _staticData.GetRanksDataFromLvl(_cacheLevelPlayer + 1).exp : _staticData.GetRanksDataFromLvl(_maxRang).exp;
        // Level 1 starts from zero points, so its band runs from 0 up to the level-2 threshold.
        int prevRang = (_cacheLevelPlayer > 1 ? _staticData.GetRanksDataFromLvl(_cacheLevelPlayer).exp : 0);

        int allPoints = currentRang - prevRang;

        // Keeps every fraction below finite when two thresholds are equal.
        allPoints = allPoints > 0 ? allPoints : 1;
        // Number of ranks gained in this battle; each RepeatSliderPoints call consumes one.
        _countRepeat = _currentLevelPlayer - _cacheLevelPlayer;

        if (_cacheLevelPlayer < _currentLevelPlayer)
        {
            // Removes the part that fills the current band, so only the carry-over is left for
            // later bands. Example: 1600 - 1300 = 300 comes off a pending 500, leaving 200.
            _tempAllPointsExp -= currentRang - _cacheExpPlayer;
            _tempClearPointsExp -= currentRang - _cacheExpPlayer;

            // The else branch handles a new level equal to max: no callback is chained, skipping
            // is flagged, and RepeatSliderPoints runs at once to write the max-rank visuals.
            if (_currentLevelPlayer != _maxRang)
            {
                TextPointsExp.SetCountAndRestart(_cacheExpPlayer - prevRang, currentRang - _cacheExpPlayer, 0f, null);
                SliderPointsExp.SetCountAndRestart((_cacheExpPlayer - prevRang) / (float)allPoints, 1f, RepeatSliderPoints);
            }
            else
            {
                TextPointsExp.SetCountAndRestart(_cacheExpPlayer - prevRang, currentRang - _cacheExpPlayer, 0f, null);
                SliderPointsExp.SetCountAndRestart((_cacheExpPlayer - prevRang) / (float)allPoints, 1f);
                SetTrueSkip();
                RepeatSliderPoints();
            }
        }
        else
        {
            TextPointsExp.SetCountAndRestart(_cacheExpPlayer - prevRang, _tempAllPointsExp, 0f, null);

            SliderPointsExp.SetCountAndRestart((_cacheExpPlayer - prevRang) / (float)allPoints, _tempClearPointsExp / (float)allPoints);
            SliderPointsExpBonus.SetCountAndRestart((_cacheExpPlayer - prevRang) / (float)allPoints, _tempAllPointsExp / (float)allPoints);

            ShowButtonContinue();
            InitNextUnlockItem();
        }
    }

    /// <summary>
    /// Animates the next gained rank band from zero. Decrementing first makes _currentLevelPlayer -
    /// _countRepeat the level being shown. Example: cached level 3, current level 5 gives
    /// _countRepeat=2; the first call shows the level-4 band (thresholds of levels 4 and 5), and
    /// the second shows the level-5 band.
    /// </summary>
    private void RepeatSliderPoints()
    {
        _countRepeat--;

        int currentRang = _currentLevelPlayer < _maxRang ? _staticData.GetRanksDataFromLvl(_currentLevelPlayer + 1 - _countRepeat).exp : _staticData.GetRanksDataFromLvl(_maxRang).exp;
        int prevRang = (_currentLevelPlayer > 1 ? _staticData.GetRanksDataFromLvl(_currentLevelPlayer - _countRepeat).exp : 0);

        int allPoints = currentRang - prevRang;

        allPoints = allPoints > 0 ? allPoints : 1;

        // The max rank is reached: the bars are full, the rank icons show the max level twice, and
        // the rank awards check runs.
        if (_currentLevelPlayer >= _maxRang)
        {
            int maxRangExp = _staticData.GetRanksDataFromLvl(_maxRang).exp;
            int maxPrevRangExp = _staticData.GetRanksDataFromLvl(_maxRang - 1).exp;

            TextPointsExp.SetText(maxRangExp - maxPrevRangExp);
            SliderPointsExp.SetSlider(1f);
            SliderPointsExpBonus.SetSlider(1f);

            SetRangInformation(maxRangExp - maxPrevRangExp, _maxRang, _maxRang);

            _battleResultContext.IsProgressUnlock = false;

            CheckAwardRank();

            return;
        }
        // Updates the rank icons and the band width to the band about to be animated.
        SetRangInformation(allPoints, _currentLevelPlayer - _countRepeat, (_currentLevelPlayer < _maxRang) ? (_currentLevelPlayer + 1) - _countRepeat : _currentLevelPlayer);

        // If the remaining points fill this band too and max rank is not reached, the bonus
        // slider's completion chains another call. Otherwise this is the final band:
        // CheckAwardRank runs when it completes, and the counter is zeroed, skipping is flagged
        // and the continue button is shown.
        if (_tempAllPointsExp >= allPoints && _currentLevelPlayer < _maxRang)
        {
            TextPointsExp.SetCountAndRestart(0, _tempAllPointsExp, 0f, null);
            SliderPointsExp.SetCountAndRestart(0f, _tempClearPointsExp / (float) allPoints);
            SliderPointsExpBonus.SetCountAndRestart(0f, _tempAllPointsExp / (float)allPoints, RepeatSliderPoints);
        }
        else
        {
            TextPointsExp.SetCountAndRestart(0, _tempAllPointsExp, 0f, null);
            SliderPointsExp.SetCountAndRestart(0, _tempClearPointsExp / (float) allPoints);
            SliderPointsExpBonus.SetCountAndRestart(0f, _tempAllPointsExp / (float) allPoints, CheckAwardRank);
            _countRepeat = 0;
            SetTrueSkip();
            ShowButtonContinue();
        }

        // Reduces the pending totals by the distance from the cached total to this band's upper
        // threshold.
        _tempAllPointsExp -= currentRang - _cacheExpPlayer;
        _tempClearPointsExp -= currentRang - _cacheExpPlayer;

        // Rebuilds the next-unlock text from the player's current post-battle rank data.
        InitNextUnlockItem();
    }

    /// <summary>
    /// Only squadmatch battles can show a loss; every other battle type counts as a win for the
    /// background, the IsWin flag and the sound. The colour condition therefore comes down to
    /// playerWinMatch. The win sound's flag is true for first place outside squadmatch, or for a
    /// squadmatch win.
    /// </summary>
    private void SetBackgroundResult()
    {
        var lastMapBattleType = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().battleType;
        bool playerWinMatch = MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.IsWinnerInLastBattle() || lastMapBattleType != BattleType.squadmatch;

        _battleResultContext.BackgroundLevelSprite = LobbySceneManager.Instance.spritesLobbyContainer.GetIconBattleResultBackgrounds(MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().levelName);
        
        _battleResultContext.BackgroundColor = Utils.ColorForObject(playerWinMatch || lastMapBattleType != BattleType.squadmatch ? TypeColors.WIN_RESULT_WIN_BACKGROUND : TypeColors.WIN_RESULT_DEF_BACKGROUND);

        _battleResultContext.IsWin = playerWinMatch;
        if (playerWinMatch)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayBattleWin(MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.GetMyStatisticPlace() == 1 && lastMapBattleType != BattleType.squadmatch || (MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.IsWinnerInLastBattle() && lastMapBattleType == BattleType.squadmatch));
        }
        else
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayBattleScore();
        }
    }

    /// <summary>
    /// Writes the battle rating mark to the context as text.
    /// </summary>
    private void SetRatingStamp()
    {
        _battleResultContext.BattleRaitingValue = string.Format("{0}", MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.GetMyBattleRatingMark());
    }

    /// <summary>
    /// Finds the room whose roomId equals the last battle's levelName and shows its localized name.
    /// If there is no match, an error is logged and LocationName keeps the value Reset left.
    /// </summary>
    private void SetNameMap()
    {
        var pref = _staticData.GetRoomData().ToList().Find(r => r.roomId == MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().levelName);
        if (pref != null)
        {
            _battleResultContext.LocationName = string.Format("{0}", Localization.CheckKey(pref.roomName));
        }
        else
        {
            Debug.LogErrorFormat("Last map for playing is null");
        }
    }

    /// <summary>
    /// Outside squadmatch, first place shows the localized win title in upper case; any other
    /// place, or any squadmatch place, uses Utils.GetPlaceTitle.
    /// </summary>
    private void SetPlacePlayer()
    {
        var lastMapBattleType = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().battleType;
        var isTelefrag = lastMapBattleType != BattleType.squadmatch;

        int place = MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.GetMyStatisticPlace();
        _battleResultContext.MyPlaceText = string.Format("{0}", place == 1 && isTelefrag ? string.Format(Localization.CheckKey("TK_WIN_NAME")).ToUpper() : Utils.GetPlaceTitle(place));
    }

    /// <summary>
    /// Writes the pre-battle state as the defaults the animations start from. Example: cached level
    /// 3 with thresholds 1000 and 1600 and cached exp 1300 gives text 300 and both sliders at 0.5,
    /// with rank icons 3 and 4. At max rank the band is the last threshold gap and the sliders are
    /// full.
    /// </summary>
    public void SetChachedValues()
    {
        int lastPoints = (_cacheLevelPlayer > 1 ? _staticData.GetRanksDataFromLvl(_cacheLevelPlayer).exp : 0);
        int currentPoints = _cacheLevelPlayer < _maxRang ? _staticData.GetRanksDataFromLvl(_cacheLevelPlayer + 1).exp : _staticData.GetRanksDataFromLvl(_maxRang).exp;

        var lastMapBattleType = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().battleType;

        _battleResultContext.IsProgressUnlock = _cacheLevelPlayer < _maxRang;

        if (_cacheLevelPlayer < _maxRang)
        {
            TextPointsExp.SetTextDefault(_cacheExpPlayer - lastPoints);
            SliderPointsExp.SetSliderDefault((_cacheExpPlayer - lastPoints) / (float)(currentPoints - lastPoints));
            SliderPointsExpBonus.SetSliderDefault((_cacheExpPlayer - lastPoints) / (float)(currentPoints - lastPoints));

            SetRangInformation(currentPoints - lastPoints, _cacheLevelPlayer, (_cacheLevelPlayer < _maxRang) ? _cacheLevelPlayer + 1 : _cacheLevelPlayer);
        }
        else
        {
            int maxLastPoints = currentPoints - _staticData.GetRanksDataFromLvl(_maxRang - 1).exp;
            TextPointsExp.SetTextDefault(maxLastPoints);
            SliderPointsExp.SetSliderDefault(1f);
            SliderPointsExpBonus.SetSliderDefault(1f);

            SetRangInformation(maxLastPoints, _cacheLevelPlayer, _cacheLevelPlayer);
        }

        SetStars(_cacheLevelLocation);

        // Mastering defaults: a missing entry shows zero; an entry at or past the location maximum
        // shows the full top band.
        if (_cacheMasteringPlayer != null)
        {
            if (_cacheMasteringPlayer.exp >= _maxLocationMasteringPoints)
            {
                TextMastering.SetTextDefault((_maxLocationMasteringPoints - _prevCachedMasteringPoints));
                SliderMastering.SetSliderDefault(1f);
            }
            else
            {
                TextMastering.SetTextDefault((_cacheMasteringPlayer.exp >= _maxLocationMasteringPoints ? _maxLocationMasteringPoints : _cacheMasteringPlayer.exp - _prevCachedMasteringPoints));
                SliderMastering.SetSliderDefault((_cacheMasteringPlayer.exp - _prevCachedMasteringPoints) / (float)(_nextCachedMasteringPoints - _prevCachedMasteringPoints));
            }
        }
        else
        {
            TextMastering.SetTextDefault(0);
            SliderMastering.SetSliderDefault(0);
        }

        // Band-size label for the cached mastering band, formatted by Utils.SweetMoney;
        // RepeatSetSliderMastering and SkipAllAnimation overwrite it later.
        _battleResultContext.MasteringMaxPoints = Utils.SweetMoney((_nextCachedMasteringPoints - _prevCachedMasteringPoints));

        var awardsProfile = MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.GetAwardBattle();
        _battleResultContext.IsVip = awardsProfile.isVip;
        // The VIP button stays hidden until the reward rows are revealed or skipped.
        _battleResultContext.IsShowButtonVip = false;

        _battleResultContext.TitleWinText = string.Format("{0}", Localization.CheckKey(lastMapBattleType == BattleType.squadmatch ? "TK_BATTLERESULTS_WIN_NAME" : "TK_BATTLERESULTS_NAME").ToUpper());

        // SetTableResourses must run here, because it seeds _tempClearPointsExp and
        // _tempAllPointsExp for SetSliderPoints.
        InitNextUnlockItem();
        SetTableResourses();
    }

    /// <summary>
    /// Finds the nearest upcoming unlock among armory camouflages, weapon camouflages, locations,
    /// armory and weapons by rank-point distance. Later checks win ties because they compare with
    /// &gt;=, so a weapon and an armory camouflage both 400 points away picks the weapon. A
    /// pointsDelta of 0 means nothing has been chosen yet.
    /// </summary>
    private void InitNextUnlockItem()
    {
        string itemText = string.Empty;
        int pointsDelta = 0;
        int currentPoints = _playerEntity.GetAllRankPoints();
		int playerRankLevel = _playerEntity.GetCurrentRankLevel();
        NextUnlockType nextUnlockType = NextUnlockType.None;

        WeaponBalanceData nextLockedWeapon = _weaponEntity.GetNextLockedWeapon();
        ArmoryBalanceData nextLockedArmory = _armoryEntity.GetNextLockedArmory();

        WeaponCamouflagesBalanceData nextCamouflage = null;
        ArmoryCamouflagesBalanceData nextArmoryCamouflage = null;

        RoomsBalanceData newLocation = null;

        List<WeaponCamouflagesBalanceData> sorterWeaponCamouflages = new List<WeaponCamouflagesBalanceData>();
        List<ArmoryCamouflagesBalanceData> sorterArmoryCamouflages = new List<ArmoryCamouflagesBalanceData>();
        List<RoomsBalanceData> sorterLocations = new List<RoomsBalanceData>();

		Utils.AddLists<WeaponCamouflagesBalanceData>(sorterWeaponCamouflages, _staticData.GetWeaponCamouflages());
        // Each list is sorted by unlock level, so the following Find calls return the lowest entry
        // above the player's rank.
        sorterWeaponCamouflages.Sort((WeaponCamouflagesBalanceData c1, WeaponCamouflagesBalanceData c2) => c1.unlockLevel.CompareTo(c2.unlockLevel));
		Utils.AddLists<ArmoryCamouflagesBalanceData>(sorterArmoryCamouflages, _staticData.GetArmoryCamouflages());
        sorterArmoryCamouflages.Sort((ArmoryCamouflagesBalanceData c1, ArmoryCamouflagesBalanceData c2) => c1.unlockLevel.CompareTo(c2.unlockLevel));
		Utils.AddLists<RoomsBalanceData>(sorterLocations, _staticData.GetRoomData());
        sorterLocations.Sort((RoomsBalanceData l1, RoomsBalanceData l2) => l1.unlockLvl.CompareTo(l2.unlockLvl));

        // The comparison is strict, so items at exactly the current rank count as unlocked.
        nextCamouflage = sorterWeaponCamouflages.Find(cam => cam.unlockLevel > playerRankLevel);
        nextArmoryCamouflage = sorterArmoryCamouflages.Find(cam => cam.unlockLevel > playerRankLevel);
        newLocation = sorterLocations.Find(level => level.unlockLvl > playerRankLevel);

        // The armory camouflage is checked first and sets the baseline distance for the later
        // checks.
        if (nextArmoryCamouflage != null)
        {
            int unlockPoints = _staticData.GetRanksDataFromLvl(nextArmoryCamouflage.unlockLevel).exp;
            int delta = unlockPoints - currentPoints;
            pointsDelta = delta;
            nextUnlockType = NextUnlockType.ArmoryCamouflage;
        }

        if (nextCamouflage != null)
        {
			int unlockPoints = _staticData.GetRanksDataFromLvl(nextCamouflage.unlockLevel).exp;
			int delta = unlockPoints - currentPoints;
            if (pointsDelta == 0 || pointsDelta >= delta)
            {
                pointsDelta = delta;
                nextUnlockType = NextUnlockType.WeaponCamouflage;
            }
        }

        if (newLocation != null)
        {
            int roomUnlockExp = _staticData.GetRanksDataFromLvl(newLocation.unlockLvl).exp;
            int delta = roomUnlockExp - currentPoints;
            if (pointsDelta == 0 || pointsDelta >= delta)
            {
                pointsDelta = delta;
                nextUnlockType = NextUnlockType.Location;
            }
        }

        if (nextLockedArmory != null)
        {
            int unlockArmoryPoints = _staticData.GetRanksDataFromLvl(nextLockedArmory.unlockLevel).exp;
            int deltaArmoty = unlockArmoryPoints - currentPoints;
            if (pointsDelta == 0 || pointsDelta >= deltaArmoty)
            {
                pointsDelta = deltaArmoty;
                nextUnlockType = NextUnlockType.Armory;
            }
        }

        if (nextLockedWeapon != null)
        {
            int unlockWeaponPoints = _staticData.GetRanksDataFromLvl(nextLockedWeapon.unlockLevel).exp;
            int deltaWeapon = unlockWeaponPoints - currentPoints;
            if (pointsDelta == 0 || pointsDelta >= deltaWeapon)
            {
                pointsDelta = deltaWeapon;
                nextUnlockType = NextUnlockType.Weapon;
            }
        }

        // Builds the localized unlock prefix plus the item name in white rich-text quotes; None
        // leaves the text empty.
        switch (nextUnlockType)
        {
            case NextUnlockType.Weapon:
                itemText = string.Format("{0} <color=white>\"{1}\"</color>", Localization.CheckKey("TK_BATTLERESULT_UNLOCK_WEAPON"), Localization.CheckKey(nextLockedWeapon.name));
                break;
            case NextUnlockType.Armory:
                itemText = string.Format("{0} <color=white>\"{1}\"</color>", Localization.CheckKey("TK_BATTLERESULT_UNLOCK_ARMORY"), Localization.CheckKey(nextLockedArmory.name));
                break;
            case NextUnlockType.Location:
                itemText = string.Format("{0} <color=white>\"{1}\"</color>", Localization.CheckKey("TK_BATTLERESULT_UNLOCK_LOCATION"), Localization.CheckKey(newLocation.roomName));
                break;
            case NextUnlockType.WeaponCamouflage:
                itemText = string.Format("{0} <color=white>\"{1}\"</color>", Localization.CheckKey("TK_BATTLERESULT_UNLOCK_CAMOUFLAGE"), Localization.CheckKey(nextCamouflage.name));
                break;
            case NextUnlockType.ArmoryCamouflage:
                itemText = string.Format("{0} <color=white>\"{1}\"</color>", Localization.CheckKey("TK_BATTLERESULT_UNLOCK_CAMOUFLAGE"), Localization.CheckKey(nextArmoryCamouflage.name));
                break;
            default:
                break;
        }

        // A chosen unlock gets the localized "left" word in lower case and turns the progress
        // panel on; with none, the panel is hidden and the points read 0.
        if (nextUnlockType != NextUnlockType.None)
        {
            itemText = string.Format("{0} {1}", itemText, Localization.CheckKey("TK_LEFT_NAME").ToLower());
            _battleResultContext.IsProgressUnlock = true;
        }
        else
        {
            _battleResultContext.IsProgressUnlock = false;
        }

        _battleResultContext.NextUnlockText = string.Format("{0}", itemText);
        _battleResultContext.NextUnlockPointsText = string.Format("{0}", Utils.SweetMoney(pointsDelta));
    }

    /// <summary>
    /// Writes the band width and the current and next rank icons and numbers; callers pass equal
    /// levels at max rank.
    /// </summary>
    private void SetRangInformation(int rangPoints, int currentLevel, int nextLevel)
    {
        _battleResultContext.NextRankPoints = Utils.SweetMoney(rangPoints);
        _battleResultContext.CurrentRankIcon = Utils.GetRankIconByLevel(currentLevel);
        _battleResultContext.NextRankIcon = Utils.GetRankIconByLevel(nextLevel);

        _battleResultContext.CurrentRang = currentLevel.ToString();
        _battleResultContext.NextRang = nextLevel.ToString();
    }

    /// <summary>
    /// Accuracy is shotsGoal divided by shots, times 100, rounded. Example: 45 hits out of 60 shots
    /// gives "75%"; zero shots divides by 1 instead.
    /// </summary>
    private void SetStatistic()
    {
        var itemBattleRating = MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.GetBattleRating();

        _battleResultContext.CountKills = awards.kills;
        _battleResultContext.CountHeadShot = awards.killsHead;
        _battleResultContext.CountSeries = itemBattleRating.killsSeries;
        _battleResultContext.CountDeath = itemBattleRating.deaths;
        _battleResultContext.CountAccur = Mathf.RoundToInt(awards.shotsGoal / (float)(awards.shots > 0 ? awards.shots : 1) * 100f) + "%";
    }

    /// <summary>
    /// The map money bonus applies only outside squadmatch, when the room exists and either the
    /// player has no record for it and bonusBattlesNumber &gt; 0, or the record's count is at most
    /// bonusBattlesNumber. Example: bonusBattlesNumber 3 with count 3 still gets the bonus; count 4
    /// does not.
    /// </summary>
    private float GetMoneyFactorMap(LastBattleData lastMap)
    {
        bool isBonus = false;
        RoomsBalanceData roomData = null;

        if (lastMap.battleType != BattleType.squadmatch)
        {
            var location = _playerEntity.GetData().locations.Find(location1 => location1.id == lastMap.levelName);
            roomData = _staticData.GetRoomData().ToList().Find(f => f.roomId == lastMap.levelName);
            isBonus = (roomData != null && location == null && roomData.bonusBattlesNumber > 0) || (location != null && !((roomData.bonusBattlesNumber - location.count) < 0));
        }

        return (isBonus ? roomData.moneyFactorAdd : 0f);
    }

    /// <summary>
    /// Uses the same bonus rule as the money version but returns the room's pointsFactorAdd.
    /// </summary>
    private float GetPointsFactorMap(LastBattleData lastMap)
    {
        bool isBonus = false;
        RoomsBalanceData roomData = null;

        if (lastMap.battleType != BattleType.squadmatch)
        {
            var location = _playerEntity.GetData().locations.Find(location1 => location1.id == lastMap.levelName);
            roomData = _staticData.GetRoomData().ToList().Find(f => f.roomId == lastMap.levelName);
            isBonus = (roomData != null && location == null && roomData.bonusBattlesNumber > 0) || (location != null && !((roomData.bonusBattlesNumber - location.count) < 0));
        }

        return (isBonus ? roomData.pointsFactorAdd : 0f);
    }

    /// <summary>
    /// Uses the active weapon and armory camouflage, falling back to the IDs in the cached
    /// progress. It adds both moneyFactorAdd values, counting a missing camouflage as 0.
    /// </summary>
    private float GetMoneyFactorCamouf()
    {
        WeaponCamouflagesBalanceData cWeapon = MonoBehaviourSingleton<GameEnvironment>.Instance.Weapon.GetActiveWeaponCamouflage();
        ArmoryCamouflagesBalanceData cArmory = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory.GetActiveArmoryCamouflage();
        if(cWeapon == null)
        {
            cWeapon = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetWeaponCamouflagesFromID(_cachedPlayerProgress.camouflageWeapon);
        }
        if (cArmory == null)
        {
            cArmory = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetArmoryCamouflagesFromID(_cachedPlayerProgress.camouflageArmor);
        }

        return (cWeapon != null ? cWeapon.moneyFactorAdd : 0f) + (cArmory != null ? cArmory.moneyFactorAdd : 0f);
    }
    
    /// <summary>
    /// Uses the same lookup and fallback as the money version, but adds the pointsFactorAdd values.
    /// </summary>
    private float GetPointsFactorCamouf()
    {
        WeaponCamouflagesBalanceData cWeapon = MonoBehaviourSingleton<GameEnvironment>.Instance.Weapon.GetActiveWeaponCamouflage();
        ArmoryCamouflagesBalanceData cArmory = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory.GetActiveArmoryCamouflage();
        if (cWeapon == null)
        {
            cWeapon = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetWeaponCamouflagesFromID(_cachedPlayerProgress.camouflageWeapon);
        }
        if (cArmory == null)
        {
            cArmory = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetArmoryCamouflagesFromID(_cachedPlayerProgress.camouflageArmor);
        }

        return (cWeapon != null ? cWeapon.pointsFactorAdd : 0f) + (cArmory != null ? cArmory.pointsFactorAdd : 0f);
    }

    /// <summary>
    /// Continues both counters from the values they show now, so each revealed row adds on top of
    /// the earlier ones.
    /// </summary>
    private void CallActionAddItem(float addMoney, float addPoints)
    {
        TextMoney.SetCountAndRestart(TextMoney.CountResourses, addMoney, 2.5f, null);
        TextPoints.SetCountAndRestart(TextPoints.CountResourses, addPoints, 2.5f, null);
    }

    /// <summary>
    /// Seeds the pending rank points, starts the counters at the base money and points, and
    /// rebuilds the reward rows. A money or points value below 1 dims that cell, and a row whose
    /// sum is below 1 dims its title. The rows are first place, daily first win, camouflage and map
    /// bonus.
    /// </summary>
    public void SetTableResourses()
    {
        _tempClearPointsExp = awards.pointsBase;
        _tempAllPointsExp = awards.resource_points;

        TextMoney.SetCountAndRestart(0, awards.moneyBase, 0, null);
        TextPoints.SetCountAndRestart(0, _tempClearPointsExp, 0, null);

        _listTemp.Clear();
        _tweensDelayPoints.Clear();

        _listTemp.Add(new NoSpecialClass()
        {
            IsApply = true,
            IsApplyOther = false,
            Title = Localization.CheckKey("TK_AWARDFIRSTPLACE_NAME"),
            FirstValue = awards.moneyWin,
            SecondValue = awards.pointsWin,
            ColorText = awards.moneyWin < 1 ? Utils.ColorForObject(TypeColors.WHITE_ALFA60) : Color.white,
            ColorOther = awards.pointsWin < 1 ? Utils.ColorForObject(TypeColors.WHITE_ALFA60) : Color.white,
            ColorTitle = (awards.moneyWin + awards.pointsWin) < 1 ? Utils.ColorForObject(TypeColors.WHITE_ALFA60) : Color.white,
        });

        _listTemp.Add(new NoSpecialClass()
        {
            IsApply = true,
            IsApplyOther = false,
            Title = Localization.CheckKey("TK_AWARDWINSDAILY_NAME"),
            FirstValue = awards.moneyFirstWin,
            SecondValue = awards.pointsFirstWin,
            ColorText = awards.moneyFirstWin < 1 ? Utils.ColorForObject(TypeColors.WHITE_ALFA60) : Color.white,
            ColorOther = awards.pointsFirstWin < 1 ? Utils.ColorForObject(TypeColors.WHITE_ALFA60) : Color.white,
            ColorTitle = (awards.moneyFirstWin + awards.pointsFirstWin) < 1 ? Utils.ColorForObject(TypeColors.WHITE_ALFA60) : Color.white,
        });

        _listTemp.Add(new NoSpecialClass()
        {
            IsApply = true,
            IsApplyOther = false,
            Title = Localization.CheckKey("TK_AWARDCAMOUFLAGE_NAME"),
            FirstValue = awards.moneyCamouflage,
            SecondValue = awards.pointsCamouflage,
            ColorText = awards.moneyCamouflage < 1 ? Utils.ColorForObject(TypeColors.WHITE_ALFA60) : Color.white,
            ColorOther = awards.pointsCamouflage < 1 ? Utils.ColorForObject(TypeColors.WHITE_ALFA60) : Color.white,
            ColorTitle = (awards.moneyCamouflage + awards.pointsCamouflage) < 1 ? Utils.ColorForObject(TypeColors.WHITE_ALFA60) : Color.white,
        });

        _listTemp.Add(new NoSpecialClass()
        {
            IsApply = true,
            IsApplyOther = false,
            Title = Localization.CheckKey("TK_AWARDMAPBONUS_NAME"),
            FirstValue = awards.moneyLocation,
            SecondValue = awards.pointsLocation,
            ColorText = awards.moneyLocation < 1 ? Utils.ColorForObject(TypeColors.WHITE_ALFA60) : Color.white,
            ColorOther = awards.pointsLocation < 1 ? Utils.ColorForObject(TypeColors.WHITE_ALFA60) : Color.white,
            ColorTitle = (awards.moneyLocation + awards.pointsLocation) < 1 ? Utils.ColorForObject(TypeColors.WHITE_ALFA60) : Color.white,
        });

		// The VIP row appears only once the player's battle count reaches the configured
		// threshold; with isVip false its IsApply is false, so the row shows in black but its
		// values are never added to the totals.
		if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() >= MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().vip.visibleAfterFirstBattles) {
			_listTemp.Add (new NoSpecialClass () {
				IsApply = awards.isVip,
				IsApplyOther = true,
				Title = Localization.CheckKey ("TK_AWARDVIPBONUS_NAME"),
				FirstValue = awards.vipMoney,
				SecondValue = awards.vipPoints,
				ColorText = awards.isVip ? Utils.ColorForObject (TypeColors.GOLD_YELLOW) : Color.black,
				ColorOther = awards.isVip ? Utils.ColorForObject (TypeColors.GOLD_YELLOW) : Color.black,
				ColorTitle = awards.isVip ? Utils.ColorForObject (TypeColors.GOLD_YELLOW) : Color.black
			});
		}
    }

    /// <summary>
    /// Schedules one delayed call per row at TimeDelayShowPointsTable times its 1-based index. Each
    /// call adds the row to the context and, if it applies, adds its values to the money and points
    /// counters. Whether the VIP button shows is decided while the rows are scheduled, not when
    /// they appear.
    /// </summary>
    public void AddItemStatisticPointsTable()
    {
        if (isSkipAnim)
        {
            return;
        }

        int countDelayItem = 1;
        _battleResultContext.ItemsStatisticPoints.Clear();

        foreach (NoSpecialClass item in _listTemp)
        {
            // The callback is a null action and the work runs in OnComplete. Since C# 5 each
            // foreach pass gets its own item, so each closure sees its own row.
            _tweensDelayPoints.Add(DOVirtual.DelayedCall(TimeDelayShowPointsTable * countDelayItem, null, false).OnComplete(() =>
            {
                _battleResultContext.AddItemStatisticPointsTable(item.Title, item.FirstValue, item.SecondValue, item.ColorText, item.ColorOther, item.ColorTitle, item.IsApplyOther);

                if (item.IsApply)
                {
                    CallActionAddItem(item.FirstValue, item.SecondValue);
                }
            }));

            ++countDelayItem;

            if (countDelayItem >= _listTemp.Count)
            {
                if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() >= MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().vip.visibleAfterFirstBattles)
                {
                    _battleResultContext.IsShowButtonVip = !awards.isVip;
                }
                else
                {
                    _battleResultContext.IsShowButtonVip = false;
                }
            }
        }
    }

    /// <summary>
    /// Utils.CheckButtonClickDelay gates repeated clicks before the window closes.
    /// </summary>
    public void ButtonContinue()
    {
        if (!Utils.CheckButtonClickDelay())
        {
            return;
        }

        CloseBattleResultWindow();
    }

    /// <summary>
    /// Sets the flag before closing so the automatic VIP offer in CloseBattleResultWindow is
    /// suppressed; this path hides the window and opens the VIP screen without calling
    /// CloseBattleResultWindow.
    /// </summary>
    public void ButtonBuyVip()
    {
        if (!Utils.CheckButtonClickDelay())
        {
            return;
        }

        _isPressedButtonBuyVip = true;

        LobbySceneManager.Instance.MainContext.BattleResultHide();
        LobbySceneManager.Instance.MainContextController.ClickVipButton();

    }

    /// <summary>
    /// Does nothing unless the lobby model reports the result window as showing. The league is
    /// checked only when there were awards, then the tutorial and profile hooks run and the window
    /// is hidden and closed. The VIP window opens automatically only when the battle count equals
    /// showWindowAfterFirstBattles exactly, the player is not VIP and the buy button was not
    /// pressed.
    /// </summary>
    public void CloseBattleResultWindow()
	{
		if(!MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.IsShowingBattleResult())
            return;

        if (MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.HasAwards())
        {
            _playerEntity.CheckUpdateLeague();
        }
        TutorialLobbyManager.Instance.WinBattleFinalClose();

        LobbySceneManager.Instance.CheckMyProfileButtonBlinkShow();

		LobbySceneManager.Instance.MainContext.BattleResultHide();
        
		MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.CloseBattleResult();

        if(!_isPressedButtonBuyVip && MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() == MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().vip.showWindowAfterFirstBattles & !MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.IsVip())
        {
            LobbySceneManager.Instance.MainContextController.ClickVipButton();
        }
    }

    /// <summary>
    /// The flag limits this to one CheckAwardRanks call even though several paths (max rank, the
    /// final band, a skip) reach it.
    /// </summary>
    private void CheckAwardRank()
    {
        if (!_isCheckedAwardRank)
        {
            _isCheckedAwardRank = true;
            _playerEntity.CheckAwardRanks();
            ShowButtonContinue();
        }
    }

    /// <summary>
    /// Jumps straight to the final values. DOTween's Kill(true) completes each pending tween first,
    /// so its OnComplete still adds that row and its totals. Rows past the scheduled count are then
    /// added directly; if no rows were scheduled, every row is added here.
    /// </summary>
    public void SkipAllAnimation()
    {
        if (isSkipAnim)
        {
            return;
        }
        isSkipAnim = true;

        int countDelyItems = _tweensDelayPoints.Count;
        foreach (Tween item in _tweensDelayPoints)
        {
            if (item != null)
            {
                item.Kill(true);
            }
        }

        // The 1-based index matches the scheduling order, so only rows that had no tween are added
        // here.
        int countTemp = 1;
        foreach (NoSpecialClass itemTemp in _listTemp)
        {
            if (countTemp > countDelyItems)
            {
                _battleResultContext.AddItemStatisticPointsTable(itemTemp.Title, itemTemp.FirstValue, itemTemp.SecondValue, itemTemp.ColorText, itemTemp.ColorOther, itemTemp.ColorTitle, itemTemp.IsApplyOther);
            }

            countTemp++;

            if (countTemp >= _listTemp.Count)
            {
                if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() >= MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().vip.visibleAfterFirstBattles)
                {
                    _battleResultContext.IsShowButtonVip = !awards.isVip;
                }
                else
                {
                    _battleResultContext.IsShowButtonVip = false;
                }
            }
        }

        // Final totals from the award snapshot overwrite whatever the counters reached.
        TextMoney.SetText(awards.resource_money);
        TextPoints.SetText(awards.resource_points);

        // Rank values come from the player's current post-battle data instead of the animation
        // state.
        _currentLevelPlayer = _playerEntity.GetCurrentRankLevel();

        int currentRang = _currentLevelPlayer < _maxRang ? _staticData.GetRanksDataFromLvl(_currentLevelPlayer + 1).exp : _staticData.GetRanksDataFromLvl(_maxRang).exp;
        int prevRang = (_currentLevelPlayer > 1 ? _staticData.GetRanksDataFromLvl(_currentLevelPlayer).exp : 0);

        int allPoints = currentRang - prevRang;

        allPoints = allPoints > 0 ? allPoints : 1;

        // Points already inside the current band, which is also the bonus slider's fill.
        int fromMinCellPoints = _playerEntity.GetAllRankPoints() - prevRang;

        if (_currentLevelPlayer < _maxRang)
        {
            SetRangInformation(allPoints, _currentLevelPlayer, _currentLevelPlayer + 1);
            TextPointsExp.SetText(fromMinCellPoints);
            // The base slider shows pointsBase plus the pre-battle total, measured from the band
            // start. Example: 200 + 1300 - 1000 = 500 over a 600-point band gives about 0.83.
            SliderPointsExp.SetSlider(((awards.pointsBase) + MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCachedPlayerProgress().allPoints - prevRang) / (float)allPoints);
            SliderPointsExpBonus.SetSlider(fromMinCellPoints / (float)allPoints);
        }
        else
        {
            int maxRankPoints = currentRang - _staticData.GetRanksDataFromLvl(_maxRang - 1).exp;
            SetRangInformation(maxRankPoints, _currentLevelPlayer, _currentLevelPlayer);
            TextPointsExp.SetText(maxRankPoints);
            SliderPointsExp.SetSlider(1f);
            SliderPointsExpBonus.SetSlider(1f);
        }

        // Idempotent because of _isCheckedAwardRank, so it is harmless if the rank animation
        // already called it.
        CheckAwardRank();
        ShowButtonContinue();
        SetStars(Utils.GetMasteringIndex(_listMasteringLocations, _currentMasteringPlayer));

        int prevPoints = Utils.GetPrevMasteringValue(_listMasteringLocations, _currentMasteringPlayer);
        int nextPoints = Utils.GetNextMasteringValue(_listMasteringLocations, _currentMasteringPlayer);
        int all = (nextPoints - prevPoints);
        int cur = _currentMasteringPlayer.exp - prevPoints;

        // Below the next threshold, partial progress is shown; at or past it, the full band is
        // shown.
        if (_currentMasteringPlayer.exp < nextPoints)
        {
            TextMastering.SetText(cur);
            SliderMastering.SetSlider(cur / (float)all);
        }
        else
        {
            TextMastering.SetText(all);
            SliderMastering.SetSlider(1f);
        }

        _battleResultContext.MasteringMaxPoints = Utils.SweetMoney((nextPoints - prevPoints));
    }

    /// <summary>
    /// Marks the animations as finished so SetSliderPoints, SetSliderMastering,
    /// AddItemStatisticPointsTable and SkipAllAnimation all return early.
    /// </summary>
    public void SetTrueSkip()
    {
        isSkipAnim = true;
    }

    public void ShowButtonContinue()
    {
        ButtonContinueBattleResult.gameObject.SetActive(true);
    }

    /// <summary>
    /// Re-reads the same service references as InitWindow each time the component is enabled,
    /// without resetting state or taking a new award snapshot.
    /// </summary>
    void OnEnable()
    {
        _playerEntity = MonoBehaviourSingleton<GameEnvironment>.Instance.Player;
        _staticData = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData;
        _weaponEntity = MonoBehaviourSingleton<GameEnvironment>.Instance.Weapon;
        _armoryEntity = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory;

        _battleResultContext = LobbySceneManager.Instance.MainContext.BattleResultContext;
    }

    /// <summary>
    /// The HasInstance check avoids touching GameEnvironment when no instance exists; otherwise it
    /// clears the show-result flag and the stored battle award.
    /// </summary>
    void OnDestroy()
    {
        if (MonoBehaviourSingleton<GameEnvironment>.HasInstance)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.MainContext.IsShowBattleResult = false;
            MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.ClearBattleAward();
        }
    }
}
