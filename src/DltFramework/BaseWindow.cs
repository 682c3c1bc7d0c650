using System;
using UnityEngine;

namespace DltFramework
{
    /// <summary>
    /// A view: registered by type when its scene wakes it, InitView and InitListener then run once and the
    /// view stays hidden until shown; Init runs on each show, OnViewHide on hide, OnViewDestroy on destroy.
    /// </summary>
    public abstract class BaseWindow : ExtendMonoBehaviour
    {
        public abstract void Init();
        protected abstract void InitView();
        protected abstract void InitListener();

        public virtual void OnViewHide()
        {
        }

        public virtual void OnViewDestroy()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            ViewFrameComponent.Instance.AddView(this);
            InitView();
            InitListener();
            gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            OnViewDestroy();
            ViewFrameComponent.Instance.RemoveView(this);
            base.OnDestroy();
        }

        protected void V_ShowThisView() => V_ShowView(GetType());
        protected void V_HideThisView() => V_HideView(GetType());
    }

    /// <summary>Marks a view whose bindings the editor generates.</summary>
    public class BaseWindowGenerateScripts : MonoBehaviour
    {
    }

    public abstract class BaseWindowTemplate : BaseWindow
    {
    }

    public abstract class SingletonBaseWindow<T> : BaseWindow where T : BaseWindow
    {
    }
}
