// The G_ classes, as the framework's generator writes them: each forwards to the [AddListenerEvent]
// method of the live instance of its type. Only the members that are called are here.
using System;
using System.Collections.Generic;
using DltFramework;

/// <summary>
/// Each member looks up a delegate in ListenerFrameComponent on every call, under the key
/// "Type.Method", and invokes it at once. The delegate type follows the signature: Action for void
/// methods without arguments, Action&lt;T&gt; for one argument, and Func&lt;T&gt; for methods that
/// return a value.
/// </summary>
public static class G_ButtonAudioSceneComponent
{
    public static void PlayButtonPressAudio() =>
        ListenerFrameComponent.Instance.GetListener<Action>("ButtonAudioSceneComponent.PlayButtonPressAudio")();

    public static void PlayButtonUnPressAudio() =>
        ListenerFrameComponent.Instance.GetListener<Action>("ButtonAudioSceneComponent.PlayButtonUnPressAudio")();
}

public static class G_DeviceInspectionRangeSceneComponent
{
    public static void OnEnterInspectionRange(int inspectionRangeIndex) =>
        ListenerFrameComponent.Instance.GetListener<Action<int>>("DeviceInspectionRangeSceneComponent.OnEnterInspectionRange")(inspectionRangeIndex);

    public static void OnExitInspectionRange(int inspectionRangeIndex) =>
        ListenerFrameComponent.Instance.GetListener<Action<int>>("DeviceInspectionRangeSceneComponent.OnExitInspectionRange")(inspectionRangeIndex);

    public static void OnNextInspectionRange() =>
        ListenerFrameComponent.Instance.GetListener<Action>("DeviceInspectionRangeSceneComponent.OnNextInspectionRange")();

    /// <summary>
    /// Because the lookup and call happen on every use, the index comes fresh from the registered
    /// handler each time and is not cached here.
    /// </summary>
    public static int GetCurrentInspectionRangeIndex() =>
        ListenerFrameComponent.Instance.GetListener<Func<int>>("DeviceInspectionRangeSceneComponent.GetCurrentInspectionRangeIndex")();

    public static bool IsCurrentInspectionRangeCorrect() =>
        ListenerFrameComponent.Instance.GetListener<Func<bool>>("DeviceInspectionRangeSceneComponent.IsCurrentInspectionRangeCorrect")();

    public static bool IsOver() =>
        ListenerFrameComponent.Instance.GetListener<Func<bool>>("DeviceInspectionRangeSceneComponent.IsOver")();
}

public static class G_DeviceInspectionTable
{
    public static void ShowTable(int index) =>
        ListenerFrameComponent.Instance.GetListener<Action<int>>("DeviceInspectionTable.ShowTable")(index);

    public static void OnSelect(DeviceInspectionTableItem item) =>
        ListenerFrameComponent.Instance.GetListener<Action<DeviceInspectionTableItem>>("DeviceInspectionTable.OnSelect")(item);

    /// <summary>
    /// The wrapper returns whatever list the handler gives back, without copying it, so whether
    /// callers get a fresh list or shared state is up to the handler.
    /// </summary>
    public static List<DeviceInspectionTableItem> GetAllAbnormalDeviceInspectionTableItems() =>
        ListenerFrameComponent.Instance.GetListener<Func<List<DeviceInspectionTableItem>>>("DeviceInspectionTable.GetAllAbnormalDeviceInspectionTableItems")();
}

public static class G_MainHandMenu
{
    public static void ShowDeviceInspection() =>
        ListenerFrameComponent.Instance.GetListener<Action>("MainHandMenu.ShowDeviceInspection")();
}

public static class G_PlayerPosSceneComponent
{
    /// <summary>
    /// The bool is passed straight through, and the wrapper keeps no state, so repeated calls with
    /// the same value each reach the handler.
    /// </summary>
    public static void SetIsEnter(bool value) =>
        ListenerFrameComponent.Instance.GetListener<Action<bool>>("PlayerPosSceneComponent.SetIsEnter")(value);
}

public static class G_ScanQRCodeSceneComponent
{
    /// <summary>
    /// This goes to the scene component's registered handler rather than straight to a QR tracking
    /// manager.
    /// </summary>
    public static void StartQRTracking() =>
        ListenerFrameComponent.Instance.GetListener<Action>("ScanQRCodeSceneComponent.StartQRTracking")();
}
