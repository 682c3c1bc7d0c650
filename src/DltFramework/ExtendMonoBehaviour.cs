/*
 * The base of the framework's scripts: each instance registers its [AddListenerEvent] methods on
 * Awake and drops them on OnDestroy, and the short helpers forward to the framework singletons,
 * each created on first use. A subclass that overrides Awake or OnDestroy must call the base
 * version, or its listeners are never registered or stay bound after it is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace DltFramework
{
    /// <summary>
    /// Base of windows, child windows, scene components and entities: registers their [AddListenerEvent]
    /// methods while the instance lives, and gives them the view (V_), entity (E_), audio (A_), task (U_)
    /// and scene (S_) helpers, BindUi and DisPlayObj.
    /// </summary>
    public abstract class ExtendMonoBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
            ListenerFrameComponent.Instance.AddListener(this);
        }

        protected virtual void OnDestroy()
        {
            ListenerFrameComponent.Instance.RemoveListener(this);
        }

        /// <summary>The component (or the GameObject) at path under this object.</summary>
        protected void BindUi<T>(ref T component, string path) where T : UnityEngine.Object
        {
            Transform node = transform.Find(path);
            // GameObject is not a component, so it is taken from the node itself; a path that does
            // not match leaves Find null and throws NullReferenceException.
            component = typeof(T) == typeof(GameObject) ? (T)(UnityEngine.Object)node.gameObject : node.GetComponent<T>();
        }

        /// <summary>Every T under the node at path.</summary>
        protected void BindUi<T>(ref List<T> components, string path)
        {
            // Includes inactive descendants and the node itself.
            components = new List<T>(transform.Find(path).GetComponentsInChildren<T>(true));
        }

        protected void DisPlayObj(bool display, params GameObject[] objects)
        {
            foreach (GameObject obj in objects)
            {
                obj.SetActive(display);
            }
        }

        protected void DisPlayObj(bool display, params Component[] components)
        {
            foreach (Component component in components)
            {
                component.gameObject.SetActive(display);
            }
        }

        protected void V_ShowView(Type viewType) => ViewFrameComponent.Instance.ShowView(viewType);
        /// <summary>
        /// Hides several views in one call.
        /// </summary>
        protected void V_HideView(params Type[] viewTypes) => ViewFrameComponent.Instance.HideView(viewTypes);
        protected bool V_GetViewState(Type viewType) => ViewFrameComponent.Instance.GetViewState(viewType);
        protected void V_HideAllView() => ViewFrameComponent.Instance.HideAllView();

        protected GameObject E_GetEntity(string entityName) => EntityFrameComponent.Instance.GetEntity(entityName);
        protected T E_GetEntity<T>(string entityName) => E_GetEntity(entityName).GetComponent<T>();
        protected void E_DisplayEntity(bool display, string entityName) => EntityFrameComponent.Instance.DisplayEntity(display, entityName);
        /// <summary>
        /// Reads activeSelf, so an entity under a hidden parent still counts as shown.
        /// </summary>
        protected bool E_GetEntityState(string entityName) => E_GetEntity(entityName).activeSelf;

        /// <summary>The copy's EntityItem registers it by the prefab's name.</summary>
        protected GameObject E_Instantiate(GameObject original) => Instantiate(original);

        protected void A_PlayEffectAudio(string audioName) => AudioFrameComponent.Instance.PlayEffectAudio(audioName);
        protected void A_StopEffectAudio() => AudioFrameComponent.Instance.StopEffectAudio();

        protected void U_AddTask(string taskName, float interval, int count, UnityAction start, UnityAction end, UnityAction update) =>
            TaskFrameComponent.Instance.AddTask(taskName, interval, count, start, end, update);

        protected void U_RemoveTask(string taskName) => TaskFrameComponent.Instance.RemoveTask(taskName);

        /// <summary>
        /// The load's UniTask is discarded, so the caller neither waits for it nor observes its
        /// exceptions.
        /// </summary>
        protected void S_SceneLoad(string sceneName) => _ = SceneLoadFrameComponent.Instance.SceneLoad(sceneName, LoadSceneMode.Single);
        protected void S_SceneEsc() => Application.Quit();
    }
}
