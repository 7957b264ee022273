// Stand-in for the Unity player: the user's hand. Reads commands line by line and plays them on the running scene:
// frames N | wait SECONDS | tree [PATH] | click PATH | drag PATH DX [DY] | toggle PATH on|off | type PATH TEXT | set PATH VALUE |
// key KEYCODE | gui [LABEL] | send OBJECT METHOD [ARG] | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace UnityPlayer
{
    public static class Commands
    {
        public static int Run(TextReader input)
        {
            string line;
            while (!PlayerLoop.QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                try
                {
                    Execute(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e);
                }
            }
            if (!PlayerLoop.QuitRequested)
                Application.Quit();
            // Destroys asked for while quitting happen in the next frame; then the player closes and every object left
            // gets OnDisable and OnDestroy.
            PlayerLoop.RunFrame();
            PlayerLoop.Reset();
            return 0;
        }

        static void Execute(string line)
        {
            string rest;
            string command = NextToken(line, out rest).ToLowerInvariant();
            switch (command)
            {
                case "frames":
                {
                    int n;
                    if (!int.TryParse(rest.Trim(), out n) || n < 0)
                    {
                        Console.WriteLine("error: frames needs a number of frames");
                        return;
                    }
                    for (int i = 0; i < n && !PlayerLoop.QuitRequested; i++)
                        PlayerLoop.RunFrame();
                    return;
                }
                case "wait":
                {
                    // Devices (the sensor hub, the radar, the web service) answer in real time: frames at their pace.
                    double seconds;
                    if (!double.TryParse(rest.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                    {
                        Console.WriteLine("error: wait needs a number of seconds");
                        return;
                    }
                    DateTime end = DateTime.Now.AddSeconds(seconds);
                    while (DateTime.Now < end && !PlayerLoop.QuitRequested)
                    {
                        PlayerLoop.RunFrame();
                        // Frames here are spaced by sleeping one FixedStep after each one,
                        // whatever the frame itself took, rather than by a real player's own frame
                        // rate; each frame's run time adds to that sleep, so a wait holds fewer
                        // frames than seconds divided by FixedStep.
                        System.Threading.Thread.Sleep((int)(PlayerLoop.FixedStep * 1000));
                    }
                    return;
                }
                case "tree":
                    Tree(rest);
                    return;
                case "click":
                    Click(rest);
                    return;
                case "drag":
                    Drag(rest);
                    return;
                case "toggle":
                    SetToggle(rest);
                    return;
                case "type":
                    Type(rest);
                    return;
                case "set":
                    Set(rest);
                    return;
                case "key":
                {
                    KeyCode key;
                    if (!Enum.TryParse(rest.Trim(), true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
                    {
                        Console.WriteLine("error: unknown key '" + rest.Trim() + "'");
                        return;
                    }
                    InputQueue.Press(key);
                    PlayerLoop.RunFrame();
                    return;
                }
                case "gui":
                    Gui(rest);
                    return;
                case "send":
                    Send(rest);
                    return;
                case "quit":
                    Application.Quit();
                    return;
                default:
                    Console.WriteLine("error: unknown command '" + command + "' (frames N, wait SECONDS, tree [PATH], click PATH, drag PATH DX [DY], toggle PATH on|off, type PATH TEXT, set PATH VALUE, key KEYCODE, gui [LABEL], send OBJECT METHOD [ARG], quit)");
                    return;
            }
        }

        // A word, or a "quoted phrase" (paths may hold spaces); rest is what follows it.
        static string NextToken(string text, out string rest)
        {
            text = text.TrimStart();
            int end;
            string token;
            if (text.StartsWith("\""))
            {
                end = text.IndexOf('"', 1);
                if (end < 0)
                    end = text.Length;
                token = text.Substring(1, end - 1);
                end = Math.Min(end + 1, text.Length);
            }
            else
            {
                end = 0;
                while (end < text.Length && !char.IsWhiteSpace(text[end]))
                    end++;
                token = text.Substring(0, end);
            }
            rest = text.Substring(end);
            return token;
        }

        // Looks the path up by name without creating anything (a placeholder's Find would): its first name is a root,
        // or else the first object of that name below one (a window inside the UI root).
        static GameObject Find(string path)
        {
            string[] names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0)
                return null;
            Transform current = null;
            List<Transform> level = new List<Transform>();
            foreach (GameObject root in SceneRoots.Get())
                level.Add(root.transform);
            while (current == null && level.Count > 0)
            {
                current = level.Find(t => t.name == names[0]);
                List<Transform> next = new List<Transform>();
                foreach (Transform t in level)
                {
                    for (int c = 0; c < t.childCount; c++)
                        next.Add(t.GetChild(c));
                }
                level = next;
            }
            for (int i = 1; i < names.Length && current != null; i++)
            {
                Transform next = null;
                for (int c = 0; c < current.childCount && next == null; c++)
                {
                    if (current.GetChild(c).name == names[i])
                        next = current.GetChild(c);
                }
                current = next;
            }
            return current != null ? current.gameObject : null;
        }

        static GameObject FindOrReport(string path)
        {
            GameObject go = Find(path);
            if (go == null)
                Console.WriteLine("error: nothing at '" + path + "'");
            return go;
        }

        // Components as they are, without a placeholder's GetComponent adding one.
        static T Get<T>(GameObject go) where T : Component
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                T t = c as T;
                if (t != null)
                    return t;
            }
            return null;
        }

        static bool Reachable(GameObject go, string path)
        {
            if (!go.activeInHierarchy)
            {
                Console.WriteLine("error: '" + path + "' is not active");
                return false;
            }
            // The engine's raycaster passes over a graphic turned edge-on or away from the screen.
            if ((go.transform.rotation * Vector3.forward).z > 0.001f)
                return true;
            Console.WriteLine("error: '" + path + "' is turned away from the screen");
            return false;
        }

        static void Tree(string rest)
        {
            string path = NextToken(rest, out rest);
            if (path.Length == 0)
            {
                foreach (GameObject root in SceneRoots.Get())
                    Print(root.transform, 0);
                return;
            }
            GameObject go = FindOrReport(path);
            if (go != null)
                Print(go.transform, 0);
        }

        static void Print(Transform t, int depth)
        {
            GameObject go = t.gameObject;
            StringBuilder sb = new StringBuilder();
            sb.Append(' ', depth * 2).Append(go.name).Append(go.activeSelf ? " [on]" : " [off]");
            Text text = Get<Text>(go);
            if (text != null)
                sb.Append(" Text=").Append(Quote(text.text));
            Toggle toggle = Get<Toggle>(go);
            if (toggle != null)
                sb.Append(" Toggle=").Append(toggle.isOn ? "on" : "off");
            InputField field = Get<InputField>(go);
            if (field != null)
                sb.Append(" InputField=").Append(Quote(field.text));
            Slider slider = Get<Slider>(go);
            if (slider != null)
                sb.Append(" Slider=").Append(slider.value.ToString("0.###", CultureInfo.InvariantCulture));
            Console.WriteLine(sb.ToString());
            for (int i = 0; i < t.childCount; i++)
                Print(t.GetChild(i), depth + 1);
        }

        static string Quote(string s)
        {
            return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
        }

        static void Click(string rest)
        {
            string path = NextToken(rest, out rest);
            GameObject go = FindOrReport(path);
            if (go == null || !Reachable(go, path))
                return;
            Button button = Get<Button>(go);
            if (button != null && !button.IsInteractable())
            {
                Console.WriteLine("error: button '" + path + "' is not interactable");
                return;
            }
            if (UIEvents.Click(go) == null)
                Console.WriteLine("error: nothing at '" + path + "' takes a click");
        }

        // A drag with the left button from the object's position, DX (and DY) screen pixels away.
        static void Drag(string rest)
        {
            string path = NextToken(rest, out rest);
            string dx = NextToken(rest, out rest);
            string dy = NextToken(rest, out rest);
            Vector2 delta;
            if (!float.TryParse(dx, NumberStyles.Float, CultureInfo.InvariantCulture, out delta.x)
                || !float.TryParse(dy.Length == 0 ? "0" : dy, NumberStyles.Float, CultureInfo.InvariantCulture, out delta.y))
            {
                Console.WriteLine("error: drag needs DX [DY] in pixels");
                return;
            }
            GameObject go = FindOrReport(path);
            if (go == null || !Reachable(go, path))
                return;
            if (UIEvents.Drag(go, delta) == null)
                Console.WriteLine("error: nothing at '" + path + "' takes a drag");
        }

        static void SetToggle(string rest)
        {
            string path = NextToken(rest, out rest);
            string state = rest.Trim().ToLowerInvariant();
            if (state != "on" && state != "off")
            {
                Console.WriteLine("error: toggle needs on or off");
                return;
            }
            GameObject go = FindOrReport(path);
            if (go == null || !Reachable(go, path))
                return;
            Toggle toggle = Get<Toggle>(go);
            if (toggle == null)
            {
                Console.WriteLine("error: no Toggle at '" + path + "'");
                return;
            }
            bool on = state == "on";
            if (toggle.isOn == on)
                return;
            if (!toggle.IsInteractable())
            {
                Console.WriteLine("error: toggle '" + path + "' is not interactable");
                return;
            }
            // A user switches a toggle by clicking it, so its other click handlers hear it too.
            UIEvents.Click(go);
            if (toggle.isOn != on)
                Console.WriteLine("toggle '" + path + "' stays " + (toggle.isOn ? "on" : "off"));
        }

        // A user drags a Slider to a value or picks a Dropdown's option by its index.
        static void Set(string rest)
        {
            string path = NextToken(rest, out rest);
            float value;
            if (!float.TryParse(rest.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                Console.WriteLine("error: set needs a number");
                return;
            }
            GameObject go = FindOrReport(path);
            if (go == null || !Reachable(go, path))
                return;
            Slider slider = Get<Slider>(go);
            Dropdown dropdown = Get<Dropdown>(go);
            Selectable target = (Selectable)slider ?? dropdown;
            if (target == null)
            {
                Console.WriteLine("error: no Slider or Dropdown at '" + path + "'");
                return;
            }
            if (!target.IsInteractable())
            {
                Console.WriteLine("error: '" + path + "' is not interactable");
                return;
            }
            if (slider != null)
                slider.value = value;
            else
                dropdown.value = (int)value;
        }

        // No label: prints what the last frame's OnGUI drew. A label: presses that OnGUI button and runs the frame
        // that sees it.
        static void Gui(string rest)
        {
            string label = rest.Trim();
            if (label.Length == 0)
            {
                foreach (string drawn in GUIInput.Drawn)
                    Console.WriteLine(drawn);
                return;
            }
            label = Unquote(label);
            GUIInput.Press(label);
            PlayerLoop.RunFrame();
            if (!GUIInput.Drawn.Contains("button " + label))
                Console.WriteLine("error: no GUI button '" + label + "'");
        }

        // What a web page hosting the player does: SendMessage to an active object found by name, with one argument or none.
        static void Send(string rest)
        {
            string name = NextToken(rest, out rest);
            string method = NextToken(rest, out rest);
            string argument = NextToken(rest, out rest);
            GameObject go = GameObject.Find(name);
            if (go == null || method.Length == 0)
                Console.WriteLine("error: send needs an active object's name and a method");
            else if (argument.Length == 0)
                go.SendMessage(method);
            else
                go.SendMessage(method, argument);
        }

        // A "quoted phrase" keeps its spaces; the quotes go.
        static string Unquote(string text)
        {
            text = text.Trim();
            return text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
        }

        static void Type(string rest)
        {
            string path = NextToken(rest, out rest);
            string text = Unquote(rest);
            GameObject go = FindOrReport(path);
            if (go == null || !Reachable(go, path))
                return;
            InputField field = Get<InputField>(go);
            if (field == null)
            {
                Console.WriteLine("error: no InputField at '" + path + "'");
                return;
            }
            if (!field.IsInteractable())
            {
                Console.WriteLine("error: input field '" + path + "' is not interactable");
                return;
            }
            EventSystem es = EventSystem.current;
            if (es != null)
                es.SetSelectedGameObject(go, new BaseEventData(es));
            field.ActivateInputField();
            // The whole text goes in with one assignment rather than a character at a time, as a
            // user's typing would enter it.
            field.text = text;
            field.DeactivateInputField();
        }
    }
}
