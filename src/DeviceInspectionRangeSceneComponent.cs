/*
 * Tracks which inspection range is due, from its starting value up to 7.
 * currentInspectionRangeIndex is the range now due, and range items report entering and leaving
 * through the event handlers. Those handlers switch between the outside tip, the not-completed tip
 * and the inspection table, and record whether the user stands in an allowed range.
 */
using DltFramework;
using UnityEngine;

/// <summary>
/// 设备巡检区域组件
/// </summary>
public class DeviceInspectionRangeSceneComponent : SceneComponent
{
    /// <summary>
    /// 当前应巡检区域
    /// </summary>
    [SerializeField]private int currentInspectionRangeIndex;

    /// <summary>
    /// 当前进入区域
    /// </summary>
    [SerializeField]private int currentEnterRangeIndex;
    /// <summary>
    /// 当前区域是否进入正确
    /// </summary>
    [SerializeField]private bool isCurrentInspectionRangeCorrect;
    
    public override void StartComponent()
    {
    }

    public override void EndComponent()
    {
    }

    /// <summary>
    /// 角色进入巡检区域
    /// </summary>
    [AddListenerEvent]
    private void OnEnterInspectionRange(int inspectionRangeIndex)
    {
        currentEnterRangeIndex = inspectionRangeIndex;
        V_HideView(typeof(DeviceInspectionRangeOutsideTips));

        // A range ahead of the due one is refused. With 2 due, entering 3 shows the not-completed
        // tip, while entering 2 or an earlier range such as 1 opens the table for that range.
        if (currentInspectionRangeIndex < inspectionRangeIndex)
        {
            V_ShowView(typeof(DeviceInspectionNotCompletedTips)); //设备尚未巡检到此区域提示
            V_HideView(typeof(DeviceInspectionTable));
            isCurrentInspectionRangeCorrect = false;
        }
        else
        {
            V_HideView(typeof(DeviceInspectionNotCompletedTips));
            //触发巡检表
            G_DeviceInspectionTable.ShowTable(inspectionRangeIndex);
            isCurrentInspectionRangeCorrect = true;
        }
    }

    /// <summary>
    /// 角色离开巡检区域
    /// </summary>
    [AddListenerEvent]
    private void OnExitInspectionRange(int inspectionRangeIndex)
    {
        // Only leaving the last entered range counts, so with overlapping volumes, entering 3 and
        // then leaving 2 changes nothing. currentEnterRangeIndex is not cleared here.
        if (inspectionRangeIndex != currentEnterRangeIndex)
        {
            return;
        }

        V_ShowView(typeof(DeviceInspectionRangeOutsideTips));
        V_HideView(typeof(DeviceInspectionNotCompletedTips), typeof(DeviceInspectionTable));
        isCurrentInspectionRangeCorrect = false;
    }

    /// <summary>
    /// 进入下一个巡检区域
    /// </summary>
    [AddListenerEvent]
    private void OnNextInspectionRange()
    {
        // Advances only while the last entered range is the due one, and stops at 7, where IsOver
        // turns true.
        if (currentEnterRangeIndex == currentInspectionRangeIndex && currentInspectionRangeIndex < 7)
        {
            currentInspectionRangeIndex += 1;
        }
    }

    /// <summary>
    /// 获得当前的巡检区域
    /// </summary>
    [AddListenerEvent]
    private int GetCurrentInspectionRangeIndex()
    {
        return currentInspectionRangeIndex;
    }

    /// <summary>
    /// 当前区域是否巡检正确
    /// </summary>
    [AddListenerEvent]
    private bool IsCurrentInspectionRangeCorrect()
    {
        return isCurrentInspectionRangeCorrect;
    }

    /// <summary>
    /// 巡检是否结束
    /// </summary>
    [AddListenerEvent]
    private bool IsOver()
    {
        return currentInspectionRangeIndex == 7;
    }
}
