using System;
using UnityEngine;
using UnityEngine.UI;

public delegate void OnConsoleLog(string line);

/// <summary>
/// Each platform has a normal and a low entry, Android = 0 through WebGL_low = 5. Inserting a
/// member shifts every value after it.
/// </summary>
internal enum QualityPlatform
{
    Android,
    Android_low,
    iOS,
    iOS_low,
    WebGL,
    WebGL_low
}


public enum StateTabsSettingWindow
{
    general,
    weapon,
    settings,
    armor,
};

//тип валюты в игре
public enum ManagedCurrencyType
{
    /// <summary>
    /// DOLLARS is 0, so a currency field that was never set reads as DOLLARS.
    /// </summary>
    DOLLARS, // монеты
    GOLD, //доллары
    TICKETS, // тикеты
    POINTS,//количество очков
    RATING //рейтинг, места по очкам, не суммируется, а устанавливается

}

public enum TypeStateUpgrades
{
    None,
    Show,
    Force,
    Finish,
    Maximum,
    Good,
    HideAll
}

public enum JoinSquadState
{
    Available, // можно присоединиться
    NotAvailable,
    SendRequest, // отправить заявку
    RequestWasSent // заявка отправлена
}

public enum UpgradeTypes
{
    damage,
    recoil,
    noizeaccuracy,
    reload,
    zoom,
    health,
    armor,
    antihead,
    invis,
    magazine
}

public enum StateAnimationsWeapon
{
    /// <summary>
    /// Explicit values keep each state's number fixed even if the members are moved.
    /// </summary>
    current = 0, shop = 1, show = 2, camouflage = 3, statistic = 4
}
public enum WeaponListState
{
    /// <summary>
    /// Both = 2 is its own value, not Automatic | Sniper (0 | 1 = 1). The type has no [Flags].
    /// </summary>
    Automatic = 0,
    Sniper = 1,
    Both = 2,
    Rifle = Automatic
}
public enum StateTypeLobby
{
    /// <summary>
    /// somthing = 0 is the default, so a StateTypeLobby field that was never set reads as somthing,
    /// not as a real lobby context.
    /// </summary>
    somthing = 0,
    EquipmentContextLobby = 1,
    WeaponContextLobby = 2,
    MyProfileContextLobby = 3,
    SquardContextLobby = 4,
    InBattleContextLobby = 5,
    ShopContextLobby = 6,
    SettingsContextLobby = 7,
    StatisticPlayerContextLobby = 8,
    StatitsticAnotherPlayerContextLobby = 9,
    ViewSquadContextLobby = 10,
    StoryContextLobby = 11,
    VipContextLobby = 12
}

public enum TypeShowWeapon
{
    None,
    Sniper,
    Rifle,
    All,
}
public enum DismissEquipment
{
    one,
    ten
}

public enum TypeNotice
{
    EndUpgradeWeapon,
    EndUpgradeArmor,
    Buy,
    AchievementDone,
    JoinCommandBattle,
    ExpiredCamouflageArmor,
    ExpiredCamouflageWeapon,
    DailyQuestDone,
    FinishAllDailyQuest,
    NewMessageInClanChat,
    KikedSquad,
    NewLevelWeapon,
    NewLevelArmor,
    NewLevelMaps,
    DecreaseOfferCount,
    SquadRequest,
}

public enum TypeIDNoticeButtonProfile
{
    JoinBattle,
    EndUpgradeWeapon,
    EndUpgardeArmor,
    NoTickets,
    NoCamouflage,
}
public enum TypeNoticeButtonProfile
{
    Hidden,
    Constant,
    Once
}

public enum TypeValuesCamouflage
{
    Points,
    Money,
    Damage,
    Health,
    Locator,
    Inviz
}

/// <summary>
/// Error is 0, so an unset window type reads as Error.
/// </summary>
public enum TypeModaleWindow
{
    Error,
    ErrorNoButton,
    InfoSystem,
    InfoTwoButtons,
    InfoFrontLoadingScreenSystem,
    InfoTutorial,
    InfoGameCenter,
    NotEnoughResource,
    Warning,
    SetplayerName,
    UpgradeStartOther,
    EnergyResp,
    BattleEnergyResp,
    AwardTickets,
    AbilityUnlock,
    YouKikedFromSquad,
    News,
    NewMastering,
    AwardLevel,
    VersionNew,
    AwardCup,
    AdminChangeResource,
    ShowAdvertisement,
    FinishAdvertisement,
    NewsStartCup,
    NewOffers,
    InappPurchase,
    NewLeague,
    NewSquadLeague,
    TournamentQualification,
    VipDailyIncome,
    VipPurchase,
    VipSubscriptionCanceled,
    PurchaseVipDailyIncome,
    VipEnds,
    VipFinished,
    DailyVisitAward,
    VipSubscriptionActive,
    UnlockLocation,
    UnlockTournaments
}

public enum TypeWindowInBattle
{
    DEATH_MATCH,
    RANKED_MATCH,
    SQUAD_MATCH,
    JOIN_MATCH
}




