// The start: builds the scene, runs frames at a fixed step and takes typed commands from standard input.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        public const float FrameStep = 1f / 30f;

        public static int Main(string[] args)
        {
            using GameServer.StandInServer server = StartServers();
            StandInHost.SceneBuilder = SceneBuilder.Build;
            StandInHost.LoadScene("Main");
            Run(1f);

            var commands = new Commands(Console.Out);
            string line;
            while (!StandInHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!commands.Run(line)) break;
            }
            return 0;
        }

        // Runs frames for that long, keeping pace with the clock as the engine's player does, so that the servers'
        // replies arrive in game time.
        public static void Run(float seconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 1; i <= frames; i++)
            {
                StandInHost.Step(FrameStep);
                int ahead = (int)(i * FrameStep * 1000f - clock.ElapsedMilliseconds);
                if (ahead > 0) System.Threading.Thread.Sleep(ahead);
            }
        }

        // Starts the stand-in game servers on a free loopback port, accepting the key pairs the settings name, and
        // points the settings' router and balancer at them.
        public static GameServer.StandInServer StartServers()
        {
            var keys = new System.Collections.Generic.Dictionary<string, string>();
            var configs = new System.Collections.Generic.List<ConnectionConfig> { GameConstants.RouterConfig };
            foreach (EServerInstanceType type in Enum.GetValues(typeof(EServerInstanceType))) configs.Add(GameConstants.GetConnectionConfig(type));
            foreach (ConnectionConfig config in configs)
                if (!string.IsNullOrEmpty(config.restApiKey)) keys[config.restApiKey] = config.restApiSecret;
            keys[GameConstants.RestApiKey] = GameConstants.RestApiSecretKey;

            GameServer.StandInServer server = GameServer.StandInServer.Start(0, keys);
            foreach (ConnectionConfig config in configs)
                if (config.restPort != 0) config.restPort = server.Port;
            return server;
        }
    }

    public class Commands
    {
        private readonly System.IO.TextWriter output;

        public Commands(System.IO.TextWriter output) { this.output = output; }

        // Runs one typed line; false when the session ends.
        public bool Run(string line)
        {
            string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0])
            {
                case "quit":
                    return false;
                case "show":
                    output.Write(Screen.Describe());
                    break;
                case "wait":
                    if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) { output.WriteLine("wait: seconds?"); break; }
                    Program.Run(seconds);
                    return true;
                case "tap":
                    Tap(argument);
                    break;
                case "type":
                    string[] nameText = argument.Split(' ', 2);
                    InputField field = Screen.FindInputField(nameText[0]);
                    if (field == null) output.WriteLine("nothing to type into: " + nameText[0]);
                    else field.Type(nameText.Length > 1 ? nameText[1] : string.Empty);
                    break;
                case "drag":
                    Drag(argument.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                    return true;
                case "touch":
                    string[] xy = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) { output.WriteLine("touch: X Y?"); break; }
                    StandInHost.Touch(TapFinger, new Vector2(x, y), TouchPhase.Began);
                    StandInHost.Step(Program.FrameStep);
                    StandInHost.Touch(TapFinger, new Vector2(x, y), TouchPhase.Ended);
                    Program.Run(2 * Program.FrameStep);
                    return true;
                case "key":
                    if (!Enum.TryParse(argument, true, out KeyCode key)) { output.WriteLine("key: unknown key " + argument); break; }
                    StandInHost.PressKey(key);
                    Program.Run(2 * Program.FrameStep);
                    return true;
                default:
                    output.WriteLine("unknown command: " + parts[0] + " (show, tap NAME|PATH, type NAME|PATH TEXT, wait SECONDS, key NAME, quit)");
                    break;
            }
            StandInHost.Step(Program.FrameStep);
            return true;
        }

        private const int DragFinger = 0, TapFinger = 1;

        // A finger held on the named control: it begins at the control's point on the screen (through the camera above
        // it), moves by DX, DY pixels over the first quarter of the time, stays, and lifts when the time is up.
        private void Drag(string[] args)
        {
            if (args.Length != 4 || !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                || !float.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy)
                || !float.TryParse(args[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                output.WriteLine("drag: NAME DX DY SECONDS?");
                return;
            }
            GameObject control = Screen.FindObject(args[0]);
            Camera camera = control != null ? control.GetComponentInParent<Camera>() ?? Camera.main : null;
            if (camera == null) { output.WriteLine("nothing to drag: " + args[0]); return; }
            Vector2 start = camera.WorldToScreenPoint(control.transform.position);
            // A UI control that takes pointer events (an ability's button) takes the finger, as the event system gives it
            // the touches on it: its press, drag and release; other controls read the touches.
            var pointer = Handler<IPointerDownHandler>(control) != null ? new PointerEventData(EventSystem.current) { pointerId = DragFinger, position = start } : null;
            Handler<IPointerDownHandler>(control)?.OnPointerDown(pointer);
            int frames = Math.Max(2, (int)Math.Round(seconds / Program.FrameStep));
            for (int i = 0; i <= frames; i++)
            {
                float moved = Math.Min(1f, i / (frames * 0.25f));
                TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : TouchPhase.Moved;
                Vector2 position = start + new Vector2(dx, dy) * moved;
                if (pointer == null) StandInHost.Touch(DragFinger, position, phase);
                else if (position != pointer.position)
                {
                    if (pointer.position == start) Handler<IBeginDragHandler>(control)?.OnBeginDrag(pointer);
                    pointer.delta = position - pointer.position;
                    pointer.position = position;
                    Handler<IDragHandler>(control)?.OnDrag(pointer);
                }
                Program.Run(Program.FrameStep);
            }
            if (pointer != null)
            {
                Handler<IPointerUpHandler>(control)?.OnPointerUp(pointer);
                if (pointer.position != start) Handler<IEndDragHandler>(control)?.OnEndDrag(pointer);
            }
            Program.Run(Program.FrameStep);
        }

        // The first handler of a pointer's event at the object or above it, as the event system looks for one.
        private static T Handler<T>(GameObject target) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled)) return handler;
            return null;
        }

        // Clicks as the toolkit's input would: a Unity UI button gets the pointer click, an NGUI button's object the
        // OnClick message (its UIButton runs the onClick delegates; other scripts there get it too).
        private void Tap(string name)
        {
            GameObject button = Screen.FindButton(name);
            if (button == null) { output.WriteLine("nothing to tap: " + name); return; }
            if (!Screen.IsButtonEnabled(button)) { output.WriteLine("disabled: " + name); return; }
            // A UI control above it that takes pointer events (an ability's button) gets the press and the release.
            var pointer = new PointerEventData(EventSystem.current) { pointerId = TapFinger, position = Vector2.zero };
            Handler<IPointerDownHandler>(button)?.OnPointerDown(pointer);
            Handler<IPointerUpHandler>(button)?.OnPointerUp(pointer);
            if (button.GetComponent<Button>() is Button b && b.enabled) b.OnPointerClick(new PointerEventData(EventSystem.current));
            else button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
}
