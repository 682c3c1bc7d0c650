/*
 * Drives a device installation quality self-check window made of eight scrollable tables of
 * inspection items, a close button, a submit button and a popup for entering an item's abnormal
 * reason. InitView binds every field by name or hierarchy path and initialises each item with its
 * position in its table, and InitListener then wires each MRTK button to hover, press and release
 * handlers. ShowTable hides all eight tables, shows one and makes its item list the current list,
 * which CurrentTableIsOver checks when the user submits. OnSelect opens the popup for one item,
 * and the popup's submit writes the typed reason back into that item. The main submit hides the
 * window and, once the current table has no unfilled items, either opens the abnormal summary
 * window or moves to the next inspection range.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DltFramework;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     设备装机质量自查表-正常、异常
/// </summary>
[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class DeviceInspectionTable : BaseWindow
{
    #region 关闭

    /// <summary>
    /// Close button visuals: the Select image shows while the button is hovered and the UnSelect
    /// image shows otherwise, swapped by OnCloseEnter and OnCloseExit.
    /// </summary>
    private Image _closeUnSelect;
    private Image _closeSelect;
    /// <summary>
    /// The Interactable and the pressable button are both bound from the same "Close" object, and
    /// the release handler checks both so that either a focused pointer or a touching finger counts
    /// as a real click.
    /// </summary>
    private Interactable _closeInteractable;
    private PressableButtonHoloLens2 _closePressableButtonHoloLens2;

    #endregion

    #region 表格

    /// <summary>
    /// Tables 0 to 7 follow one pattern: a ScrollRect whose item components are bound from the path
    /// Viewport/Content under it, and a list that ShowTable can make current and
    /// GetAllAbnormalDeviceInspectionTableItems reads.
    /// </summary>
    private ScrollRect _table0;
    private List<DeviceInspectionTableItem> _deviceInspectionTable0;

    private ScrollRect _table1;
    private List<DeviceInspectionTableItem> _deviceInspectionTable1;

    private ScrollRect _table2;
    private List<DeviceInspectionTableItem> _deviceInspectionTable2;

    private ScrollRect _table3;
    private List<DeviceInspectionTableItem> _deviceInspectionTable3;

    private ScrollRect _table4;
    private List<DeviceInspectionTableItem> _deviceInspectionTable4;

    private ScrollRect _table5;
    private List<DeviceInspectionTableItem> _deviceInspectionTable5;

    private ScrollRect _table6;
    private List<DeviceInspectionTableItem> _deviceInspectionTable6;

    private ScrollRect _table7;
    private List<DeviceInspectionTableItem> _deviceInspectionTable7;

    #endregion

    #region 提交

    /// <summary>
    /// Submit button visuals, swapped by OnSubmitEnter and OnSubmitExit in the same way as the
    /// close button's.
    /// </summary>
    private Image _submitUnSelect;
    private Image _submitSelect;
    private Interactable _submitInteractable;
    private PressableButtonHoloLens2 _submitPressableButtonHoloLens2;

    #endregion

    /// <summary>
    /// Root of the abnormal-reason popup. OnSelect shows it, and the popup's own close and submit
    /// handlers hide it.
    /// </summary>
    private GameObject _abnormalDescribe;

    #region 异常原因关闭

    private Image _abnormalDescribeCloseUnSelect;
    private Image _abnormalDescribeCloseSelect;
    private Interactable _abnormalDescribeCloseInteractable;
    private PressableButtonHoloLens2 _abnormalDescribeClosePressableButtonHoloLens2;

    #endregion

    #region 异常原因语音

    private Image _abnormalDescribeSpeechUnSelect;
    private Image _abnormalDescribeSpeechSelect;
    private Interactable _abnormalDescribeSpeechInteractable;
    private PressableButtonHoloLens2 _abnormalDescribeSpeechPressableButtonHoloLens2;

    #endregion

    #region 异常原因提交

    private Image _abnormalDescribeSubmitUnSelect;
    private Image _abnormalDescribeSubmitSelect;
    private Interactable _abnormalDescribeSubmitInteractable;
    private PressableButtonHoloLens2 _abnormalDescribeSubmitPressableButtonHoloLens2;

    #endregion

    /// <summary>
    /// Holds the reason text for the item being edited. OnSelect loads it from the item, the
    /// popup's close handler clears it, and the popup's submit handler copies it back to the item.
    /// </summary>
    private TMP_InputField _abnormalDescribeContent; //异常原因

    /// <summary>
    /// The item the popup is editing. Only OnSelect assigns it, and OnAbnormalDescribeSubmitRelease
    /// writes the reason into it.
    /// </summary>
    private DeviceInspectionTableItem _selectedDeviceInspectionTableItem;

    /// <summary>
    /// Points at one of the eight table lists and is not a copy, so changes to items show up here
    /// directly. ShowTable assigns it, and CurrentTableIsOver reads it on submit, so a table must
    /// be shown before the user submits.
    /// </summary>
    private List<DeviceInspectionTableItem> _selectedDeviceInspectionTableItems;

    public override void Init()
    {
    }

    /// <summary>
    /// Binds every UI reference this window uses. Paths such as
    /// "AbnormalDescribe/AbnormalDescribeClose" find objects inside the popup. The same name bound
    /// twice, such as "Close", yields two different components from one object.
    /// </summary>
    protected override void InitView()
    {
        #region 关闭

        BindUi(ref _closeUnSelect, "CloseUnSelect");
        BindUi(ref _closeSelect, "CloseSelect");
        BindUi(ref _closeInteractable, "Close");
        BindUi(ref _closePressableButtonHoloLens2, "Close");

        #endregion

        #region 表格

        BindUi(ref _table0, "Table0");
        BindUi(ref _deviceInspectionTable0, "Table0/Viewport/Content/DeviceInspectionTable0");
        // Each item runs ViewStartInit first and then InitData with its index inside its own
        // table, so numbering restarts at 0 for every table. For example, the third item of Table5
        // receives 2.
        for (var i = 0; i < _deviceInspectionTable0.Count; i++)
        {
            _deviceInspectionTable0[i].ViewStartInit();
            _deviceInspectionTable0[i].InitData(i);
        }

        BindUi(ref _table1, "Table1");
        BindUi(ref _deviceInspectionTable1, "Table1/Viewport/Content/DeviceInspectionTable1");
        for (var i = 0; i < _deviceInspectionTable1.Count; i++)
        {
            _deviceInspectionTable1[i].ViewStartInit();
            _deviceInspectionTable1[i].InitData(i);
        }

        BindUi(ref _table2, "Table2");
        BindUi(ref _deviceInspectionTable2, "Table2/Viewport/Content/DeviceInspectionTable2");
        for (var i = 0; i < _deviceInspectionTable2.Count; i++)
        {
            _deviceInspectionTable2[i].ViewStartInit();
            _deviceInspectionTable2[i].InitData(i);
        }

        BindUi(ref _table3, "Table3");
        BindUi(ref _deviceInspectionTable3, "Table3/Viewport/Content/DeviceInspectionTable3");
        for (var i = 0; i < _deviceInspectionTable3.Count; i++)
        {
            _deviceInspectionTable3[i].ViewStartInit();
            _deviceInspectionTable3[i].InitData(i);
        }

        BindUi(ref _table4, "Table4");
        BindUi(ref _deviceInspectionTable4, "Table4/Viewport/Content/DeviceInspectionTable4");
        for (var i = 0; i < _deviceInspectionTable4.Count; i++)
        {
            _deviceInspectionTable4[i].ViewStartInit();
            _deviceInspectionTable4[i].InitData(i);
        }

        BindUi(ref _table5, "Table5");
        BindUi(ref _deviceInspectionTable5, "Table5/Viewport/Content/DeviceInspectionTable5");
        for (var i = 0; i < _deviceInspectionTable5.Count; i++)
        {
            _deviceInspectionTable5[i].ViewStartInit();
            _deviceInspectionTable5[i].InitData(i);
        }

        BindUi(ref _table6, "Table6");
        BindUi(ref _deviceInspectionTable6, "Table6/Viewport/Content/DeviceInspectionTable6");
        for (var i = 0; i < _deviceInspectionTable6.Count; i++)
        {
            _deviceInspectionTable6[i].ViewStartInit();
            _deviceInspectionTable6[i].InitData(i);
        }

        BindUi(ref _table7, "Table7");
        BindUi(ref _deviceInspectionTable7, "Table7/Viewport/Content/DeviceInspectionTable7");
        for (var i = 0; i < _deviceInspectionTable7.Count; i++)
        {
            _deviceInspectionTable7[i].ViewStartInit();
            _deviceInspectionTable7[i].InitData(i);
        }

        #endregion

        #region 提交

        BindUi(ref _submitUnSelect, "SubmitUnSelect");
        BindUi(ref _submitSelect, "SubmitSelect");
        BindUi(ref _submitInteractable, "Submit");
        BindUi(ref _submitPressableButtonHoloLens2, "Submit");

        #endregion

        //异常原因
        BindUi(ref _abnormalDescribe, "AbnormalDescribe");

        #region 异常原因关闭

        BindUi(ref _abnormalDescribeCloseUnSelect, "AbnormalDescribe/AbnormalDescribeCloseUnSelect");
        BindUi(ref _abnormalDescribeCloseSelect, "AbnormalDescribe/AbnormalDescribeCloseSelect");
        BindUi(ref _abnormalDescribeCloseInteractable, "AbnormalDescribe/AbnormalDescribeClose");
        BindUi(ref _abnormalDescribeClosePressableButtonHoloLens2, "AbnormalDescribe/AbnormalDescribeClose");

        #endregion

        #region 异常原因语音

        BindUi(ref _abnormalDescribeSpeechUnSelect, "AbnormalDescribe/AbnormalDescribeSpeechUnSelect");
        BindUi(ref _abnormalDescribeSpeechSelect, "AbnormalDescribe/AbnormalDescribeSpeechSelect");
        BindUi(ref _abnormalDescribeSpeechInteractable, "AbnormalDescribe/AbnormalDescribeSpeech");
        BindUi(ref _abnormalDescribeSpeechPressableButtonHoloLens2,
            "AbnormalDescribe/AbnormalDescribeSpeech");

        #endregion

        #region 异常原因提交

        BindUi(ref _abnormalDescribeSubmitUnSelect, "AbnormalDescribe/AbnormalDescribeSubmitUnSelect");
        BindUi(ref _abnormalDescribeSubmitSelect, "AbnormalDescribe/AbnormalDescribeSubmitSelect");
        BindUi(ref _abnormalDescribeSubmitInteractable, "AbnormalDescribe/AbnormalDescribeSubmit");
        BindUi(ref _abnormalDescribeSubmitPressableButtonHoloLens2,
            "AbnormalDescribe/AbnormalDescribeSubmit");

        #endregion

        // Bound last. The popup handlers read and write this field, so it must exist before any
        // listener fires.
        BindUi(ref _abnormalDescribeContent, "AbnormalDescribe/AbnormalDescribeContent");
    }

    /// <summary>
    /// Registers the enter, exit, pressed and release callbacks for all five buttons. It reads the
    /// fields that InitView binds, so those fields must be bound first.
    /// </summary>
    protected override void InitListener()
    {
        #region 关闭

        MRTKButtonListener.AddListener(_closeInteractable, _closePressableButtonHoloLens2, OnCloseEnter,
            OnCloseExit, OnClosePressed, OnCloseRelease);

        #endregion

        #region 提交

        MRTKButtonListener.AddListener(_submitInteractable, _submitPressableButtonHoloLens2, OnSubmitEnter,
            OnSubmitExit, OnSubmitPressed, OnSubmitRelease);

        #endregion

        #region 异常原因关闭

        MRTKButtonListener.AddListener(_abnormalDescribeCloseInteractable, _abnormalDescribeClosePressableButtonHoloLens2,
            OnAbnormalDescribeCloseEnter,
            OnAbnormalDescribeCloseExit, OnAbnormalDescribeClosePressed, OnAbnormalDescribeCloseRelease);

        #endregion

        #region 异常原因语音

        MRTKButtonListener.AddListener(_abnormalDescribeSpeechInteractable,
            _abnormalDescribeSpeechPressableButtonHoloLens2, OnAbnormalDescribeSpeechEnter,
            OnAbnormalDescribeSpeechExit, OnAbnormalDescribeSpeechPressed, OnAbnormalDescribeSpeechRelease);

        #endregion

        #region 异常原因提交

        MRTKButtonListener.AddListener(_abnormalDescribeSubmitInteractable,
            _abnormalDescribeSubmitPressableButtonHoloLens2, OnAbnormalDescribeSubmitEnter,
            OnAbnormalDescribeSubmitExit, OnAbnormalDescribeSubmitPressed, OnAbnormalDescribeSubmitRelease);

        #endregion
    }

    #region 异常原因关闭

    /// <summary>
    /// Hover feedback: showing the Select image and hiding the UnSelect image.
    /// OnAbnormalDescribeCloseExit does the reverse.
    /// </summary>
    private void OnAbnormalDescribeCloseEnter()
    {
        DisPlayObj(true, _abnormalDescribeCloseSelect);
        DisPlayObj(false, _abnormalDescribeCloseUnSelect);
    }

    private void OnAbnormalDescribeCloseExit()
    {
        DisPlayObj(true, _abnormalDescribeCloseUnSelect);
        DisPlayObj(false, _abnormalDescribeCloseSelect);
    }

    /// <summary>
    /// Only plays the press sound. The action waits for the release.
    /// </summary>
    private void OnAbnormalDescribeClosePressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    /// <summary>
    /// Does nothing unless the pointer still has focus or a finger is still touching, so releasing
    /// after moving off the button cancels it. If the release counts, it plays the unpress sound,
    /// waits 245 ms, hides the popup and clears the text. The item's stored reason is left
    /// unchanged because nothing is written back.
    /// </summary>
    private async void OnAbnormalDescribeCloseRelease()
    {
        if (!_abnormalDescribeCloseInteractable.HasFocus &&
            !_abnormalDescribeClosePressableButtonHoloLens2.IsTouching)
        {
            return;
        }

        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        // Because the handler is async void, the listener returns at this await and the rest runs
        // about 245 ms later without the caller waiting for it.
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        DisPlayObj(false, _abnormalDescribe);
        _abnormalDescribeContent.text = "";
    }

    #endregion

    #region 异常原因语音

    private void OnAbnormalDescribeSpeechEnter()
    {
        DisPlayObj(true, _abnormalDescribeSpeechSelect);
        DisPlayObj(false, _abnormalDescribeSpeechUnSelect);
    }

    private void OnAbnormalDescribeSpeechExit()
    {
        DisPlayObj(true, _abnormalDescribeSpeechUnSelect);
        DisPlayObj(false, _abnormalDescribeSpeechSelect);
    }

    private void OnAbnormalDescribeSpeechPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    /// <summary>
    /// Passes the same focus and touch check as the other buttons, then only plays the sound and
    /// waits. No speech input or change to the text happens here.
    /// </summary>
    private async void OnAbnormalDescribeSpeechRelease()
    {
        if (!_abnormalDescribeSpeechInteractable.HasFocus &&
            !_abnormalDescribeSpeechPressableButtonHoloLens2.IsTouching)
        {
            return;
        }

        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
    }

    #endregion

    #region 异常原因提交

    private void OnAbnormalDescribeSubmitEnter()
    {
        DisPlayObj(true, _abnormalDescribeSubmitSelect);
        DisPlayObj(false, _abnormalDescribeSubmitUnSelect);
    }

    private void OnAbnormalDescribeSubmitExit()
    {
        DisPlayObj(true, _abnormalDescribeSubmitUnSelect);
        DisPlayObj(false, _abnormalDescribeSubmitSelect);
    }

    private void OnAbnormalDescribeSubmitPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    /// <summary>
    /// After the focus and touch check, the sound and the 245 ms wait, it hides the popup and saves
    /// the typed text as the selected item's reason.
    /// </summary>
    private async void OnAbnormalDescribeSubmitRelease()
    {
        if (!_abnormalDescribeSubmitInteractable.HasFocus &&
            !_abnormalDescribeSubmitPressableButtonHoloLens2.IsTouching)
        {
            return;
        }

        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        DisPlayObj(false, _abnormalDescribe);
        // The input text is not cleared here. The next OnSelect overwrites it with that item's own
        // stored reason, so the leftover text does not carry over to another item.
        _selectedDeviceInspectionTableItem.abnormalContent = _abnormalDescribeContent.text;
    }

    #endregion

    #region 关闭

    private void OnCloseEnter()
    {
        DisPlayObj(true, _closeSelect);
        DisPlayObj(false, _closeUnSelect);
    }

    private void OnCloseExit()
    {
        DisPlayObj(true, _closeUnSelect);
        DisPlayObj(false, _closeSelect);
    }

    private void OnClosePressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    /// <summary>
    /// Hides the whole window after the same focus and touch check and delay. The item lists are
    /// not reset, so filled-in states stay in place if the window is shown again.
    /// </summary>
    private async void OnCloseRelease()
    {
        if (!_closeInteractable.HasFocus && !_closePressableButtonHoloLens2.IsTouching)
        {
            return;
        }

        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        V_HideThisView();
    }

    #endregion

    #region 提交

    private void OnSubmitEnter()
    {
        DisPlayObj(true, _submitSelect);
        DisPlayObj(false, _submitUnSelect);
    }

    private void OnSubmitExit()
    {
        DisPlayObj(true, _submitUnSelect);
        DisPlayObj(false, _submitSelect);
    }

    private void OnSubmitPressed()
    {
        G_ButtonAudioSceneComponent.PlayButtonPressAudio();
    }

    /// <summary>
    /// Hides the window first, then checks whether the current table is complete. The window is
    /// therefore hidden even when items are still unfilled, and in that case nothing else happens.
    /// </summary>
    private async void OnSubmitRelease()
    {
        if (!_submitInteractable.HasFocus && !_submitPressableButtonHoloLens2.IsTouching)
        {
            return;
        }

        G_ButtonAudioSceneComponent.PlayButtonUnPressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        // For example, if the current table has three items and one is still Unfilled,
        // CurrentTableIsOver returns false, the window is hidden, and neither the summary window
        // nor the next range is opened.
        V_HideThisView();

        //获取当前检查范围
        if (CurrentTableIsOver())
        {
            //判断是否完成
            if (G_DeviceInspectionRangeSceneComponent.IsOver())
            {
                //打开异常总结
                V_ShowView(typeof(DeviceInspectionTableAbnormal));
            }
            else
            {
                // Reached when the current table is complete but the inspection range component
                // reports that the overall inspection is not finished, so the next range is
                // started.
                G_DeviceInspectionRangeSceneComponent.OnNextInspectionRange();
            }
        }
    }

    /// <summary>
    /// 当前表是否完成
    /// </summary>
    /// <returns></returns>
    private bool CurrentTableIsOver()
    {
        // Returns false at the first Unfilled item, so later items are not checked. A table with
        // no items counts as complete and returns true.
        foreach (var item in _selectedDeviceInspectionTableItems)
        {
            if (item.deviceInspectionTableItemType == DeviceInspectionTableItemType.Unfilled)
            {
                return false;
            }
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Invoked as an event through the attribute. It first removes the task registered under the
    /// name "跟随滑动" and then hides all eight tables before showing one.
    /// </summary>
    [AddListenerEvent]
    private void ShowTable(int index)
    {
        U_RemoveTask("跟随滑动");

        DisPlayObj(false, _table0.gameObject, _table1.gameObject, _table2.gameObject, _table3.gameObject,
            _table4.gameObject, _table5.gameObject, _table6.gameObject, _table7.gameObject);

        // An index outside 0 to 7 matches no case. All tables then stay hidden, and the current
        // list keeps its previous value.
        switch (index)
        {
            case 0:
                ShowTable0();
                break;
            case 1:
                ShowTable1();
                break;
            case 2:
                ShowTable2();
                break;
            case 3:
                ShowTable3();
                break;
            case 4:
                ShowTable4();
                break;
            case 5:
                ShowTable5();
                break;
            case 6:
                ShowTable6();
                break;
            case 7:
                ShowTable7();
                break;
        }
    }

    /// <summary>
    /// Each ShowTableN shows its own ScrollRect and makes its list the one that submit checks.
    /// </summary>
    private void ShowTable0()
    {
        DisPlayObj(true, _table0.gameObject);
        _selectedDeviceInspectionTableItems = _deviceInspectionTable0;
    }

    private void ShowTable1()
    {
        DisPlayObj(true, _table1.gameObject);
        _selectedDeviceInspectionTableItems = _deviceInspectionTable1;
    }

    private void ShowTable2()
    {
        DisPlayObj(true, _table2.gameObject);
        _selectedDeviceInspectionTableItems = _deviceInspectionTable2;
    }

    private void ShowTable3()
    {
        DisPlayObj(true, _table3.gameObject);
        _selectedDeviceInspectionTableItems = _deviceInspectionTable3;
    }

    private void ShowTable4()
    {
        DisPlayObj(true, _table4.gameObject);
        _selectedDeviceInspectionTableItems = _deviceInspectionTable4;
    }

    private void ShowTable5()
    {
        DisPlayObj(true, _table5.gameObject);
        _selectedDeviceInspectionTableItems = _deviceInspectionTable5;
    }

    private void ShowTable6()
    {
        DisPlayObj(true, _table6.gameObject);
        _selectedDeviceInspectionTableItems = _deviceInspectionTable6;
    }

    private void ShowTable7()
    {
        DisPlayObj(true, _table7.gameObject);
        _selectedDeviceInspectionTableItems = _deviceInspectionTable7;
    }

    /// <summary>
    /// Opens the popup for the given item, remembers that item, and loads the item's existing
    /// reason into the input field, so reopening an item shows what was saved before.
    /// </summary>
    [AddListenerEvent]
    private void OnSelect(DeviceInspectionTableItem item)
    {
        DisPlayObj(true, _abnormalDescribe);
        _selectedDeviceInspectionTableItem = item;
        _abnormalDescribeContent.text = _selectedDeviceInspectionTableItem.abnormalContent;
    }

    /// <summary>
    /// 获取所有异常的表格项
    /// </summary>
    [AddListenerEvent]
    private List<DeviceInspectionTableItem> GetAllAbnormalDeviceInspectionTableItems()
    {
        // Gathers items from all eight tables, in table order and then item order. An item is
        // included only if it is marked Abnormal and its reason is not the empty string. The
        // current table makes no difference here.
        var result = new List<DeviceInspectionTableItem>();

        foreach (var item in _deviceInspectionTable0)
        {
            // For example, if table 0 has an Abnormal item with a reason and table 3 has an
            // Abnormal item with an empty reason, only the item from table 0 is returned.
            if (item.deviceInspectionTableItemType == DeviceInspectionTableItemType.Abnormal &&
                item.abnormalContent != "")
            {
                result.Add(item);
            }
        }

        foreach (var item in _deviceInspectionTable1)
        {
            if (item.deviceInspectionTableItemType == DeviceInspectionTableItemType.Abnormal &&
                item.abnormalContent != "")
            {
                result.Add(item);
            }
        }

        foreach (var item in _deviceInspectionTable2)
        {
            if (item.deviceInspectionTableItemType == DeviceInspectionTableItemType.Abnormal &&
                item.abnormalContent != "")
            {
                result.Add(item);
            }
        }

        foreach (var item in _deviceInspectionTable3)
        {
            if (item.deviceInspectionTableItemType == DeviceInspectionTableItemType.Abnormal &&
                item.abnormalContent != "")
            {
                result.Add(item);
            }
        }

        foreach (var item in _deviceInspectionTable4)
        {
            if (item.deviceInspectionTableItemType == DeviceInspectionTableItemType.Abnormal &&
                item.abnormalContent != "")
            {
                result.Add(item);
            }
        }

        foreach (var item in _deviceInspectionTable5)
        {
            if (item.deviceInspectionTableItemType == DeviceInspectionTableItemType.Abnormal &&
                item.abnormalContent != "")
            {
                result.Add(item);
            }
        }

        foreach (var item in _deviceInspectionTable6)
        {
            if (item.deviceInspectionTableItemType == DeviceInspectionTableItemType.Abnormal &&
                item.abnormalContent != "")
            {
                result.Add(item);
            }
        }

        foreach (var item in _deviceInspectionTable7)
        {
            if (item.deviceInspectionTableItemType == DeviceInspectionTableItemType.Abnormal &&
                item.abnormalContent != "")
            {
                result.Add(item);
            }
        }

        return result;
    }

    //一键完成
    private void QuickCompletion()
    {
        // Takes the table to fill from the inspection range component's current index, not from
        // the table ShowTable last displayed.
        int index = G_DeviceInspectionRangeSceneComponent.GetCurrentInspectionRangeIndex();
        // Calls RandomCompletionOnlyEditorTest on every item of that table. An index outside 0 to
        // 7 fills no items but still reaches the advance below.
        switch (index)
        {
            case 0:
                foreach (var t in _deviceInspectionTable0)
                {
                    t.RandomCompletionOnlyEditorTest();
                }

                break;
            case 1:
                foreach (var t in _deviceInspectionTable1)
                {
                    t.RandomCompletionOnlyEditorTest();
                }

                break;
            case 2:
                foreach (var t in _deviceInspectionTable2)
                {
                    t.RandomCompletionOnlyEditorTest();
                }

                break;
            case 3:
                foreach (var t in _deviceInspectionTable3)
                {
                    t.RandomCompletionOnlyEditorTest();
                }

                break;
            case 4:
                foreach (var t in _deviceInspectionTable4)
                {
                    t.RandomCompletionOnlyEditorTest();
                }

                break;
            case 5:
                foreach (var t in _deviceInspectionTable5)
                {
                    t.RandomCompletionOnlyEditorTest();
                }

                break;
            case 6:
                foreach (var t in _deviceInspectionTable6)
                {
                    t.RandomCompletionOnlyEditorTest();
                }

                break;
            case 7:
                foreach (var t in _deviceInspectionTable7)
                {
                    t.RandomCompletionOnlyEditorTest();
                }

                break;
        }

        // Moves to the next range directly. It skips the submit path, so neither
        // CurrentTableIsOver nor the finished-inspection check runs.
        G_DeviceInspectionRangeSceneComponent.OnNextInspectionRange();
    }
}
