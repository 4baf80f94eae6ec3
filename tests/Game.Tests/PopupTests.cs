/*
 * Exercises popups on HomePage. Answer opens an alert through a factory, captures its displayed
 * text and the callback's answers, taps the given parts and checks that the clone is gone. The
 * alert tests use it to check pause/popup/resume events, the default messages and that a second
 * tap is ignored. The other tests check the check-list popup's preloaded picture, the reward
 * wheel's stop angle and the countdown clock's music and volume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bone2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests : EngineTest
{
    // Opens the alert on the home page, answers with the taps; returns the text shown, then the callback's answers.
    List<string> Answer(Action<Action<string>> open, string popup, params string[] taps)
    {
        Load("HomePage");
        var answers = new List<string>();
        // open receives answers.Add as the callback, so answers first holds only the callback's
        // results. The shown text is then inserted at index 0 so it comes first.
        open(answers.Add);
        Wait(1.5f);
        // The first Text under container is the message.
        answers.Insert(0, Find($"/Canvas/{popup}(Clone)/container").GetComponentInChildren<Text>().text);
        foreach (var tap in taps) Click($"/Canvas/{popup}(Clone)/{tap}");
        Wait(1.5f);
        // GameObject.Find with a bare name searches every active object, so null means no active
        // clone is left.
        Assert.Null(GameObject.Find(popup + "(Clone)"));
        return answers;
    }

    [Fact]
    public void AlertsShowTheirTextPauseAnswerAndResume()
    {
        var events = new List<string>();
        // The listeners log each event, and the finally block removes them from Messenger even
        // when an assertion fails.
        Action pause = () => events.Add("pause"), popup = () => events.Add("popup"), resume = () => events.Add("resume");
        Messenger.AddListener(Director.EVENT_PAUSE, pause);
        Messenger.AddListener(GameManager.EVENT_POPUP, popup);
        Messenger.AddListener(Director.EVENT_RESUME, resume);
        try
        {
            // Appending "" turns the bool answer into "True" or "False": No gives False, a tap on
            // the congratulation's mask gives True, and Close on the tip gives "closed".
            Assert.Equal(new[] { "Restart?", "False" }, Answer(cb => ConfirmPopUpController.CreateRestart().Show("Restart?", a => cb(a + "")), "RestartPopUp", "container/No"));
            Assert.Equal(new[] { "Great!", "True" }, Answer(cb => CongratulationPopUpController.Create().Show("Great!", a => cb(a + "")), "CongratulationPopUp", "mask"));
            Assert.Equal(new[] { "Drag the egg", "closed" }, Answer(cb => GameTipPopUpController.CreateAlert().Show("Drag the egg", () => cb("closed")), "GameTipAlertPop", "container/Close"));
            // Each of the three alerts pauses, raises the popup event, resumes and plays the close
            // sound once.
            Assert.Equal(3, events.Count(e => e == "pause"));
            Assert.Equal(3, events.Count(e => e == "popup"));
            Assert.Equal(new[] { "resume", "resume", "resume" }, events.Where(e => e == "resume"));
            Assert.Equal(3, Count("sound UI/pop_up_close"));
        }
        finally
        {
            Messenger.RemoveListener(Director.EVENT_PAUSE, pause);
            Messenger.RemoveListener(GameManager.EVENT_POPUP, popup);
            Messenger.RemoveListener(Director.EVENT_RESUME, resume);
        }
    }

    [Fact]
    public void ASecondTapWhileAnAlertClosesDoesNothing()
    {
        // An empty text falls back to "Restart this level?" or "Well done!". Only the first tap
        // counts: Yes then No gives True, and No then mask gives False.
        Assert.Equal(new[] { "Restart this level?", "True" }, Answer(cb => ConfirmPopUpController.CreateRestart().Show("", a => cb(a + "")), "RestartPopUp", "container/Yes", "container/No"));
        Assert.Equal(new[] { "Well done!", "False" }, Answer(cb => CongratulationPopUpController.Create().Show("", a => cb(a + "")), "CongratulationPopUp", "container/No", "mask"));
        Assert.Equal(new[] { "tip", "closed" }, Answer(cb => GameTipPopUpController.CreateAlert().Show("tip", () => cb("closed")), "GameTipAlertPop", "container/Close", "container/Close"));
        // The close sound and the button sound each appear three times, once per alert.
        Assert.Equal(3, Count("sound UI/pop_up_close"));
        Assert.Equal(3, Count("sound UI/button_common"));
    }

    [Fact]
    public void CheckListPreloadsTheOpenBookAndHidesItsSteps()
    {
        Load("HomePage");
        // The popup is created from its prefab name on the home canvas.
        var popup = BasePopUp.Show<CheckListPopup>("CheckListPopup");
        Wait(1);
        Assert.Equal("comm/openBook.png", popup.bg.sprite.name);
        Assert.Equal(4, popup.bg.sprite.texture.width); // the file's own picture, not the blank one of a missing file
        // All five steps start scaled to zero while the container is at full scale.
        Assert.All(new[] { popup.step1, popup.step2, popup.step3, popup.step4, popup.step5 }, s => Assert.Equal(Vector3.zero, s.transform.localScale));
        Assert.Equal(Vector3.one, popup.container.localScale);
    }

    [Fact]
    public void ASpinTurnsTheWheelToOneRewardAndMovesItToTheLight()
    {
        Load("HomePage");
        var popup = BasePopUp.Show<FinishRewardPopUp>("FinishRewardPopUp");
        Wait(1);
        // The first spin plays the particle.
        Click("/Canvas/FinishRewardPopUp(Clone)/container/btnSpin");
        Assert.True(Saw("particle spinParticle play"));
        Wait(4);
        Click("/Canvas/FinishRewardPopUp(Clone)/container/btnSpin"); // a second spin while turning does nothing
        Assert.Equal(1, Count("particle spinParticle play"));
        // Mid-spin the content holds five rewards. By the end it holds four, because one has moved
        // to finishMask under the name "reward" + index.
        Assert.Equal(5, popup.content.childCount);
        Wait(4.1f);
        // The angle read at 8.1 s is the final one.
        float angle = popup.spinContent.transform.eulerAngles.z;
        Wait(1.6f);
        var reward = popup.finishMask.Cast<Transform>().Single(t => t.name.StartsWith("reward"));
        int index = int.Parse(reward.name.Substring(6));
        Assert.Equal(4, popup.content.childCount);
        // Substring(6) drops "reward". The stop angle plus index × 60 must be a multiple of 360;
        // for example, index 2 needs an angle of about 240.
        Assert.Equal(0, Math.IEEERemainder(angle + index * 60, 360), 1);
        Assert.Equal(popup.lightImage.position, reward.position);
    }

    [Fact]
    public void TheClockCountsWithItsMusicThenRestoresTheBackgroundVolume()
    {
        Load("HomePage");
        var clock = CountDownClock.Show();
        int done = 0;
        clock.OnCountDownDone += c => done++;
        // Before StartAnimation the clock's armature is scaled to zero and on "1standby".
        var armature = clock.GetComponentInChildren<Armature>();
        Assert.Equal(Vector3.zero, armature.transform.localScale);
        Assert.Equal("1standby", armature.currentAnimationName);
        // At 1.1 s it plays "2work" at x scale 100, the "clock" clip is playing and the background
        // volume is 0.
        clock.StartAnimation();
        Wait(1.1f);
        var music = Find("/AudioManager").GetComponents<AudioSource>().Single(s => s.clip && s.clip.name == "clock");
        Assert.Equal("2work", armature.currentAnimationName);
        Assert.Equal(100, armature.transform.localScale.x, 2);
        Assert.True(music.isPlaying);
        Assert.Equal(0, AudioManager.Instance.bgMusicVolume);
        // At 6.1 s the clock music has stopped and the background volume is back to 1, but
        // OnCountDownDone has not fired yet. It fires once by 6.7 s.
        Wait(5);
        Assert.False(music.isPlaying);
        Assert.Equal(1, AudioManager.Instance.bgMusicVolume);
        Assert.Equal(0, done);
        Wait(0.6f);
        Assert.Equal(1, done);
    }
}
