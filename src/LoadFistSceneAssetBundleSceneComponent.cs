/*
 * On start, asynchronously loads the scene named by loadSceneName through SceneLoadFrameComponent
 * in Single mode, which replaces the open scenes.
 */
using DltFramework;
using UnityEngine.SceneManagement;

public class LoadFistSceneAssetBundleSceneComponent : SceneComponent
{
    public string loadSceneName;
    public override async void StartComponent()
    {
        await SceneLoadFrameComponent.Instance.SceneLoad(loadSceneName,LoadSceneMode.Single);
    }

    public override void EndComponent()
    {
    }
}
