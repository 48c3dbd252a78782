// Replacement of the FishTools toolkit, written from Sealegend's callers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using IO = System.IO;

namespace FishTools
{
    public interface IFastTag<T> { string FID { get; } }

    public static class FastTag<T> where T : UnityEngine.Object
    {
        public static T FindByID(string id)
        {
            foreach (var o in UnityEngine.Object.FindObjectsOfType<T>(true)) if (o is IFastTag<T> f && f.FID == id) return o;
            return null;
        }
    }

    [Serializable]
    public class ObserveField<T>
    {
        [SerializeField] private T value;
        [NonSerialized] private Action<T> listeners;

        public ObserveField() { }
        public ObserveField(T value) => this.value = value;

        public T field
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                listeners?.Invoke(value);
            }
        }

        public void AddListener(Action<T> a) => listeners += a;
        public void RemoveListener(Action<T> a) => listeners -= a;
    }

    public static class FishExtensions
    {
        public static TR LazyGet<TS, TR>(this TS self, ref TR cache, int mode = 0) where TS : Component
        {
            if (self.IsNull(cache)) cache = mode == 1 ? self.transform.parent.GetComponentInParent<TR>() : self.GetComponent<TR>();
            return cache;
        }

        public static bool IsNull(this object self, object obj) => obj == null || obj is UnityEngine.Object o && !o;
    }

    public class FMonitor
    {
        static MonitorRunner runner;
        readonly List<Func<float, bool>> steps = new();
        string name;
        bool started;
        Action onStart, onUpdate, onComplete;

        public static FMonitor Create(string name, bool unique = true)
        {
            if (!runner)
            {
                var go = new GameObject("[FMonitor]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<MonitorRunner>();
            }
            if (unique) runner.list.RemoveAll(m => m.name == name);
            var f = new FMonitor { name = name };
            runner.list.Add(f);
            return f;
        }

        public FMonitor Delay(float seconds) { steps.Add(dt => (seconds -= dt) <= 0); return this; }
        public FMonitor Condition(Func<bool> condition) { steps.Add(_ => condition()); return this; }
        public FMonitor OnStart(Action a) { onStart = a; return this; }
        public FMonitor OnUpdate(Action a) { onUpdate = a; return this; }
        public FMonitor OnComplete(Action a) { onComplete = a; return this; }

        // One frame; true once every step has passed.
        internal bool Tick(float dt)
        {
            if (!started) { started = true; onStart?.Invoke(); }
            while (steps.Count > 0 && steps[0](dt)) { steps.RemoveAt(0); dt = 0; }
            if (steps.Count > 0) { onUpdate?.Invoke(); return false; }
            onComplete?.Invoke();
            return true;
        }
    }

    sealed class MonitorRunner : MonoBehaviour
    {
        internal readonly List<FMonitor> list = new();

        void Update()
        {
            foreach (var m in list.ToArray())
            {
                bool done = true;
                try { done = !list.Contains(m) || m.Tick(Time.deltaTime); }
                catch (Exception e) { Debug.LogError(e); }
                if (done) list.Remove(m);
            }
        }
    }

    public static class FishUtility
    {
        public static void LoadScene(string name) => SceneManager.LoadScene(name);
        public static void QuitGame() => Application.Quit();

        public static T FindComponent<T>(string objectName, bool includeInactive) where T : Component
        {
            foreach (var c in UnityEngine.Object.FindObjectsOfType<T>(includeInactive)) if (c.gameObject.name == objectName) return c;
            return null;
        }
    }

    [Serializable]
    public class DictionarySer<K, V> : Dictionary<K, V> { }

    public abstract class BaseSingletonMono<T> : MonoBehaviour where T : BaseSingletonMono<T>
    {
        static T instance;

        void Awake()
        {
            if (instance) { Destroy(gameObject); return; }
            instance = (T)this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public class UniquePrefab : MonoBehaviour
    {
        static readonly Dictionary<UniquePrefab, UniquePrefab> instances = new();

        public static UniquePrefab GetInstance(UniquePrefab prefab)
        {
            if (!instances.TryGetValue(prefab, out var i) || !i) instances[prefab] = i = Instantiate(prefab);
            return i;
        }
    }
}

namespace FishTools.SaveTool
{
    public static class SaveSystem
    {
        public static string Path(string folder) => IO.Path.Combine(Application.persistentDataPath, folder) + IO.Path.DirectorySeparatorChar;

        public static void SaveToJson<T>(string path, T obj)
        {
            IO.Directory.CreateDirectory(IO.Path.GetDirectoryName(path));
            IO.File.WriteAllText(path, JsonUtility.ToJson(obj));
        }

        public static T LoadFromJSON<T>(string path) => JsonUtility.FromJson<T>(IO.File.ReadAllText(path));

        public static void DeleteJSON(string path) { if (IO.File.Exists(path)) IO.File.Delete(path); }
    }
}

namespace FishTools.EasyUI
{
    public class BasePanel : MonoBehaviour
    {
        public void Open() => gameObject.SetActive(true);
        public void Close() => gameObject.SetActive(false);
    }

    public class LayerPanel : BasePanel { }

    public class UIConfig : ScriptableObject
    {
        public List<BasePanel> panels = new();
        [NonSerialized] readonly Dictionary<string, BasePanel> live = new();

        BasePanel Live(string id) => live.TryGetValue(id, out var p) && p ? p : null;

        public BasePanel ForcePanel(string prefabName, string id, bool open)
        {
            var p = Live(id);
            if (p == null)
            {
                live[id] = p = Instantiate(panels.Find(x => x.name == prefabName));
                p.name = id;
            }
            if (open) p.Open();
            return p;
        }

        public bool ContainsPanel(string id) => Live(id) != null;
        public void ClosePanel(string id) => Live(id)?.Close();

        public void DestroyPanel(string id)
        {
            var p = Live(id);
            if (p != null) Destroy(p.gameObject);
            live.Remove(id);
        }
    }

    public static class EventManager
    {
        static readonly Dictionary<string, Delegate> events = new();

        public static void AddListener<T>(string key, Action<T> a) => events[key] = Delegate.Combine(events.GetValueOrDefault(key), a);
        public static void RemoveListener<T>(string key, Action<T> a) { if (events.TryGetValue(key, out var d)) events[key] = Delegate.Remove(d, a); }
        public static void Send<T>(string key, T value) { if (events.GetValueOrDefault(key) is Action<T> a) a(value); }
    }

    public class FollowHandler : MonoBehaviour
    {
        public Transform targetTrans;
        public void SetTarget(Transform target) => targetTrans = target;
        void Update() { if (targetTrans) transform.position = targetTrans.position; }
    }

    public class ButtonSprite : MonoBehaviour
    {
        public UnityEvent clickDownEvent = new UnityEvent();
        void OnMouseDown() => clickDownEvent.Invoke();
    }

    public class ButtonAssistor : MonoBehaviour
    {
        public KeyCode key;

        void Update()
        {
            if (key != KeyCode.None && Input.GetKeyDown(key) && GetComponent<Button>() is Button b && b.IsActive() && b.IsInteractable()) b.onClick.Invoke();
        }
    }

    public class AutoScroll : MonoBehaviour
    {
        public Transform content;
        public void Locate(GameObject obj) => content.position += transform.position - obj.transform.position;
    }

    public interface IItem { GameObject gameObject { get; } }

    public class Slot : Button
    {
        public string key;
        [SerializeField] bool isLocked;

        public bool IsLocked { get => isLocked; set => isLocked = value; }

        public IItem IItem
        {
            get
            {
                foreach (var i in GetComponentsInChildren<IItem>(true)) if (i.gameObject != gameObject) return i;
                return null;
            }
        }

        void Awake() => onClick.AddListener(() => EventManager.Send(key, this));
    }

    [Serializable]
    public class BaseItemDATA<TType>
    {
        public TType type;
        public int Count;
    }

    public abstract class BaseItem<TData, TType> : MonoBehaviour, IItem where TData : BaseItemDATA<TType>
    {
        public TData data;
        public Slot OfSlot => GetComponentInParent<Slot>();
        public abstract void AddCount(int count);
    }

    public class BaseItemPath<TType> : ScriptableObject
    {
        public DictionarySer<TType, GameObject> itemDic = new();
        public GameObject GetItemPrefab(TType type) => itemDic[type];
    }

    [Serializable]
    public class InventoryData<TData>
    {
        public List<TData> items = new();
        public int slot_count;
    }

    public class BaseInventory<TData, TType, TPath> : MonoBehaviour where TData : BaseItemDATA<TType> where TPath : BaseItemPath<TType>
    {
        public TPath path;
        public InventoryData<TData> _data = new();
        public Slot slotPrefab;
        public Transform content;

        Transform Content => content ? content : transform;
        public List<Slot> Slots => new(Content.GetComponentsInChildren<Slot>(true));

        public List<BaseItem<TData, TType>> Items
        {
            get
            {
                var list = new List<BaseItem<TData, TType>>();
                foreach (var s in Slots) if (s.IItem is BaseItem<TData, TType> i) list.Add(i);
                return list;
            }
        }

        public int FindEmptySlot() => Slots.FindIndex(s => s.IItem == null);

        public TItem AddItem<TItem>(TData data, int slot = -1) where TItem : BaseItem<TData, TType>
        {
            if (slot < 0) slot = FindEmptySlot();
            if (slot < 0) return null;
            var prefab = path.GetItemPrefab(data.type);
            bool active = prefab.activeSelf;
            prefab.SetActive(false);
            var go = Instantiate(prefab, Slots[slot].transform);
            prefab.SetActive(active);
            var item = go.GetComponent<TItem>();
            item.data = data;
            go.SetActive(true);
            return item;
        }

        // Off the hierarchy at once, gone at the end of the frame.
        static void Drop(Component c)
        {
            var go = c.gameObject;
            go.SetActive(false);
            go.transform.SetParent(null);
            Destroy(go);
        }

        public void RemoveItem(BaseItem<TData, TType> item) => Drop(item);

        public TItem FindItemByType<TItem>(TType type) where TItem : BaseItem<TData, TType> =>
            Items.Find(i => EqualityComparer<TType>.Default.Equals(i.data.type, type)) as TItem;

        public InventoryData<TData> Upload()
        {
            var d = new InventoryData<TData> { slot_count = Slots.Count };
            foreach (var i in Items) d.items.Add(i.data);
            return _data = d;
        }

        public void Download(InventoryData<TData> data, bool copy)
        {
            // a save with fewer slots than the inventory has keeps the inventory's number
            int n = Math.Max(Math.Max(data.slot_count, data.items.Count), Slots.Count);
            foreach (var s in Slots) Drop(s);
            for (; n > 0; n--) Instantiate(slotPrefab, Content);
            Fill(data, copy);
            _data = data;
        }

        public void Download_OnlyItem(InventoryData<TData> data, bool copy = false)
        {
            foreach (var i in Items) Drop(i);
            Fill(data, copy);
        }

        void Fill(InventoryData<TData> data, bool copy)
        {
            foreach (var d in data.items)
                if (AddItem<BaseItem<TData, TType>>(copy ? JsonUtility.FromJson<TData>(JsonUtility.ToJson(d)) : d) == null) return;
        }
    }
}
