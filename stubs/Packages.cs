// A plain stand-in for the Unity engine's scenes, UI, TextMesh Pro and input system: only the types and
// members that src/ and the example host call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        // The host's scene builders by scene name; scenes are engine assets and are not written as files.
        public static Dictionary<string, Action> builders = new();
        static string pending;

        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void LoadPending()
        {
            if (pending == null) { return; }
            string sceneName = pending;
            pending = null;
            Engine.objects.Where(o => !o.persistent).ToList().ForEach(Object.Destroy);
            builders[sceneName]();
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            pending = null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount = 1;
        public Transform rectTransform => transform;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public static class ButtonControl
    {
        public const float pressPoint = 0.5f;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputDevice { }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object value;
            public CallbackContext(object value) { this.value = value; }
            public T ReadValue<T>() => (T)value;
            public bool ReadValueAsButton() => (float)value >= Controls.ButtonControl.pressPoint;
        }
    }

    public class PlayerInput : MonoBehaviour
    {
        public string currentControlScheme;
        public bool neverAutoSwitchControlSchemes;
        public string currentActionMap = "";
        // Action maps by name, each holding its actions' handlers by name, as the host binds them.
        public Dictionary<string, Dictionary<string, Action<InputAction.CallbackContext>>> actionMaps = new();

        public void SwitchCurrentActionMap(string mapName) => currentActionMap = mapName;

        // Input from the host reaches a handler only when its action is in the current map.
        public bool Send(string action, object value)
        {
            if (!actionMaps.TryGetValue(currentActionMap, out var map) || !map.TryGetValue(action, out var handler)) { return false; }
            handler(new InputAction.CallbackContext(value));
            return true;
        }
    }

    public class PlayerInputManager : MonoBehaviour
    {
        public Func<GameObject> playerPrefab;
        public event Action<PlayerInput> onPlayerJoined;
        bool joining;

        public void EnableJoining() => joining = true;
        public void DisableJoining() => joining = false;

        // A new device pressed a button: refused (null) while joining is disabled.
        public PlayerInput JoinPlayer(string controlScheme)
        {
            if (!joining) { return null; }
            PlayerInput playerInput = playerPrefab().GetComponent<PlayerInput>();
            playerInput.currentControlScheme = controlScheme;
            onPlayerJoined?.Invoke(playerInput);
            return playerInput;
        }
    }
}