public enum TypeStateButtonBuy
{
    SetCam,
    Set,
    BuyCoin,
    BuyDonate,
    NeedRank, //организация
    NeedCup, //кубок
    FreeCost,
    NeedDailyVisit, //любой посещения страницы
    NeedAchievement  //достижения
}

public enum SquadSubMenuItems
{
    FIGHTERS,
    CHAT,
    SETTINGS,
    REQUESTS,
    NO_SQUAD
}

public enum TypeStringText
{
    percent,
    fractional,
    withspaces,
    multiplier,
    floatingpoint
}

/// <summary>
/// The hex codes in the comments are for reference only. The members hold no colour data and take
/// the values 0 to 24 in declared order.
/// </summary>
public enum TypeColors
{
    MONEY_GREEN, // # 14bc55 - ЗЕЛЕНЫЙ новый
    MONEY_GREEN_HIGHLIGHT, // # 92e0b4 - ЗЕЛЕНЫЙ НОВЫЙ СВЕТЛЕЕ
    GOLD_YELLOW, // # EcA200  - Желтый
    GOLD_YELLOW_HIGHLIGHT, // # EfBa00 - Желтый светлее

    NORMAL_BLUE, // # 1e3497 - основной синий, незначащие элементы текста, паттерн, часто на белом фоне, часто для фоновых тайлов (тёмный)
    NORMAL_BLUE_HIGHLIGHT, // # 75b0ef - активный синий на тёмном фоне, ярко и неоново. декоратив, бордюры, отметки, подсветка (яркий)
    NORMAL_BLUE_ALPHA, // # f5fbff - заморочка по фоновым бордюрам

    NORMAL_RED, // # 005AFF - 
    NORMAL_RED_HIGHLIGHT, // # c7dfff - 

    NORMAL_GRAY, // # 83909f  - сложно, основной фон, декоративных бордюры серые.. и спрайты
    NORMAL_GRAY_HIGHLIGHT, // # 98a1aa  - сложно,  декоративных бордюры серые, наверное все же не спрайты

    UNACTIVE_BLACK, // # 1d1d23 - СУПЕР тёмный серый (чёрный, затемнение, разделители, элементы поинтер)

    MESSAGE_TEXT_BLUE, // # 1e3497 - текст синий (активный?) на белом фоне, текст неактивного аватара сверху

    MESSAGE_INFO_ALPHA_BLUE, // # edf4ff -  информация на синем?
    MESSAGE_TEXT_GRAY, // # b0b8c6 - серый текст о несуществующих..
    MESSAGE_TEXT_ALPHA_GRAY, // # fafafa серый ( на белом ) неактивный таб в сквад?

    UNACTIVE_WHITE, // # FFFFFF белый - МЕГА ярок - в сокращение альфы - на ярком фоне - текст с окантовкой, контур
    UNACTIVE_WHITE_HIGHLIGHT, // # FDFEFF - гиперсветлый - текст на грани невидимости - на светлом фоне
    UNACTIVE_WHITE_DARK, // # EBEEF1 серый - текст на грани невидимости - на светлом фоне

    WHITE_ALFA30,// # FFFFFF белый 30%
    WHITE_ALFA40,// # FFFFFF белый 40%
    WHITE_ALFA60,// # FFFFFF белый 60%
    WHITE_ALFA75,// # FFFFFF белый 75%

    BATTLERESULT_WIN_BLUE, // #235fff - синий
    BATTLERESULT_FAIL_RED, // # ff1717 - красный
    WIN_RESULT_WIN_BACKGROUND = BATTLERESULT_WIN_BLUE,
    WIN_RESULT_DEF_BACKGROUND = BATTLERESULT_FAIL_RED
}

public enum NamesSquadTestBots
{
    STClanBlue,
    STClanRed,
    STClanGray,
    STClanCian,
    STClanPink,
    STClanDark,
    STClanGold,
    STClanUgly,
    STClanMarg,
    STClanDirt,
    STClanAzur,
    STClanNote,

}

public enum NextUnlockType
{
    None,
    Weapon,
    Armory,
    Location,
    WeaponCamouflage,
    ArmoryCamouflage
}

public enum TypeValidationsText
{
    ValidationsNamePlayer,
    ValidationsNameSquad,
    ValidationsSlogan,
    ValidationsMessage
}

public enum TypeErrors
{
    ServerError,
    ClientError1,
    ClientError2,
    ErrorErrors
}

/// <summary>
/// The integer values do not line up with WeaponType. weapon_svd is 10 here and 1 there, and
/// weapon_hk416 comes before weapon_dxl3 here but after it there. Convert between the two by name,
/// not by casting.
/// </summary>
public enum SubTabType
{
    public_chat,
    my_profile,
    tournaments,
    achievements,
    dailyQuests,
    no_squad,
    squad_fighters,
    squad_chat,
    squad_settings,
    squad_requests,
    weapon_svd,
    weapon_ak,
    weapon_steyr,
    weapon_m16,
    weapon_vintorez,
    weapon_famas,
    weapon_aug,
    weapon_L115,
    weapon_L85,
    weapon_orsis,
    weapon_arx160,
    weapon_scar,
    weapon_ssg08,
    weapon_sv98,
    weapon_sr25,
    weapon_akalpha,
    weapon_hk416,
    weapon_dxl3,
    armory_collector_tier1,
    armory_collector_tier2,
    armory_collector_tier3,
    armory_collector_tier4,
    armory_military_tier1,
    armory_military_tier2,
    armory_military_tier3,
    armory_military_tier4,
    armory_halo_tier1,
    armory_halo_tier2,
    armory_halo_tier3,
    armory_halo_tier4,
    death_match,
    ranked_match,
    squad_match,
    join_match,
    money,
    real,
    tickets,
    offers,
    avatars,
    emblems,
    none
}

