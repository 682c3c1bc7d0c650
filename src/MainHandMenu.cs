/*
 * Runs a hand-attached menu with Return, DeviceFineTuning and DeviceInspection buttons, wired
 * through MRTKButtonListener like the other menus. Init hides the inspection and fine-tuning
 * controls, waits half a second and reparents the window under the HandMenuCanvas entity. The
 * controls come back two ways: FirstScan from the IQRCode interface shows fine-tuning and sets
 * isScanning, and the ShowDeviceInspection listener event shows inspection. isScanning then
 * decides whether Return may leave the scene in assessment mode.
 */
using System;
using Cysharp.Threading.Tasks;
using DltFramework;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class MainHandMenu : BaseWindow,IQRCode
{
    private Image _returnUnSelect;
    private Image _returnSelect;
    private Microsoft.MixedReality.Toolkit.UI.Interactable _returnInteractable;
    private Microsoft.MixedReality.Toolkit.UI.PressableButtonHoloLens2 _returnPressableButtonHoloLens2;
    private Image _deviceFineTuningUnSelect;
    private Image _deviceFineTuningSelect;
    private GameObject _deviceFineTuning;
    private Microsoft.MixedReality.Toolkit.UI.Interactable _deviceFineTuningInteractable;
    private Microsoft.MixedReality.Toolkit.UI.PressableButtonHoloLens2 _deviceFineTuningPressableButtonHoloLens2;
    private Image _deviceInspectionUnSelect;
    private Image _deviceInspectionSelect;
    private GameObject _deviceInspection;
    private Microsoft.MixedReality.Toolkit.UI.Interactable _deviceInspectionInteractable;
    private Microsoft.MixedReality.Toolkit.UI.PressableButtonHoloLens2 _deviceInspectionPressableButtonHoloLens2;
    /// <summary>
    /// Becomes true on the first QR scan and is never set back to false in this class; it gates the
    /// Return button.
    /// </summary>
    private bool isScanning = false;
    public override async void Init()
    {
        // Both buttons start hidden, along with the inspection visuals, until FirstScan or
        // ShowDeviceInspection displays them again.
        DisPlayObj(false, _deviceInspection, _deviceFineTuning);
        DisPlayObj(false, _deviceInspectionUnSelect.gameObject, _deviceInspectionSelect.gameObject);
        // MoveToHandMenuCanvas runs 0.5 s after Init starts; it is also marked as a listener
        // event, so it can be raised separately.
        await UniTask.Delay(TimeSpan.FromSeconds(0.5));
        MoveToHandMenuCanvas();
    }

    #region 控件回调

    private void OnDeviceInspectionEnter()
    {
        DisPlayObj(true, _deviceInspectionSelect);
        DisPlayObj(false, _deviceInspectionUnSelect);
    }

    private void OnDeviceInspectionExit()
    {
        DisPlayObj(false, _deviceInspectionSelect);
        DisPlayObj(true, _deviceInspectionUnSelect);
    }

    private void OnDeviceInspectionPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    private async void OnDeviceInspectionRelease()
    {
        if (!_deviceInspectionInteractable.HasFocus && !_deviceInspectionPressableButtonHoloLens2.IsTouching) return;
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        Debug.Log(1);
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        // The table toggles only when the inspection-range component reports the current range as
        // correct; otherwise the release plays its sound and does nothing more.
        if (G_DeviceInspectionRangeSceneComponent.IsCurrentInspectionRangeCorrect())
        {
            // An open DeviceInspectionTable is hidden and a closed one is shown.
            if (V_GetViewState(typeof(DeviceInspectionTable)))
                V_HideView(typeof(DeviceInspectionTable));
            else
                V_ShowView(typeof(DeviceInspectionTable));
        }
    }

    /// <summary>
    /// Local position is reset to zero, rotation to identity and scale to one, so the window lands
    /// on the canvas origin whatever transform it had before.
    /// </summary>
    [AddListenerEvent]
    private void MoveToHandMenuCanvas()
    {
        transform.SetParent(E_GetEntity("HandMenuCanvas").transform);
        transform.localPosition=new Vector3(0,0,0);
        transform.localRotation=Quaternion.identity;
        transform.localScale=new Vector3(1,1,1);
    }

    private void OnDeviceFineTuningEnter()
    {
        DisPlayObj(true, _deviceFineTuningSelect);
        DisPlayObj(false, _deviceFineTuningUnSelect);
    }

    private void OnDeviceFineTuningExit()
    {
        DisPlayObj(false, _deviceFineTuningSelect);
        DisPlayObj(true, _deviceFineTuningUnSelect);
    }

    private void OnDeviceFineTuningPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    private async void OnDeviceFineTuningRelease()
    {
        if (!_deviceFineTuningInteractable.HasFocus && !_deviceFineTuningPressableButtonHoloLens2.IsTouching) return;
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        
        // EnvMove is toggled in the same way but without any range check.
        if (V_GetViewState(typeof(EnvMove)))
            V_HideView(typeof(EnvMove));
        else
            V_ShowView(typeof(EnvMove));
    }

    private void OnReturnEnter()
    {
        DisPlayObj(true, _returnSelect);
        DisPlayObj(false, _returnUnSelect);
    }

    private void OnReturnExit()
    {
        DisPlayObj(false, _returnSelect);
        DisPlayObj(true, _returnUnSelect);
    }

    private void OnReturnPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
    }

    /// <summary>
    /// Before any scan, Return always proceeds. After a scan it proceeds only outside assessment
    /// mode; in assessment mode after a scan the release ends after its sound. Proceeding hides all
    /// views, hides the Env entity, shows the loading view and loads SelectModel.
    /// </summary>
    private async void OnReturnRelease()
    {
        if (!_returnInteractable.HasFocus && !_returnPressableButtonHoloLens2.IsTouching) return;
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        if (isScanning)
        {
            if (RuntimeDataFrameComponent.Instance.operationModel!=RuntimeDataFrameComponent.OperationModel.AssessmentMode)
            {
                // While SceneAssetBundleLoad is showing, another release leaves early, so repeated
                // releases request SelectModel only once.
                if (V_GetViewState(typeof(SceneAssetBundleLoad))) return;
                V_HideAllView();
                E_DisplayEntity(false, "Env");
                V_ShowView(typeof(SceneAssetBundleLoad));
                S_SceneLoad("SelectModel");
            }
            return;
        }

        // The same loading guard and switch sequence as the scanned branch, for the case where no
        // scan has happened yet.
        if (V_GetViewState(typeof(SceneAssetBundleLoad))) return;
        V_HideAllView();
        E_DisplayEntity(false, "Env");
        V_ShowView(typeof(SceneAssetBundleLoad));
        S_SceneLoad("SelectModel");
    }

    #endregion

    #region MyRegion

    protected override void InitView()
    {
        BindUi(ref _returnUnSelect, "ReturnUnSelect");
        BindUi(ref _returnSelect, "ReturnSelect");
        BindUi(ref _returnInteractable, "Return");
        BindUi(ref _returnPressableButtonHoloLens2, "Return");
        BindUi(ref _deviceFineTuningUnSelect, "DeviceFineTuningUnSelect");
        BindUi(ref _deviceFineTuningSelect, "DeviceFineTuningSelect");
        BindUi(ref _deviceFineTuning, "DeviceFineTuning");
        BindUi(ref _deviceFineTuningInteractable, "DeviceFineTuning");
        BindUi(ref _deviceFineTuningPressableButtonHoloLens2, "DeviceFineTuning");
        BindUi(ref _deviceInspectionUnSelect, "DeviceInspectionUnSelect");
        BindUi(ref _deviceInspectionSelect, "DeviceInspectionSelect");
        BindUi(ref _deviceInspection, "DeviceInspection");
        BindUi(ref _deviceInspectionInteractable, "DeviceInspection");
        BindUi(ref _deviceInspectionPressableButtonHoloLens2, "DeviceInspection");
    }

    protected override void InitListener()
    {
        MRTKButtonListener.AddListener(_returnInteractable, _returnPressableButtonHoloLens2, OnReturnEnter,
            OnReturnExit, OnReturnPressed, OnReturnRelease);
        MRTKButtonListener.AddListener(_deviceFineTuningInteractable, _deviceFineTuningPressableButtonHoloLens2,
            OnDeviceFineTuningEnter, OnDeviceFineTuningExit, OnDeviceFineTuningPressed, OnDeviceFineTuningRelease);
        MRTKButtonListener.AddListener(_deviceInspectionInteractable, _deviceInspectionPressableButtonHoloLens2,
            OnDeviceInspectionEnter, OnDeviceInspectionExit, OnDeviceInspectionPressed, OnDeviceInspectionRelease);
    }

    /// <summary>
    /// Shows the inspection UnSelect image and the button's own object; its Select image appears
    /// only on hover.
    /// </summary>
    [AddListenerEvent]
    private void ShowDeviceInspection()
    {
        DisPlayObj(true, _deviceInspectionUnSelect.gameObject, _deviceInspectionInteractable.gameObject);
    }
    #endregion
    /// <summary>
    /// Shows the fine-tuning button and marks the menu as scanned; scanContent is not read. Of the
    /// IQRCode members here, only this one changes state.
    /// </summary>
    public void FirstScan(string scanContent)
    {
        isScanning = true;
        DisPlayObj(true,_deviceFineTuningUnSelect.gameObject,_deviceFineTuning);
    }
    

    /// <summary>
    /// The remaining IQRCode members do nothing in this menu.
    /// </summary>
    public void UpdateScan(string scanContent)
    {
    }

    public void IsRecogniszeSucceed(bool isRecogniszeSucceed)
    {
    }

    public void QRContent(string QRContent)
    {
        
    }
}
