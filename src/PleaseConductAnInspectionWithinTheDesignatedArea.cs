/*
 * Plays a voice prompt one frame after Init and turns on the outline of the 1DiBan entity; hiding
 * the window turns the outline off and stops the audio.
 */
using Cysharp.Threading.Tasks;
using DltFramework;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;

/// <summary>
/// 请在规定区域内巡检
/// </summary>
[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class PleaseConductAnInspectionWithinTheDesignatedArea : BaseWindow
{
    public override async void Init()
    {
        await UniTask.NextFrame();
        A_PlayEffectAudio("请在规定区域内巡检");
        // Enabled here and disabled in OnViewHide through the same entity name, so the two must
        // change together.
        E_GetEntity<MeshOutline>("1DiBan").enabled = true;
    }

    #region 生命周期

    protected override void InitView()
    {
    }

    protected override void InitListener()
    {
    }

    public override void OnViewHide()
    {
        base.OnViewHide();
        E_GetEntity<MeshOutline>("1DiBan").enabled = false;
        A_StopEffectAudio();
    }

    #endregion
}
