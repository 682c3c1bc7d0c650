namespace DltFramework
{
    /// <summary>A part of a scene: StartComponent when the scene starts, EndComponent when it goes.</summary>
    public abstract class SceneComponent : ExtendMonoBehaviour
    {
        public abstract void StartComponent();
        public abstract void EndComponent();

        private void Start()
        {
            StartComponent();
        }

        protected override void OnDestroy()
        {
            EndComponent();
            base.OnDestroy();
        }
    }
}
