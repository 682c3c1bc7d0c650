/*
 * Creates each framework service lazily as a component on one shared root object, which is made
 * once and marked DontDestroyOnLoad, so every service lives across scene loads.
 */
using UnityEngine;

namespace DltFramework
{
    /// <summary>A framework service on the "DltFramework" object, made on first use and kept across scene loads.</summary>
    public abstract class FrameComponent<T> : MonoBehaviour where T : FrameComponent<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                // Unity's == treats a destroyed component as null, so a destroyed service is added
                // again on the next access.
                if (_instance == null)
                {
                    _instance = FrameRoot.Root.AddComponent<T>();
                }
                return _instance;
            }
        }
    }

    internal static class FrameRoot
    {
        private static GameObject _root;

        internal static GameObject Root
        {
            get
            {
                if (_root == null)
                {
                    _root = new GameObject("DltFramework");
                    Object.DontDestroyOnLoad(_root);
                }
                return _root;
            }
        }
    }
}
