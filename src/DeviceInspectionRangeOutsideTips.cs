/*
 * Tip window the scene component shows when the user leaves the range they last entered. One frame
 * after Init it plays its voice clip, and hiding the view stops it.
 */
using TMPro;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using DltFramework;

/// <summary>
/// 设备巡检区域外提示
/// </summary>
[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class DeviceInspectionRangeOutsideTips : BaseWindow
{
    public override async void Init()
    {
        await UniTask.NextFrame();
        A_PlayEffectAudio("巡检语音3");
    }

    protected override void InitView()
    {

    }

    protected override void InitListener()
    {
    }

    public override void OnViewHide()
    {
        base.OnViewHide();
        A_StopEffectAudio();
    }
}