public enum TypeWindowSection
{
    TK_SECTIONCAMOUFLAGE_NAME,
    TK_SECTIONWEAPON_NAME,
    TK_SECTIONARMOR_NAME
}

/// <summary>
/// NONE is declared last (value 4), so default(TypeButtonCups) is TK_SQUADWEEKCUP_NAME, not NONE.
/// Assign NONE explicitly when no cup is meant.
/// </summary>
public enum TypeButtonCups
{
    TK_SQUADWEEKCUP_NAME,
    TK_SQUADMONTHCUP_NAME,
    TK_ALLWEEKCUP_NAME,
    TK_ALLMONTHCUP_NAME,
    NONE
}

/// <summary>
/// The values are matched as the server's numeric codes, so renumbering breaks the matching. The
/// range starts at 201 and has unused gaps: 247 to 249, 265, 270 to 272, 295, 296, 301, 308, 309,
/// 313, 314, 325 and 326. Casting an unlisted code still gives a ServerErrorsType, but
/// Enum.IsDefined returns false for it and ToString gives the bare number.
/// </summary>
public enum ServerErrorsType
{
    UNKNOWN_ERROR = 201, // Неизвестная ошибка на сервере
    UNKNOWN_ERROR_LOBBY = 202, // Неизвестная ошибка на сервере. Лобби
    UNKNOWN_ERROR_BATTLE = 203, // Неизвестная ошибка на сервере. Бой
    SET_USERNAME_NOT_ENOUGH_REAL = 204, // Изменение ника игрока недоступно
    SET_USERNAME_INVALID = 205, // Посылаемый ник пуст или содержит недопустимые символы
    SET_BANNER_NOT_ENOUGH_REAL = 206, // Смена баннера игрока недоступна
    SET_BANNER_NOT_FOUND = 207, // Посылаемый баннер не найден
    SET_AVATAR_NOT_FOUND = 208, // Посылаемый аватар не найден
    BUY_WEAPON_NOT_FOUND = 209, // Посылаемое оружие не найдено
    BUY_WEAPON_DUPLICATE = 210, // У игрока уже есть данное оружие
    BUY_WEAPON_NOT_ENOUGH_MONEY = 211, // Недостаточно средств, чтобы купить оружие
    BUY_WEAPON_NOT_ENOUGH_REAL = 212, // Недостаточно тикетов, чтобы купить оружие
    BUY_WEAPON_LEVEL_LOCKED = 213, // Нельзя купить оружие, не достигнут нужный уровень
    BUY_ARMORY_NOT_FOUND = 214, // Посылаемое снаряжение не найдено
    BUY_ARMORY_DUPLICATE = 215, // У игрока уже есть данное снаряжение
    BUY_ARMORY_NOT_ENOUGH_MONEY = 216, // Недостаточно средств, чтобы купить снаряжение
    BUY_ARMORY_NOT_ENOUGH_REAL = 217, // Недостаточно тикетов, чтобы купить снаряжение
    BUY_ARMORY_LEVEL_LOCKED = 218, // Нельзя купить снаряжение, не достигнут нужный уровень
    SET_WEAPON_DIDNT_HAVE = 219, //У игрока нет данного оружия
    SET_WEAPON_NOT_FOUND = 220, // Указанное оружие не найдено
    SET_ARMORY_DIDNT_HAVE = 221, //У игрока нет данного снаряжения
    SET_ARMORY_NOT_FOUND = 222, // Указанное снаряжение не найдено
    UPGRADE_WEAPON_NOT_FOUND = 223, // Посылаемое оружие не найдено
    UPGRADE_WEAPON_DUPLICATE = 224, // Это оружие уже прокачивается
    UPGRADE_WEAPON_LEVEL_FAILED = 225, // Невозможно прокачать это оружие до данного уровня
    UPGRADE_WEAPON_NOT_ENOUGH_MONEY = 226, // Недостаточно средств чтобы прокачать это оружие
    UPGRADE_WEAPON_IN_PROGRESS = 227, // Оружие уже прокачивается
    FORCE_UPGRADE_WEAPON_NOT_FOUND = 228, // Невозможно завершить прокачивание, оружие не найдено
    FORCE_UPGRADE_WEAPON_NOT_ENOUGH_REAL = 229, // Недостаточно тикетов для ускорения
    FORCE_UPGRADE_WEAPON_TOO_LATE = 230, // Невозможно сейчас, прокачивание уже завершено
    UPGRADE_ARMORY_NOT_FOUND = 231, // Посылаемое снаряжение не найдено
    UPGRADE_ARMORY_DUPLICATE = 232, // Это снаряжение уже прокачивается
    UPGRADE_ARMORY_LEVEL_FAILED = 233, // Невозможно прокачать это снаряжение до данного уровня
    UPGRADE_ARMORY_NOT_ENOUGH_MONEY = 234, // Недостаточно средств чтобы прокачать это снаряжение
    UPGRADE_ARMORY_IN_PROGRESS = 235, // Снаряжение уже прокачивается
    FORCE_UPGRADE_ARMORY_NOT_FOUND = 236, // Невозможно завершить прокачивание, снаряжение не найдено
    FORCE_UPGRADE_ARMORY_NOT_ENOUGH_REAL = 237, // Недостаточно тикетов для ускорения
    FORCE_UPGRADE_ARMORY_TOO_LATE = 238, // Невозможно сейчас, прокачивание уже завершено
    BUY_WEAPON_PAINT_NOT_FOUND = 239, // Посылаемый камуфляж не найден
    BUY_WEAPON_PAINT_LEVEL_LOCKED = 240, // Нельзя купить камуфляж, не достигнут нужный уровень
    BUY_WEAPON_PAINT_NOT_ENOUGH_MONEY = 241, // Недостаточно средств, чтобы купить камуфляж
    BUY_WEAPON_PAINT_NOT_ENOUGH_REAL = 242, // Недостаточно тикетов, чтобы купить камуфляж
    BUY_ARMORY_PAINT_NOT_FOUND = 243, // Посылаемый камуфляж не найден
    BUY_ARMORY_PAINT_LEVEL_LOCKED = 244, // Нельзя купить камуфляж, не достигнут нужный уровень
    BUY_ARMORY_PAINT_NOT_ENOUGH_MONEY = 245, // Недостаточно средств, чтобы купить камуфляж
    BUY_ARMORY_PAINT_NOT_ENOUGH_REAL = 246, // Недостаточно тикетов, чтобы купить камуфляж
    RESTORE_ENERGY_ALREADY_FULL = 250, // Достигнут лимит запаса энергии
    RESTORE_ENERGY_NOT_ENOUGH_REAL = 251, // Недостаточно тикетов, чтобы восстановить энергию
    RESTORE_ENERGY_SOCIAL_ALREADY_FULL = 252, // Достигнут лимит запаса энергии
    RESTORE_ENERGY_SOCIAL_TIMEOUT = 253, // Ещё рано восстанавливать энергию
    START_PUBLIC_MESSAGING_TWICE = 254, // Начат повторный поток сообщений из общего чата
    STOP_PUBLIC_MESSAGING_TWICE = 255, // Закончен повторный поток сообщений из общего чата
    SEND_PUBLIC_MESSAGE_TOO_LONG = 256, // Длина сообщения превышает допустимую
    SEND_PUBLIC_MESSAGE_NOT_ENOUGH_MONEY = 257, // Недостаточно средств, чтобы отправить сообщение в общий чат
    GET_SQUAD_MESSAGES_NO_SQUAD = 258, // Отсутствует сквад, чтобы начать поток сообщений из сквадного чата
    SEND_SQUAD_MESSAGE_NO_SQUAD = 259, // Отсутствует сквад, чтобы отправить сообщение в сквадный чат
    SEND_SQUAD_MESSAGE_TOO_LONG = 260, // Длина сообщения превышает допустимую
    CREATE_SQUAD_NOT_ENOUGH_REAL = 261, // Недостаточно тикетов, чтобы создать отряд
    CREATE_SQUAD_DUPLICATE = 262, // Дублирующий запрос отряда
    CREATE_SQUAD_ALREADY_EXIST = 263, // Отряд с выбранным названием уже существует
    CREATE_SQUAD_INVALID_NAME = 264, // Посылаемое название отряда пустое или содержит недопустимые символы
    GET_TOP_PLAYERS_MASK_EMPTY = 266, // Отсутствует маска фильтра поиска игроков
    GET_TOP_PLAYERS_MASK_INVALID = 267, // Некорректная маска фильтра поиска игроков
    GET_TOP_SQUADS_MASK_EMPTY = 268, // Отсутствует маска фильтра поиска отрядов
    GET_TOP_SQUADS_MASK_INVALID = 269, // Некорректная маска фильтра поиска отрядов
    INCREASE_SQUAD_ALREADY_FULL = 273, // Отряд имеет максимальное число игроков
    INCREASE_SQUAD_ACCESS_FAILED = 274, // Отряд может увиличить лимит только лидер
    INCREASE_SQUAD_NOT_ENOUGH_REAL = 275, // Недостаточно тикетов, чтобы увеличить лимит в отряде
    UPDATE_SQUADNAME_INVALID_NAME = 276, // Некорректное имя отряда
    UPDATE_SQUADNAME_DUPLICATE = 277, // Отряд с таким именем уже существует
    UPDATE_SQUADNAME_ACCESS_FAILED = 278, // Сменить название отряда может только лидер
    UPDATE_SQUADNAME_NOT_ENOUGH_REAL = 279, // Недостаточно тикетов, чтобы обновить название отряда
    FINISH_UPGRADE_WEAPON_NOT_FOUND = 280, // Посылаемое оружие не найдено
    FINISH_UPGRADE_WEAPON_EARLY = 281, // Прокачивание ещё не завершено, нельзя применить улучшения
    FINISH_UPGRADE_ARMORY_NOT_FOUND = 282, // Посылаемое снаряжение не найдено
    FINISH_UPGRADE_ARMORY_EARLY = 283, // Прокачивание ещё не завершено, нельзя применить улучшения
    AWARD_ACHIEVEMENT_NOT_FOUND = 284, // Посылаемое достижение не найдено
    AWARD_ACHIEVEMENT_NOT_FINISHED = 285, // Нельзя получить награду, задача ещё не выполнена
    AWARD_ACHIEVEMENT_ALREADY_FINISHED = 286, // Нельзя получить награду, достижение уже получено
    AWARD_QUEST_NOT_FOUND = 287, // Посылаемое задание не найдено
    AWARD_QUEST_NOT_FINISHED = 288, // Нельзя получить награду, задание ещё не выполнено
    AWARD_QUEST_ALREADY_FINISHED = 289, // Нельзя получить награду, задание уже получено
    JOIN_SQUAD_ALREADY_HAS = 290, // Игрок уже состоит в отряде
    JOIN_SQUAD_IS_FULL = 291, // Отряд имеет максимально допустимое число игроков
    LEAVE_SQUAD_IS_EMPTY = 292, // Игрок не состоит в отряде
    UPDATE_SQUAD_INFO_ACCESS_FAILED = 293, // Обновить информацию отряда может только лидер
    UPDATE_SQUAD_INFO_INVALID_TEXT = 294, // Описание отряда имеет недопустимую длину
    START_BATTLE_LEVEL_LOW = 297, // Нельзя начать бой, уровень персонажа мал
    START_BATTLE_LEVEL_INVALID = 298, // Посылаемый уровень боя недопустим
    START_BATTLE_MODE_INVALID = 299, // Посылаемый тип режима боя недопустим
    START_BATTLE_LOW_ENERGY = 300, // Недостаточно энергий, чтобы начать бой
    REVIVE_NOT_ENOUGH_TICKETS = 302, // Недостаточно тикетов, чтобы возродиться
    PAYMENT_PACK_UNKOWN_ID = 303, // Посылаемый пакет для покупки не найден
    PAYMENT_PACK_PLATFORM_FAILED = 304, // Покупка пакета для текущей платформы не доступна
    PAYMENT_PACK_DISABLED = 305, // В данный момент покупки из магазина не доступны
    PAYMENT_STORE_FAILED = 306, // При покупке пакета возникла ошибка
    PAYMENT_VALIDATION_FAILED = 307, // При проверки правильности покупки пакета возникла ошибка
    KICK_SQUAD_ACCESS_FAILED = 310, // Простые участники отряда не могут кикать
    KICK_SQUAD_TARGET_FAILED = 311, // Нельзя кикнуть лидера отряда
    KICK_SQUAD_MYSELF_FAILED = 312, // Нельзя кикнуть самого себя
    JOIN_SQUAD_BATTLE_LOW_LEVEL = 315, // Недостаточный уровень, чтобы зайти в бой командой
    JOIN_SQUAD_BATTLE_LOW_ENERGY = 316, // Недостаточно энергии, чтобы зайти в бой командой
    JOIN_SQUAD_BATTLE_INVALID_TEAM = 317, // Некорректный номер команды в бой
    JOIN_SQUAD_BATTLE_ROOM_NOT_FOUND = 318, // Комната с данным именем не найдена
    JOIN_SQUAD_BATTLE_ROOM_NAME_INVALID = 319, // Некорректное название комнаты
    UPGRADE_WEAPON_INVALID_WEAPON = 320, // Прокинутое оружие не найдено
    UPGRADE_ARMORY_INVALID_ARMORY = 321, // Прокинутое снаряжение не найдено
    BUY_TICKETS_PACK_NOT_ENOUGH_REAL = 322, // Недостаточно денег для покупки пакета тикетов
    ADMIN_CHANGE_RESOURCE_WRONG_NAME = 323, // Некорректное имя ресурса
    ADMIN_CHANGE_RESOURCE_WRONG_VALUE = 324, // Некорректное значение ресурса
    TRACK_TUTORIAL_STEP_TOO_LOW = 327, // Шаг туториала можно отправлять только для большего значения
    UPDATE_SQUADNAME_SAME_NAME = 328, // Новое имя совпадает со старым именем
    START_BATTLE_SQUAD_EMPTY = 329, // Сквад не найден
}

