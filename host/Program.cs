// The start: builds the scene, runs frames at a fixed step and takes typed commands from standard input.
using System;
using System.Globalization;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public const float FrameStep = 1f / 30f;

        public static int Main(string[] args)
        {
            StandInHost.SceneBuilder = SceneBuilder.Build;
            StandInHost.LoadScene("Main");
            StandInHost.Run(1f, FrameStep);

            var commands = new Commands(Console.Out);
            string line;
            while (!StandInHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!commands.Run(line)) break;
            }
            return 0;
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
                    StandInHost.Run(seconds, Program.FrameStep);
                    return true;
                case "key":
                    if (!Enum.TryParse(argument, true, out KeyCode key)) { output.WriteLine("key: unknown key " + argument); break; }
                    StandInHost.PressKey(key);
                    StandInHost.Run(2 * Program.FrameStep, Program.FrameStep);
                    return true;
                default:
                    output.WriteLine("unknown command: " + parts[0] + " (show, wait SECONDS, key NAME, quit)");
                    break;
            }
            StandInHost.Step(Program.FrameStep);
            return true;
        }
    }
}
