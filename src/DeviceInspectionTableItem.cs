/*
 * Holds one inspection-table row that the user marks as Normal or Abnormal with two MRTK buttons.
 * Each button has a selected and an unselected image. Hover lights a button, and leaving it
 * unlights it unless it is the current choice. A valid release waits 245 ms, stores the choice in
 * deviceInspectionTableItemType and sets all four images so that only the chosen button is lit.
 * Only the Abnormal release then passes this row to G_DeviceInspectionTable.OnSelect. The public
 * fields carry the row's data for other code. A random fill method sets a choice without any user
 * input.
 */
using System;
using Cysharp.Threading.Tasks;
using DltFramework;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ChildBaseWindowGenerateScripts))]
public class DeviceInspectionTableItem : ChildBaseWindow
{
    private Image                    _normalUnSelect;
    private Image                    _normalSelect;
    private GameObject               _normal;
    private Interactable             _normalInteractable;
    private PressableButtonHoloLens2 _normalPressableButtonHoloLens2;
    private Image                    _abnormalUnSelect;
    private Image                    _abnormalSelect;
    private Interactable             _abnormalInteractable;
    private PressableButtonHoloLens2 _abnormalPressableButtonHoloLens2;

    /// <summary>
    /// The current answer for this row. It changes only after a release on either button or in the
    /// random test, and the exit handlers read it to keep the chosen button lit.
    /// </summary>
    public DeviceInspectionTableItemType deviceInspectionTableItemType;
    /// <summary>
    /// Public row data; this class reads none of these fields and writes only abnormalContent, in
    /// the random test.
    /// </summary>
    public int                           tableIndex;
    public string                        range;
    public string                        unitName;
    public string deviceName;
    public string                        abnormalContent;

    public override void Init()
    {
    }

    /// <summary>
    /// Hover lights Normal regardless of the current choice.
    /// </summary>
    private void OnNormalEnter()
    {
        DisPlayObj(true, _normalSelect);
        DisPlayObj(false, _normalUnSelect);
    }

    private void OnNormalExit()
    {
        // Example: with Normal chosen, leaving the Normal button keeps it lit; with Abnormal or
        // the initial value chosen, it goes back to the unselected image.
        if (deviceInspectionTableItemType != DeviceInspectionTableItemType.Normal)
        {
            DisPlayObj(false, _normalSelect);
            DisPlayObj(true, _normalUnSelect);
        }
    }

    private void OnNormalPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    private async void OnNormalRelease()
    {
        // A release counts only if the button still has focus or is still touched.
        if (!_normalInteractable.HasFocus && !_normalPressableButtonHoloLens2.IsTouching)
        {
            return;
        }
        
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        
        // The state is set before the images change; Normal is turned on and Abnormal off
        // together. Nothing is reported to G_DeviceInspectionTable on this path.
        deviceInspectionTableItemType = DeviceInspectionTableItemType.Normal;
        
        DisPlayObj(true, _normalSelect);
        DisPlayObj(false, _normalUnSelect);
        DisPlayObj(true, _abnormalUnSelect);
        DisPlayObj(false, _abnormalSelect);
    }

    private void OnAbnormalEnter()
    {
        DisPlayObj(true, _abnormalSelect);
        DisPlayObj(false, _abnormalUnSelect);
    }

    private void OnAbnormalExit()
    {
        if (deviceInspectionTableItemType != DeviceInspectionTableItemType.Abnormal)
        {
            DisPlayObj(false, _abnormalSelect);
            DisPlayObj(true, _abnormalUnSelect);
        }
    }

    private void OnAbnormalPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    private async void OnAbnormalRelease()
    {
        if (!_abnormalInteractable.HasFocus && !_abnormalPressableButtonHoloLens2.IsTouching)
        {
            return;
        }
        
        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        deviceInspectionTableItemType = DeviceInspectionTableItemType.Abnormal;

        DisPlayObj(false, _normalSelect);
        DisPlayObj(true, _normalUnSelect);
        DisPlayObj(false, _abnormalUnSelect);
        DisPlayObj(true, _abnormalSelect);

        // The report happens after the state and images are updated, so the receiver sees this row
        // already marked Abnormal.
        G_DeviceInspectionTable.OnSelect(this);
    }

    protected override void InitView()
    {
        BindUi(ref _normalUnSelect,                  "NormalUnSelect");
        BindUi(ref _normalSelect,                    "NormalSelect");
        BindUi(ref _normal,                          "Normal");
        BindUi(ref _normalInteractable,              "Normal");
        BindUi(ref _normalPressableButtonHoloLens2,  "Normal");
        BindUi(ref _abnormalUnSelect,                "AbnormalUnSelect");
        BindUi(ref _abnormalSelect,                  "AbnormalSelect");
        BindUi(ref _abnormalInteractable,            "Abnormal");
        BindUi(ref _abnormalPressableButtonHoloLens2, "Abnormal");
    }

    protected override void InitListener()
    {
        MRTKButtonListener.AddListener(_normalInteractable, _normalPressableButtonHoloLens2,   OnNormalEnter, OnNormalExit, OnNormalPressed, OnNormalRelease);
        MRTKButtonListener.AddListener(_abnormalInteractable, _abnormalPressableButtonHoloLens2, OnAbnormalEnter, OnAbnormalExit, OnAbnormalPressed, OnAbnormalRelease);
    }

    public void RandomCompletionOnlyEditorTest()
    {
        System.Random random = new System.Random();
        // Next(0, 100) returns 0 to 99; the 50 even values choose Normal and the 50 odd ones
        // choose Abnormal.
        if (random.Next(0, 100) % 2 == 0)
        {
            deviceInspectionTableItemType = DeviceInspectionTableItemType.Normal;
            DisPlayObj(true, _normalSelect);
            DisPlayObj(false, _normalUnSelect);
            DisPlayObj(true, _abnormalUnSelect);
            DisPlayObj(false, _abnormalSelect);
        }
        else
        {
            deviceInspectionTableItemType = DeviceInspectionTableItemType.Abnormal;
            // abnormalContent becomes a number from 0 to 999999 as text; this path does not call
            // G_DeviceInspectionTable.OnSelect.
            abnormalContent = random.Next(0, 1000000).ToString();
            DisPlayObj(false, _normalSelect);
            DisPlayObj(true, _normalUnSelect);
            DisPlayObj(false, _abnormalUnSelect);
            DisPlayObj(true, _abnormalSelect);
        }
    }
}