/// <summary>
/// These codes start at 10000, and the ServerErrorsType codes stay below that, so one integer never
/// names a member of both.
/// </summary>
public enum SystemServerErrors
{
    SQUAD_NOT_FOUND = 10000,
    SQUAD_INVALID_UUID = 10001,
    SQUAD_INVALID_NAME = 10002,
    PLAYER_NOT_FOUND = 10003,
    PLAYER_INVALID_NAME = 10004,
    PLAYER_NOT_IN_SQUAD = 10005,
    SQUADPLAYER_NOT_FOUND = 10006,
    PUBLIC_CHAT_NOT_FOUND = 10007,
    INTERNAL_ERROR = 10008,
    NOT_IMPLEMENTED = 10009,
    MISSING_PARAMETER = 10010
}

/// <summary>
/// SUCCESS is 0, so an unset SquadJoinRequestState reads as a successful join. Set FAIL or WAIT
/// explicitly when that is meant.
/// </summary>
public enum SquadJoinRequestState
{
    SUCCESS, // удачное вступление в отряд
    FAIL, // неудача
    WAIT // ждать одобрения
}

/// <summary>
/// Test is 0, so a ServerType field that was never set selects Test.
/// </summary>
public enum ServerType
{
    Test,
    Beta,
    Prod
}

