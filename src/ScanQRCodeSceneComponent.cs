/*
 * Drives QR tracking and forwards results to the IQRCode objects in the scene. StartComponent
 * gathers those receivers, StartQRTracking sets up a QRCodesManager and visualizer before starting
 * tracking, and Update polls the manager each frame. The first successful recognition shows the
 * QRCode entity and calls FirstScan after a delay. Later frames call UpdateScan, and every
 * successful frame also pushes the recognition status and content.
 */
using System.Collections.Generic;
using DltFramework;
using UnityEngine;
using QRTracking;
using Cysharp.Threading.Tasks;
using Microsoft.MixedReality.Toolkit.UI;

public class ScanQRCodeSceneComponent : SceneComponent
{
    Interactable ScanQRCodeSure;
    
    bool Init;
    
    [SerializeField]
   private bool isFirstScan; 

   public List<IQRCode> qrCode=new List<IQRCode>();

   public GameObject quCodePre;

   public override async void StartComponent()
   {
       qrCode = DataFrameComponent.Hierarchy_GetAllObjectsInScene<IQRCode>();
   }
   
   [AddListenerEvent()]
   private void StartQRTracking()
   {
       // The manager and visualizer must exist before tracking starts; timeBefore is passed as 0.
       QRManagerInit(quCodePre,0);
       QRCodesManager.Instance.StartQRTracking();
   }
   
   [AddListenerEvent()]
   private void StopQRTracking()
   {
       QRCodesManager.Instance.StopQRTracking();
   }

    public void QRManagerInit(GameObject qrcode,int timeBefore)
    {
        QRCodesManager qRCodesManager;
        QRCodesVisualizer qRCodesVisualizer;
        // Reuses a QRCodesManager already in the scene, otherwise adds one to this object; either
        // way, a new QRCodesVisualizer is added on each call.
        if (DataFrameComponent.Hierarchy_GetObjectsInScene<QRCodesManager>()!=null)
        {
            qRCodesManager = DataFrameComponent.Hierarchy_GetObjectsInScene<QRCodesManager>();
            qRCodesVisualizer=qRCodesManager.gameObject.AddComponent<QRCodesVisualizer>();
        }
        else
        {
            qRCodesManager = this.gameObject.AddComponent<QRCodesManager>();
            qRCodesVisualizer = qRCodesManager.gameObject.AddComponent<QRCodesVisualizer>();
        }
        qRCodesManager.AutoStartQRTracking = true;
        qRCodesVisualizer.qrCodePrefab = qrcode;
        qRCodesVisualizer.timeBefore = timeBefore;
    }

    [AddListenerEvent()]
    private bool GetInit()
   {
       return Init;
   }

    [AddListenerEvent()]
    public override void EndComponent()
    {
    }
    
    [AddListenerEvent()]
    private bool GetIsFirstScan()
    {
        return isFirstScan;
    }

    /// <summary>
    /// Instantiates the prefab, waits 100 ms, shows QRCode, moves the copy to the origin, then
    /// calls FirstScan on each receiver.
    /// </summary>
    private async void SimulateScan()
    {
        var qrCode=E_Instantiate(quCodePre);
        await UniTask.Delay(100);
        E_DisplayEntity(true,"QRCode");
        qrCode.transform.position=new Vector3(0,0, 0);
        ScanSuccess();
    }

    private async void Update()
    {
        if (QRCodesManager.Instance == null)
        {
            return;
        }
        
        if (qrCode==null)
        {
            Debug.Log("qrCode==Null");
            return;
        }

        if (QRTracking.QRCodesManager.Instance.isRecogniszeSucceed)
        {
            if (!isFirstScan)
            {
                // The flag is set before the await, so frames that run during the 500 ms delay
                // take the UpdateScan branch instead of repeating the first scan.
                isFirstScan = true;
                E_DisplayEntity(true,"QRCode");
                await UniTask.Delay(500);
                Debug.Log("显示"+E_GetEntity<QRTracking.QRCode>("QRCode").transform.position);
                ScanSuccess();
            }
            else
            {
                foreach (var q in qrCode)
                {
                    q.UpdateScan(QRCodesManager.Instance.QRContent);
                }
            }
            foreach (var q in qrCode)
            {
                q.IsRecogniszeSucceed(QRCodesManager.Instance.isRecogniszeSucceed);
            }

            foreach (var q in qrCode)
            {
                q.QRContent(QRCodesManager.Instance.QRContent);
            }
        }
        
    }
    
    /// <summary>
    /// Passes the current QR content to FirstScan on each receiver.
    /// </summary>
    private void ScanSuccess()
    {
        foreach (var q in qrCode)
        {
            q.FirstScan(QRCodesManager.Instance.QRContent);
        }
    }
}
