/*
 * Narrates the practice-mode introduction and offers one already-known button, wired through
 * MRTKButtonListener like the other menus. Releasing it while it is focused or touched ends the
 * narration and hands over to QRCodeTips, which starts QR tracking.
 */
using System;
using Cysharp.Threading.Tasks;
using DltFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class PracticeModeIntroduce : BaseWindow
{
    private GameObject _alreadyKnownUnSelect;
    private Image _alreadyKnownSelect;
    private GameObject _alreadyKnown;
    private Microsoft.MixedReality.Toolkit.UI.Interactable _alreadyKnownInteractable;
    private Microsoft.MixedReality.Toolkit.UI.PressableButtonHoloLens2 _alreadyKnownPressableButtonHoloLens2;

    public override void Init()
    {
        // Narration starts right in Init with no frame wait; in this class only the button release
        // stops it.
        A_PlayEffectAudio("请对精脱硫单元区进行认知漫游。");
    }

    #region 控件回调

    private void OnAlreadyKnownEnter()
    {
        DisPlayObj(true, _alreadyKnownSelect);
        DisPlayObj(false, _alreadyKnownUnSelect);
    }

    private void OnAlreadyKnownExit()
    {
        DisPlayObj(false, _alreadyKnownSelect);
        DisPlayObj(true, _alreadyKnownUnSelect);
    }

    /// <summary>
    /// Returns without any effect unless the button still has focus or is still being touched.
    /// </summary>
    private async void OnAlreadyKnownReleased()
    {
        if (!_alreadyKnownInteractable.HasFocus && !_alreadyKnownPressableButtonHoloLens2.IsTouching) return;
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        // The order is: hide this window, stop the narration, then show QRCodeTips. QRCodeTips
        // waits a frame before playing its own clip, so the stop always comes before that clip
        // starts.
        V_HideThisView();
        A_StopEffectAudio();
        V_ShowView(typeof(QRCodeTips));
    }

    private void OnAlreadyKnownPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    #endregion

    #region MyRegion

    protected override void InitView()
    {
        // AlreadyKnownUnSelect is bound as a GameObject and AlreadyKnownSelect as an Image; the
        // button object itself is bound three ways from one name.
        BindUi(ref _alreadyKnownUnSelect, "AlreadyKnownUnSelect");
        BindUi(ref _alreadyKnownSelect, "AlreadyKnownSelect");
        BindUi(ref _alreadyKnown, "AlreadyKnown");
        BindUi(ref _alreadyKnownInteractable, "AlreadyKnown");
        BindUi(ref _alreadyKnownPressableButtonHoloLens2, "AlreadyKnown");
    }

    protected override void InitListener()
    {
        MRTKButtonListener.AddListener(_alreadyKnownInteractable, _alreadyKnownPressableButtonHoloLens2,
            OnAlreadyKnownEnter, OnAlreadyKnownExit, OnAlreadyKnownPressed, OnAlreadyKnownReleased);
    }

    #endregion
}