/// <summary>
/// offline is 0 and the default value.
/// </summary>
internal enum ServerStatus
{
    offline, // Off
    online, //On
    engineeringWorks // технические работы
}

public enum PlatformSocial
{
    editor,
    android,
    ios,
    vk,
    mm,
    ok,
    fb,
    rambler,
    torvelin,
    unknown = editor,
}

/// <summary>
/// Level_MoveCam is declared last but holds 0. That makes it the default value, and it comes before
/// Level_1 whenever values are compared. Level_1 to Level_11 equal their step numbers.
/// </summary>
internal enum TutorialState
{
    Level_1 = 1,
    Level_2 = 2,
    Level_3 = 3,
    Level_4 = 4,
    Level_5 = 5,
    Level_6 = 6, //после боя у ответа показываем кубок
    Level_7 = 7,
    Level_8 = 8,
    Level_9 = 9,
    Level_10 = 10,
    Level_11 = 11,
    Level_MoveCam = 0,
}

public static class TutorialConstants
{
    //Когда показываем окно перед боем (окно будет показано следующим по очереди)
    public const int SHOW_PreStartBattleWindow_BATTLE_COUNT = 5;

    //Если игрок выше 5-ого этапа, считаем что он крупный чувак
    public const int SKIP_TUTORIAL_RANK_LEVEL = 5;
    public const int CHECK_NAME_BATTLE_COUNT = 6;
}

