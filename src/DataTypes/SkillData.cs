using OSRSHelpers.Types;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

/// <summary>
/// One skill, updated in place from the whole skills message.
/// </summary>
public class SkillData
{
    public ESkillType Type { get; }
    public string Name { get; }
    public int Level { get; private set; }
    public int BoostedLevel { get; private set; }
    public int Experience { get; private set; }

    public SkillData(ESkillType InType, string InName)
    {
        Type = InType;
        Name = InName;
    }

    /// <summary>
    /// Reads the object under this skill's name; it and its keys are required.
    /// </summary>
    public void ApplyNewData(JsonElement InData)
    {
        var skill = InData.GetProperty(Name);
        Level = skill.GetProperty("level").GetInt32();
        BoostedLevel = skill.GetProperty("boosted_level").GetInt32();
        Experience = skill.GetProperty("experience").GetInt32();
    }
}
