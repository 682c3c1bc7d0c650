/*
 * Checks the rules the inspection jobs rest on: the order in which areas must be entered, when the
 * range index advances and where it stops, when a table submit counts, how the fault popup and the
 * summary behave, Return in each mode, and release handling on buttons. It also checks small
 * helpers: query string building, time formatting and a countdown with a limited count. The facts
 * start with App.Scanned or App.Boot and move the player with walk commands to
 * Scenes.AreaPosition. They read the range state through G_DeviceInspectionRangeSceneComponent.
 */
using System.Collections.Generic;
using System.Reflection;
using DltFramework;
using Host;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Short form of the current inspection range index, read by several asserts.
        /// </summary>
        private static int Current => G_DeviceInspectionRangeSceneComponent.GetCurrentInspectionRangeIndex();

        [Fact]
        public void Range_AheadIsRefused_AndTheInspectionButtonDoesNothing()
        {
            App.Scanned();
            // Walking straight to area 2 while area 0 is expected shows the not-completed tips
            // with their clip and marks the range incorrect.
            string report = App.Do($"walk {Scenes.AreaPosition(2).x} 0 0");
            Assert.True(App.Shown<DeviceInspectionNotCompletedTips>());
            Assert.Contains("[audio] play 巡检语音4", report);
            Assert.False(G_DeviceInspectionRangeSceneComponent.IsCurrentInspectionRangeCorrect());
            // In a wrong area the DeviceInspection button opens no table.
            App.Do("press MainHandMenu DeviceInspection");
            Assert.False(App.Shown<DeviceInspectionTable>());
        }

        [Fact]
        public void Range_BehindReopensItsTable()
        {
            App.Scanned();
            App.Fill(0);
            // After area 0 is submitted the index is 1. Walking out and back into area 0 counts as
            // correct without the not-completed tips, and the index stays 1.
            App.Do("press DeviceInspectionTable Submit", "walk 5 0 0", $"walk {Scenes.AreaPosition(0).x} 0 0");
            Assert.True(G_DeviceInspectionRangeSceneComponent.IsCurrentInspectionRangeCorrect());
            Assert.False(App.Shown<DeviceInspectionNotCompletedTips>());
            Assert.Equal(1, Current);
        }

        [Fact]
        public void Range_ExitFromAnAreaOtherThanTheLastEnteredIsIgnored()
        {
            App.Scanned();
            // Area 0 is entered and then area 1. The not-completed tips appear for area 1, but no
            // outside warning is shown for leaving area 0.
            App.Do($"walk {Scenes.AreaPosition(0).x} 0 0", $"walk {Scenes.AreaPosition(1).x} 0 0");
            Assert.True(App.Shown<DeviceInspectionNotCompletedTips>());
            Assert.False(App.Shown<DeviceInspectionRangeOutsideTips>());
        }

        [Fact]
        public void Range_NextOnlyInTheExpectedArea_CappedAt7_ThenIsOver()
        {
            App.Scanned();
            App.Do($"walk {Scenes.AreaPosition(1).x} 0 0");
            // Called in area 1 while area 0 is expected, OnNextInspectionRange leaves the index at
            // 0.
            G_DeviceInspectionRangeSceneComponent.OnNextInspectionRange();
            Assert.Equal(0, Current);
            for (int area = 0; area < Scenes.AreaCount; area++)
            {
                // IsOver first turns true once areas 0 to 6 have each advanced the index to 7. The
                // final call in area 7 then leaves the index capped at 7.
                Assert.Equal(area == 7, G_DeviceInspectionRangeSceneComponent.IsOver());
                App.Do($"walk {Scenes.AreaPosition(area).x} 0 0");
                G_DeviceInspectionRangeSceneComponent.OnNextInspectionRange();
            }
            Assert.Equal(7, Current);
            Assert.True(G_DeviceInspectionRangeSceneComponent.IsOver());
        }

        [Fact]
        public void Table_WithAnUnfilledRow_ClosesWithoutAdvancing()
        {
            App.Scanned();
            // Only Row0 is marked before submit, so a row stays unfilled: the table closes but the
            // index stays 0.
            App.Do($"walk {Scenes.AreaPosition(0).x} 0 0", "press MainHandMenu DeviceInspection",
                "press DeviceInspectionTable Table0/Viewport/Content/DeviceInspectionTable0/Row0/Normal", "press DeviceInspectionTable Submit");
            Assert.False(App.Shown<DeviceInspectionTable>());
            Assert.Equal(0, Current);
        }

        [Fact]
        public void FaultPopup_HiddenUntilAbnormal_SpeechKeepsIt_CloseDropsTheDraft_TableCloses()
        {
            App.Scanned();
            var table = App.View<DeviceInspectionTable>();
            App.Do($"walk {Scenes.AreaPosition(0).x} 0 0", "press MainHandMenu DeviceInspection");
            Assert.False(table.transform.Find("AbnormalDescribe").gameObject.activeSelf);
            // Marking Row1 Abnormal opens the description popup; typing a draft and pressing the
            // speech button keeps it open.
            App.Do("press DeviceInspectionTable Table0/Viewport/Content/DeviceInspectionTable0/Row1/Abnormal",
                "type DeviceInspectionTable AbnormalDescribe/AbnormalDescribeContent draft", "press DeviceInspectionTable AbnormalDescribe/AbnormalDescribeSpeech");
            Assert.True(table.transform.Find("AbnormalDescribe").gameObject.activeSelf);
            // Closing the popup hides it and clears both the input field and the row's stored
            // fault text, so the draft is dropped.
            App.Do("press DeviceInspectionTable AbnormalDescribe/AbnormalDescribeClose");
            Assert.False(table.transform.Find("AbnormalDescribe").gameObject.activeSelf);
            Assert.Equal("", App.Text<TMP_InputField>(table, "AbnormalDescribe/AbnormalDescribeContent"));
            Assert.Equal("", table.GetComponentsInChildren<DeviceInspectionTableItem>()[1].abnormalContent);
            // Close shuts the table without submitting.
            App.Do("press DeviceInspectionTable Close");
            Assert.False(App.Shown<DeviceInspectionTable>());
        }

        [Fact]
        public void Summary_LeavesOutFaultsWithoutADescription_StripesAlternate_AndIsRebuiltOnEachShow()
        {
            App.Scanned();
            App.Fill(0, description: "first");
            App.Do("press DeviceInspectionTable Submit");
            // Area 1 gets an empty description, so its fault is left out of the summary.
            App.Fill(1, description: "");
            App.Do("press DeviceInspectionTable Submit");
            // Area 2 is filled but not submitted, and its fault still appears in the summary.
            App.Fill(2, description: "third");
            // Showing the summary twice still gives one row per fault, because the list is rebuilt
            // on each show.
            App.Do("show DeviceInspectionTableAbnormal", "show DeviceInspectionTableAbnormal");
            var rows = App.View<DeviceInspectionTableAbnormal>().GetComponentsInChildren<DeviceInspectionTableAbnormalItem>();
            Assert.Equal(2, rows.Length);
            Assert.Equal("first", App.Text<TextMeshProUGUI>(rows[0], "ScrollView/Viewport/Content/AbnormalContent"));
            Assert.Equal("third", App.Text<TextMeshProUGUI>(rows[1], "ScrollView/Viewport/Content/AbnormalContent"));
            // Backgrounds alternate by row: the first shows Back1 and the second Back2.
            Assert.Equal(new[] { true, false, false, true },
                new[] { rows[0].transform.Find("Back1").gameObject.activeSelf, rows[0].transform.Find("Back2").gameObject.activeSelf,
                    rows[1].transform.Find("Back1").gameObject.activeSelf, rows[1].transform.Find("Back2").gameObject.activeSelf });
        }

        [Fact]
        public void Tips_SureInsideAnAreaGivesNoWarning()
        {
            App.Boot();
            // Pressing Sure while standing in area 0 brings no outside warning.
            App.Do("press Introduce PracticeMode", "press PracticeModeIntroduce AlreadyKnown", "qr anchor-01",
                $"walk {Scenes.AreaPosition(0).x} 0 0", "press DeviceInspectionTips DialogSmall/Sure");
            Assert.False(App.Shown<DeviceInspectionRangeOutsideTips>());
        }

        [Fact]
        public void Return_AfterAScan_StaysInAssessmentMode_LoadsInPracticeMode()
        {
            App.Scanned();
            // In assessment mode, Return after a scan keeps the Main scene with Env active; in
            // practice mode it loads SelectModel.
            RuntimeDataFrameComponent.Instance.operationModel = RuntimeDataFrameComponent.OperationModel.AssessmentMode;
            App.Do("press MainHandMenu Return");
            Assert.Equal("Main", App.Scene);
            Assert.True(App.Entity("Env").activeSelf);
            RuntimeDataFrameComponent.Instance.operationModel = RuntimeDataFrameComponent.OperationModel.PracticeMode;
            App.Do("press MainHandMenu Return");
            Assert.Equal("SelectModel", App.Scene);
        }

        [Fact]
        public void Button_ReleaseAfterFocusAndTouchLeft_DoesNothing()
        {
            App.Boot();
            var button = App.View<Introduce>().transform.Find("AssessmentMode").GetComponent<Interactable>();
            button.SetFocus(true);
            button.SetPress(true);
            // Focus is dropped before the press is released. The press sound is logged, but no
            // unpress sound follows and the mode stays practice, so the AssessmentMode action
            // never runs.
            button.SetFocus(false);
            button.SetPress(false);
            EngineLoop.Run(1);
            // TakeLog returns the loop's log lines, which are joined to search them as one text.
            string log = string.Join("\n", EngineLoop.TakeLog());
            Assert.Contains("play ButtonPress", log);
            Assert.DoesNotContain("ButtonUnPress", log);
            Assert.Equal(RuntimeDataFrameComponent.OperationModel.PracticeMode, RuntimeDataFrameComponent.Instance.operationModel);
        }

        [Fact]
        public void CloudPlatform_QueryString_FirstQuestionMarkThenAmpersand_EmptyLeavesTheUrl()
        {
            // DictionaryToString is private and static, so it is reached by reflection.
            MethodInfo toQuery = typeof(CloudPlatform).GetMethod("DictionaryToString", BindingFlags.Static | BindingFlags.NonPublic);
            // An empty dictionary gives an empty string, which leaves a URL as it is.
            Assert.Equal("", toQuery.Invoke(null, new object[] { new Dictionary<string, string>() }));
            var pairs = new Dictionary<string, string> { { "recordid", "1" }, { "stepnum", "2" }, { "type", "study" } };
            // The first pair follows ? and the rest follow &, in the order the dictionary
            // enumerates them.
            Assert.Equal("?recordid=1&stepnum=2&type=study", toQuery.Invoke(null, new object[] { pairs }));
        }

        [Fact]
        public void TimeConversionToString_GivesMinutesAndSeconds()
        {
            // 90 seconds give 1 minute and 30 seconds, each written with two digits.
            Assert.Equal("01:30", DataFrameComponent.TimeConversionToString(90));
        }

        [Fact]
        public void Task_WithACount_StopsAfterThatManyRuns()
        {
            App.Boot();
            App.Do("press Introduce PracticeMode");
            var countdown = App.View<MainCountdown>();
            // With countdown set to 2, a 4 second wait runs the countdown only twice. It ends at 0
            // and shows 00:00.
            countdown.countdown = 2;
            App.Do("show MainCountdown", "wait 4");
            Assert.Equal(0, countdown.countdown);
            Assert.Equal("00:00", App.Text<TextMeshProUGUI>(countdown, "Follow/Content"));
        }
    }
}