// Состояние файта, нужно для анимаций
public enum PlayerBattleState
{
    /// <summary>
    /// Values are pinned explicitly from 0 to 5. Keep them if the members are reordered, so that
    /// any integer stored or compared elsewhere keeps its meaning.
    /// </summary>
    Idle = 0,
    Reload = 1,
    Zoom = 2,
    ChangePosition = 3,
    ThrowGrenade = 4,
    Die = 5
}

// Назначение поинта появления игрока
public enum SpawnPointType
{
    player = 0,
    bonus = 1
}

// Тип положения точки спавна игрока
public enum SpawnPointPosType
{
    /// <summary>
    /// none is 3, not 0, so a SpawnPointPosType that was never set reads as sit.
    /// </summary>
    sit = 0,
    lie = 1,
    stand = 2,
    none = 3
}

public enum QuestEventType
{
    /// <summary>
    /// NONE is 0 and the default. The rest follow declared order, from BATTLES = 1 to
    /// SQUAD_BATTLES_WIN_UNLIM = 42. Adding a member anywhere but the end shifts the values of
    /// every member after it.
    /// </summary>
    NONE,
    BATTLES,
    BATTLES_MILITARY,
    BATTLES_EAST,
    BATTLES_PORT,
    BATTLES_FACTORY,
    BATTLES_TORGO,
    SQUAD_BATTLES,
    SQUAD_BATTLES_MILITARY,
    SQUAD_BATTLES_EAST,
    SQUAD_BATTLES_PORT,
    SQUAD_BATTLES_FACTORY,
    SQUAD_BATTLES_TORGO,
    KILLS,
    BATTLE_KILLS,
    SQUAD_KILLS,
    SQUAD_BATTLE_KILLS,
    WINS,
    SQUAD_WINS,
    META,
    BATTLE_KILLS_SERIE,
    SQUAD_BATTLE_KILLS_SERIE,
    BATTLES_HEADSHOT_DAY,
    BATTLES_HEADSHOT,
    SQUAD_BATTLES_HEADSHOT_DAY,
    SQUAD_BATTLES_HEADSHOT,
    BATTLES_HEADSHOT_SERIE,
    SQUAD_BATTLES_HEADSHOT_SERIE,
    BATTLES_POINTS_DAY,
    BATTLES_POINTS,
    SQUAD_BATTLES_POINTS_DAY,
    SQUAD_BATTLES_POINTS,
    BATTLES_REVENGE_DAY,
    BATTLES_REVENGE,
    BATTLES_MONEY_DAY,
    BATTLES_MONEY,
    GOLD_SPEND_DAY,
    KILLS_WEAPON_RIFLE_DAY,
    KILLS_WEAPON_SNIPER_DAY,
    BATTLE_ENERGY_SPEND_DAY,
    SQUAD_BATTLE_ENERGY_SPEND_DAY,
    BATTLES_WIN_UNLIM,
    SQUAD_BATTLES_WIN_UNLIM
}

// Режим луча зумирования во FPS
public enum TwistMethod
{
    Standard, // Луч корректируется по оптическому центру окуляра согласно сохраненному множителю масштаба (скорости корректировки)
    Pivot //  Камера переключается к камере, позиция которой находится в выставленной точке прицеливания
}


