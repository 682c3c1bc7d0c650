/*
 * Shows a prompt with a voice clip, a text field and one Sure button. As an IQRCode receiver, it
 * opens only when FirstScan reports a successful first scan. A valid Sure release hides the prompt
 * and restores the device-inspection hand menu. It then opens an outside-range tip if the current
 * inspection range is not correct. Hiding the window stops the clip.
 */
using System;
using Cysharp.Threading.Tasks;
using DltFramework;
using Microsoft.MixedReality.Toolkit.UI;
using QRCodeSample;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class DeviceInspectionTips : BaseWindow, IQRCode
{
    private TextMeshProUGUI          _content;
    private Image                    _sureUnSelect;
    private Image                    _sureSelect;
    private Interactable             _sureInteractable;
    private PressableButtonHoloLens2 _surePressableButtonHoloLens2;

    public override async void Init()
    {
        // Waits one frame before playing the clip; Init is async void, so the code that calls it
        // continues at once.
        await UniTask.NextFrame();
            
        A_PlayEffectAudio("巡检语音2");
    }

    protected override void InitView()
    {
        BindUi(ref _content,                         "DialogSmall/Content");
        BindUi(ref _sureUnSelect,                    "DialogSmall/SureUnSelect");
        BindUi(ref _sureSelect,                      "DialogSmall/SureSelect");
        BindUi(ref _sureInteractable,                "DialogSmall/Sure");
        BindUi(ref _surePressableButtonHoloLens2,    "DialogSmall/Sure");
    }

    protected override void InitListener()
    {
        MRTKButtonListener.AddListener(_sureInteractable, _surePressableButtonHoloLens2, OnSureEnter, OnSureExit, OnSurePressed, OnSureRelease);
    }

    private void OnSureEnter()
    {
        DisPlayObj(true, _sureSelect);
        DisPlayObj(false, _sureUnSelect);
    }

    private void OnSureExit()
    {
        DisPlayObj(false, _sureSelect);
        DisPlayObj(true, _sureUnSelect);
    }

    private void OnSurePressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
    }

    private async void OnSureRelease()
    {
        if (!_sureInteractable.HasFocus && !_surePressableButtonHoloLens2.IsTouching)
        {
            return;
        }

        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        V_HideThisView();

        // The hand menu is restored first. The outside-range tip is shown only when
        // G_DeviceInspectionRangeSceneComponent reports the current range as not correct.
        G_MainHandMenu.ShowDeviceInspection();
        
        if (!G_DeviceInspectionRangeSceneComponent.IsCurrentInspectionRangeCorrect())
        {
            //范围不正确
            V_ShowView(typeof(DeviceInspectionRangeOutsideTips));
        }
    }

    /// <summary>
    /// Only the first scan causes a visible effect, which is showing this window; the other IQRCode
    /// callbacks are empty.
    /// </summary>
    public void FirstScan(string scanContent)
    {
        //第一次扫描成功
        V_ShowThisView();
    }

    public void UpdateScan(string scanContent)
    {
    }

    public void IsRecogniszeSucceed(bool isRecogniszeSucceed)
    {
    }

    public void QRContent(string QRContent)
    {
    }

    public override void OnViewHide()
    {
        // The base hide runs first and then any effect clip is stopped, so the prompt's voice does
        // not go on after the window closes.
        base.OnViewHide();
        
        //关闭语音
        A_StopEffectAudio();
    }
}
