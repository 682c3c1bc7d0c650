/*
 * Shows a countdown in Follow/Content and decrements it from a framework task registered under a
 * string key; OnViewDestroy removes the task by that same key.
 */
using DltFramework;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class MainCountdown : BaseWindow
{
    public int countdown;
    private Follow _followFollow;
    private TextMeshProUGUI _content;

    public override void Init()
    {
        _content.text = DataFrameComponent.TimeConversionToString(countdown);
        // Each run of the last callback subtracts one and redraws the text. Starting from 3, three
        // runs leave countdown at 0 and display TimeConversionToString(0).
        U_AddTask("倒计时", 1.0f, countdown, () => { },
            CountdownEnd, () =>
            {
                countdown--;
                _content.text = DataFrameComponent.TimeConversionToString(countdown);
            });
    }

    private void CountdownEnd()
    {
    }

    #region MyRegion

    protected override void InitView()
    {
        BindUi(ref _followFollow, "Follow");
        BindUi(ref _content, "Follow/Content");
    }

    protected override void InitListener()
    {
    }

    public override void OnViewDestroy()
    {
        base.OnViewDestroy();
        U_RemoveTask("倒计时");
    }

    #endregion
}
