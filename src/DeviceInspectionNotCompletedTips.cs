/*
 * Tip window the scene component shows when the user enters a range beyond the one currently due.
 * One frame after Init it plays its voice clip, and hiding the view stops that audio.
 */
using TMPro;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using DltFramework;

/// <summary>
/// 设备尚未巡检到此区域提示
/// </summary>
[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class DeviceInspectionNotCompletedTips : BaseWindow
{
    public override async void Init()
    {
        await UniTask.NextFrame();
        A_PlayEffectAudio("巡检语音4");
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
