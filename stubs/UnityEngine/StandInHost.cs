// Stand-in for the Unity engine's player loop as seen from outside: the host (or a test) runs frames, loads scenes and
// injects input through this one class.
using System;

namespace UnityEngine
{
    public static class StandInHost
    {
        // Builds a scene's objects; called when the host loads a scene and whenever the game reloads one.
        public static Action<string> SceneBuilder
        {
            get { return Engine.sceneBuilder; }
            set { Engine.sceneBuilder = value; }
        }

        public static void LoadScene(string name) => Engine.LoadScene(name);

        public static void Step(float deltaTime) => Engine.Step(deltaTime);

        // Runs frames of the given step until the time has passed.
        public static void Run(float seconds, float deltaTime)
        {
            for (float t = 0f; t < seconds - 1e-6f; t += deltaTime) Engine.Step(deltaTime);
        }

        public static void PressKey(KeyCode key) => Input.QueueKey(key);

        public static void Touch(int fingerId, Vector2 position, TouchPhase phase) =>
            Input.QueueTouch(new UnityEngine.Touch { fingerId = fingerId, position = position, phase = phase, tapCount = 1 });

        public static bool QuitRequested => Application.quitRequested;

        // Destroys every object and forgets loaded resources: a fresh start.
        public static void Reset()
        {
            Engine.Reset();
            Resources.Reset();
        }
    }
}
