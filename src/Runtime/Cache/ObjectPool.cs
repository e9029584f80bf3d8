/*
 * Recycles objects of type T: Reclaim deactivates an object and parks it with its time and frame
 * while the pool is below capacity, and destroys it otherwise. GetOrCreate reuses a parked object
 * at least two frames old, else allocates, then initializes; with tracking on it records
 * handed-out objects, so Reclaim accepts only those and Cleanup can destroy them. AutoDestruct
 * destroys parked objects older than AutoDestructWait seconds, and CacheItem wrappers are recycled
 * through a small free list.
 */
using UnityEngine;
using DORLABEX.Collections;

namespace DORLABEX.Cache
{
    public class ObjectPool<T>
    {
        /// <summary>
        /// Wraps a parked object with the Time.time and frame count at which it entered the pool;
        /// reclaimTime drives AutoDestruct and frame drives the reuse delay.
        /// </summary>
        private class CacheItem
        {
            public T obj;
            public float reclaimTime;
            public int frame;
        }

        private int _poolCapacity = 32;
        private FastArray<CacheItem> _pool;
        /// <summary>
        /// Allocator creates, Initializer prepares an object being handed out, Deactivator parks
        /// one, and Destructor disposes of one the pool will not keep.
        /// </summary>
        public delegate T Allocator();
        public delegate void Initializer(T obj);
        public delegate void Destructor(T obj);
        public delegate void Deactivator(T obj);

        private Allocator _allocator;
        public Allocator ObjAllocator { get { return _allocator; } set { _allocator = value; } }
        private Initializer _initializer;
        public Initializer ObjInitializer { get { return _initializer; } set { _initializer = value; } }
        private Destructor _destructor;
        public Destructor ObjDestructor { get { return _destructor; } set { _destructor = value; } }
        private Deactivator _deactivator;
        public Deactivator ObjDeactivator { get { return _deactivator; } set { _deactivator = value; } }

        /// <summary>
        /// Seconds a parked object may wait before AutoDestruct destroys it; any negative value
        /// turns AutoDestruct off.
        /// </summary>
        private float _autoDestructWait = -1f;

        /// <summary>
        /// Free list of empty CacheItem wrappers, capped at 16 by ReleaseCacheItem, so repeated
        /// reclaim and reuse avoid allocating wrappers.
        /// </summary>
        private FastArray<CacheItem> _cacheMem;
        /// <summary>
        /// Objects handed out by GetOrCreate and not yet reclaimed; stays null unless tracking was
        /// enabled at construction.
        /// </summary>
        private FastArray<T> _activatedObjects;
        private bool _trackActivatedObject;

        public int PoolCapacity { get { return _poolCapacity; } }
        public int PoolSize { get { return _pool.Count; } }
        private bool TrackActivatedObject { get { return _trackActivatedObject; } }
        public float AutoDestructWait { get { return _autoDestructWait; } set { _autoDestructWait = value; } }

        /// <summary>
        /// trackActivated is fixed for the pool's lifetime; the delegates are defaults that
        /// per-call arguments can override.
        /// </summary>
        public ObjectPool(int capacity, bool trackActivated = false, Allocator allocator = null, Initializer initializer = null, Destructor destructor = null, Deactivator deactivator = null)
        {
            _allocator = allocator;
            _initializer = initializer;
            _destructor = destructor;
            _deactivator = deactivator;
            _poolCapacity = capacity;
            _trackActivatedObject = trackActivated;

            _pool = new FastArray<CacheItem>(capacity);
            _cacheMem = new();

            if (_trackActivatedObject)
            {
                _activatedObjects = new FastArray<T>();
            }
        }

        /// <summary>
        /// 从池中拉取一个可用的obj
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        public virtual bool Pull(out T res)
        {
            // Never allocates, runs no initializer and, with tracking on, records nothing, so
            // Reclaim later ignores an object obtained here.
            if (PopReusableCacheItem(out T obj))
            {
                res = obj;
                return true;
            }
            res = default;
            return false;
        }

