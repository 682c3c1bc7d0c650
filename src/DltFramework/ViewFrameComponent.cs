/*
 * Keeps one BaseWindow per concrete runtime type and shows or hides it by that type: ShowView
 * activates the object and then calls Init, while HideView deactivates only views that are active
 * and then calls OnViewHide. AddView overwrites an earlier view of the same type, and RemoveView
 * drops the entry only while it still holds that same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DltFramework
{
    /// <summary>The views of the loaded scenes, by type.</summary>
    public class ViewFrameComponent : FrameComponent<ViewFrameComponent>
    {
        private readonly Dictionary<Type, BaseWindow> _views = new Dictionary<Type, BaseWindow>();

        public void AddView(BaseWindow view) => _views[view.GetType()] = view;

        public void RemoveView(BaseWindow view)
        {
            if (_views.TryGetValue(view.GetType(), out BaseWindow registered) && registered == view)
            {
                _views.Remove(view.GetType());
            }
        }

        public void ShowView(Type viewType)
        {
            // A type that was never added makes the dictionary indexer throw KeyNotFoundException,
            // so a view must be added before it is shown, hidden or queried.
            BaseWindow view = _views[viewType];
            view.gameObject.SetActive(true);
            view.Init();
        }

        public void HideView(params Type[] viewTypes)
        {
            foreach (Type viewType in viewTypes)
            {
                BaseWindow view = _views[viewType];
                if (view.gameObject.activeSelf)
                {
                    view.gameObject.SetActive(false);
                    view.OnViewHide();
                }
            }
        }

        public bool GetViewState(Type viewType) => _views[viewType].gameObject.activeSelf;

        public void HideAllView() => HideView(_views.Keys.ToArray());
    }
}
