// The start does Unity's part: scenes and prefabs are not written, so this builds each scene's objects,
// with the values the Unity inspector would hold, and registers it by name.
using DltFramework;
using Microsoft.MixedReality.Toolkit.Utilities;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using QRTracking;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds each scene in code under a registered name; order matters, because a component added
    /// to an active object wakes at once, and views and entities register themselves in their
    /// Awake.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Both the table rows and the trigger boxes loop over this count.
        /// </summary>
        public const int AreaCount = 8;
        /// <summary>
        /// Row 0 is filled in as a pump and row 1 as a valve.
        /// </summary>
        public const int RowsPerTable = 2;

        public static void Register()
        {
            EngineLoop.RegisterScene("Boot", BuildBoot);
            EngineLoop.RegisterScene("SelectModel", BuildSelectModel);
            EngineLoop.RegisterScene("Main", BuildMain);
        }

        /// <summary>Inspection area i is a trigger box 4 m wide centred here, along x, away from the start at the origin.</summary>
        public static Vector3 AreaPosition(int index) => new Vector3(10 * (index + 1), 0, 0);

        private static void BuildBoot()
        {
            // The Boot scene holds only the loader, set to SelectModel.
            Add<LoadFistSceneAssetBundleSceneComponent>().loadSceneName = "SelectModel";
        }

        private static void BuildSelectModel()
        {
            View<Introduce>();
            View<ExitSure>();
            View<SceneAssetBundleLoad>();
            Add<ButtonAudioSceneComponent>();
            Add<GameStartInitSceneComponent>().viewType = "Introduce";
        }

        private static void BuildMain()
        {
            // Prefabs are kept under an inactive object, so only their copies come alive.
            var prefabs = new GameObject("Prefabs");
            // Unity holds back Awake for components on an inactive object, so the templates
            // neither register as entities nor wake.
            prefabs.SetActive(false);
            var qrCode = new GameObject("QRCode");
            // Parented before its components are added, so it is already inactive in the hierarchy
            // when they arrive.
            qrCode.transform.SetParent(prefabs.transform);
            qrCode.AddComponent<QRCode>();
            qrCode.AddComponent<EntityItem>();
            qrCode.AddComponent<QRCodeAddToEntity>();
            var abnormalItem = new GameObject(nameof(DeviceInspectionTableAbnormalItem));
            abnormalItem.transform.SetParent(prefabs.transform);
            abnormalItem.AddComponent<DeviceInspectionTableAbnormalItem>();

            View<PracticeModeIntroduce>();
            View<QRCodeTips>();
            View<DeviceInspectionTips>();
            // The hand menu's UnSelect node starts hidden.
            View<MainHandMenu>().transform.Find("DeviceFineTuningUnSelect").gameObject.SetActive(false);
            var table = new GameObject(nameof(DeviceInspectionTable));
            for (int area = 0; area < AreaCount; area++)
            {
                for (int row = 0; row < RowsPerTable; row++)
                {
                    // For area 2, row 1, the path ends in DeviceInspectionTable2/Row1, and the row
                    // gets Area 3, Unit 3 and Valve V-302.
                    string path = $"Table{area}/Viewport/Content/DeviceInspectionTable{area}/Row{row}";
                    var item = table.transform.Find(path).gameObject.AddComponent<DeviceInspectionTableItem>();
                    item.range = $"Area {area + 1}";
                    item.unitName = $"Unit {area + 1}";
                    item.deviceName = row == 0 ? $"Pump P-{area + 1}01" : $"Valve V-{area + 1}02";
                    item.abnormalContent = "";
                }
            }
            // Added after the rows are filled in, so when its Awake runs, every item already
            // carries its data.
            table.AddComponent<DeviceInspectionTable>();
            table.AddComponent<PrefabStartState>();
            table.transform.Find("AbnormalDescribe").gameObject.SetActive(false);
            var abnormal = View<DeviceInspectionTableAbnormal>();
            // Reflection stands in for the inspector here and sets the private instance field to
            // the template; if the field is renamed, GetField returns null and SetValue throws.
            typeof(DeviceInspectionTableAbnormal).GetField("DeviceInspectionTableAbnormalItemPre", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(abnormal, abnormalItem);
            View<DeviceInspectionCompletedTips>();
            View<DeviceInspectionNotCompletedTips>();
            View<DeviceInspectionRangeOutsideTips>();
            View<PleaseConductAnInspectionWithinTheDesignatedArea>();
            // Set after the view has woken and hidden itself, so the value is in place before the
            // Init of its first show.
            View<MainCountdown>().countdown = 300;
            var envMove = new GameObject(nameof(EnvMove));
            envMove.AddComponent<EntityItem>();
            envMove.AddComponent<EnvMove>();
            View<SceneAssetBundleLoad>();

            Add<GameStartInitSceneComponent>().viewType = "PracticeModeIntroduce";
            Add<GameStartInitSceneComponent>().viewType = "MainHandMenu";
            Add<ButtonAudioSceneComponent>();
            Add<DeviceInspectionRangeSceneComponent>();
            Add<HandMenuSceneComponent>();
            Add<PlayerPosSceneComponent>();
            // Receives the inactive QRCode template.
            Add<ScanQRCodeSceneComponent>().quCodePre = qrCode;
            Add<MeshOutlineSceneComponent>();
            Add<ParticleSystemSceneComponent>();
            Add<TranslationSceneComponent>();

            // Each named entity registers on creation, before its other components are added.
            Entity("Main Camera").AddComponent<Camera>();
            var player = Entity("PlayerPos");
            // A half-metre box with a Rigidbody, because Unity raises trigger events only when one
            // of the pair has a Rigidbody.
            player.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            player.AddComponent<Rigidbody>();
            var handMenu = Entity("HandMenu");
            handMenu.AddComponent<HandConstraintPalmUp>();
            Entity("HandMenuCanvas").transform.SetParent(handMenu.transform);
            var env = Entity("Env");
            var floor = Entity("1DiBan");
            floor.transform.SetParent(env.transform);
            floor.AddComponent<MeshOutline>().enabled = false;
            var ground = new GameObject("Ground");
            ground.AddComponent<MainGroundEntityItem>();
            // The 200 m box centred 40 m along x spans x from -60 to 140, which covers every area
            // box, from x 8 to 82.
            Trigger(ground, new Vector3(200, 10, 200)).center = new Vector3(40, 0, 0);
            for (int area = 0; area < AreaCount; area++)
            {
                var range = new GameObject($"DeviceInspectionRange{area}");
                // Area 3 sits at x 40 and its box spans x 38 to 42.
                range.transform.position = AreaPosition(area);
                range.AddComponent<DeviceInspectionRangeEntityItem>().deviceInspectionRangeIndex = area;
                Trigger(range, new Vector3(4, 4, 4));
            }
        }

        /// <summary>
        /// Each component gets a new root object named after its type.
        /// </summary>
        private static T Add<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

        /// <summary>
        /// PrefabStartState is added after T's Awake has hidden the view, so its own Awake waits
        /// for the view's first show.
        /// </summary>
        private static T View<T>() where T : BaseWindow
        {
            var view = Add<T>();
            view.gameObject.AddComponent<PrefabStartState>();
            return view;
        }

        /// <summary>
        /// EntityItem's Awake registers the name at once, and a second entity with the same name
        /// replaces the first.
        /// </summary>
        private static GameObject Entity(string name)
        {
            var entity = new GameObject(name);
            entity.AddComponent<EntityItem>();
            return entity;
        }

        private static BoxCollider Trigger(GameObject owner, Vector3 size)
        {
            var box = owner.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            return box;
        }
    }

    /// <summary>
    /// The start state a view's prefab holds: each highlight image (...Select, not ...UnSelect) hidden. Its Awake
    /// runs when the view first shows, after the view's own Awake has bound the nodes.
    /// </summary>
    public class PrefabStartState : MonoBehaviour
    {
        /// <summary>
        /// Inactive nodes are included: OkSelect is hidden while OkUnSelect is kept.
        /// </summary>
        private void Awake()
        {
            foreach (Transform node in GetComponentsInChildren<Transform>(true))
            {
                if (node.name.EndsWith("Select") && !node.name.EndsWith("UnSelect"))
                {
                    node.gameObject.SetActive(false);
                }
            }
        }
    }
}
