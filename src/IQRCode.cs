/// <summary>What ScanQRCodeSceneComponent tells every part of the scene about the QR code.</summary>
public interface IQRCode
{
    void FirstScan(string scanContent);
    void UpdateScan(string scanContent);
    void IsRecogniszeSucceed(bool isRecogniszeSucceed);
    void QRContent(string QRContent);
}
