/*
 * Registers each EntityItem under its object's name on Awake and removes it on OnDestroy, after
 * and before the base class's listener registration.
 */
namespace DltFramework
{
    /// <summary>An object the scripts look up by its name.</summary>
    public class EntityItem : ExtendMonoBehaviour
    {
        protected override void Awake()
        {
            base.Awake();
            AddToEntityList();
        }

        public void AddToEntityList() => EntityFrameComponent.Instance.AddEntity(this);

        protected override void OnDestroy()
        {
            EntityFrameComponent.Instance.RemoveEntity(this);
            base.OnDestroy();
        }
    }
}
