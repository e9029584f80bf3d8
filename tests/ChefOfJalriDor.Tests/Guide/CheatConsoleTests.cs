/*
 * Builds cheat consoles into a bare canvas and drives their controls through the child objects
 * generated for them, found by paths such as "Nick/Header/=Input". NewPanel resets the world and
 * collects both exceptions and error logs into the given list, which each test expects to stay
 * empty. The tests check three things: editing an input, slider or toggle calls the bound
 * callback; the colour channels feed the preview, change and submit callbacks; and a control whose
 * only listener is removed still accepts input silently.
 */
using System.Collections.Generic;
using DORLABEX.Cheating;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ChefOfJalriDor.Tests.Guide
{
    public class CheatConsoleTests
    {
        static RectTransform NewPanel(List<string> errors)
        {
            Host.Reset();
            // Errors are collected as well as exceptions, which is stricter than GameLaunch.
            Host.onLog += (type, message) =>
            {
                if (type == LogType.Exception || type == LogType.Error)
                    errors.Add(message);
            };
            var canvas = new GameObject("Canvas", typeof(Canvas));
            var panel = new GameObject("CheatPanel", typeof(RectTransform)).GetComponent<RectTransform>();
            panel.SetParent(canvas.transform, false);
            return panel;
        }

        [Fact]
        public void EditingAControlSetsItsBoundValue()
        {
            var errors = new List<string>();
            var panel = NewPanel(errors);

            // README 的例子：控件改动即写回所绑定的值
            string nick = "";
            float speed = 1f;
            bool god = false;
            CheatConsole.OpenConsole(b =>
            {
                b.TextView("Nick", "昵称").OnValueChange<string>(v => nick = v);
                b.SliderView("Speed", "速度").OnValueChange<float>(v => speed = v);
                b.ToggleView("God", "无敌").OnValueChange<bool>(v => god = v);
            }, panel);
            // Controls are looked up by path only after one frame has run past OpenConsole.
            Host.Frame();

            // Setting InputField.text and Slider.value from code raises their onValueChanged
            // events; the toggle is tapped instead.
            panel.Find("Nick/Header/=Input").GetComponent<InputField>().text = "阿海";
            panel.Find("Speed/Header/=SliderInput").GetComponent<Slider>().value = 0.5f;
            Assert.True(UITap.Tap(panel.Find("God/Header/=ToggleInput").gameObject));
            Assert.Equal("阿海", nick);
            Assert.Equal(0.5f, speed);
            Assert.True(god);
            Assert.Empty(errors);
        }

        [Fact]
        public void DraggingAColourChannelSetsThePreviewAndTheSubmittedColour()
        {
            var errors = new List<string>();
            var panel = NewPanel(errors);
            Color tint = default, submitted = default;
            CheatConsole.OpenConsole(b =>
            {
                b.ColorView("Tint", "颜色").OnValueChange<Color>(c => tint = c).OnValueSubmit<Color>(c => submitted = c);
            }, panel);
            Host.Frame();

            // R is set to 0.5 and A to 1, with G and B left at 0, which gives (0.5, 0, 0, 1) for
            // the preview and both callbacks.
            panel.Find("Tint/RValues/=RSlider").GetComponent<Slider>().value = 0.5f;
            panel.Find("Tint/AValues/=ASlider").GetComponent<Slider>().value = 1f;
            // The submit callback fires only through the submit button, after the channels are
            // set.
            Assert.True(UITap.Tap(panel.Find("Tint/Header/=SubmitButton").gameObject));
            var expected = new Color(0.5f, 0f, 0f, 1f);
            Assert.Equal(expected, panel.Find("Tint/Header/=ColorPreview").GetComponent<Image>().color);
            Assert.Equal(expected, tint);
            Assert.Equal(expected, submitted);
            Assert.Empty(errors);
        }

        [Fact]
        public void AControlWhoseOnlyListenerWasRemovedStillTakesInput()
        {
            var errors = new List<string>();
            var panel = NewPanel(errors);
            string nick = "";
            // The delegate is kept in a variable so the very same instance can be passed to the
            // removal call.
            OnValueChange<string> onNick = v => nick = v;
            CheatConsole.OpenConsole(b => b.TextView("Nick", "昵称").OnValueChange(onNick), panel);
            Host.Frame();

            var input = panel.Find("Nick/Header/=Input");
            input.GetComponent<CCValueCtrl>().RemoveValueChangeListener(onNick);
            input.GetComponent<InputField>().text = "阿海";
            // Input still lands, but with no listener left, nick keeps its empty value and nothing
            // is logged.
            Assert.Equal("", nick);
            Assert.Empty(errors);
        }
    }
}
