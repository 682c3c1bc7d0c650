// Stand-ins for Unity's modules that the project calls: UnityEngine.Events, UnityEngine.UI,
// UnityEngine.SceneManagement and UnityEngine.Networking (a real HTTP request through HttpClient).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal readonly TaskCompletionSource<bool> done = new TaskCompletionSource<bool>();
        internal Task task => done.Task;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>An exception in a listener is logged and the next listener still runs.</summary>
        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
            {
                try
                {
                    listener();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
    }

    public class ScrollRect : MonoBehaviour
    {
        /// <summary>The "Viewport/Content" child, as in Unity's default scroll view.</summary>
        public Transform content => transform.Find("Viewport/Content");
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>
    /// This is a class here, unlike Unity's Scene struct, so copies share one roots list and ==
    /// compares references.
    /// </summary>
    public sealed class Scene
    {
        internal readonly List<GameObject> roots = new List<GameObject>();

        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
        public GameObject[] GetRootGameObjects() => roots.ToArray();
    }

    public static class SceneManager
    {
        /// <summary>Loads in the next tick; Single destroys the loaded scene's objects, not DontDestroyOnLoad ones.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => EngineLoop.LoadScene(sceneName, mode);
        public static Scene GetActiveScene() => EngineLoop.activeScene;
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        internal byte[] data = Array.Empty<byte>();

        public string text => Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// HttpClient's default Timeout of 100 seconds applies to every request here, while a
        /// UnityWebRequest's timeout defaults to 0, meaning no limit; a request that runs longer
        /// ends in the catch below.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public void SetRequestHeader(string name, string value) => headers[name] = value;

        // Nothing native is held here; the handlers are let go as Unity's Dispose releases them.
        public void Dispose()
        {
            uploadHandler = null;
            downloadHandler = null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            Send().ContinueWith(_ => operation.done.TrySetResult(true));
            return operation;
        }

        private async Task Send()
        {
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data);
                }
                foreach (var header in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    {
                        request.Content ??= new ByteArrayContent(Array.Empty<byte>());
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
                byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (downloadHandler != null)
                {
                    downloadHandler.data = body;
                }
            }
            catch (Exception exception)
            {
                // A failure is only logged: the operation still completes, the download stays
                // empty, and there is no result or error property to read, unlike UnityWebRequest.
                Debug.Log($"UnityWebRequest {url}: {exception.Message}");
            }
        }
    }
}
