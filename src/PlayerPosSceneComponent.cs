/*
 * Moves the PlayerPos entity to the Main Camera's position on a repeating framework task, and
 * keeps enter and open flags that listener events set. The first QR scan calls OnInit(false).
 * OnInit must run before OnCheck, because it fetches the camera and the PlayerPos transform that
 * OnCheck uses.
 */
using DltFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class PlayerPosSceneComponent : SceneComponent, IQRCode
{
    private Camera _camera;
    private Transform _playerPos;
    /// <summary>
    /// Set through SetIsEnter by MainGroundEntityItem's trigger callbacks; SerializeField makes it
    /// visible in the Inspector.
    /// </summary>
    [SerializeField] private bool isEnter;
    [SerializeField] private bool isOpen;
    public bool isScan;

    [AddListenerEvent]
    private void SetIsEnter(bool value)
    {
        isEnter = value;
    }

    [AddListenerEvent]
    private void SetOpen(bool value)
    {
        isOpen = value;
    }

    #region 生命时期相关

    [AddListenerEvent]
    private void OnInit(bool isScan)
    {
        this.isScan = isScan;
        _camera = E_GetEntity<Camera>("Main Camera");
        _playerPos = E_GetEntity<EntityItem>("PlayerPos").transform;
        // The task passes 0.02f and 0 along with OnCheck as its only work callback; both of its
        // other callbacks are null.
        U_AddTask("角色位置检测", 0.02f, 0, null, null, OnCheck);
    }

    public override void StartComponent()
    {
    }

    public override void EndComponent()
    {
    }

    /// <summary>
    /// 角色位置跟随相机
    /// </summary>
    private void OnCheck()
    {
        // Only the world position is copied; PlayerPos keeps its own rotation and scale.
        _playerPos.transform.position = _camera.transform.position;
    }

    #endregion

    public void FirstScan(string scanContent)
    {
        OnInit(false);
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
}
