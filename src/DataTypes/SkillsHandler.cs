/*
 * Holds one SkillData per skill, each created with its enum value and a lowercase name string,
 * plus the total level. On each update, every skill reads from the same JSON object, the total is
 * read from its own key, and OnSkillsChanged fires once after all of them. The skill objects are
 * never replaced here, so references taken from these properties remain the ones being updated.
 */
using OSRSHelpers.Types;
using Portal;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class SkillsHandler : BaseHandler
{
    public SkillData Attack { get; private set; } = new(ESkillType.Attack, "attack");
    public SkillData Strength { get; private set; } = new(ESkillType.Strength, "strength");
    public SkillData Defence { get; private set; } = new(ESkillType.Defence, "defence");
    public SkillData Ranged { get; private set; } = new(ESkillType.Ranged, "ranged");
    public SkillData Prayer { get; private set; } = new(ESkillType.Prayer, "prayer");
    public SkillData Magic { get; private set; } = new(ESkillType.Magic, "magic");
    public SkillData Runecrafting { get; private set; } = new(ESkillType.Runecrafting, "runecrafting");
    public SkillData Construction { get; private set; } = new(ESkillType.Construction, "construction");
    public SkillData Hitpoints { get; private set; } = new(ESkillType.Hitpoints, "hitpoints");
    public SkillData Agility { get; private set; } = new(ESkillType.Agility, "agility");
    public SkillData Herblore { get; private set; } = new(ESkillType.Herblore, "herblore");
    public SkillData Thieving { get; private set; } = new(ESkillType.Thieving, "thieving");
    public SkillData Crafting { get; private set; } = new(ESkillType.Crafting, "crafting");
    public SkillData Fletching { get; private set; } = new(ESkillType.Fletching, "fletching");
    public SkillData Slayer { get; private set; } = new(ESkillType.Slayer, "slayer");
    public SkillData Hunter { get; private set; } = new(ESkillType.Hunter, "hunter");
    public SkillData Mining { get; private set; } = new(ESkillType.Mining, "mining");
    public SkillData Smithing { get; private set; } = new(ESkillType.Smithing, "smithing");
    public SkillData Fishing { get; private set; } = new(ESkillType.Fishing, "fishing");
    public SkillData Cooking { get; private set; } = new(ESkillType.Cooking, "cooking");
    public SkillData Firemaking { get; private set; } = new(ESkillType.Firemaking, "firemaking");
    public SkillData Woodcutting { get; private set; } = new(ESkillType.Woodcutting, "woodcutting");
    public SkillData Farming { get; private set; } = new(ESkillType.Farming, "farming");

    public SkillsHandler(string InDataID, ThreadSafeWrapper InWrapper) : 
        base(InDataID, InWrapper)
    { }

    /// <summary>
    /// Stays 0 until the first update.
    /// </summary>
    public int Total { get; private set; }

    /// <summary>
    /// All twenty-three skills receive the whole object, not a sub-object. The name string given at
    /// construction is the only per-skill input visible here. If any call throws, the skills after
    /// it and Total keep their old values and no signal is raised.
    /// </summary>
    protected override void InternalSetFromJSON(JsonElement InData)
    {
        Attack.ApplyNewData(InData);
        Strength.ApplyNewData(InData);
        Defence.ApplyNewData(InData);
        Ranged.ApplyNewData(InData);
        Prayer.ApplyNewData(InData);
        Magic.ApplyNewData(InData);
        Runecrafting.ApplyNewData(InData);
        Construction.ApplyNewData(InData);
        Hitpoints.ApplyNewData(InData);
        Agility.ApplyNewData(InData);
        Herblore.ApplyNewData(InData);
        Thieving.ApplyNewData(InData);
        Crafting.ApplyNewData(InData);
        Fletching.ApplyNewData(InData);
        Slayer.ApplyNewData(InData);
        Hunter.ApplyNewData(InData);
        Mining.ApplyNewData(InData);
        Smithing.ApplyNewData(InData);
        Fishing.ApplyNewData(InData);
        Cooking.ApplyNewData(InData);
        Firemaking.ApplyNewData(InData);
        Woodcutting.ApplyNewData(InData);
        Farming.ApplyNewData(InData);

        // The total is read straight from the total key rather than summed from the skill objects.
        Total = InData.GetProperty("total").GetInt32();

        // The signal is raised once, after every skill and the total have been updated.
        Signals.OnSkillsChanged.Trigger(this);
    }
}
