// Stand-in for the Unity engine's static services: Time (simulated: a fixed step per frame),
// Application (scene loads at the end of the frame, URLs and quit printed), Debug, Screen,
// QualitySettings, Input and the event system (answering what the host typed), and the immediate
// mode GUI (drawing is recorded, not rendered; a button reports no click: nothing in the game
// opens the window that would draw one).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get { return time; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step;
            time = (float)(frameCount * (double)step);
        }

        internal static void Reset()
        {
            frameCount = 0;
            time = 0f;
            deltaTime = 0f;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Write(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Engine.Write("[warning] " + message);
        }

        public static void LogError(object message)
        {
            Engine.Write("[error] " + message);
        }

        /// A player build does not pause; the request is printed.
        public static void Break()
        {
            Engine.Write("[debug] pause requested (a player build does not pause)");
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static string persistentDataPath { get { return Engine.persistentDataPath; } }

        /// Takes effect at the end of the current frame.
        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name);
        }

        public static void OpenURL(string url)
        {
            Engine.Write("[url] " + url);
        }

        public static void Quit()
        {
            Engine.Write("[app] quit");
            Engine.quitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
        public static int antiAliasing = 2;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    /// Answers what the host typed for the coming frame.
    public static class Input
    {
        static List<Touch> s_touches = new List<Touch>();
        static HashSet<int> s_overUI = new HashSet<int>();
        static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static int touchCount { get { return s_touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keysDown.Contains(key);
        }

        /// Host side: a touch for the next frame; overUI says it lands on a UI element.
        public static void SimulateTouch(Touch touch, bool overUI)
        {
            s_touches.Add(touch);
            if (overUI)
                s_overUI.Add(touch.fingerId);
            else
                s_overUI.Remove(touch.fingerId);
        }

        /// Host side: a key pressed in the next frame.
        public static void SimulateKeyDown(KeyCode key)
        {
            s_keysDown.Add(key);
        }

        internal static bool IsOverUI(int fingerId)
        {
            return s_overUI.Contains(fingerId);
        }

        internal static void EndFrame()
        {
            s_touches.Clear();
            s_keysDown.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            s_overUI.Clear();
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static List<string> s_drawn = new List<string>();

        public static Color color = Color.white;
        public static int depth;

        /// What OnGUI drew in the last frame, one line an item.
        public static List<string> drawn { get; private set; }

        public static void DrawTexture(Rect position, Texture image)
        {
            // What reaches the screen: the texture's colour tinted by GUI.color.
            Color shown = color * ((Texture2D)image).GetPixel(0, 0);
            s_drawn.Add(string.Format("texture {0}x{1} colour {2}", position.width, position.height, shown));
        }

        public static void FocusWindow(int windowID)
        {
        }

        public static void BringWindowToFront(int windowID)
        {
        }

        internal static void Label(string text)
        {
            s_drawn.Add("label " + text);
        }

        internal static bool Button(string text)
        {
            s_drawn.Add("button " + text);
            return false;
        }

        internal static void Window(string title)
        {
            s_drawn.Add("window " + title);
        }

        internal static void BeginFrame()
        {
            s_drawn = new List<string>();
        }

        internal static void EndFrame()
        {
            drawn = s_drawn;
        }

        internal static void Reset()
        {
            s_drawn = new List<string>();
            drawn = s_drawn;
            color = Color.white;
        }
    }

    public static class GUILayout
    {
        /// A window draws its contents at once.
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            GUI.Window(text);
            func(id);
            return screenRect;
        }

        public static void BeginVertical()
        {
        }

        public static void EndVertical()
        {
        }

        public static void Label(string text)
        {
            GUI.Label(text);
        }

        public static bool Button(string text)
        {
            return GUI.Button(text);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// Says whether a touch lands on a UI element, as the host typed it.
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return Input.IsOverUI(pointerId);
        }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this)
                current = null;
        }
    }
}
