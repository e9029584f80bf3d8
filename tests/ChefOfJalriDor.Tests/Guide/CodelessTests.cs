/*
 * Checks the codeless control actions one after another on a single TextMeshProUGUI target, so
 * each assertion depends on the steps before it. Action<T> adds each action to an inactive object,
 * sets controlTarget and the test's fields, then activates it so its Awake sees values already
 * set, as it would from a prefab. Execute applies the change.
 */
using DORLABEX.Cheating.UI;
using DORLABEX.Codeless.Control;
using TMPro;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests.Guide
{
    public class CodelessTests
    {
        // 像预制体那样：字段在 Awake 之前就已设好
        static T Action<T>(GameObject target, System.Action<T> setup = null) where T : CLControl
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var action = go.AddComponent<T>();
            action.controlTarget = target;
            setup?.Invoke(action);
            go.SetActive(true);
            return action;
        }

        [Fact]
        public void ActionsChangeTheirTarget()
        {
            Host.Reset();
            var target = new GameObject("Target", typeof(TextMeshProUGUI));
            var text = target.GetComponent<TextMeshProUGUI>();
            var parent = new GameObject("Parent").transform;
            parent.position = new Vector3(10, 0, 0);

            Action<CLSetActive>(target, a => a.argActive = false).Execute();
            Assert.False(target.activeSelf);
            Action<CLToggleActive>(target).Execute();
            Assert.True(target.activeSelf);
            var toggle = new GameObject("Toggle").AddComponent<CCToggleObjectActive>();
            // CCToggleObjectActive flips whichever object is passed in, here turning the target
            // off again.
            toggle.ToggleActive(target);
            Assert.False(target.activeSelf);
            target.SetActive(true);

            Action<CLSetParent>(target, a => a.argParent = parent).Execute();
            Assert.Same(parent, target.transform.parent);
            // The world position stays at zero under a parent at x = 10, so the local position
            // becomes (-10, 0, 0).
            Assert.Equal(Vector3.zero, target.transform.position);
            var move = Action<CLLocalPosition>(target, a => (a.pos, a.isRelative) = (new Vector3(1, 2, 0), true));
            move.Execute();
            move.Execute();
            // Two relative moves of (1, 2, 0) from (-10, 0, 0) give (-8, 4, 0).
            Assert.Equal(new Vector3(-8, 4, 0), target.transform.localPosition);
            // With no controlTarget, the clone of origin is placed beside it, so the parent now
            // has two children and the clone is second.
            Action<CLSpawn>(null, a => a.origin = target).Execute();
            Assert.Equal(2, parent.childCount);
            Assert.Equal("Target(Clone)", parent.GetChild(1).name);

            Action<CLSetText>(target, a => a.content = "金币 100").Execute();
            Action<CLPrependText>(target, a => a.content = "+").Execute();
            Action<CLReplaceText>(target, a => (a.oldValue, a.newValue) = ("100", "200")).Execute();
            // "金币 100" gets "+" in front, then "100" is replaced with "200".
            Assert.Equal("+金币 200", text.text);

            // The behaviour is named by its short type name here, while the removal below uses the
            // namespace-qualified name.
            Action<CLToggleBehaviour>(target, a => a.behavTypeName = "TextMeshProUGUI").Execute();
            Assert.False(text.enabled);
            Action<CLRemoveComponent>(target, a => a.compTypeName = "TMPro.TextMeshProUGUI").Execute();
            // Object.Destroy takes effect at the end of the frame, so a frame runs before the
            // component is checked.
            Host.Frame();
            Assert.Null(target.GetComponent<TextMeshProUGUI>());
        }
    }
}
