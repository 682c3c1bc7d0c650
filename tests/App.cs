using System.Linq;
using System.Reflection;
using DltFramework;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is one static world: tests run one at a time, each from a fresh boot.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Drives the program as the host does: its scenes, the loop and the wearer's input.</summary>
    public static class App
    {
        public static string Boot() => DeviceInspectionHost.Boot();

        public static string Do(params string[] commands) => string.Concat(commands.Select(DeviceInspectionHost.Execute));

        /// <summary>Boot, practice mode, already known, a scanned code, tips confirmed: ready to inspect.</summary>
        public static void Scanned()
        {
            Boot();
            Do("press Introduce PracticeMode", "press PracticeModeIntroduce AlreadyKnown", "qr anchor-01", "press DeviceInspectionTips DialogSmall/Sure");
        }

        /// <summary>Opens area's table from the hand menu and marks its two rows.</summary>
        public static void Fill(int area, string row1 = "Abnormal", string description = "seal leaking")
        {
            string rows = $"DeviceInspectionTable Table{area}/Viewport/Content/DeviceInspectionTable{area}";
            Do($"walk {Scenes.AreaPosition(area).x} 0 0", "press MainHandMenu DeviceInspection", $"press {rows}/Row0/Normal", $"press {rows}/Row1/{row1}");
            if (row1 == "Abnormal")
            {
                Do($"type DeviceInspectionTable AbnormalDescribe/AbnormalDescribeContent {description}",
                    "press DeviceInspectionTable AbnormalDescribe/AbnormalDescribeSubmit");
            }
        }

        public static bool Shown<T>() where T : BaseWindow => View<T>().gameObject.activeSelf;

        public static T View<T>() where T : BaseWindow => DataFrameComponent.Hierarchy_GetObjectsInScene<T>();

        public static T Component<T>() => DataFrameComponent.Hierarchy_GetObjectsInScene<T>();

        public static GameObject Entity(string name) => EntityFrameComponent.Instance.GetEntity(name);

        public static string Scene => SceneManager.GetActiveScene().name;

        public static string Text<T>(Component under, string path) where T : Component =>
            (string)typeof(T).GetProperty("text").GetValue(under.transform.Find(path).GetComponent<T>());

        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
    }
}
