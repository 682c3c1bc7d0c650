// Stand-in for the Mixed Reality Toolkit (MRTK) parts the project calls: Interactable with its receivers,
// the HoloLens 2 pressable button, the solvers, MeshOutline, and an input simulation for the host.
using System.Collections.Generic;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Microsoft.MixedReality.Toolkit.UI
{
    public abstract class ReceiverBase
    {
        internal virtual void Focus(bool focus)
        {
        }

        internal virtual void Press(bool press)
        {
        }
    }

    public class InteractableOnFocusReceiver : ReceiverBase
    {
        public UnityEvent OnFocusOn = new UnityEvent();
        public UnityEvent OnFocusOff = new UnityEvent();

        internal override void Focus(bool focus) => (focus ? OnFocusOn : OnFocusOff).Invoke();
    }

    public class InteractableOnPressReceiver : ReceiverBase
    {
        public UnityEvent OnPress = new UnityEvent();
        public UnityEvent OnRelease = new UnityEvent();

        internal override void Press(bool press) => (press ? OnPress : OnRelease).Invoke();
    }

    public class InteractableOnTouchReceiver : ReceiverBase
    {
        /// <summary>
        /// Nothing in this stub ever invokes OnTouchStart; in MRTK it fires when a hand starts
        /// touching the Interactable.
        /// </summary>
        public UnityEvent OnTouchStart = new UnityEvent();
    }

    public class InteractableEvent
    {
        public ReceiverBase Receiver { get; set; }
    }

    public class Interactable : MonoBehaviour
    {
        /// <summary>Two empty slots, as the project's button prefabs hold them.</summary>
        public List<InteractableEvent> InteractableEvents = new List<InteractableEvent> { new InteractableEvent(), new InteractableEvent() };
        public UnityEvent OnClick = new UnityEvent();

        private bool pressed;

        public bool HasFocus { get; private set; }

        public T AddReceiver<T>() where T : ReceiverBase, new()
        {
            var receiver = new T();
            InteractableEvents.Add(new InteractableEvent { Receiver = receiver });
            return receiver;
        }

        public T GetReceiver<T>() where T : ReceiverBase
        {
            foreach (InteractableEvent interactableEvent in InteractableEvents)
            {
                if (interactableEvent.Receiver is T receiver)
                {
                    return receiver;
                }
            }
            return null;
        }

        public void SetFocus(bool focus)
        {
            if (HasFocus != focus)
            {
                HasFocus = focus;
                Receivers().ForEach(receiver => receiver.Focus(focus));
            }
        }

        /// <summary>A release while focused is a click.</summary>
        public void SetPress(bool press)
        {
            if (pressed != press)
            {
                pressed = press;
                Receivers().ForEach(receiver => receiver.Press(press));
                if (!press && HasFocus)
                {
                    OnClick.Invoke();
                }
            }
        }

        /// <summary>Each distinct receiver once, though one may stand in several slots.</summary>
        private List<ReceiverBase> Receivers()
        {
            var receivers = new List<ReceiverBase>();
            foreach (InteractableEvent interactableEvent in InteractableEvents)
            {
                if (interactableEvent.Receiver != null && !receivers.Contains(interactableEvent.Receiver))
                {
                    receivers.Add(interactableEvent.Receiver);
                }
            }
            return receivers;
        }
    }

    public class PressableButtonHoloLens2 : MonoBehaviour
    {
        /// <summary>
        /// Neither event is ever invoked, and IsTouching stays false here; in MRTK they fire as a
        /// finger pushes the button in and lets it go.
        /// </summary>
        public UnityEvent ButtonPressed = new UnityEvent();
        public UnityEvent ButtonReleased = new UnityEvent();

        public bool IsTouching { get; private set; }
    }
}

namespace Microsoft.MixedReality.Toolkit.Utilities
{
    public class MeshOutline : MonoBehaviour
    {
        public float OutlineWidth { get; set; } = 0.01f;
    }
}

namespace Microsoft.MixedReality.Toolkit.Utilities.Solvers
{
    public class HandConstraintPalmUp : MonoBehaviour
    {
        /// <summary>
        /// Nothing in this stub raises these events; in MRTK the solver raises them as the first
        /// hand is tracked and the last one is lost.
        /// </summary>
        public UnityEvent OnFirstHandDetected = new UnityEvent();
        public UnityEvent OnLastHandLost = new UnityEvent();
    }

    public class Follow : MonoBehaviour
    {
    }
}

namespace Microsoft.MixedReality.Toolkit.Input
{
    /// <summary>The wearer's input as the host delivers it.</summary>
    public static class InputSimulation
    {
        /// <summary>An air-tap: focus, press, release, unfocus.</summary>
        public static void AirTap(Interactable target)
        {
            target.SetFocus(true);
            target.SetPress(true);
            target.SetPress(false);
            target.SetFocus(false);
        }
    }
}
