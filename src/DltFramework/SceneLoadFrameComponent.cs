/*
 * Wraps Unity's asynchronous scene load in a UniTask that completes when the load has finished.
 */
using Cysharp.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace DltFramework
{
    public class SceneLoadFrameComponent : FrameComponent<SceneLoadFrameComponent>
    {
        public async UniTask SceneLoad(string sceneName, LoadSceneMode mode)
        {
            await SceneManager.LoadSceneAsync(sceneName, mode);
        }
    }
}
