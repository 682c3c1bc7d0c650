// The start: boots the scenes, runs the frame loop and delivers the wearer's input as commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Cysharp.Threading.Tasks;
using DltFramework;
using HotFix;
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using QRTracking;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Drives the program one text command at a time: Boot builds a fresh world, and Execute acts
    /// on the views, entities or CloudPlatform, advances EngineLoop, then returns Report's text;
    /// all of it goes through the shared framework singletons of the scene the commands have
    /// loaded.
    /// </summary>
    public static class DeviceInspectionHost
    {
        /// <summary>Each command runs the loop this long, so the 245 ms button delays finish.</summary>
        public const double CommandSeconds = 1.0;

        /// <summary>
        /// The usage line, printed by Program at start, for an unknown first word, and for a
        /// missing or unparsable argument.
        /// </summary>
        public const string Commands =
            "press VIEW PATH | type VIEW PATH TEXT | walk X Y Z | qr TEXT | palm up|down | wait SECONDS | show VIEW | hide VIEW | " +
            "look VIEW | login USER PASSWORD | experiment | step NUM SCORE DESC TOTAL | quit";

        /// <summary>Points CloudPlatform's three addresses at another origin, their paths kept.</summary>
        public static void PointPlatformAt(string origin)
        {
            // Each address is rebased on its own; an origin or a stored address that is not
            // absolute makes the Uri constructor throw UriFormatException.
            CloudPlatform.loginUrl = Rebase(CloudPlatform.loginUrl, origin);
            CloudPlatform.experimentUrl = Rebase(CloudPlatform.experimentUrl, origin);
            CloudPlatform.expStepUrl = Rebase(CloudPlatform.expStepUrl, origin);
        }

        /// <summary>
        /// Keeps url's path and query and takes scheme, host and port from origin; a path on origin
        /// is dropped, because PathAndQuery begins with a slash and so replaces the base path.
        /// </summary>
        private static string Rebase(string url, string origin) => new Uri(new Uri(origin), new Uri(url).PathAndQuery).ToString();

        /// <summary>A new world: registers the scenes and loads the boot scene, which loads SelectModel.</summary>
        public static string Boot()
        {
            // The loop is reset before the scene builders are registered and before the Boot load
            // is queued; Run then advances it for CommandSeconds.
            EngineLoop.Reset();
            Scenes.Register();
            SceneManager.LoadSceneAsync("Boot", LoadSceneMode.Single);
            EngineLoop.Run(CommandSeconds);
            return Report();
        }

        /// <summary>Runs one command, then the loop; answers what was logged and the views shown.</summary>
        public static string Execute(string line)
        {
            // Repeated spaces collapse because empty entries are removed, and words[0] is the
            // verb; an empty line gives an empty array, so words[0] throws
            // IndexOutOfRangeException and the first catch prints the usage line.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Every command runs the loop for CommandSeconds except wait, which replaces this
            // value.
            double seconds = CommandSeconds;
            try
            {
                switch (words[0])
                {
                    case "press":
                        Button(words[1], words[2]);
                        break;
                    case "type":
                        // The text is every word after the path joined by single spaces, so two
                        // spaces in the input become one; Node first checks that the field is
                        // shown.
                        Node(words[1], words[2]).GetComponent<TMP_InputField>().text = string.Join(" ", words.Skip(3));
                        break;
                    case "walk":
                        // Moves the entity registered as Main Camera to an absolute position;
                        // Number reads a dot as the decimal sign in any locale, and a bad number
                        // throws FormatException, which gives the usage line.
                        Entity("Main Camera").transform.position = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                        break;
                    case "qr":
                        // Without a running tracker the code is only logged as unseen, so nothing
                        // else happens.
                        if (QRCodesManager.Instance == null || !QRCodesManager.Instance.IsTrackerRunning)
                        {
                            Debug.Log("(no QR tracking running: the code is not seen)");
                        }
                        else
                        {
                            QRCodesManager.Instance.SeeCode(string.Join(" ", words.Skip(1)));
                        }
                        break;
                    case "palm":
                        // Any word other than up raises OnLastHandLost; both events are invoked
                        // directly on HandMenu's HandConstraintPalmUp.
                        var palm = Entity("HandMenu").GetComponent<HandConstraintPalmUp>();
                        (words[1] == "up" ? palm.OnFirstHandDetected : palm.OnLastHandLost).Invoke();
                        break;
                    case "wait":
                        // wait does nothing itself and only lengthens the loop run: wait 5 runs
                        // five seconds instead of one.
                        seconds = Number(words[1]);
                        break;
                    case "show":
                        // Show and hide go by the type of the view found by class name, so the
                        // view must exist in the loaded scene, shown or hidden.
                        ViewFrameComponent.Instance.ShowView(View(words[1]).GetType());
                        break;
                    case "hide":
                        ViewFrameComponent.Instance.HideView(View(words[1]).GetType());
                        break;
                    case "look":
                        // Look starts at the view's own node, which it always prints; TrimEnd
                        // drops the final newline.
                        Debug.Log(Look(View(words[1]).transform, "").TrimEnd());
                        break;
                    case "login":
                        // Await pumps the loop until the request finishes, so the command blocks
                        // until then; the answer is logged as JSON.
                        Debug.Log("login answer: " + JsonUtil.ToJson(Await(CloudPlatform.OnLogin(words[1], words[2]))));
                        break;
                    case "experiment":
                        Await(CloudPlatform.StartExperiment());
                        // Logs whatever recordId holds once StartExperiment has completed.
                        Debug.Log("recordId: " + RuntimeDataFrameComponent.Instance.recordId);
                        break;
                    case "step":
                        // Takes the recordId held at this moment, whatever it is; DESC is a single
                        // word, because the line was split on spaces.
                        string recordId = RuntimeDataFrameComponent.Instance.recordId;
                        Debug.Log("step answer: " + Await(CloudPlatform.ExpStep(recordId, words[1], words[2], words[3], words[4])));
                        break;
                    default:
                        Debug.Log("commands: " + Commands);
                        break;
                }
            }
            catch (Exception exception) when (exception is IndexOutOfRangeException || exception is FormatException)
            {
                // Missing words (IndexOutOfRangeException) and unparsable numbers
                // (FormatException) count as usage errors.
                Debug.Log("commands: " + Commands);
            }
            catch (Exception exception)
            {
                // Any other failure, such as an unknown view, a hidden node, an unknown entity or
                // a timeout, is logged with its stack trace.
                Debug.LogException(exception);
            }
            // Runs after every command, failed or not, so a report is always returned.
            EngineLoop.Run(seconds);
            return Report();
        }

        /// <summary>
        /// Drains the log gathered since the last report and indents each entry and its
        /// continuation lines by two spaces.
        /// </summary>
        private static string Report()
        {
            var report = new StringBuilder();
            foreach (string logged in EngineLoop.TakeLog())
            {
                report.AppendLine("  " + logged.Replace("\n", "\n  "));
            }
            // activeSelf is tested, so a view that is active itself but under an inactive parent
            // is still listed.
            var shown = DataFrameComponent.Hierarchy_GetAllObjectsInScene<BaseWindow>().Where(view => view.gameObject.activeSelf);
            report.AppendLine("  views: " + string.Join(", ", shown.Select(view => view.GetType().Name)));
            return report.ToString();
        }

        /// <summary>An air-tap on the button at path under a shown view.</summary>
        private static void Button(string view, string path)
        {
            // Only an Interactable that has an InteractableOnPressReceiver counts as a button; any
            // other node throws ArgumentException.
            var button = Node(view, path).GetComponent<Interactable>();
            if (button.GetReceiver<InteractableOnPressReceiver>() == null)
            {
                throw new ArgumentException($"no button at {view}/{path}");
            }
            InputSimulation.AirTap(button);
        }

        private static Transform Node(string view, string path)
        {
            // Find takes a slash-separated path relative to the view and gives null when nothing
            // matches, so the next line throws; a node that is inactive in the hierarchy, or under
            // a hidden view, fails too.
            Transform node = View(view).transform.Find(path);
            if (!node.gameObject.activeInHierarchy)
            {
                throw new InvalidOperationException($"{view}/{path} is not shown");
            }
            return node;
        }

        /// <summary>
        /// Matches the exact class name among every view in the active scene, inactive ones
        /// included; with two views of one type, the first found wins.
        /// </summary>
        private static BaseWindow View(string name) =>
            DataFrameComponent.Hierarchy_GetAllObjectsInScene<BaseWindow>().Find(view => view.GetType().Name == name)
            ?? throw new ArgumentException($"no view {name} in this scene");

        /// <summary>
        /// An unregistered name throws KeyNotFoundException from the registry's dictionary.
        /// </summary>
        private static GameObject Entity(string name) => EntityFrameComponent.Instance.GetEntity(name);

        /// <summary>The active nodes under a view, with their texts.</summary>
        private static string Look(Transform node, string indent)
        {
            // The indent is empty only at the root, so the root is printed even when inactive,
            // while an inactive descendant is skipped with its whole subtree.
            if (!node.gameObject.activeSelf && indent.Length > 0)
            {
                return "";
            }
            // A node's line holds its name, then each TextMeshProUGUI text, then each
            // TMP_InputField text, each quoted, as in Title "Hello"; its children follow two
            // spaces further in.
            var texts = node.gameObject.GetComponents<TextMeshProUGUI>().Select(text => text.text)
                .Concat(node.gameObject.GetComponents<TMP_InputField>().Select(field => field.text));
            var look = new StringBuilder(indent + node.name + string.Concat(texts.Select(text => $" \"{text}\"")) + "\n");
            for (int i = 0; i < node.childCount; i++)
            {
                look.Append(Look(node.GetChild(i), indent + "  "));
            }
            return look.ToString();
        }

        /// <summary>
        /// Invariant culture, so 1.5 parses the same on every machine.
        /// </summary>
        private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        /// <summary>
        /// Polls the awaiter through WaitFor instead of blocking; GetResult then returns the value
        /// or rethrows the task's exception.
        /// </summary>
        private static T Await<T>(UniTask<T> task)
        {
            var awaiter = task.GetAwaiter();
            WaitFor(() => awaiter.IsCompleted);
            return awaiter.GetResult();
        }

        private static void Await(UniTask task)
        {
            var awaiter = task.GetAwaiter();
            WaitFor(() => awaiter.IsCompleted);
            awaiter.GetResult();
        }

        /// <summary>Runs the loop until the web request's continuation has run; GetResult would block it otherwise.</summary>
        private static void WaitFor(Func<bool> done)
        {
            // When RunUntil returns false with the limit 15, the TimeoutException raised here
            // reaches Execute's general catch.
            if (!EngineLoop.RunUntil(done, 15))
            {
                throw new TimeoutException("the lab platform did not answer");
            }
        }
    }
}
