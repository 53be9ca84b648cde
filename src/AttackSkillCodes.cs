/// <summary>
/// 攻撃スキルコード
/// </summary>
public class AttackSkillCodes
{
    /// <summary>
    /// The MessagePack key is "default", which is a C# keyword, so the field uses a different name
    /// and the attribute maps it.
    /// </summary>
    [MsgPackFieldName("default")]
    private string default_skill;
    private string combo;
    private string run;

    /// <summary>
    /// Initializes a new instance of the <see cref="AttackSkillCodes"/> class.
    /// </summary>
    /// <param name="default_skill">Default skill.</param>
    /// <param name="combo">Combo.</param>
    /// <param name="run">Run.</param>
    public AttackSkillCodes( string default_skill, string combo, string run)
    {
        this.default_skill = default_skill;
        this.combo = combo;
        this.run = run;
    }

    public string Default
    {
        get
        {
            return this.default_skill;
        }
    }

    public string Combo
    {
        get
        {
            return this.combo;
        }
    }

    public string Run
    {
        get
        {
            return this.run;
        }
    }

    public override string ToString()
    {
        return string.Format("[AttackSkillCodeType: default_skill={0}, combo={1}, run={2}]", default_skill, combo, run);
    }
}
