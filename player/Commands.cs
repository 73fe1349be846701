// The player's typed commands: wait, click, slide, toggle, call, show and quit.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
    public static class Commands
    {
        /// <summary>Prints and runs one command; false once the player should stop.</summary>
        public static bool Run(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            Engine.Output.WriteLine("> " + line.Trim());
            float number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            try
            {
                switch (words[0])
                {
                    case "quit": return false;
                    case "wait": Engine.Wait(number(1)); break;
                    case "click" when words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var x):
                        Engine.Click(new Vector2(x, number(2)));
                        break;
                    case "click": Engine.Click(Centre(Active(words[1]))); break;
                    case "slide":
                        var slider = Active(words[1]).GetComponent<Slider>();
                        slider.value = number(2);
                        foreach (var h in slider.GetComponents<IPointerUpHandler>()) h.OnPointerUp(new PointerEventData());
                        Engine.Frame();
                        break;
                    case "toggle":
                        Active(words[1]).GetComponent<Toggle>().isOn = true;
                        Engine.Frame();
                        break;
                    case "call": Call(words[1], words[2], words.Skip(3).ToArray()); break;
                    case "show": Show(words.Length > 1 ? Active(words[1]).transform : null); break;
                    default: Engine.Output.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is MissingMethodException)
            {
                Engine.Output.WriteLine(e.Message);
            }
            return !Engine.QuitRequested;
        }

        /// <summary>The topmost (last made) active object of that name.</summary>
        static GameObject Named(string name) => Object.FindObjectsOfType<Transform>().LastOrDefault(t => t.name == name)?.gameObject;

        static GameObject Active(string name) => Named(name) ?? throw new ArgumentException("no active object " + name);

        static Vector2 Centre(GameObject g)
        {
            var rt = (RectTransform)g.transform;
            var r = rt.rect;
            return rt.TransformPoint(r.center);
        }

        /// <summary>Runs a public method, or one marked [Button], of a component on the object (or of a shared asset).</summary>
        static void Call(string name, string method, string[] args)
        {
            var targets = name == Scenes.gameSo.name ? new object[] { Scenes.gameSo }
                : (Named(name) ?? Engine.AllObjects.LastOrDefault(g => g.name == name)
                   ?? throw new ArgumentException("no object " + name)).GetComponents<Component>();
            foreach (var target in targets)
            {
                var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= args.Length
                        && x.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue)
                        && (x.IsPublic || x.IsDefined(typeof(ButtonAttribute))));
                if (m == null) continue;
                var values = m.GetParameters().Select((p, i) => i >= args.Length ? p.DefaultValue
                    : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i], true)
                    : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                Engine.Safe(() => m.Invoke(target, values));
                Engine.Frame();
                return;
            }
            throw new MissingMethodException("no method " + method + " on " + name);
        }

        /// <summary>The active hierarchy: names, texts, colours that aren't opaque white, clips playing.</summary>
        static void Show(Transform from)
        {
            void print(Transform t, int depth)
            {
                if (!t.gameObject.activeInHierarchy) return;
                var line = new string(' ', depth * 2) + t.name;
                var text = t.GetComponent<TextMeshProUGUI>();
                if (text != null) line += " \"" + text.text.Replace("\n", "\\n") + "\"";
                if (t.GetComponent<RawImage>()?.texture is Texture texture) line += " [" + texture.name + "]";
                var graphic = t.GetComponent<Graphic>();
                if (graphic != null)
                {
                    var c = graphic.color;
                    c.a *= graphic.canvasRenderer.GetAlpha();
                    if (c != Color.white) line += " " + c;
                }
                foreach (var source in t.GetComponents<AudioSource>().Where(s => s.isPlaying))
                    line += " playing " + source.clip.name;
                Engine.Output.WriteLine(line);
                foreach (Transform child in t) print(child, depth + 1);
            }
            if (from != null) print(from, 0);
            else foreach (var root in Engine.Roots) print(root.transform, 0);
        }
    }
}
