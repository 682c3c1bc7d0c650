/*
 * Builds and shows the list of abnormal inspection results, with a Submit button that moves on to
 * the completion prompt. Init destroys any rows left from an earlier opening, then asks
 * G_DeviceInspectionTable for every abnormal item and adds one row per item through
 * OnAddDeviceInspectionTableAbnormalItem. Each row is a prefab instance placed under the scroll
 * view's content and given alternating backgrounds. The _content list is shared by Init, the add
 * method and InitView, and its order is the display order. A valid release on Submit waits
 * briefly, hides this window and opens DeviceInspectionCompletedTips.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DltFramework;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class DeviceInspectionTableAbnormal : BaseWindow
{
    /// <summary>
    /// Row prefab assigned in the Inspector; each instance must carry a
    /// DeviceInspectionTableAbnormalItem component, since the result of GetComponent is used
    /// directly.
    /// </summary>
    [SerializeField] private GameObject DeviceInspectionTableAbnormalItemPre;

    private Image                             _closeUnSelect;
    private Image                             _closeSelect;
    private Interactable                      _closeInteractable;
    private PressableButtonHoloLens2          _closePressableButtonHoloLens2;
    private ScrollRect                        _scrollView;
    /// <summary>
    /// Rows currently shown, in display order; its Count also sets the background parity of the
    /// next row added.
    /// </summary>
    private List<DeviceInspectionTableAbnormalItem> _content;
    private Image                             _submitUnSelect;
    private Image                             _submitSelect;
    private Interactable                      _submitInteractable;
    private PressableButtonHoloLens2          _submitPressableButtonHoloLens2;

    public override void Init()
    {
        // Old rows are destroyed and the list is emptied before rebuilding, so reopening does not
        // stack duplicate rows and parity starts again at zero.
        for (int i = 0; i < _content.Count; i++)
        {
            Destroy(_content[i].gameObject);
        }
        _content.Clear();

        foreach (var deviceInspectionTableItem in G_DeviceInspectionTable.GetAllAbnormalDeviceInspectionTableItems())
        {
            OnAddDeviceInspectionTableAbnormalItem(deviceInspectionTableItem.range, deviceInspectionTableItem.unitName,deviceInspectionTableItem.deviceName, deviceInspectionTableItem.abnormalContent);
        }
    }

    [AddListenerEvent]
    private void OnAddDeviceInspectionTableAbnormalItem(string range, string unitName, string deviceName, string abnormalContent)
    {
        DeviceInspectionTableAbnormalItem pre = Instantiate(DeviceInspectionTableAbnormalItemPre, _scrollView.content).GetComponent<DeviceInspectionTableAbnormalItem>();
        pre.ViewStartInit();
        // Parity is read before Add: the first row sees Count 0 and gets true (Back1), the second
        // sees 1 and gets false (Back2), and so on.
        pre.InitData(range, unitName,deviceName, abnormalContent, _content.Count % 2 == 0);
        _content.Add(pre);
    }

    protected override void InitView()
    {
        BindUi(ref _closeUnSelect,                 "CloseUnSelect");
        BindUi(ref _closeSelect,                   "CloseSelect");
        BindUi(ref _closeInteractable,             "Close");
        BindUi(ref _closePressableButtonHoloLens2, "Close");
        BindUi(ref _scrollView,                    "ScrollView");
        BindUi(ref _content,                       "ScrollView/Viewport/Content");

        for (int i = 0; i < _content.Count; i++)
        {
            _content[i].ViewStartInit();
            _content[i].InitData(i);
        }

        BindUi(ref _submitUnSelect,                 "SubmitUnSelect");
        BindUi(ref _submitSelect,                   "SubmitSelect");
        BindUi(ref _submitInteractable,             "Submit");
        BindUi(ref _submitPressableButtonHoloLens2, "Submit");
    }

    protected override void InitListener()
    {
        MRTKButtonListener.AddListener(_submitInteractable, _submitPressableButtonHoloLens2,   OnAbnormalDescribeSubmitEnter, OnAbnormalDescribeSubmitExit, OnAbnormalDescribeSubmitPressed, OnAbnormalDescribeSubmitRelease);
    }

    private void OnAbnormalDescribeSubmitEnter()
    {
        DisPlayObj(true, _submitSelect);
        DisPlayObj(false, _submitUnSelect);
    }

    private void OnAbnormalDescribeSubmitExit()
    {
        DisPlayObj(true, _submitUnSelect);
        DisPlayObj(false, _submitSelect);
    }

    private void OnAbnormalDescribeSubmitPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    private async void OnAbnormalDescribeSubmitRelease()
    {
        // Acts only if the button still has focus or is still being touched at release; a release
        // after moving off the button does nothing.
        if (!_submitInteractable.HasFocus && !_submitPressableButtonHoloLens2.IsTouching)
        {
            return;
        }

        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        
        // The method is async void, so the caller does not wait; the view swap happens 245 ms
        // after the release sound starts.
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        
        V_HideThisView();
        
        //选择巡检提交结果弹窗
        V_ShowView(typeof(DeviceInspectionCompletedTips));
    }
}
