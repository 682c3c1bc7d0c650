/// <summary>巡检表格项状态</summary>
public enum DeviceInspectionTableItemType
{
    /// <summary>
    /// Not yet filled in.
    /// </summary>
    Unfilled,
    /// <summary>
    /// Recorded as normal.
    /// </summary>
    Normal,
    /// <summary>
    /// Recorded as abnormal.
    /// </summary>
    Abnormal
}
