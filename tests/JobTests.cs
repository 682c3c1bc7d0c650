/*
 * Drives the host application end to end with xUnit facts. Each fact starts the app with App.Boot
 * or App.Scanned, or resets EngineLoop. It then feeds input as text commands to App.Do, such as
 * press, walk, qr, wait, palm, show, login and step, or as taps through InputSimulation. Finally
 * it checks which views are shown, which scene is loaded, component fields and the report string
 * that App.Do returns. The facts follow the job order: choosing a mode, the practice introduction,
 * scanning a QR code, moving the player, the hand menu, the inspection ranges and tables, the
 * fault summary, the countdown and the lab platform calls. The last fact covers the MRTK button
 * listener helpers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DltFramework;
using Host;
using LabPlatform;
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using QRTracking;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>One test a job, run through the host's scenes, the loop and the input.</summary>
    public class JobTests
    {
        /// <summary>
        /// Right after boot the first scene is SelectModel and the Introduce view is already open,
        /// without any input.
        /// </summary>
        [Fact]
        public void Boot_LoadsSelectModelAndOpensIntroduce()
        {
            App.Boot();
            Assert.Equal("SelectModel", App.Scene);
            Assert.True(App.Shown<Introduce>());
        }

        [Fact]
        public void Introduce_PracticeMode_ShowsLoadingThenLoadsMain()
        {
            App.Boot();
            // The tap goes straight through InputSimulation instead of App.Do, so the engine loop
            // is advanced by hand afterwards.
            InputSimulation.AirTap(App.View<Introduce>().transform.Find("PracticeMode").GetComponent<Interactable>());
            // After 0.26 seconds of loop time the loading view is shown and Introduce is closed;
            // the scene name is checked only after one more Tick.
            EngineLoop.Run(0.26);
            Assert.True(App.Shown<SceneAssetBundleLoad>());
            Assert.False(App.Shown<Introduce>());
            EngineLoop.Tick();
            Assert.Equal("Main", App.Scene);
            // The chosen mode is stored on the shared RuntimeDataFrameComponent instance, which
            // later facts read and also overwrite.
            Assert.Equal(RuntimeDataFrameComponent.OperationModel.PracticeMode, RuntimeDataFrameComponent.Instance.operationModel);
        }

        [Fact]
        public void Introduce_AssessmentMode_SetsTheModeAndLoadsMain()
        {
            App.Boot();
            // Unlike the fact above, no separate loop run is made after App.Do before the mode and
            // the scene are checked.
            App.Do("press Introduce AssessmentMode");
            Assert.Equal(RuntimeDataFrameComponent.OperationModel.AssessmentMode, RuntimeDataFrameComponent.Instance.operationModel);
            Assert.Equal("Main", App.Scene);
        }

        [Fact]
        public void Introduce_ExitAsksAndAlreadyKnownCloses()
        {
            App.Boot();
            // Exit opens the ExitSure dialog. AlreadyKnown is then pressed on Introduce while
            // ExitSure is still shown, and Introduce closes.
            App.Do("press Introduce Exit");
            Assert.True(App.Shown<ExitSure>());
            App.Do("press Introduce AlreadyKnown");
            Assert.False(App.Shown<Introduce>());
        }

        [Fact]
        public void ExitSure_CancelClosesAndSureQuits()
        {
            App.Boot();
            // One App.Do call takes several commands, applied in the order given.
            App.Do("press Introduce Exit", "press ExitSure Cancel");
            Assert.False(App.Shown<ExitSure>());
            // Cancel closes the dialog without starting a quit, as Application.isQuitting shows.
            Assert.False(Application.isQuitting);
            App.Do("press Introduce Exit", "press ExitSure Sure");
            Assert.False(App.Shown<ExitSure>());
            // Sure closes the dialog and sets Application.isQuitting.
            Assert.True(Application.isQuitting);
        }

        [Fact]
        public void PracticeModeIntroduce_SpeaksAndAlreadyKnownOpensQRCodeTips()
        {
            App.Boot();
            // App.Do returns a report in which audio events appear as "[audio] play" or "[audio]
            // stop" followed by the clip name; pressing PracticeMode starts the practice
            // introduction clip.
            Assert.Contains("[audio] play 请对精脱硫单元区进行认知漫游。", App.Do("press Introduce PracticeMode"));
            string report = App.Do("press PracticeModeIntroduce AlreadyKnown");
            // AlreadyKnown stops the same clip that PracticeMode started, closes
            // PracticeModeIntroduce and opens QRCodeTips.
            Assert.Contains("[audio] stop 请对精脱硫单元区进行认知漫游。", report);
            Assert.False(App.Shown<PracticeModeIntroduce>());
            Assert.True(App.Shown<QRCodeTips>());
        }

        [Fact]
        public void QRCodeTips_SpeaksStartsTrackingAndClosesOnTheFirstScan()
        {
            App.Boot();
            string report = App.Do("press Introduce PracticeMode", "press PracticeModeIntroduce AlreadyKnown");
            // As soon as QRCodeTips opens, its clip plays and the QR tracker is running, before
            // any code is scanned.
            Assert.Contains("[audio] play 巡检语音1", report);
            Assert.True(QRCodesManager.Instance.IsTrackerRunning);
            // "qr anchor-01" feeds a scan with that content; the first scan stops the tips clip
            // and closes QRCodeTips.
            Assert.Contains("[audio] stop 巡检语音1", App.Do("qr anchor-01"));
            Assert.False(App.Shown<QRCodeTips>());
        }

        /// <summary>
        /// Stores every IQRCode callback as a line of text, so the fact can check which callbacks
        /// fire and with what content.
        /// </summary>
        private class Recorder : IQRCode
        {
            /// <summary>
            /// Lines are appended in the order the callbacks are invoked.
            /// </summary>
            public readonly List<string> calls = new List<string>();
            public void FirstScan(string scanContent) => calls.Add("first " + scanContent);
            public void UpdateScan(string scanContent) => calls.Add("update " + scanContent);
            public void IsRecogniszeSucceed(bool isRecogniszeSucceed) => calls.Add("succeed " + isRecogniszeSucceed);
            public void QRContent(string QRContent) => calls.Add("content " + QRContent);
        }

        [Fact]
        public void QRScanning_ShowsTheCodeAndTellsEveryIQRCode()
        {
            App.Boot();
            App.Do("press Introduce PracticeMode", "press PracticeModeIntroduce AlreadyKnown");
            var recorder = new Recorder();
            // The recorder joins the component's qrCode list after the tips open and before the
            // scan, so it receives the callbacks of the first scan.
            App.Component<ScanQRCodeSceneComponent>().qrCode.Add(recorder);
            App.Do("qr anchor-01");
            Assert.True(App.Entity("QRCode").activeSelf);
            // Assert.Single with a value requires exactly one entry equal to "first anchor-01".
            // FirstScan therefore fires once, while the update, succeed and content calls also
            // arrive.
            Assert.Single(recorder.calls, "first anchor-01");
            Assert.Contains("update anchor-01", recorder.calls);
            Assert.Contains("succeed True", recorder.calls);
            Assert.Contains("content anchor-01", recorder.calls);
            // The first scan also opens DeviceInspectionTips.
            Assert.True(App.Shown<DeviceInspectionTips>());
        }

        [Fact]
        public void PlayerPos_FollowsTheCameraAfterTheScan_AndTheGroundSetsIsEnter()
        {
            App.Boot();
            App.Do("press Introduce PracticeMode", "walk 3 0 0");
            Transform player = App.Entity("PlayerPos").transform;
            // Walking 3 units before any scan leaves PlayerPos at x 0.
            Assert.Equal(0, player.position.x);
            App.Do("press PracticeModeIntroduce AlreadyKnown", "qr anchor-01", "wait 3", "walk 3 0 0");
            // After the scan and a 3 second wait, the same walk moves PlayerPos to x 3.
            Assert.Equal(3, player.position.x);
            var playerPos = App.Component<PlayerPosSceneComponent>();
            // App.Field reads a field by name. Here isEnter is true at the walked position and
            // becomes false after walking 500 units away.
            Assert.True(App.Field<bool>(playerPos, "isEnter"));
            App.Do("walk 500 0 0");
            Assert.False(App.Field<bool>(playerPos, "isEnter"));
        }

        [Fact]
        public void HandMenu_MovesOntoItsCanvas_AndFineTuningAppearsAfterTheScanAndToggles()
        {
            App.Boot();
            App.Do("press Introduce PracticeMode");
            var menu = App.View<MainHandMenu>();
            // Once Main is loaded, the hand menu's parent is the object named HandMenuCanvas. Its
            // DeviceFineTuning and DeviceInspection buttons both start hidden.
            Assert.Equal("HandMenuCanvas", menu.transform.parent.name);
            Assert.False(menu.transform.Find("DeviceFineTuning").gameObject.activeSelf);
            Assert.False(menu.transform.Find("DeviceInspection").gameObject.activeSelf);
            // After the scan, the first press of DeviceFineTuning opens EnvMove and the second
            // press closes it.
            App.Do("press PracticeModeIntroduce AlreadyKnown", "qr anchor-01", "press MainHandMenu DeviceFineTuning");
            Assert.True(App.Shown<EnvMove>());
            App.Do("press MainHandMenu DeviceFineTuning");
            Assert.False(App.Shown<EnvMove>());
        }

        [Fact]
        public void HandMenu_ReturnLoadsSelectModel()
        {
            App.Boot();
            // In practice mode, Return on the hand menu goes back to SelectModel and Introduce
            // opens again.
            App.Do("press Introduce PracticeMode", "press MainHandMenu Return");
            Assert.Equal("SelectModel", App.Scene);
            Assert.True(App.Shown<Introduce>());
        }

        [Fact]
        public void HandMenu_PalmShowsAndHidesEnvMoveWhileEnvIsShown()
        {
            App.Boot();
            // "palm up" shows the EnvMove entity and "palm down" hides it. This holds only while
            // Env is active: once Env is deactivated, palm up leaves EnvMove hidden.
            App.Do("press Introduce PracticeMode", "palm up");
            Assert.True(App.Entity("EnvMove").activeSelf);
            App.Do("palm down");
            Assert.False(App.Entity("EnvMove").activeSelf);
            App.Entity("Env").SetActive(false);
            App.Do("palm up");
            Assert.False(App.Entity("EnvMove").activeSelf);
        }

        [Fact]
        public void DeviceInspectionTips_OpensOnTheScan_SureShowsTheButtonAndWarnsOutside()
        {
            App.Boot();
            App.Do("press Introduce PracticeMode", "press PracticeModeIntroduce AlreadyKnown");
            // The scan starts another tips clip and shows DeviceInspectionTips.
            Assert.Contains("[audio] play 巡检语音2", App.Do("qr anchor-01"));
            Assert.True(App.Shown<DeviceInspectionTips>());
            // The Sure button sits under DialogSmall inside the tips view, so the press path names
            // that child.
            string report = App.Do("press DeviceInspectionTips DialogSmall/Sure");
            Assert.False(App.Shown<DeviceInspectionTips>());
            // Sure, pressed while the player is in no area, closes the tips, reveals the hand
            // menu's DeviceInspection button, and shows the outside-range warning with its clip.
            Assert.True(App.View<MainHandMenu>().transform.Find("DeviceInspection").gameObject.activeSelf);
            Assert.True(App.Shown<DeviceInspectionRangeOutsideTips>());
            Assert.Contains("[audio] play 巡检语音3", report);
        }

        [Fact]
        public void Ranges_EnterOpensTheTableAndExitWarns()
        {
            // App.Scanned is the starting point for facts that need the state after a scan.
            App.Scanned();
            // Scenes.AreaPosition(0) is a point in the first area. Walking to its x enters that
            // area, which is the expected one, so the current range counts as correct.
            App.Do($"walk {Scenes.AreaPosition(0).x} 0 0");
            Assert.True(G_DeviceInspectionRangeSceneComponent.IsCurrentInspectionRangeCorrect());
            App.Do("press MainHandMenu DeviceInspection");
            Assert.True(App.Shown<DeviceInspectionTable>());
            // Only the table of the entered area is active: Table0 for area 0, while Table1 stays
            // hidden.
            Assert.True(App.View<DeviceInspectionTable>().transform.Find("Table0").gameObject.activeSelf);
            Assert.False(App.View<DeviceInspectionTable>().transform.Find("Table1").gameObject.activeSelf);
            // Walking to x 5 leaves the area. The table closes, the outside warning shows with its
            // clip, and the current range is no longer correct.
            string report = App.Do("walk 5 0 0");
            Assert.False(App.Shown<DeviceInspectionTable>());
            Assert.True(App.Shown<DeviceInspectionRangeOutsideTips>());
            Assert.Contains("[audio] play 巡检语音3", report);
            Assert.False(G_DeviceInspectionRangeSceneComponent.IsCurrentInspectionRangeCorrect());
        }

        [Fact]
        public void Table_RowsMarkedWithADescribedFault_SubmitAdvancesTheRange()
        {
            App.Scanned();
            // App.Fill(0) fills area 0's table. Without a description argument, the first row ends
            // up Normal and the second Abnormal with the text "seal leaking".
            App.Fill(0);
            var rows = App.View<DeviceInspectionTable>().GetComponentsInChildren<DeviceInspectionTableItem>(true);
            Assert.Equal(DeviceInspectionTableItemType.Normal, rows[0].deviceInspectionTableItemType);
            Assert.Equal(DeviceInspectionTableItemType.Abnormal, rows[1].deviceInspectionTableItemType);
            Assert.Equal("seal leaking", rows[1].abnormalContent);
            // After filling, the fault description popup is closed again.
            Assert.False(App.View<DeviceInspectionTable>().transform.Find("AbnormalDescribe").gameObject.activeSelf);
            App.Do("press DeviceInspectionTable Submit");
            Assert.False(App.Shown<DeviceInspectionTable>());
            // Submitting a fully filled table closes it and moves the range index from 0 to 1.
            Assert.Equal(1, G_DeviceInspectionRangeSceneComponent.GetCurrentInspectionRangeIndex());
        }

        [Fact]
        public void Summary_AfterTheLastArea_ListsTheFaultsAndSubmitCompletes()
        {
            App.Scanned();
            // Each pass fills and submits one area's table with its own fault text, "fault 1" and
            // up, which moves the range index through every area.
            for (int area = 0; area < Scenes.AreaCount; area++)
            {
                App.Fill(area, description: $"fault {area + 1}");
                App.Do("press DeviceInspectionTable Submit");
            }
            // After the last submit the fault summary opens by itself. It has one row per area
            // because every area had a described fault.
            Assert.True(App.Shown<DeviceInspectionTableAbnormal>());
            var rows = App.View<DeviceInspectionTableAbnormal>().GetComponentsInChildren<DeviceInspectionTableAbnormalItem>();
            Assert.Equal(Scenes.AreaCount, rows.Length);
            // rows[7] is the eighth area, so it shows "fault 8" and the range label "Area 8"; this
            // needs AreaCount to be at least 8.
            Assert.Equal("fault 8", App.Text<TextMeshProUGUI>(rows[7], "ScrollView/Viewport/Content/AbnormalContent"));
            Assert.Equal("Area 8", App.Text<TextMeshProUGUI>(rows[7], "Range"));
            // Submitting the summary shows the completion tips and starts their clip.
            string report = App.Do("press DeviceInspectionTableAbnormal Submit");
            Assert.True(App.Shown<DeviceInspectionCompletedTips>());
            Assert.Contains("[audio] play 巡检语音5", report);
        }

        [Fact]
        public void PleaseInspectWithinTheArea_OutlinesTheFloorWhileShown()
        {
            App.Boot();
            App.Do("press Introduce PracticeMode");
            // 1DiBan is the floor object whose MeshOutline follows the area tip view.
            var outline = App.Entity("1DiBan").GetComponent<MeshOutline>();
            // show and hide open and close a view by name. While the view is shown, the outline is
            // enabled and the clip plays; hiding it stops both.
            Assert.Contains("[audio] play 请在规定区域内巡检", App.Do("show PleaseConductAnInspectionWithinTheDesignatedArea"));
            Assert.True(outline.enabled);
            Assert.Contains("[audio] stop 请在规定区域内巡检", App.Do("hide PleaseConductAnInspectionWithinTheDesignatedArea"));
            Assert.False(outline.enabled);
        }

        [Fact]
        public void MainCountdown_CountsDownOnceASecond()
        {
            App.Boot();
            App.Do("press Introduce PracticeMode", "show MainCountdown");
            var countdown = App.View<MainCountdown>();
            // The text 04:59 right after showing becomes 04:57 after a 2 second wait, one second
            // off per second of loop time.
            Assert.Equal("04:59", App.Text<TextMeshProUGUI>(countdown, "Follow/Content"));
            App.Do("wait 2");
            Assert.Equal("04:57", App.Text<TextMeshProUGUI>(countdown, "Follow/Content"));
        }

        [Fact]
        public void CloudPlatform_LoginStartExperimentAndSteps_AgainstTheLabPlatform()
        {
            // A listener on port 0 gets a free port from the system. It is stopped at once so that
            // the lab platform server can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string origin = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            // The local lab platform accepts a single account, given as "user:password".
            using var server = new LabPlatformServer(origin, new[] { "trainee:secret" });
            server.Start();
            // The host is pointed at the local server before boot, so every later platform call
            // goes there.
            DeviceInspectionHost.PointPlatformAt(origin);
            App.Boot();
            // A wrong password gets a JSON result of null; the right one gets a user with id 1001.
            Assert.Contains("{\"result\":null}", App.Do("login trainee wrong"));
            Assert.Contains("\"id\":\"1001\"", App.Do("login trainee secret"));
            // Starting an experiment reports record id 1. Each step command then sends the step
            // number, score, description and total score.
            Assert.Contains("recordId: 1", App.Do("experiment"));
            Assert.Contains("\"stepnum\":\"1\"", App.Do("step 1 10 opened 90"));
            // The reply to the second step counts 2 steps stored for the record.
            Assert.Contains("\"steps\":2", App.Do("step 2 20 closed 90"));
            // The & and # in the description reach the server unchanged; the JSON reply writes &
            // as a Unicode escape.
            Assert.Contains("\"stepdesc\":\"gauge\\u0026valve=ok#2\",\"totalScore\":\"90\"", App.Do("step 3 10 gauge&valve=ok#2 90"));
            // Setting a record id the server never issued makes the next step fail with an unknown
            // record error.
            RuntimeDataFrameComponent.Instance.recordId = "77";
            Assert.Contains("error: unknown record", App.Do("step 3 10 late 90"));
        }

        [Fact]
        public void SceneHelpers_OutlineWidthParticleScalingAndTranslation()
        {
            App.Boot();
            App.Do("press Introduce PracticeMode");
            // Once Main is loaded, the floor outline width is 0.001.
            Assert.Equal(0.001f, App.Entity("1DiBan").GetComponent<MeshOutline>().OutlineWidth);
            var particles = new GameObject("Steam").AddComponent<ParticleSystem>();
            // A particle system created after the scene load is still switched to hierarchy
            // scaling, so SetZoomFollowParent acts on the particle systems present when it is
            // called.
            App.Component<ParticleSystemSceneComponent>().SetZoomFollowParent();
            Assert.Equal(ParticleSystemScalingMode.Hierarchy, particles.scalingMode);
            var translation = App.Component<TranslationSceneComponent>();
            translation.content = "move left arm";
            // Translation turns the words of content into camel case: "move left arm" becomes
            // "moveLeftArm".
            translation.Translation();
            Assert.Equal("moveLeftArm", translation.translationContent);
        }

        [Fact]
        public void MRTKButtonListener_AddRemoveAnd3DListeners()
        {
            // Resets the loop without booting, since the buttons here are built by hand.
            EngineLoop.Reset();
            var button = new GameObject("Button");
            var interactable = button.AddComponent<Interactable>();
            var pressable = button.AddComponent<PressableButtonHoloLens2>();
            var calls = new List<string>();
            MRTKButtonListener.AddListener(interactable, pressable, () => calls.Add("enter"), () => calls.Add("exit"),
                () => calls.Add("press"), () => calls.Add("release"));
            InputSimulation.AirTap(interactable);
            // A single air tap fires the callbacks in the order enter, press, release, exit.
            Assert.Equal(new[] { "enter", "press", "release", "exit" }, calls);
            // Invoking ButtonReleased on the pressable directly also reaches the release callback.
            pressable.ButtonReleased.Invoke();
            Assert.Equal("release", calls.Last());

            // Passing a new empty action in the press slot stops press callbacks. After it,
            // neither a tap nor a direct ButtonPressed adds "press", while enter, release and exit
            // still fire.
            MRTKButtonListener.RemoveListener(interactable, pressable, null, null, () => { }, null);
            calls.Clear();
            InputSimulation.AirTap(interactable);
            pressable.ButtonPressed.Invoke();
            Assert.Equal(new[] { "enter", "release", "exit" }, calls);

            var touch = new GameObject("Touch").AddComponent<Interactable>();
            // The touch receiver is set on the first interactable event before any 3D listener is
            // added.
            touch.InteractableEvents[0].Receiver = touch.AddReceiver<InteractableOnTouchReceiver>();
            MRTKButtonListener.Add3DListener(touch, () => calls.Add("first"));
            // The second Add3DListener replaces the first: both the tap and OnTouchStart call only
            // "second".
            MRTKButtonListener.Add3DListener(touch, () => calls.Add("second"));
            calls.Clear();
            InputSimulation.AirTap(touch);
            touch.GetReceiver<InteractableOnTouchReceiver>().OnTouchStart.Invoke();
            Assert.Equal(new[] { "second", "second" }, calls);
            // After Remove3DListener, neither a tap nor OnTouchStart adds a call, so the count
            // stays at 2.
            MRTKButtonListener.Remove3DListener(touch);
            InputSimulation.AirTap(touch);
            touch.GetReceiver<InteractableOnTouchReceiver>().OnTouchStart.Invoke();
            Assert.Equal(2, calls.Count);
        }
    }
}
