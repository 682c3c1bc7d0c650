/*
 * Displays one row of the abnormal-results table: InitView binds the two backgrounds and four text
 * fields. InitData, called by the list after ViewStartInit, writes range, unit, device and
 * abnormal text and picks one background.
 */
using System;
using DltFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ChildBaseWindowGenerateScripts))]
public class DeviceInspectionTableAbnormalItem : ChildBaseWindow
{
    private Image         _back1;
    private Image         _back2;
    private TextMeshProUGUI _range;
    private TextMeshProUGUI _unitName;
    private TextMeshProUGUI _deviceName;
    private ScrollRect    _scrollView;
    private TextMeshProUGUI _abnormalContent;

    public override void Init()
    {

    }

    protected override void InitView()
    {
        BindUi(ref _back1,           "Back1");
        BindUi(ref _back2,           "Back2");
        BindUi(ref _range,           "Range");
        BindUi(ref _unitName,        "UnitName");
        BindUi(ref _deviceName,      "DeviceName");
        BindUi(ref _scrollView,      "ScrollView");
        BindUi(ref _abnormalContent, "ScrollView/Viewport/Content/AbnormalContent");
    }

    protected override void InitListener()
    {
        
    }

    /// <summary>
    /// When evenNumber is true, Back1 is shown and Back2 hidden, and when false the reverse; one
    /// background is on after each call, which gives the striped rows.
    /// </summary>
    public void InitData(string range, string unitName, string deviceName, string abnormalContent, bool evenNumber)
    {
        _range.text = range;
        _unitName.text = unitName;
        _deviceName.text = deviceName;
        _abnormalContent.text = abnormalContent;

        if (evenNumber)
        {
            //偶数
            DisPlayObj(true, _back1);
            DisPlayObj(false, _back2);
        }
        else
        {
            DisPlayObj(false, _back1);
            DisPlayObj(true, _back2);
        }
    }
}
