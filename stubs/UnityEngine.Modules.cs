// Plain stand-in for the Unity engine's modules (UnityEngine.Events, UnityEngine.UI, rendering and animation
// components) and for TextMeshPro and Cinemachine: the members Sealegend calls, nothing drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<UnityAction> persistent = new List<UnityAction>();
        [NonSerialized] List<UnityAction> calls = new List<UnityAction>();
        /// <summary>The stand-in's own: a listener wired as in a scene file, copied (and re-targeted) by Instantiate.</summary>
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in persistent.Concat(calls).ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg) { foreach (var c in calls.ToArray()) c(arg); }
    }
}

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here and changed only by assignment, whereas Unity reports the
        /// actual screen or window size.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public class Sprite : Object
    {
        public Vector2 size = Vector2.one;
    }

    public class Material : Object { }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public bool interactable = true;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            // The z of the result is always 0 here, while Unity gives the point's distance in
            // front of the camera; neither conversion here uses the camera's rotation.
            return new Vector3((d.x / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, (d.y / (2 * orthographicSize) + 0.5f) * Screen.height, 0);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Material material;
        public int sortingOrder;
        public Bounds bounds
        {
            get
            {
                var s = sprite != null ? sprite.size : Vector2.zero;
                var l = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(s.x * l.x, s.y * l.y, 0));
            }
        }
    }

    public class LineRenderer : Component
    {
        public Color startColor = Color.white, endColor = Color.white;
        public Vector3[] positions = new Vector3[0];
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPositions(Vector3[] p) => Array.Copy(p, positions, Math.Min(p.Length, positions.Length));
    }

    /// <summary>Plays named clips: each clip is a length and named events sent with SendMessage at their times.</summary>
    public class Animation : Behaviour
    {
        [Serializable]
        public class Clip
        {
            public string name;
            public float length;
            public List<string> events = new List<string>();
            public List<float> times = new List<float>();
        }
        public List<Clip> clips = new List<Clip>();
        Clip playing;
        float time;
        public bool Play(string animation)
        {
            playing = clips.FirstOrDefault(c => c.name == animation);
            time = 0;
            return playing != null;
        }
        void Update()
        {
            if (playing == null) return;
            float before = time;
            time += Time.deltaTime;
            var clip = playing;
            for (int i = 0; i < clip.events.Count; i++)
                if (clip.times[i] >= before && (clip.times[i] < time || time >= clip.length)) SendMessage(clip.events[i]);
            if (time >= clip.length && playing == clip) playing = null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public bool IsActive() => isActiveAndEnabled;
        /// <summary>
        /// Every CanvasGroup from this object up to the root counts here; Unity stops climbing at a
        /// group with ignoreParentGroups set, a field this stub lacks.
        /// </summary>
        public bool IsInteractable() => interactable && GetComponentsInParentGroups().All(g => g.interactable);
        IEnumerable<CanvasGroup> GetComponentsInParentGroups()
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.gameObject.GetComponents<CanvasGroup>()) yield return g;
        }
    }

    public class Button : Selectable
    {
        public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}

namespace Cinemachine
{
    using UnityEngine;

    [Serializable]
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    /// <summary>Follows Follow (keeping its z) and puts Camera.main at its position with its lens size.</summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5 };
        public Transform Follow;
        void LateUpdate()
        {
            if (Follow != null) transform.position = new Vector3(Follow.position.x, Follow.position.y, transform.position.z);
            var cam = Camera.main;
            if (cam == null) return;
            cam.transform.position = transform.position;
            cam.orthographicSize = m_Lens.OrthographicSize;
        }
    }

    public class CinemachineConfiner2D : MonoBehaviour
    {
        public Collider2D m_BoundingShape2D;
        /// <summary>
        /// Does nothing here, and the camera is never kept inside m_BoundingShape2D, whereas
        /// Cinemachine's confiner clears its cached shape on this call and confines the view.
        /// </summary>
        public void InvalidateCache() { }
    }
}
