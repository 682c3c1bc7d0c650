/*
 * Trigger volume for one inspection range. Any collider entering or leaving it passes
 * deviceInspectionRangeIndex to the scene component's enter or exit handler.
 */
using DltFramework;
using Microsoft.MixedReality.Toolkit.Input;
using UnityEngine;
/// <summary>
/// 设备巡检某个点位实体
/// </summary>
public class DeviceInspectionRangeEntityItem : EntityItem
{
    /// <summary>
    /// 巡检点位下标
    /// </summary>
    public int deviceInspectionRangeIndex;

    private void OnTriggerEnter(Collider other)
    {
        G_DeviceInspectionRangeSceneComponent.OnEnterInspectionRange(deviceInspectionRangeIndex);
    }

    private void OnTriggerExit(Collider other)
    {
        G_DeviceInspectionRangeSceneComponent.OnExitInspectionRange(deviceInspectionRangeIndex);
    }
}
