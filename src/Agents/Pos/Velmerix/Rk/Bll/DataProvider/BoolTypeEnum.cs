namespace Agents.Pos.Velmerix.Rk.Bll.DataProvider
{
    /// <summary>
    /// Логическое значение атрибутов запросов XML-интерфейса r_keeper (0/1).
    /// </summary>
    public enum BoolTypeEnum
    {
        No = 0,
        Yes = 1
    }
}