// Работа с ресурсами
public enum ResourceIconResolution
{
    High,
    Middle,
    Small
}
public enum TournamentId
{
    /// <summary>
    /// NONE is 0, so an unset tournament reads as none.
    /// </summary>
    NONE,
    PLAYER_DAY_TOURNAMENT,
    PLAYER_WEEK_TOURNAMENT,
    PLAYER_MONTH_TOURNAMENT,
    SQUAD_DAY_TOURNAMENT,
    SQUAD_WEEK_TOURNAMENT,
    SQUAD_MONTH_TOURNAMENT,
    None = NONE,
    none = NONE,
    Tiger = PLAYER_DAY_TOURNAMENT
}

public enum TournamentLockType
{
    None,
    LowLevelCups,
    LowLevelTournament,
    NotInSquad
}

/// <summary>
/// none is 0. Player leagues run 1 to 6 from wood to diamond, and squad leagues 7 to 12 in the same
/// order.
/// </summary>
public enum LeagueId
{
    none,
    league_wood_player, // ящик для боеприпасов //вошли в игру
    league_bronze_player, // бронза
    league_silver_player, // серебро
    league_gold_player, // золото
    league_platinum_player, // платина
    league_diamond_player, // алмазы
    league_wood_squad,
    league_bronze_squad,
    league_silver_squad,
    league_gold_squad,
    league_platinum_squad,
    league_diamond_squad
}

/// <summary>
/// Each player league has five stages, so league_wood_player_1 is 1 and league_diamond_player_5 is
/// 30. Squad leagues have no stages and start at 31, which differs from their LeagueId values 7 to
/// 12. Map between the two enums by name.
/// </summary>
public enum SubLeagueId
{
    none,
    league_wood_player_1, //лига ящика для Бпеприпасов 1 этап
    league_wood_player_2, //лига ящика для Боеприпасов 2 этап
    league_wood_player_3, //лига ящика для Боеприпасов 3 этап
    league_wood_player_4, //лига ящика для Боеприпасов 4 этап
    league_wood_player_5, //лига ящика для Боеприпасов 5 этап

    league_bronze_player_1, // лига бронзы 1 этап
    league_bronze_player_2, // лига бронзы 2 этап
    league_bronze_player_3, // лига бронзы 3 этап
    league_bronze_player_4, // лига бронзы 4 этап
    league_bronze_player_5, // лига бронзы 5 этап

    league_silver_player_1, // лига серебра 1 этап
    league_silver_player_2, // лига серебра 2 этап
    league_silver_player_3, // лига серебра 3 этап
    league_silver_player_4, // лига серебра 4 этап
    league_silver_player_5, // лига серебра 5 этап

    league_gold_player_1, // лига золота 1 этап
    league_gold_player_2, // лига золота 2 этап
    league_gold_player_3, // лига золота 3 этап
    league_gold_player_4, // лига золота 4 этап
    league_gold_player_5, // лига золота 5 этап

    league_platinum_player_1, // лига платины 1 этап
    league_platinum_player_2, // лига платины 2 этап
    league_platinum_player_3, // лига платины 3 этап
    league_platinum_player_4, // лига платины 4 этап
    league_platinum_player_5, // лига платины 5 этап

    league_diamond_player_1, // лига алмазов 1 этап
    league_diamond_player_2, // лига алмазов 2 этап
    league_diamond_player_3, // лига алмазов 3 этап
    league_diamond_player_4, // лига алмазов 4 этап
    league_diamond_player_5, // лига алмазов 5 этап

    league_wood_squad,
    league_bronze_squad,
    league_silver_squad,
    league_gold_squad,
    league_platinum_squad,
    league_diamond_squad,
}

/// <summary>
/// Gold is 0, Silver 1, Bronze 2 and Wood 3, the reverse of LeagueId's wood-to-gold order. Platinum
/// is 4 and Diamond 5, after Wood. Compare cups by member, not by integer size.
/// </summary>
public enum LeagueCupType
{
    //общие
    Gold,
    Silver,
    /* кубки */ Bronze,
    Wood,
    //личные
    Platinum,
    Diamond,
}

public enum WeaponType
{
    /// <summary>
    /// None is 0 and the default, so weapons start at 1.
    /// </summary>
    None,
    weapon_svd,
    weapon_ak,
    weapon_steyr,
    weapon_m16,
    weapon_vintorez,
    weapon_famas,
    weapon_aug,
    weapon_L115,
    weapon_L85,
    weapon_orsis,
    weapon_arx160,
    weapon_scar,
    weapon_ssg08,
    weapon_sv98,
    weapon_sr25,
    weapon_akalpha,
    weapon_dxl3,
    weapon_hk416,
    assault_rifle
}

//Тип режима стрельбы (используется для анимации)
public enum WeaponShootType
{
    SniperRifle = 0, //режим одного выстрела: снайперка
    Automatic = 1,  //автоматный режим стрельбы
    Single = SniperRifle,
    Manual = SniperRifle
}

//Коллекция состояний оружия, используется для анимации
public enum WheelState
{
    /// <summary>
    /// Values start at 1, so default(WheelState) is 0, which names no member. Assign Normal
    /// explicitly.
    /// </summary>
    Normal = 1,
    Left = 2,
    Right = 3
}

