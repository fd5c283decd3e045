namespace NordeRia.Entity
{
    /// <summary>
    /// 单品调整方式
    /// </summary>
    public enum EnumSettle
    {
        Discount,
        PriceChange,
        Number
    }

    /// <summary>
    /// 员工状态：0 离职，1 在职
    /// </summary>
    public enum employeestatus
    {
        离职 = 0,
        在职 = 1
    }

    /// <summary>
    /// 删除状态：0 未删除，1 已删除
    /// </summary>
    public enum deletestatus
    {
        未删除 = 0,
        已删除 = 1
    }
}
