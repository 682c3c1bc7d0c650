/*
 * Dialog window that plays its voice clip one frame after Init. InitView binds the content text,
 * the two selection images, and the Sure button's Interactable and HoloLens 2 button, both taken
 * from the same DialogSmall/Sure node. InitListener attaches no handlers.
 */
using TMPro;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using DltFramework;

/// <summary>
/// 设备已完成巡检提示
/// </summary>
[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class DeviceInspectionCompletedTips : BaseWindow
{
    private TextMeshProUGUI _content;
    private Image _sureUnSelect;
    private Image _sureSelect;
    private Interactable _sureInteractable;
    private PressableButtonHoloLens2 _surePressableButtonHoloLens2;

    public override async void Init()
    {
        await UniTask.NextFrame();
        A_PlayEffectAudio("巡检语音5");
    }

    protected override void InitView()
    {
        this.BindUi(ref _content, "DialogSmall/Content");
        this.BindUi(ref _sureUnSelect, "DialogSmall/SureUnSelect");
        this.BindUi(ref _sureSelect, "DialogSmall/SureSelect");
        this.BindUi(ref _sureInteractable, "DialogSmall/Sure");
        this.BindUi(ref _surePressableButtonHoloLens2, "DialogSmall/Sure");
    }

    protected override void InitListener()
    {
    }
}