//Состояния звуков, управляют разными типами звуков (зум, каталог камуфляжа и пр)
public enum ZoomSoundType
{
    START = 0,
    END = 1,
    ACTIVATE = 2,
    DEACTIVATE = 3,
    IN = 4,
    OUT = 5
}


public enum LobbyUnlockBlinkButtonType
{
    Chat,
    Cups,
    Squad,
    Achievements,
    DailyQuests
}

/// <summary>
/// Each member other than None is an ordered pair of two different stages out of Start, Middle and
/// End. That gives six pairs; no member moves a stage to itself.
/// </summary>
public enum StageSwitch
{
    None,
    StartMiddle,
    StartEnd,
    MiddleStart,
    MiddleEnd,
    EndStart,
    EndMiddle
}

public enum TypeWeapon
{
    sniper, rifle
}

// вкладки в магазине новое
public enum PreStartBattleTabState
{
    weapon, equipment, tickets
}
/// <summary>
/// OK is 0, so a result that was never set reads as OK.
/// </summary>
public enum BattleEnergyUsageCheckResult
{
    OK,
    NOT_ENOUGH_ENERGY,
    TOURNAMENTS_CONFLICT
}

public enum ManagmentState
{
    None,
    SearchPlayerId,
    SearchPlayerDevId,
    SearchSquad,
    CurrencyAnalytics
}

public enum VipState
{
    None,
    Subscription, //покупка/отмена подписки
    Time // Достижение некоторого кол-ва времени с момента совершения последней покупки
}

public enum VipPurchaseType
{
    Week,
    Month
}


/// <summary>
/// Unity serializes PollObjectType as its integer value. If PoolObjectType is renumbered, entries
/// set in the inspector follow the number, not the name.
/// </summary>
[Serializable]
public struct PollObject
{
    public PoolObjectType PollObjectType;
    public GameObject PollGameObject;
    public int InitCount;
}

/// <summary>
/// Bullet to BulletTracer take the values 0 to 9. BulletTracerFirstPerson_1 is pinned at 13, which
/// leaves 10 to 12 unused. Later members count on from it, so BulletHitWater is 16 and FlashGrenade
/// is 19.
/// </summary>
public enum PoolObjectType
{
    Bullet,
    BulletHitGround,
    BulletHitMetal,
    BulletHitRubber,
    BulletHitConcrete,
    BulletHitGlass,
    BulletHitWood,
    BulletHitSand,
    BulletHitFlesh,
    BulletTracer,
    BulletTracerFirstPerson_1 = 13,
    BulletTracerFirstPerson_2,
    BulletTracerFirstPerson_3,
    BulletHitWater,
    BulletHitHeadshot,
    ChangePositionSmoke,
    FlashGrenade
}

/// <summary>
/// ToString returns the member name exactly, such as level_4b, so renaming a member changes any
/// text built from it.
/// </summary>
public enum NoAmbientLevels
{
    level_5,
    level_1a,
    level_3a,
    level_4a,
    level_4b,
    level_5b
}

public static class Constants
{
    // Радиус срабатывания коллайдера триггера интерактивного объекта (открыть двери на этаже)
    public const float InteractiveButtonUseColliderRadius = 0.5f;

    // Радиус срабатывания коллайдера триггера интерактивного доступа к окулярам камер на этаже
    public const float InteractiveButtonUseColliderRadius2 = 1f;

    // Умолчательный множитель чувствительности камер предпросмотра на этаже
    public const float DefaultCameraMouseSensitivity = 5f;

    // Умолчательный множитель приближения камер предпросмотра на этаже
    public const float DefaultCameraMinZoomFactor = 0.5f;

    // Команды сервера, которые отправляет клиент, и ключи их параметров
    public static class Request
    {
        public const string syncClient = "syncClient";

        public static class var
        {
            public const string ad_id = "ad_id", payload = "payload", sdesk = "sdesk", st1 = "st1", st2 = "st2", st3 = "st3", step = "step",
                subs = "subs", transactionID = "transactionID", tutorialStep = "tutorialStep", uname = "uname", utype = "utype";
        }
    }

    // Команды, которыми отвечает сервер, и ключи их параметров
    public static class Response
    {
        public const string awardBattle = "awardBattle", changePositionBroadcastEvent = "changePositionBroadcastEvent", customPlayer = "customPlayer",
            dailyVisitAward = "dailyVisitAward", gameOverBroadcastEvent = "gameOverBroadcastEvent";

        public static class var
        {
            public const string data = "data", dayNumber = "dayNumber", id = "id", newSpawn = "newSpawn", oldSpawn = "oldSpawn", result = "result",
                squads = "squads", status = "status", time = "time", vip = "vip", voteTimer = "voteTimer";
        }
    }
}

/// <summary>
/// This is a value type, so copies are independent. Changing bulletsCount or a timestamp on a copy
/// leaves the original as it was until the struct is written back.
/// </summary>
public struct WeaponModelData
{
    public int bulletsCount;
    public float lastShootTimestamp;
    public float lastReloadTimestamp;
    public bool isZooming;
    public WeaponType weaponType;
    public WeaponShootType shootType;
}
