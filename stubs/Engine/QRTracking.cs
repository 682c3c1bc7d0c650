// Stand-in for the HoloLens QR code tracking (namespace QRTracking): there is no camera here, so the host
// shows the manager a code's text, which it hears only while tracking. The visualizer instantiates its
// prefab for each new code. The namespace QRCodeSample, which a project file names, is declared here too.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QRTracking
{
    public class QRCodesManager : MonoBehaviour
    {
        private readonly HashSet<string> seen = new HashSet<string>();

        public bool AutoStartQRTracking = true;
        public bool isRecogniszeSucceed;
        public string QRContent;

        /// <summary>The manager while it is alive (a destroyed one compares equal to null).</summary>
        public static QRCodesManager Instance { get; private set; }
        public bool IsTrackerRunning { get; private set; }

        internal event Action<string> QRCodeAdded;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            if (AutoStartQRTracking)
            {
                StartQRTracking();
            }
        }

        public void StartQRTracking() => IsTrackerRunning = true;

        public void StopQRTracking()
        {
            IsTrackerRunning = false;
            isRecogniszeSucceed = false;
        }

        /// <summary>The device's part: a code comes into view.</summary>
        public void SeeCode(string text)
        {
            if (!IsTrackerRunning)
            {
                return;
            }
            isRecogniszeSucceed = true;
            QRContent = text;
            if (seen.Add(text))
            {
                QRCodeAdded?.Invoke(text);
            }
        }
    }

    public class QRCodesVisualizer : MonoBehaviour
    {
        public GameObject qrCodePrefab;
        public int timeBefore;

        private void Start()
        {
            QRCodesManager.Instance.QRCodeAdded += text => Instantiate(qrCodePrefab);
        }
    }

    public class QRCode : MonoBehaviour
    {
    }
}

namespace QRCodeSample
{
    internal static class Namespace
    {
    }
}
