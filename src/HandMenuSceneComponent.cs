/*
 * Ties an entity's visibility to hand tracking: when a hand appears, the EnvMove entity is shown
 * if Env is shown, and when the last hand leaves, it is hidden.
 */
using Microsoft.MixedReality.Toolkit.Utilities;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using UnityEngine;
using UnityEngine.UI;
using DltFramework;
using UnityEngine.Events;

public class HandMenuSceneComponent : DltFramework.SceneComponent
{
    private HandConstraintPalmUp handConstraintPalmUp;
    
    public override void StartComponent()
    {
        // The lookup must come before OnAddListener, which subscribes to this component's events.
        handConstraintPalmUp = E_GetEntity<HandConstraintPalmUp>("HandMenu");
        OnAddListener();
    }

    public override void EndComponent()
    {
    }

    [AddListenerEvent()]
    private void OnAddListener()
    {
        handConstraintPalmUp.OnFirstHandDetected.AddListener(OnFirstHandDetected);
        handConstraintPalmUp.OnLastHandLost.AddListener(OnLastHandLost);
    }
    
    private void OnLastHandLost()
    {
        E_DisplayEntity(false,"EnvMove");
    }

    /// <summary>
    /// EnvMove only appears while the Env entity is displayed; otherwise a detected hand changes
    /// nothing.
    /// </summary>
    private void OnFirstHandDetected()
    {
        if (E_GetEntityState("Env"))
        {
            E_DisplayEntity(true,"EnvMove");
        }
    }
    
    [AddListenerEvent()]
    private void OnRemoveListener()
    {
        // Detaches exactly the two handlers added in OnAddListener and leaves other subscribers in
        // place.
        handConstraintPalmUp.OnFirstHandDetected.RemoveListener(OnFirstHandDetected);
        handConstraintPalmUp.OnLastHandLost.RemoveListener(OnLastHandLost);
    }
    
    public void FirstScan(string scanContent)
    {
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
