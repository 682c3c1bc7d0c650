using UnityEngine;

namespace DltFramework
{
    /// <summary>A row or part inside a view, started by its view through ViewStartInit.</summary>
    public abstract class ChildBaseWindow : ExtendMonoBehaviour
    {
        public abstract void Init();
        protected abstract void InitView();
        protected abstract void InitListener();

        public void ViewStartInit()
        {
            InitView();
            InitListener();
            Init();
        }

        /// <summary>The view hands each row its index.</summary>
        public virtual void InitData(int index)
        {
        }
    }

    /// <summary>Marks a child window whose bindings the editor generates.</summary>
    public class ChildBaseWindowGenerateScripts : MonoBehaviour
    {
    }
}
