/// <summary>
/// 防御スキルアクション
/// </summary>
public class DefenseSkillCodes
{
    /// <summary>
    /// The MessagePack key "default" is mapped onto this field because "default" cannot be used as
    /// a C# identifier.
    /// </summary>
    [MsgPackFieldName("default")]
    private string default_skill_code;
    private string cure;

    /// <summary>
    /// Holds the server's default and cure defense skill codes. Unlike AttackSkillCodes, both can
    /// be changed after construction.
    /// </summary>
    public DefenseSkillCodes(string default_skill,
    string cure)
    {
        this.default_skill_code = default_skill;
        this.cure = cure;
    }

    /// <summary>
    /// Gets or sets the default.
    /// </summary>
    /// <value>The default.</value>
    public string Default
    {
        get
        {
            return this.default_skill_code;
        }
        set
        {
            default_skill_code = value;
        }
    }

    /// <summary>
    /// Gets or sets the cure.
    /// </summary>
    /// <value>The cure.</value>
    public string Cure
    {
        get
        {
            return this.cure;
        }
        set
        {
            this.cure = value;
        }
    }

    public override string ToString()
    {
        return string.Format("[DefenseSkillCodes: default_skill_code={0}, cure={1}]", default_skill_code, cure);
    }
}
