/*
 * Prompts for a QR scan: Init waits a frame, plays a voice clip and starts QR tracking through the
 * scan component. The first scan hides this window, and OnViewHide then stops the clip.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using DltFramework;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class QRCodeTips : BaseWindow, IQRCode
{
    public override async void Init()
    {
        await UniTask.NextFrame();
        A_PlayEffectAudio("巡检语音1");
        G_ScanQRCodeSceneComponent.StartQRTracking();
    }

    protected override void InitView()
    {
        
    }

    protected override void InitListener()
    {
        
    }

    /// <summary>
    /// scanContent is ignored, so any first scan closes the prompt, whatever the code contains.
    /// </summary>
    public void FirstScan(string scanContent)
    {
        V_HideThisView();
    }

    public void UpdateScan(string scanContent)
    {
        
    }

    public void IsRecogniszeSucceed(bool isRecogniszeSucceed)
    {
        
    }

    public void QRContent(string QRContent)
    {
        
    }

    public override void OnViewHide()
    {
        base.OnViewHide();
        A_StopEffectAudio();
    }
}