        /// <summary>
        /// 获取一个可用的obj，初始化后返回
        /// </summary>
        /// <param name="allocator">通过该委托分配或返回一个可用对象</param>
        /// <param name="initializer">通过该委托初始化这个对象</param>
        /// <returns>返回一个可用的obj</returns>
        public virtual T GetOrCreate(Allocator allocator = null, Initializer initializer = null)
        {
            // A null argument falls back to the pool's default delegate for this call only.
            if (null == allocator)
            {
                allocator = _allocator;
            }
            if (null == initializer)
            {
                initializer = _initializer;
            }

            if (PopReusableCacheItem(out var obj))
            {
                initializer?.Invoke(obj);
                if (_trackActivatedObject)
                {
                    _activatedObjects.Add(obj);
                }
                return obj;
            }

            // Reached when nothing parked is ready; allocator must then be non-null, since it is
            // invoked directly.
            var newInstance = allocator.Invoke();
            initializer?.Invoke(newInstance);
            if (_trackActivatedObject)
            {
                _activatedObjects.Add(newInstance);
            }
            return newInstance;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="n"></param>
        /// <param name="allocator"></param>
        /// <param name="deactivator"></param>
        public virtual void InitPool(int n, Allocator allocator = null, Deactivator deactivator = null)
        {
            if (null == allocator)
            {
                allocator = _allocator;
            }
            if (null == deactivator)
            {
                deactivator = _deactivator;
            }

            // Prewarms with n deactivated objects; capacity is not checked, so n above
            // PoolCapacity leaves the pool over it and Reclaim destroys until it drops below.
            for (int i = 0; i < n; i++)
            {
                var newObj = allocator.Invoke();
                deactivator?.Invoke(newObj);

                var item = AllocCacheItem();
                item.obj = newObj;
                // Places reclaimTime a day (86400 s) ahead, so with AutoDestructWait 30 a
                // prewarmed object expires only once now - (t + 86400) >= 30.
                item.reclaimTime = UnityEngine.Time.time + 86400.0f;
                item.frame = UnityEngine.Time.frameCount;
                _pool.Add(item);
            }
        }

        /// <summary>
        /// Parks target with the current time and frame while the pool holds fewer than
        /// PoolCapacity objects, deactivating it; otherwise destroys it.
        /// </summary>
        public virtual void Reclaim(T target, Destructor destructor = null, Deactivator deactivator = null, float autoDestroyTime = -1f)
        {
            if (null == destructor)
            {
                destructor = _destructor;
            }
            if (null == deactivator)
            {
                deactivator = _deactivator;
            }

            if (_trackActivatedObject)
            {
                // With tracking on, only objects still recorded as handed out are accepted;
                // others, including one already reclaimed, are ignored without calling any
                // delegate.
                var index = _activatedObjects.IndexOf(target);
                if (index < 0)
                {
                    return;
                }

                _activatedObjects.RemoveAt(index);
            }

            if (_pool.Count < _poolCapacity)
            {
                deactivator?.Invoke(target);
                var item = AllocCacheItem();
                item.obj = target;
                item.reclaimTime = UnityEngine.Time.time;
                item.frame = UnityEngine.Time.frameCount;
                _pool.Add(item);
            }
            else
            {
                destructor?.Invoke(target);
            }
        }

        /// <summary>
        /// 清理
        /// </summary>
        /// <param name="destructor"></param>
        /// <param name="destructObjInPool"></param>
        /// <param name="destructActivated"></param>
        public virtual void Cleanup(Destructor destructor = null, bool destructObjInPool = false, bool destructActivated = true)
        {
            if (null == destructor)
            {
                destructor = _destructor;
            }

            if (destructActivated && _trackActivatedObject)
            {
                if (null != destructor)
                {
                    int count = _activatedObjects.Count;
                    for (int i = 0; i < count; i++)
                    {
                        destructor.Invoke(_activatedObjects[i]);
                    }
                }
            }

            // The tracked list is cleared even when its objects were not destroyed, so Reclaim
            // ignores them afterwards.
            if (null != _activatedObjects)
            {
                _activatedObjects.Clear();
            }

            // Parked objects are destroyed only on request; either way _pool is emptied below, and
            // its CacheItem wrappers are not returned to _cacheMem.
            if (destructObjInPool && null != destructor)
            {
                var iter = _pool.GetEnumerator();
                while (iter.MoveNext())
                {
                    destructor.Invoke(iter.Current.obj);
                }
                iter.Dispose();
            }

            _pool.Clear();
        }

        /// <summary>
        /// 自动回收过期的对象
        /// </summary>
        public virtual void AutoDestruct()
        {
            // A negative wait disables expiry; a wait of 0 expires every parked object.
            if (_autoDestructWait < 0)
            {
                return;
            }

            var now = UnityEngine.Time.time;
            var count = _pool.Count;
            int index = 0;
            while (index < count)
            {
                var item = _pool[index];
                // Example: wait 10, reclaimed at t = 5, now 15: 15 - 5 >= 10, so the object is
                // destroyed with the default destructor only.
                if (now - item.reclaimTime >= _autoDestructWait)
                {
                    if (null != _destructor)
                    {
                        _destructor.Invoke(item.obj);
                    }
                    _pool.RemoveAt(index);
                    ReleaseCacheItem(item);
                    // index stays put after removal, so whatever item now fills this slot is
                    // checked next, and count shrinks to match.
                    count -= 1;
                }
                else
                {
                    index++;
                }
            }
        }

        private CacheItem AllocCacheItem()
        {
            CacheItem item;
            if (_cacheMem.Count > 0)
            {
                item = _cacheMem.Pop();
            }
            else
            {
                item = new();
            }
            return item;
        }

        private void ReleaseCacheItem(CacheItem item)
        {
            // Keeps at most 16 spare wrappers, clearing obj so a spare holds no pooled object;
            // extras go to the garbage collector.
            if (_cacheMem.Count < 16)
            {
                item.obj = default;
                _cacheMem.Add(item);
            }
        }

        /// <summary>
        /// Returns the parked object at the highest index that entered at least two frames ago,
        /// removing it and recycling its wrapper.
        /// </summary>
        private bool PopReusableCacheItem(out T result)
        {
            if (_pool.Count > 0)
            {
                int frameCount = UnityEngine.Time.frameCount;
                for (int i = _pool.Count - 1; i >= 0; i--)
                {
                    // An object reclaimed or prewarmed in frame 10 is skipped in frames 10 and 11
                    // and can be taken from frame 12.
                    if (frameCount > _pool[i].frame + 1)
                    {
                        var item = _pool[i];
                        result = item.obj;
                        _pool.RemoveAt(i);
                        ReleaseCacheItem(item);
                        return true;
                    }
                }
            }

            result = default;
            return false;
        }

        private static readonly T TNull = default;
    }
}
