// The start: does the Unity player's part. Registers the scenes in build order, opens the first as pressing
// Play would, runs frames and plays the typed commands (see Run) as a player's mouse and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace CwtD.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            // Build order: one line per scene.
            SceneManager.RegisterScene("Persistent", Scenes.BuildPersistent);
            SceneManager.RegisterScene("SplashScreen", Scenes.BuildSplashScreen);
            SceneManager.RegisterScene("MainMenu", Scenes.BuildMainMenu);
            Scenes.RegisterMainScene();
            SceneManager.RegisterScene("CutsceneDeveloperMenu", Scenes.BuildCutsceneDeveloperMenu);
            SceneManager.RegisterScene("AITester", Scenes.BuildAITester);
            SceneManager.RegisterScene("PreAlphaMenu", Scenes.BuildPreAlphaMenu);
            SceneManager.RegisterScene("SampleScene", Scenes.BuildSampleScene);

            Engine.Play(args.Length > 0 ? args[0] : "Persistent");
            if (!Frames(1))
            {
                return 0;
            }
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Run(line.Trim()))
                {
                    break;
                }
            }
            return 0;
        }

        /// <summary>Plays one command; false when the run ends.</summary>
        private static bool Run(string line)
        {
            if (line == "" || line.StartsWith("#"))
            {
                return true;
            }
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string Rest(int from) => string.Join(" ", words.Skip(from));
            switch (words[0])
            {
                case "wait" when words.Length == 2 && float.TryParse(words[1], out float seconds):
                    return Frames((int)Math.Round(seconds * 60f));
                case "key" when words.Length == 2:
                    if (!Enum.TryParse(words[1], true, out KeyCode key))
                    {
                        Console.WriteLine($"No key named {words[1]}");
                        return true;
                    }
                    Input.PressKey(key);
                    return Frames(1);
                case "click" when words.Length == 2:
                    if (!PointAt(words[1]))
                    {
                        return true;
                    }
                    Input.SetMouseButton(0, true);
                    if (!Frames(1))
                    {
                        return false;
                    }
                    Input.SetMouseButton(0, false);
                    return Frames(1);
                case "hover" when words.Length == 2:
                    return !PointAt(words[1]) || Frames(1);
                case "mouse" when words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y):
                    Input.mousePosition = new Vector3(x, y, 0f);
                    return Frames(1);
                case "down":
                case "up":
                    Input.SetMouseButton(0, words[0] == "down");
                    return Frames(1);
                case "type" when words.Length >= 2:
                    TMP_InputField field = Find(words[1])?.GetComponent<TMP_InputField>();
                    if (field == null)
                    {
                        Console.WriteLine($"No input field named {words[1]}");
                        return true;
                    }
                    field.text = Rest(2);
                    return Frames(1);
                case "call" when words.Length >= 3:
                    Call(words[1], words[2], words.Length > 3 ? Rest(3) : null);
                    return Frames(1);
                case "show":
                    Show();
                    return true;
                case "quit":
                    return false;
                default:
                    Console.WriteLine($"Unknown command: {line}");
                    return true;
            }
        }

        /// <summary>Runs frames; false when the game asked to quit.</summary>
        private static bool Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame();
                if (Application.QuitRequested)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An object of a loaded scene by name: an active one first, else an inactive one. NAME#N is the
        /// Nth object so named in scene and hierarchy order (copies of one template share a name).
        /// </summary>
        private static GameObject Find(string name)
        {
            int hash = name.LastIndexOf('#');
            int nth = hash > 0 && int.TryParse(name.Substring(hash + 1), out int n) && n > 0 ? n : 0;
            GameObject found = nth > 0 ? null : GameObject.Find(name);
            if (found != null)
            {
                return found;
            }
            string plain = nth > 0 ? name.Substring(0, hash) : name;
            found = Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects())
                .SelectMany(root => root.GetComponentsInChildren<Transform>(true)).Where(t => t.name == plain)
                .Skip(Math.Max(nth - 1, 0)).FirstOrDefault()?.gameObject;
            if (found == null)
            {
                Console.WriteLine($"No object named {name}");
            }
            return found;
        }

        /// <summary>Puts the pointer on the centre of the object's collider, as seen through the Raycaster's camera.</summary>
        private static bool PointAt(string name)
        {
            GameObject target = Find(name);
            if (target == null)
            {
                return false;
            }
            BoxCollider box = target.GetComponent<BoxCollider>();
            if (box == null)
            {
                Console.WriteLine($"{name} has no collider");
                return false;
            }
            Vector3? point = ScreenPoint(target.transform.TransformPoint(box.center));
            if (point == null)
            {
                Console.WriteLine($"{name} is not in front of the camera");
                return false;
            }
            Input.mousePosition = point.Value;
            return true;
        }

        /// <summary>
        /// The screen pixel the Raycaster turns into a ray through the world point: the inverse of its
        /// cursor mapping (x scaled around the centre by the main camera's aspect over the real one's).
        /// </summary>
        private static Vector3? ScreenPoint(Vector3 world)
        {
            Raycaster raycaster = UnityEngine.Object.FindObjectOfType<Raycaster>();
            if (raycaster == null)
            {
                return null;
            }
            Camera real = Make.Get<Camera>(raycaster, "_realCamera");
            Camera main = Make.Get<Camera>(raycaster, "_mainCamera");
            Vector3 viewport = real.WorldToViewportPoint(world);
            if (viewport.z <= 0f)
            {
                return null;
            }
            float x = ((viewport.x - 0.5f) * real.aspect / main.aspect + 0.5f) * Screen.width;
            return new Vector3(x, viewport.y * Screen.height, 0f);
        }

        /// <summary>Calls a method by name on a component of the object, as an animation event, signal or UI button does.</summary>
        private static void Call(string name, string method, string argument)
        {
            GameObject target = Find(name);
            if (target == null)
            {
                return;
            }
            // "Type.Method" calls it on that component only.
            string[] typed = method.Split('.');
            method = typed[typed.Length - 1];
            foreach (Component component in target.GetComponents<Component>().Where(c => typed.Length == 1 || c.GetType().Name == typed[0]))
            {
                for (Type type = component.GetType(); type != null; type = type.BaseType)
                {
                    MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(c => c.Name == method && c.GetParameters().Length == (argument == null ? 0 : 1)
                            && (argument == null || TryConvert(argument, c.GetParameters()[0].ParameterType, out _)));
                    if (m == null)
                    {
                        continue;
                    }
                    object[] values = null;
                    if (argument != null)
                    {
                        TryConvert(argument, m.GetParameters()[0].ParameterType, out object value);
                        values = new[] { value };
                    }
                    try
                    {
                        m.Invoke(component, values);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                    return;
                }
            }
            Console.WriteLine($"No method {method}{(argument == null ? "()" : "(" + argument + ")")} on {name}");
        }

        private static bool TryConvert(string text, Type type, out object value)
        {
            value = null;
            if (type == typeof(string))
            {
                value = text;
            }
            else if (type == typeof(int) && int.TryParse(text, out int i))
            {
                value = i;
            }
            else if (type == typeof(float) && float.TryParse(text, out float f))
            {
                value = f;
            }
            else if (type == typeof(bool) && bool.TryParse(text, out bool b))
            {
                value = b;
            }
            else if (type.IsEnum && Enum.TryParse(type, text, true, out object e))
            {
                value = e;
            }
            return value != null;
        }

        /// <summary>What a player sees and hears, one thing a line.</summary>
        private static void Show()
        {
            var scenes = new List<string>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                scenes.Add(SceneManager.GetSceneAt(i).name);
            }
            Console.WriteLine("scenes: " + string.Join(", ", scenes));
            Console.WriteLine($"state: {GameManager.GameState}, in game: {GameManager.InGameState}");
            foreach (CameraControl control in UnityEngine.Object.FindObjectsOfType<CameraControl>())
            {
                Console.WriteLine($"camera {control.name}: {control.currentMode}{(control.hasReachedTargetPosition ? "" : " (moving)")}");
            }
            foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            {
                if (text.enabled && text.text != "")
                {
                    Console.WriteLine($"text {text.name}: {text.text.Replace("\n", "\\n")}");
                }
            }
            foreach (Animator animator in UnityEngine.Object.FindObjectsOfType<Animator>())
            {
                Console.WriteLine($"animator {animator.name}: {animator.CurrentState}");
            }
            foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
            {
                float value = Make.Get<Transform>(slider, "_sliderBall").localPosition.x / Make.Get<float>(slider, "_blankSpace") / 2f + 0.5f;
                Console.WriteLine($"slider {slider.name}: {value:0.000}");
            }
            AudioManager audio = UnityEngine.Object.FindObjectOfType<AudioManager>();
            if (audio != null)
            {
                AudioSource music = Make.Get<AudioSource>(audio, "_gcActiveMusicAudioSource");
                if (music != null && music.isPlaying)
                {
                    Console.WriteLine($"music: {music.clip?.name}");
                }
                AudioMixer mixer = Make.Get<AudioMixer>(audio, "_Master");
                foreach (string parameter in new[] { "masterVolume", "musicVolume", "sfxVolume" })
                {
                    if (mixer != null && mixer.GetFloat(parameter, out float db))
                    {
                        Console.WriteLine($"mixer {parameter}: {db:0.00} dB");
                    }
                }
            }
            Raycaster raycaster = UnityEngine.Object.FindObjectOfType<Raycaster>();
            if (raycaster != null)
            {
                int mask = Make.Get<LayerMask>(raycaster, "_interactableMask").value;
                foreach (Collider collider in UnityEngine.Object.FindObjectsOfType<Collider>())
                {
                    if (!collider.enabled || (mask & (1 << collider.gameObject.layer)) == 0)
                    {
                        continue;
                    }
                    Vector3 centre = collider is BoxCollider box ? collider.transform.TransformPoint(box.center) : collider.transform.position;
                    Vector3? point = ScreenPoint(centre);
                    bool onScreen = point != null && point.Value.x >= 0f && point.Value.x <= Screen.width && point.Value.y >= 0f && point.Value.y <= Screen.height;
                    Console.WriteLine(onScreen ? $"clickable {collider.name}: {point.Value.x:0} {point.Value.y:0}" : $"clickable {collider.name}: off screen");
                }
            }
        }
    }
}
