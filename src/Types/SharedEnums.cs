/*
 * Names fixed integer codes for prayers, skills, interface tabs and chat message types. Casting a
 * raw integer to one of these enums always succeeds, even for a number that no member lists, so
 * Enum.IsDefined is needed to tell a named value from an unnamed one.
 */
namespace OSRSHelpers.Types
{
    // Prayer types
    public enum EPrayer
    {
        /// <summary>
        /// Blank lines group the members, but values inside a group are not consecutive: SHARP_EYE
        /// is 4122, while the three members before it are 4104 to 4106. Sorting by value therefore
        /// gives a different order from the declaration order.
        /// </summary>
        THICK_SKIN = 4104,
        BURST_OF_STRENGTH = 4105,
        CLARITY_OF_THOUGHT = 4106,
        SHARP_EYE = 4122,
        MYSTIC_WILL = 4123,

        ROCK_SKIN = 4107,
        SUPERHUMAN_STRENGTH = 4108,
        IMPROVED_REFLEXES = 4109,
        RAPID_RESTORE = 4110,
        RAPID_HEAL = 4111,
        PROTECT_ITEM = 4112,
        HAWK_EYE = 4124,
        MYSTIC_LORE = 4125,

        STEEL_SKIN = 4113,
        ULTIMATE_STRENGTH = 4114,
        INCREDIBLE_REFLEXES = 4115,
        PROTECT_FROM_MAGIC = 4116,
        PROTECT_FROM_MISSILES = 4117,
        PROTECT_FROM_MELEE = 4118,
        EAGLE_EYE = 4126,
        MYSTIC_MIGHT = 4127,
        RETRIBUTION = 4119,
        REDEMPTION = 4120,
        SMITE = 4121,

        CHIVALRY = 4128,
        PIETY = 4129,

        /// <summary>
        /// Declaration order and value order differ here too: PRESERVE (5466) is listed before
        /// RIGOUR (5464) and AUGURY (5465).
        /// </summary>
        PRESERVE = 5466,
        RIGOUR = 5464,
        AUGURY = 5465,

        /// <summary>
        /// The RP_ members run from 14829 to 14966 with gaps, so a range check between the lowest
        /// and highest of them would also accept unnamed numbers.
        /// </summary>
        RP_REJUVENATION = 14840,
        RP_ANCIENT_STRENGTH = 14829,
        RP_ANCIENT_SIGHT = 14830,
        RP_ANCIENT_WILL = 14831,
        RP_PROTECT_ITEM = 14966,
        RP_RUINOUS_GRACE = 14841,
        RP_DAMPEN_MAGIC = 14964,
        RP_DAMPEN_RANGED = 14963,
        RP_DAMPEN_MELEE = 14962,
        RP_TRINITAS = 14832,
        RP_BERSERKER = 14844,
        RP_PURGE = 14839,
        RP_METABOLISE = 14843,
        RP_REBUKE = 14850,
        RP_VINDICATION = 14851,
        RP_DECIMATE = 14833,
        RP_ANNIHILATE = 14834,
        RP_VAPORISE = 14835,
        RP_FUMUS_VOW = 14845,
        RP_UMBRA_VOW = 14847,
        RP_CRUORS_VOW = 14846,
        RP_GLACIES_VOW = 14848,
        RP_WRATH = 14842,
        RP_INTENSIFY = 14965,
    }

    // Skill types
    public enum ESkillType
    {
        /// <summary>
        /// Values run from 0 to 22 with no gaps, so any integer in that range casts to a named
        /// skill.
        /// </summary>
        Attack = 0,
        Strength = 1,
        Defence = 2,
        Ranged = 3,
        Prayer = 4,
        Magic = 5,
        Runecrafting = 6,
        Construction = 7,
        Hitpoints = 8,
        Agility = 9,
        Herblore = 10,
        Thieving = 11,
        Crafting = 12,
        Fletching = 13,
        Slayer = 14,
        Hunter = 15,
        Mining = 16,
        Smithing = 17,
        Fishing = 18,
        Cooking = 19,
        Firemaking = 20,
        Woodcutting = 21,
        Farming = 22,
    }

    // Tab types
    public enum ETabType
    {
        /// <summary>
        /// None is 0, so default(ETabType) and any unassigned field of this type read as None.
        /// </summary>
        None = 0,
        Combat = 1,
        Skills = 2,
        Quests = 3,
        Inventory = 4,
        Equipment = 5,
        Prayer = 6,
        Magic = 7,
        FriendsChat = 8,
        Friends = 9,
        Ignore = 10,
        Logout = 11,
        Options = 12,
        Emotes = 13,
        Music = 14,
    }
}

namespace OSRSHelpers.Types
{
    // Chat message types, by the client's numbers
    public enum EChatMessageType
    {
        /// <summary>
        /// UNKNOWN is -1, but default(EChatMessageType) is GAMEMESSAGE (0), not UNKNOWN.
        /// </summary>
        UNKNOWN = -1,
        GAMEMESSAGE = 0,
        MODCHAT = 1,
        PUBLICCHAT = 2,
        PRIVATECHAT = 3,
        ENGINE = 4,
        LOGINLOGOUTNOTIFICATION = 5,
        PRIVATECHATOUT = 6,
        MODPRIVATECHAT = 7,
        /// <summary>
        /// Numbers such as 8 and 10 are skipped, so a received code without a member casts to an
        /// unnamed value rather than failing.
        /// </summary>
        FRIENDSCHAT = 9,
        FRIENDSCHATNOTIFICATION = 11,
        BROADCAST = 14,
        ITEM_EXAMINE = 27,
        NPC_EXAMINE = 28,
        OBJECT_EXAMINE = 29,
        FRIENDNOTIFICATION = 30,
        IGNORENOTIFICATION = 31,
        CLAN_CHAT = 41,
        CLAN_MESSAGE = 43,
        CLAN_GUEST_CHAT = 44,
        CLAN_GUEST_MESSAGE = 46,
        CONSOLE = 99,
        TRADEREQ = 101,
        TRADE = 102,
        CHALREQ_TRADE = 103,
        CHALREQ_FRIENDSCHAT = 104,
        SPAM = 105,
        PLAYERRELATED = 106,
        TENSECTIMEOUT = 107,
        WELCOME = 108,
    }
}
