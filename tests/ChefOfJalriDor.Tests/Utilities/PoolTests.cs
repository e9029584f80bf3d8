/*
 * Exercises three pooling helpers against the Host frame loop. MonoPool hands out prefab copies
 * and takes them back deactivated, GlobalGameObject finds an object by name, and ObjectPool reuses
 * reclaimed objects only after a frame has passed. Each test calls Host.Reset first, and the
 * MonoPool test also clears the static pool, so objects from earlier tests are not handed out
 * again.
 */
using DORLABEX.Cache;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests.Utilities
{
    public class PoolTests
    {
        class Coin : MonoBehaviour
        {
        }

        [Fact]
        public void MonoPoolAllocatesAndRecycles()
        {
            Host.Reset();
            MonoPool.Clear();
            var prefab = new GameObject("Coin", typeof(Coin));
            var parent = new GameObject("Parent").transform;

            var first = MonoPool.Allocate<Coin>(prefab, parent);
            // The copy keeps the prefab's name, with no clone suffix.
            Assert.Equal("Coin", first.name);
            Assert.Same(parent, first.transform.parent);

            MonoPool.Push(first.gameObject);
            Assert.False(first.gameObject.activeSelf);
            var again = MonoPool.Allocate(prefab, new Vector3(1, 2, 3), Quaternion.identity);
            // The pushed instance is the one handed back, reactivated and moved to the requested
            // position.
            Assert.Same(first.gameObject, again);
            Assert.True(again.activeSelf);
            Assert.Equal(new Vector3(1, 2, 3), again.transform.position);
            // The pool is empty again, so a further allocation makes a new copy.
            Assert.NotSame(again, MonoPool.Allocate(prefab));

            // 复用的物体挂到新的父节点下
            var other = new GameObject("Other").transform;
            MonoPool.Push(again);
            Assert.Same(other, MonoPool.Allocate(prefab, other).transform.parent);

            // 不是从池里分配的物体被销毁
            var stranger = new GameObject("Stranger");
            MonoPool.Push(stranger);
            // Unity destroys objects at the end of a frame, so a frame has to run before the
            // destroyed object compares equal to null.
            Host.Frame();
            Assert.True(stranger == null);
        }

        [Fact]
        public void GlobalObjectKeepsTheFirstOfAName()
        {
            Host.Reset();
            var first = new GameObject("Hud", typeof(GlobalGameObject));
            var second = new GameObject("Hud", typeof(GlobalGameObject));
            Object.Destroy(second);
            Host.Frame();
            Assert.Same(first, GlobalGameObject.FindByName("Hud"));
        }

        [Fact]
        public void ObjectPoolReusesAfterAFrame()
        {
            Host.Reset();
            int made = 0;
            var pool = new ObjectPool<GameObject>(1);
            ObjectPool<GameObject>.Allocator make = () => new GameObject("Fly" + ++made);

            var a = pool.GetOrCreate(make, go => go.SetActive(true));
            var b = pool.GetOrCreate(make);
            pool.Reclaim(a, go => Object.Destroy(go), go => go.SetActive(false));
            pool.Reclaim(b, go => Object.Destroy(go));
            Assert.False(a.activeSelf);
            // Reclaimed objects are not handed out again in the same frame, so a third object is
            // made; the counter names it Fly3.
            Assert.Equal("Fly3", pool.GetOrCreate(make).name);

            Host.Run(0.1f);
            // After the frames run, a is the object kept for reuse, while b, reclaimed into a pool
            // built with 1, has been destroyed through its destroy callback.
            Assert.True(b == null);
            Assert.Same(a, pool.GetOrCreate(make, go => go.SetActive(true)));
            Assert.True(a.activeSelf);
        }
    }
}
