/*
 * Static helpers that wire UnityAction callbacks to MRTK buttons through an Interactable's event
 * receivers and, optionally, a PressableButtonHoloLens2. AddListener and RemoveListener expect
 * event slot 0 to hold a focus receiver and slot 1 a press receiver. The 3D pair expects slot 0 to
 * hold a touch receiver, so a given Interactable suits only one of the two pairs.
 */
using UnityEngine;
using UnityEngine.Events;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;

public class MRTKButtonListener
{
    public static void AddListener(Interactable interactable,PressableButtonHoloLens2 pressableButtonHoloLens2,UnityAction OnEnter,UnityAction OnExit,UnityAction OnPressed,UnityAction OnRelease)
    {
        // Missing receivers are created and stored in their slots first, so the casts below have
        // something to act on; InteractableEvents must have at least two entries.
        if (interactable.InteractableEvents[0].Receiver == null)
        {
            interactable.AddReceiver<InteractableOnFocusReceiver>();
            interactable.InteractableEvents[0].Receiver=interactable.GetReceiver<InteractableOnFocusReceiver>();
        }

        if (interactable.InteractableEvents[1].Receiver == null)
        {
            interactable.AddReceiver<InteractableOnPressReceiver>();
            interactable.InteractableEvents[1].Receiver=interactable.GetReceiver<InteractableOnPressReceiver>();
        }
        // Null callbacks are skipped, so a caller can subscribe to only the events it needs.
        if (OnEnter != null)
        {
            ((InteractableOnFocusReceiver) interactable.InteractableEvents[0].Receiver).OnFocusOn.AddListener(OnEnter);
        }

        if (OnExit != null)
        {
            ((InteractableOnFocusReceiver) interactable.InteractableEvents[0].Receiver).OnFocusOff.AddListener(OnExit);
        }

        if (OnPressed != null)
        {
            ((InteractableOnPressReceiver) interactable.InteractableEvents[1].Receiver).OnPress.AddListener(OnPressed);
        }

        if (OnRelease != null)
        {
            ((InteractableOnPressReceiver) interactable.InteractableEvents[1].Receiver).OnRelease.AddListener(OnRelease);
        }

        // Press and release also go to the HoloLens 2 button when one is given, so a single press
        // can reach the callback through both the Interactable and the button.
        if (pressableButtonHoloLens2 != null)
        {
            if (OnPressed != null)
            {
                pressableButtonHoloLens2.ButtonPressed.AddListener(OnPressed);
            }
            if (OnRelease != null)
            {
                pressableButtonHoloLens2.ButtonReleased.AddListener(OnRelease);
            }
        }
    }

    public static void RemoveListener(Interactable interactable,PressableButtonHoloLens2 pressableButtonHoloLens2,UnityAction OnEnter,UnityAction OnExit,UnityAction OnPressed,UnityAction OnRelease)
    {
        // Each non-null argument only selects an event to clear: RemoveAllListeners drops every
        // listener on it, including ones added elsewhere, and the receivers are assumed to exist.
        if (OnEnter != null)
        {
            ((InteractableOnFocusReceiver) interactable.InteractableEvents[0].Receiver).OnFocusOn.RemoveAllListeners();
        }

        if (OnExit != null)
        {
            ((InteractableOnFocusReceiver) interactable.InteractableEvents[0].Receiver).OnFocusOff.RemoveAllListeners();
        }

        if (OnPressed != null)
        {
            ((InteractableOnPressReceiver) interactable.InteractableEvents[1].Receiver).OnPress.RemoveAllListeners();
        }

        if (OnRelease != null)
        {
            ((InteractableOnPressReceiver) interactable.InteractableEvents[1].Receiver).OnRelease.RemoveAllListeners();
        }

        if (pressableButtonHoloLens2 != null)
        {
            if (OnPressed != null)
            {
                pressableButtonHoloLens2.ButtonPressed.RemoveAllListeners();
            }

            if (OnRelease != null)
            {
                pressableButtonHoloLens2.ButtonReleased.RemoveAllListeners();
            }
        }
    }

    public static void Add3DListener(Interactable interactable,UnityAction OnPressed)
    {
        // Clearing before adding leaves OnPressed as the single listener on both click and touch
        // start, so repeated calls do not stack handlers.
        interactable.OnClick.RemoveAllListeners();
        interactable.OnClick.AddListener(OnPressed);
        ((InteractableOnTouchReceiver) interactable.InteractableEvents[0].Receiver).OnTouchStart.RemoveAllListeners();
        ((InteractableOnTouchReceiver) interactable.InteractableEvents[0].Receiver).OnTouchStart.AddListener(OnPressed);
    }

    public static void Remove3DListener(Interactable interactable)
    {
        interactable.OnClick.RemoveAllListeners();
        ((InteractableOnTouchReceiver) interactable.InteractableEvents[0].Receiver).OnTouchStart.RemoveAllListeners();
    }
}
