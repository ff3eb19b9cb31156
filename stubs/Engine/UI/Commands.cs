// Stand-in for the player's hands (no Unity counterpart): typed commands that click, type, slide, drag, tap, swipe, shake and read the UI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Commands
    {
        const int SettleFrames = 5, MoveSteps = 5;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void RunScript(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                var t = line.Trim();
                if (t.Length == 0 || t.StartsWith("#")) continue;
                output.WriteLine(Execute(t));
                output.Flush();
                if (t == "quit" || Simulation.QuitRequested) break;
            }
        }

        public static string Execute(string line)
        {
            line = (line ?? "").Trim();
            int sp = line.IndexOf(' ');
            string verb = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            try
            {
                string result;
                switch (verb)
                {
                    case "click": result = Click(rest); break;
                    case "type": result = Type(rest); break;
                    case "slide": result = Slide(rest); break;
                    case "toggle": result = Toggle(rest); break;
                    case "drag": result = Drag(rest); break;
                    case "tap": { var n = Numbers(rest, 2); result = Gesture(new Vector2(n[0], n[1]), new Vector2(n[0], n[1]), "tapped"); break; }
                    case "swipe": { var n = Numbers(rest, 4); result = Gesture(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]), "swiped"); break; }
                    case "shake": result = Shake(); break;
                    // Unity reports the Android back button as KeyCode.Escape, so an Escape key
                    // press stands in for it.
                    case "back": Input.SimulateKey(KeyCode.Escape); Simulation.Frame(); result = "back"; break;
                    case "wait": { var s = Numbers(rest, 1)[0]; Simulation.Run(s); return "waited " + s.ToString(Inv) + " s"; }
                    case "show": return Show();
                    case "quit": Application.Quit(); return "bye";
                    default: return "unknown command: " + verb + " (click, type, slide, toggle, drag, tap, swipe, shake, back, wait, show, quit)";
                }
                Simulation.Run(SettleFrames * Simulation.FrameTime);
                return result;
            }
            catch (FormatException e) { return "bad arguments: " + e.Message; }
            catch (Exception e) { Debug.LogException(e); return "error: " + e.Message; }
        }

        static float[] Numbers(string s, int count)
        {
            var parts = s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != count) throw new FormatException("expected " + count + " number(s)");
            return parts.Select(p => float.Parse(p, NumberStyles.Float, Inv)).ToArray();
        }

        // Object at a path from its scene root, e.g. "UI Root/Canvas/UIHomePanel(Clone)/btn_menu".
        public static GameObject Find(string path)
        {
            path = path.Trim().Trim('"').Trim('/');
            if (path.Length == 0) return null;
            int slash = path.IndexOf('/');
            string root = slash < 0 ? path : path.Substring(0, slash), rest = slash < 0 ? null : path.Substring(slash + 1);
            foreach (var go in Simulation.Roots())
            {
                if (go.name != root) continue;
                if (rest == null) return go;
                var t = go.transform.Find(rest) ?? Walk(go.transform, rest.Split('/'), 0);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // A path part "Name#2" is the second child named Name (same-named siblings, e.g. list rows from a pool); a child's
        // name may itself hold slashes (e.g. an object named after its prefab path): the longest run of parts naming a child wins.
        static Transform Walk(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t;
            for (int j = parts.Length; j > i; j--)
            {
                var name = string.Join("/", parts, i, j - i); int n = 1, h = name.LastIndexOf('#');
                if (h > 0 && int.TryParse(name.Substring(h + 1), out var k)) { n = k; name = name.Substring(0, h); }
                var c = t.Cast<Transform>().Where(x => x != null && x.name == name).Skip(n - 1).FirstOrDefault();
                if (c != null && Walk(c, parts, j) is Transform r) return r;
            }
            return null;
        }

        // Splits "PATH ARGS" where the path may hold spaces: the longest leading run of words naming an object wins.
        static GameObject FindWithArgs(string s, int trailing, out string args)
        {
            args = "";
            s = s.Trim();
            if (s.StartsWith("\""))
            {
                int q = s.IndexOf('"', 1);
                if (q > 0) { args = s.Substring(q + 1).Trim(); return Find(s.Substring(1, q - 1)); }
            }
            var words = s.Split(' ');
            int max = trailing >= 0 ? words.Length - trailing : words.Length;
            for (int n = max; n >= 1; n--)
            {
                if (trailing >= 0 && n != max) break;
                var go = Find(string.Join(" ", words, 0, n));
                if (go != null) { args = string.Join(" ", words, n, words.Length - n); return go; }
            }
            return null;
        }

        static string Missing(string path) { return "not found: " + path + " (paths start at a scene root; `show` lists the UI)"; }

        static string Usable(GameObject go, string path, Selectable sel)
        {
            if (!go.activeInHierarchy) return "inactive: " + path;
            if (sel != null && (!sel.isActiveAndEnabled || !sel.IsInteractable())) return "not interactable: " + path;
            if (!GraphicRaycaster.Reachable(go.transform, out _, out _)) return "blocked (raycasts off above it): " + path;
            return null;
        }

        static Vector2 Center(GameObject go)
        {
            var rt = go.transform as RectTransform;
            var r = rt != null ? RectTransformUtility.ScreenRect(rt) : new Rect(0, 0, 0, 0);
            return r.width > 0 || r.height > 0 ? r.center : new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        static string Click(string path)
        {
            var go = Find(path);
            if (go == null) return Missing(path);
            var handler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (handler == null) return "nothing to click on " + path + " (no Button, Toggle or click handler)";
            var bad = Usable(go, path, handler.GetComponent<Selectable>());
            if (bad != null) return bad;
            var pos = Center(go);
            EventSystem.manualPointer = true;
            try
            {
                // The press is aimed straight at the target instead of hit-testing pos, so an
                // object drawn over it does not catch the click as it would for a real tap; tap
                // and swipe hit-test the point instead.
                EventSystem.Press(go, new RaycastResult { gameObject = go }, pos);
                Simulation.Frame();
                EventSystem.Release(pos, go);
                Simulation.Frame();
            }
            finally { EventSystem.manualPointer = false; }
            var t = handler.GetComponent<UI.Toggle>();
            return "clicked " + path + (handler != go ? " (handled by " + Path(handler.transform) + ")" : "") + (t != null ? " (toggle " + (t.isOn ? "on" : "off") + ")" : "");
        }

        static string Type(string s)
        {
            string text;
            var go = FindWithArgs(s, -1, out text);
            if (go == null) return Missing(s);
            var f = go.GetComponent<InputField>();
            if (f == null) return "no InputField on " + Path(go.transform);
            var bad = Usable(go, Path(go.transform), f);
            if (bad != null) return bad;
            f.ActivateInputField();
            // The whole text arrives in one assignment, not key by key as a player types, so code
            // that reacts to each keystroke sees a single change.
            f.text = text;
            f.EndEdit();
            return "typed into " + Path(go.transform) + ": \"" + f.text + "\"";
        }

        static string Slide(string s)
        {
            string arg;
            var go = FindWithArgs(s, 1, out arg);
            if (go == null) return Missing(s);
            float v = float.Parse(arg, NumberStyles.Float, Inv);
            var sel = go.GetComponent<Selectable>();
            var bad = Usable(go, Path(go.transform), sel);
            if (bad != null) return bad;
            // The value jumps straight to v instead of passing through the values a dragged handle
            // would cross; the scrollbar branch below does the same.
            if (sel is Slider sl) { sl.value = v; return "slider " + Path(go.transform) + " = " + sl.value.ToString(Inv); }
            if (sel is Scrollbar sb) { sb.value = v; return "scrollbar " + Path(go.transform) + " = " + sb.value.ToString(Inv); }
            if (sel is Dropdown dd) { dd.value = (int)v; return "dropdown " + Path(go.transform) + " = " + dd.value + (dd.options.Count > dd.value ? " (" + dd.options[dd.value].text + ")" : ""); }
            return "no Slider, Scrollbar or Dropdown on " + Path(go.transform);
        }

        static string Toggle(string path)
        {
            var go = Find(path);
            if (go == null) return Missing(path);
            var t = go.GetComponent<UI.Toggle>();
            if (t == null) return "no Toggle on " + path;
            var bad = Usable(go, path, t);
            if (bad != null) return bad;
            // The toggle flips by setting isOn, with no pointer press or click event, unlike the
            // click command.
            t.isOn = !t.isOn;
            return "toggle " + path + " " + (t.isOn ? "on" : "off");
        }

        static string Drag(string s)
        {
            string arg;
            var go = FindWithArgs(s, 2, out arg);
            if (go == null) return Missing(s);
            var d = Numbers(arg, 2);
            var path = Path(go.transform);
            var bad = Usable(go, path, null);
            if (bad != null) return bad;
            var from = Center(go);
            var to = from + new Vector2(d[0], d[1]);
            EventSystem.manualPointer = true;
            GameObject over;
            try
            {
                Input.SimulateMouseDown(from);
                Input.BeginFrame(); // the pointer-down handlers see the mouse already down at `from`, as in Unity
                EventSystem.Press(go, new RaycastResult { gameObject = go }, from);
                Simulation.Frame();
                for (int i = 1; i <= MoveSteps; i++)
                {
                    var p = Vector2.Lerp(from, to, i / (float)MoveSteps);
                    Input.SimulateMouseMove(p);
                    EventSystem.Move(p);
                    Simulation.Frame();
                }
                Input.SimulateMouseUp(to);
                over = EventSystem.HitAt(to, out _);
                EventSystem.Release(to, over);
                Simulation.Frame();
            }
            finally { EventSystem.manualPointer = false; }
            return "dragged " + path + " by (" + d[0].ToString(Inv) + ", " + d[1].ToString(Inv) + ")" + (over != null ? " onto " + Path(over.transform) : "");
        }

        // tap/swipe go through Input only: the game's scripts and the event system both read it.
        static string Gesture(Vector2 from, Vector2 to, string what)
        {
            Input.SimulateMouseDown(from);
            Simulation.Frame();
            if (from != to)
                for (int i = 1; i <= MoveSteps; i++) { Input.SimulateMouseMove(Vector2.Lerp(from, to, i / (float)MoveSteps)); Simulation.Frame(); }
            Input.SimulateMouseUp(to);
            Simulation.Frame();
            var under = EventSystem.HitAt(to, out _);
            return what + (under != null ? " (UI under the end point: " + Path(under.transform) + ")" : "");
        }

        static string Shake()
        {
            // Upward and downward jolts alternate over four frames, then the reading of a device
            // lying still face up, which Unity's Input.acceleration reports as about (0, 0, -1).
            for (int i = 0; i < 4; i++) { Input.SimulateAcceleration(new Vector3(0, i % 2 == 0 ? 1.5f : -1f, 0)); Simulation.Frame(); }
            Input.SimulateAcceleration(new Vector3(0, 0, -1f));
            return "shaken";
        }

        static string Path(Transform t)
        {
            var names = new List<string>();
            for (; t != null; t = t.parent) names.Add(t.name);
            names.Reverse();
            return string.Join("/", names);
        }

        static string Show()
        {
            var sb = new StringBuilder();
            var roots = Object.FindObjectsOfType<Canvas>().Where(c => c.isActiveAndEnabled && c.isRootCanvas)
                .OrderBy(c => c.sortingOrder).ThenBy(c => Path(c.transform), StringComparer.Ordinal);
            foreach (var c in roots) Node(c.transform, 0, sb, Path(c.transform));
            return sb.Length == 0 ? "(no active canvas)" : sb.ToString().TrimEnd('\n');
        }

        static void Node(Transform t, int depth, StringBuilder sb, string label)
        {
            var go = t.gameObject;
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(label);
            foreach (var c in go.GetComponents<Behaviour>())
            {
                if (c == null || !c.isActiveAndEnabled) continue;
                switch (c)
                {
                    case InputField f: sb.Append(" [input \"").Append(Esc(f.text)).Append("\"]"); break;
                    case Text x: if (go.GetComponentInParent<InputField>() == null || x.text.Length > 0) sb.Append(" \"").Append(Esc(x.text)).Append('"'); break;
                    case Button b: sb.Append(b.IsInteractable() ? " [button]" : " [button disabled]"); break;
                    case UI.Toggle tg: sb.Append(" [toggle ").Append(tg.isOn ? "on" : "off").Append(tg.IsInteractable() ? "]" : " disabled]"); break;
                    case Slider s: sb.Append(" [slider ").Append(s.value.ToString(Inv)).Append(']'); break;
                    case Dropdown d: sb.Append(" [dropdown ").Append(d.value).Append(']'); break;
                    case Image i: if (i.sprite != null) sb.Append(" <").Append(i.sprite.name).Append('>'); break;
                    case CanvasGroup g: if (g.alpha <= 0) sb.Append(" (alpha 0)"); break;
                }
            }
            sb.Append('\n');
            foreach (Transform ch in t) Node(ch, depth + 1, sb, ch.name);
        }

        static string Esc(string s) { return (s ?? "").Replace("\n", "\\n"); }
    }
}
