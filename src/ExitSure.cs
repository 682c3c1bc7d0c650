/*
 * Confirm-exit dialog with Sure and Cancel buttons. Init attaches MRTK listeners to the components
 * that InitView binds by the names Sure and Cancel; the hover handlers do nothing. After a valid
 * release and a 245 ms wait, Sure hides the dialog and calls S_SceneEsc, while Cancel only hides
 * it.
 */
using System;
using Cysharp.Threading.Tasks;
using DltFramework;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class ExitSure : BaseWindow
{
    private Interactable             _sureInteractable;
    private PressableButtonHoloLens2 _surePressableButtonHoloLens2;
    private Interactable             _cancelInteractable;
    private PressableButtonHoloLens2 _cancelPressableButtonHoloLens2;

    public override void Init()
    {
        // Listeners are attached here rather than in the empty InitListener, so InitView must
        // already have bound all four fields when Init runs.
        MRTKButtonListener.AddListener(_sureInteractable, _surePressableButtonHoloLens2, OnSureEnter, OnSureExit, OnSurePressed, OnSureRelease);
        MRTKButtonListener.AddListener(_cancelInteractable, _cancelPressableButtonHoloLens2, OnCancelEnter, OnCancelExit, OnCancelPressed, OnCancelRelease);
    }

    private void OnSureEnter()
    {
    }

    private void OnSureExit()
    {
    }

    private void OnSurePressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
    }

    private async void OnSureRelease()
    {
        // Releases that end with neither focus nor touch on Sure are ignored.
        if (!_sureInteractable.HasFocus && !_surePressableButtonHoloLens2.IsTouching)
        {
            return;
        }

        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();

        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        // The dialog is hidden before S_SceneEsc is called, so it is closed when the scene exit
        // starts.
        V_HideThisView();

        S_SceneEsc();
    }

    private void OnCancelEnter()
    {
    }

    private void OnCancelExit()
    {
    }

    private void OnCancelPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
    }

    private async void OnCancelRelease()
    {
        if (!_cancelInteractable.HasFocus && !_cancelPressableButtonHoloLens2.IsTouching)
        {
            return;
        }

        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();

        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        // Cancel only closes the dialog and changes no other state.
        V_HideThisView();
    }

    protected override void InitView()
    {
        BindUi(ref _sureInteractable, "Sure");
        BindUi(ref _surePressableButtonHoloLens2, "Sure");
        BindUi(ref _cancelInteractable, "Cancel");
        BindUi(ref _cancelPressableButtonHoloLens2, "Cancel");
    }

    protected override void InitListener()
    {
    }
}
