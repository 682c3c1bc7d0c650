/*
 * Runs the entry menu, which has four MRTK buttons: practice mode, assessment mode, already-known
 * and exit. InitView binds each button's visuals and components by child name. InitListener then
 * hands them to MRTKButtonListener, so binding must come first or the listener gets null fields.
 * Each button follows one pattern: hover swaps its Select and UnSelect visuals, press plays the
 * press sound, and release plays the release sound, waits 245 ms and then acts. The two mode
 * buttons store the chosen mode in RuntimeDataFrameComponent before the Main scene is loaded.
 */
using System;
using Cysharp.Threading.Tasks;
using DltFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class Introduce : BaseWindow
{
    /// <summary>
    /// Each Select and UnSelect pair is toggled together, so after any enter or exit callback
    /// exactly one of the two is shown.
    /// </summary>
    private Image _practiceModeUnSelect;
    private Image _practiceModeSelect;
    private GameObject _practiceMode;
    /// <summary>
    /// The Interactable and the PressableButtonHoloLens2 sit on the same PracticeMode object.
    /// Release handlers read HasFocus from the first and IsTouching from the second.
    /// </summary>
    private Microsoft.MixedReality.Toolkit.UI.Interactable _practiceModeInteractable;
    private Microsoft.MixedReality.Toolkit.UI.PressableButtonHoloLens2 _practiceModePressableButtonHoloLens2;
    private Image _assessmentModeUnSelect;
    private Image _assessmentModeSelect;
    private GameObject _assessmentMode;
    private Microsoft.MixedReality.Toolkit.UI.Interactable _assessmentModeInteractable;
    private Microsoft.MixedReality.Toolkit.UI.PressableButtonHoloLens2 _assessmentModePressableButtonHoloLens2;
    /// <summary>
    /// For the already-known and exit buttons the UnSelect visual is bound as a GameObject, while
    /// Select stays an Image, and DisPlayObj is called with both kinds.
    /// </summary>
    private GameObject _alreadyKnownUnSelect;
    private Image _alreadyKnownSelect;
    private GameObject _alreadyKnown;
    private Microsoft.MixedReality.Toolkit.UI.Interactable _alreadyKnownInteractable;
    private Microsoft.MixedReality.Toolkit.UI.PressableButtonHoloLens2 _alreadyKnownPressableButtonHoloLens2;
    private GameObject _exitUnSelect;
    private Image _exitSelect;
    private GameObject _exit;
    private Microsoft.MixedReality.Toolkit.UI.Interactable _exitInteractable;
    private Microsoft.MixedReality.Toolkit.UI.PressableButtonHoloLens2 _exitPressableButtonHoloLens2;

    /// <summary>
    /// Init adds nothing here; the window's state comes from the bindings in InitView and the
    /// listeners in InitListener.
    /// </summary>
    public override void Init()
    {
    }

    #region 控件回调

    private void OnExitEnter()
    {
        DisPlayObj(true, _exitSelect);
        DisPlayObj(false, _exitUnSelect);
    }

    private void OnExitExit()
    {
        DisPlayObj(false, _exitSelect);
        DisPlayObj(true, _exitUnSelect);
    }

    private void OnExitPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    /// <summary>
    /// Exit opens ExitSure without calling V_HideThisView, unlike the two mode buttons.
    /// </summary>
    private async void OnExitReleased()
    {
        // A release counts only if the Interactable still has focus or the button is still being
        // touched. Letting go after moving off the button returns here with no sound and no view
        // change.
        if (!_exitInteractable.HasFocus && !_exitPressableButtonHoloLens2.IsTouching) return;
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        // The view change comes 245 ms after the release sound starts; every release handler in
        // these menus uses this same delay.
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        V_ShowView(typeof(ExitSure));
    }

    private void OnPracticeModeEnter()
    {
        DisPlayObj(true, _practiceModeSelect);
        DisPlayObj(false, _practiceModeUnSelect);
    }

    private void OnPracticeModeExit()
    {
        DisPlayObj(false, _practiceModeSelect);
        DisPlayObj(true, _practiceModeUnSelect);
    }

    private void OnPracticeModePressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    private async void OnPracticeModeReleased()
    {
        if (!_practiceModeInteractable.HasFocus && !_practiceModePressableButtonHoloLens2.IsTouching) return;
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        // The mode is written before the scene load is requested, so Main-scene code can read
        // operationModel; MainHandMenu's Return button checks it against AssessmentMode.
        RuntimeDataFrameComponent.Instance.operationModel = RuntimeDataFrameComponent.OperationModel.PracticeMode;
        V_HideThisView();
        // The steps run in this order: this window hides, the SceneAssetBundleLoad view shows,
        // then the Main scene is requested.
        V_ShowView(typeof(SceneAssetBundleLoad));
        S_SceneLoad("Main");
    }

    private void OnAssessmentModeEnter()
    {
        DisPlayObj(true, _assessmentModeSelect);
        DisPlayObj(false, _assessmentModeUnSelect);
    }

    private void OnAssessmentModeExit()
    {
        DisPlayObj(false, _assessmentModeSelect);
        DisPlayObj(true, _assessmentModeUnSelect);
    }

    private void OnAssessmentModePressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    /// <summary>
    /// Stores assessment mode, then shows the loading view and loads "Main", as practice mode does.
    /// </summary>
    private async void OnAssessmentModeReleased()
    {
        if (!_assessmentModeInteractable.HasFocus && !_assessmentModePressableButtonHoloLens2.IsTouching) return;
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        RuntimeDataFrameComponent.Instance.operationModel = RuntimeDataFrameComponent.OperationModel.AssessmentMode;
        V_HideThisView();
        V_ShowView(typeof(SceneAssetBundleLoad));
        S_SceneLoad("Main");
    }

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
    /// Already-known only hides this window; it sets no mode and loads no scene, so the user stays
    /// in the current scene.
    /// </summary>
    private async void OnAlreadyKnownReleased()
    {
        if (!_alreadyKnownInteractable.HasFocus && !_alreadyKnownPressableButtonHoloLens2.IsTouching) return;
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        V_HideThisView();
    }

    private void OnAlreadyKnownPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    #endregion

    #region MyRegion

    /// <summary>
    /// Each button is looked up by child name and bound three times from one name: as a GameObject,
    /// as an Interactable and as a PressableButtonHoloLens2.
    /// </summary>
    protected override void InitView()
    {
        BindUi(ref _practiceModeUnSelect, "PracticeModeUnSelect");
        BindUi(ref _practiceModeSelect, "PracticeModeSelect");
        BindUi(ref _practiceMode, "PracticeMode");
        BindUi(ref _practiceModeInteractable, "PracticeMode");
        BindUi(ref _practiceModePressableButtonHoloLens2, "PracticeMode");
        BindUi(ref _assessmentModeUnSelect, "AssessmentModeUnSelect");
        BindUi(ref _assessmentModeSelect, "AssessmentModeSelect");
        BindUi(ref _assessmentMode, "AssessmentMode");
        BindUi(ref _assessmentModeInteractable, "AssessmentMode");
        BindUi(ref _assessmentModePressableButtonHoloLens2, "AssessmentMode");
        BindUi(ref _alreadyKnownUnSelect, "AlreadyKnownUnSelect");
        BindUi(ref _alreadyKnownSelect, "AlreadyKnownSelect");
        BindUi(ref _alreadyKnown, "AlreadyKnown");
        BindUi(ref _alreadyKnownInteractable, "AlreadyKnown");
        BindUi(ref _alreadyKnownPressableButtonHoloLens2, "AlreadyKnown");
        BindUi(ref _exitUnSelect, "ExitUnSelect");
        BindUi(ref _exitSelect, "ExitSelect");
        BindUi(ref _exit, "Exit");
        BindUi(ref _exitInteractable, "Exit");
        BindUi(ref _exitPressableButtonHoloLens2, "Exit");
    }

    /// <summary>
    /// The callbacks are passed in the order enter, exit, press, release, the same for all four
    /// buttons; swapping two arguments would swap those behaviours.
    /// </summary>
    protected override void InitListener()
    {
        MRTKButtonListener.AddListener(_practiceModeInteractable, _practiceModePressableButtonHoloLens2,
            OnPracticeModeEnter, OnPracticeModeExit, OnPracticeModePressed, OnPracticeModeReleased);
        MRTKButtonListener.AddListener(_assessmentModeInteractable, _assessmentModePressableButtonHoloLens2,
            OnAssessmentModeEnter, OnAssessmentModeExit, OnAssessmentModePressed, OnAssessmentModeReleased);
        MRTKButtonListener.AddListener(_alreadyKnownInteractable, _alreadyKnownPressableButtonHoloLens2,
            OnAlreadyKnownEnter, OnAlreadyKnownExit, OnAlreadyKnownPressed, OnAlreadyKnownReleased);
        MRTKButtonListener.AddListener(_exitInteractable, _exitPressableButtonHoloLens2,
            OnExitEnter, OnExitExit, OnExitPressed, OnExitReleased);
    }

    #endregion
}
