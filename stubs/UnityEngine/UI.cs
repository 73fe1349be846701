// Stand-in for Unity UI: canvases, graphics (RawImage, Image), Button, Slider, Toggle and ToggleGroup,
// GridLayoutGroup, ScrollRect, UnityEvents with persistent and runtime listeners, and the event system
// that turns a click into a raycast over the active graphics. Written from the calls in src/; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Any active camera is returned here. Unity's Camera.main returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public sealed class CanvasRenderer : Component
    {
        internal float alpha = 1;
        public float GetAlpha() => alpha;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class Graphic : Behaviour
    {
        Color colorValue = Color.white;
        public virtual Color color { get => colorValue; set => colorValue = value; }
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();
        public virtual Texture mainTexture => null;

        /// <summary>Fades the renderer's alpha (not the colour) over the duration.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var cr = canvasRenderer;
            // ignoreTimeScale is ignored here, so the tween runs on DOTween's default, time-scaled
            // update. Unity fades on unscaled time when it is true.
            DOTween.To(() => cr.alpha, a => cr.alpha = a, alpha, duration).SetEase(Ease.Linear).SetTarget(this);
        }

        /// <summary>
        /// An Image gets the size of its sprite's whole texture here. Unity's Image uses the
        /// sprite's own rect, which is smaller for a sprite cut from an atlas.
        /// </summary>
        public virtual void SetNativeSize()
        {
            if (mainTexture != null) rectTransform.sizeDelta = new Vector2(mainTexture.width, mainTexture.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public override Texture mainTexture => texture;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public override Texture mainTexture => sprite?.texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        float valueField;

        /// <summary>Clamped to the range; a change is reported to onValueChanged.</summary>
        public float value
        {
            get => valueField;
            set
            {
                var v = Math.Clamp(value, minValue, maxValue);
                if (v == valueField) return;
                valueField = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool on;

        /// <summary>Turning one toggle of a group on turns the others off, each reporting its change.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (value && group != null)
                    foreach (var other in Engine.gameObjects.SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == group && t != this && t.on).ToList())
                        other.isOn = false;
                onValueChanged.Invoke(on);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!on || group == null) isOn = !on;
        }
    }

    public class ToggleGroup : Behaviour { }

    public abstract class LayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
    }

    /// <summary>Lays out its active children once a frame: cell size, grid position, constraint.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;

        internal void Layout()
        {
            var kids = transform.children.Where(t => t.gameObject.activeSelf && t is RectTransform).Cast<RectTransform>().ToList();
            if (kids.Count == 0) return;
            var width = ((RectTransform)transform).rect.width;
            int columns = constraint switch
            {
                Constraint.FixedColumnCount => constraintCount,
                Constraint.FixedRowCount => (kids.Count + constraintCount - 1) / constraintCount,
                _ => Math.Max(1, (int)((width - padding.left - padding.right + spacing.x + 0.001f) / (cellSize.x + spacing.x)))
            };
            for (int i = 0; i < kids.Count; i++)
            {
                var k = kids[i];
                k.anchorMin = k.anchorMax = new Vector2(0, 1);
                k.sizeDelta = cellSize;
                float x = padding.left + i % columns * (cellSize.x + spacing.x), y = padding.top + i / columns * (cellSize.y + spacing.y);
                k.anchoredPosition = new Vector2(x + k.pivot.x * cellSize.x, -(y + (1 - k.pivot.y) * cellSize.y));
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public RectTransform content;
        public MovementType movementType = MovementType.Clamped;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Persistent listeners (target and method, as wired in the editor) run first, then runtime ones.</summary>
    public abstract class UnityEventBase
    {
        internal List<(Object target, string method)> persistent = new List<(Object, string)>();

        /// <summary>Wires a listener as the editor does; Instantiate points it at the copy.</summary>
        public void AddPersistentListener(Object target, string methodName) => persistent.Add((target, methodName));

        internal UnityEventBase CloneRemapped(Dictionary<Object, Object> map)
        {
            var e = (UnityEventBase)MemberwiseClone();
            e.persistent = persistent.Select(p => (map.TryGetValue(p.target, out var m) ? m : p.target, p.method)).ToList();
            e.ClearRuntime();
            return e;
        }

        protected abstract void ClearRuntime();

        protected void InvokePersistent(object[] args)
        {
            foreach (var (target, method) in persistent.ToList())
            {
                if (!target) continue;
                var m = Engine.FindMethod(target.GetType(), method, args.Length) ?? Engine.FindMethod(target.GetType(), method, 0);
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        protected override void ClearRuntime() => calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var c in calls.ToList()) c();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        protected override void ClearRuntime() => calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var c in calls.ToList()) c(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    /// <summary>Raycasts the active graphics under a canvas, topmost first, and sends the click up from the hit.</summary>
    public static class EventSystem
    {
        internal static void Click(Vector2 point)
        {
            var order = new List<GameObject>();
            void walk(GameObject g)
            {
                if (!g.activeInHierarchy) return;
                order.Add(g);
                foreach (var c in g.transform.children.ToList()) walk(c.gameObject);
            }
            foreach (var root in Engine.Roots) walk(root);
            // Topmost here simply means last in hierarchy order across all roots. Unity's
            // raycaster also weighs each canvas's sort order and the drawing depth of its
            // graphics.
            var hit = order.AsEnumerable().Reverse().FirstOrDefault(g => g.GetComponents<UI.Graphic>().Any(gr =>
                gr.isActiveAndEnabled && gr.raycastTarget && gr.GetComponentInParent<Canvas>() != null
                && gr.rectTransform != null && gr.rectTransform.WorldRect.Contains(point) && PassesFilters(g, point)));
            if (hit == null) return;
            // A click here sends only pointer-up and then click. Unity first sends pointer-down
            // when the pointer is pressed, and sends click only if the press and release hit the
            // same object.
            var data = new PointerEventData { position = point };
            Engine.Safe(() => Handler<IPointerUpHandler>(hit)?.OnPointerUp(data));
            Engine.Safe(() => Handler<IPointerClickHandler>(hit)?.OnPointerClick(data));
        }

        static bool PassesFilters(GameObject g, Vector2 point)
        {
            for (var t = g.transform; t != null; t = t.parent)
                foreach (var f in t.GetComponents<ICanvasRaycastFilter>())
                    if ((!(f is Behaviour b) || b.isActiveAndEnabled) && !f.IsRaycastLocationValid(point, null)) return false;
            return true;
        }

        static T Handler<T>(GameObject g) where T : class
        {
            for (var t = g.transform; t != null; t = t.parent)
                foreach (var c in t.GetComponents<T>())
                    if (!(c is Behaviour b) || b.isActiveAndEnabled) return c;
            return null;
        }
    }
}
