/*
 * Tests UIDirector's layering and its open-view query. Empty ViewScriptBase subclasses are placed
 * under the director before use, as PresetView does, so that OpenView can find them by type name.
 * The first test opens a Toast view and then a Common view, and checks that each sits in its own
 * layer under viewMasterCanvas with the toast layer later in sibling order. The second test checks
 * IsHaveOpenView before and after a view is opened.
 */
using System.Collections.Generic;
using DORLABEX.UI;
using DORLABEX.View;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests.Core
{
    public class UILevelSettleTests
    {
        public class CommonTestView : ViewScriptBase { }
        public class ToastTestView : ViewScriptBase { }

        static T PresetView<T>(UIDirector director) where T : ViewScriptBase
        {
            var view = new GameObject(typeof(T).Name, typeof(RectTransform)).AddComponent<T>();
            view.transform.SetParent(director.transform, false);
            return view;
        }

        /// <summary>
        /// Scans the parent's children one by one and returns -1 if the transform is not found; the
        /// transform must have a parent.
        /// </summary>
        static int SiblingIndex(Transform t)
        {
            for (int i = 0; i < t.parent.childCount; i++)
                if (t.parent.GetChild(i) == t)
                    return i;
            return -1;
        }

        [Fact]
        public void ToastPanelShowsAboveCommonPanel()
        {
            Host.Reset();
            var director = new GameObject("UIDirector").AddComponent<UIDirector>();
            director.viewMasterCanvas = new GameObject("ViewCanvas", typeof(RectTransform)).AddComponent<Canvas>();
            director.viewMasterCanvas.transform.SetParent(director.transform, false);
            var toast = PresetView<ToastTestView>(director);
            var common = PresetView<CommonTestView>(director);

            // Toast 先打开，Common 后打开，Toast 仍在上层
            director.OpenView(nameof(ToastTestView), null, true, UILevelSettle.UILevel.Toast);
            director.OpenView(nameof(CommonTestView), null, true, UILevelSettle.UILevel.Common);
            // One frame lets both views reach the Opened state.
            Host.Frame();

            Transform toastLayer = toast.transform.parent, commonLayer = common.transform.parent;
            Assert.Same(director.viewMasterCanvas.transform, toastLayer.parent);
            Assert.Same(director.viewMasterCanvas.transform, commonLayer.parent);
            // Under a Canvas, a later sibling draws on top, so a higher index means the toast
            // layer stays above.
            Assert.True(SiblingIndex(toastLayer) > SiblingIndex(commonLayer));
            Assert.Equal(ViewScriptBase.State.Opened, toast.viewState);
            Assert.Equal(ViewScriptBase.State.Opened, common.viewState);
        }

        [Fact]
        public void DirectorTellsOpenViewsBeforeAnyOtherCall()
        {
            Host.Reset();
            var director = new GameObject("UIDirector").AddComponent<UIDirector>();
            PresetView<CommonTestView>(director);
            Host.Frame();

            Assert.False(director.IsHaveOpenView(nameof(ToastTestView)));
            // A second director with no views, queried with an empty dictionary, answers false.
            Assert.False(new GameObject("UIDirector2").AddComponent<UIDirector>().IsHaveOpenView(new Dictionary<string, bool>()));
            director.OpenView(nameof(CommonTestView), null, true);
            Host.Frame();
            // After CommonTestView opens and a frame passes, the same query with ToastTestView's
            // name turns true.
            Assert.True(director.IsHaveOpenView(nameof(ToastTestView)));
        }
    }
}
