/// <summary>
/// 对某个好友的本地设置（特别关注等）：GlobalData.RelationConfig 的视图，修改直接写回
/// </summary>
internal class ConfGameRelationClientCmd
{
    readonly GlobalData.RelationConfig config;

    ConfGameRelationClientCmd(GlobalData.RelationConfig config)
    {
        this.config = config;
    }

    public bool specialAttention
    {
        get { return config.specialAttention; }
        set { config.specialAttention = value; }
    }

    /// <summary>
    /// Each conversion wraps the given config in a new object, and specialAttention reads and
    /// writes that config's own field.
    /// </summary>
    public static implicit operator ConfGameRelationClientCmd(GlobalData.RelationConfig config)
    {
        return new ConfGameRelationClientCmd(config);
    }
}
