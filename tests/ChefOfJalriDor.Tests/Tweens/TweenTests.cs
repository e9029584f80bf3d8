/*
 * Covers the UI tweens. A tap on a disabled ButtonAction shakes it and makes it active again when
 * the shake ends. A tap on an enabled one bounces its scale and settles back at one. A view with
 * an open animation runs through Opening to Opened. An open cut short by a close and played again
 * still ends with no rotation.
 */
using DORLABEX.Demo;
using DORLABEX.View;
using JalriDor.UIs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ChefOfJalriDor.Tests.Tweens
{
    public class TweenTests
    {
        /// <summary>
        /// Builds a button under a canvas that has a GraphicRaycaster, so UITap can hit its Image.
        /// One frame runs before the ButtonAction is returned.
        /// </summary>
        static ButtonAction MakeButton(bool interactable)
        {
            var canvas = new GameObject("Canvas", typeof(Canvas), typeof(GraphicRaycaster));
            var go = new GameObject("Btn", typeof(Image), typeof(Button), typeof(ButtonAction));
            go.transform.SetParent(canvas.transform, false);
            go.GetComponent<Button>().interactable = interactable;
            Host.Frame();
            return go.GetComponent<ButtonAction>();
        }

        [Fact]
        public void TapOnDisabledButtonShakesItAndEnablesItAgainWhenTheShakeEnds()
        {
            Host.Reset();
            var action = MakeButton(false);
            Vector3 start = action.transform.position;
            Assert.True(UITap.Tap(action.gameObject));
            // During the shake the button is inactive and has moved away from its start position.
            Assert.False(action.isActive);
            Host.Run(0.15f);
            Assert.False(action.isActive);
            Assert.NotEqual(start, action.transform.position);
            Host.Run(0.2f);
            // By 0.35 s the shake is over: the button is active again and back exactly where it
            // started.
            Assert.True(action.isActive);
            Assert.Equal(start, action.transform.position);
        }

        [Fact]
        public void TapOnButtonBouncesItAndSettlesAtItsScale()
        {
            Host.Reset();
            var action = MakeButton(true);
            Assert.True(UITap.Tap(action.gameObject));
            // The scale has not changed in the tap's own frame. It goes above 1.05 on the next
            // frame and is back at one after 0.3 s.
            Assert.Equal(Vector3.one, action.transform.localScale);
            Host.Frame();
            Assert.True(action.transform.localScale.x > 1.05f);
            Host.Run(0.3f);
            Assert.Equal(Vector3.one, action.transform.localScale);
        }

        /// <summary>
        /// A concrete view type with no members of its own, so the tests only exercise
        /// ViewScriptBase's behaviour.
        /// </summary>
        public class AnimTestView : ViewScriptBase { }

        /// <summary>
        /// Builds a view with a Content child and a ViewOpenAnimGeneral, and sets startBehaviour
        /// before the first frame runs.
        /// </summary>
        static AnimTestView MakeView(ViewScriptBase.StartBehaviour start)
        {
            var canvas = new GameObject("Canvas", typeof(Canvas));
            var view = new GameObject(nameof(AnimTestView), typeof(RectTransform)).AddComponent<AnimTestView>();
            view.transform.SetParent(canvas.transform, false);
            new GameObject("Content", typeof(RectTransform)).transform.SetParent(view.transform, false);
            view.gameObject.AddComponent<ViewOpenAnimGeneral>();
            view.startBehaviour = start;
            Host.Frame();
            return view;
        }

        [Fact]
        public void ViewStartingOpenPlaysItsOpenAnimation()
        {
            Host.Reset();
            var view = MakeView(ViewScriptBase.StartBehaviour.Open);
            Host.Run(0.3f);
            Assert.Equal(ViewScriptBase.State.Opening, view.viewState);
            // 0.3 s into opening, the container is still scaling and not yet at one.
            Assert.NotEqual(Vector3.one, view.container.localScale);
            Host.Run(1f);
            Assert.Equal(ViewScriptBase.State.Opened, view.viewState);
            Assert.Equal(Vector3.one, view.container.localScale);
        }

        [Fact]
        public void OpenAnimationCutShortThenPlayedAgainEndsUpright()
        {
            Host.Reset();
            var view = MakeView(ViewScriptBase.StartBehaviour.Close);
            view.Open(null, false);
            Host.Run(0.3f);
            // Closes in the middle of opening and then opens again, so the second animation starts
            // from wherever the first one was interrupted.
            view.Close(null, true);
            Host.Frame();
            view.Open(null, false);
            Host.Run(1f);
            Assert.Equal(ViewScriptBase.State.Opened, view.viewState);
            Assert.True(Quaternion.identity == view.container.localRotation);
        }
    }
}
