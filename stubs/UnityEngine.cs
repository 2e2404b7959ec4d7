// Stand-in for the Unity engine (UnityEngine and its UI, Events and SceneManagement parts): only the
// members the game calls. Engine is the host's side: it runs frames in simulated time.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
  public static class Engine
  {
    public const int FrameMilliseconds = 20;
    internal static long now;
    static int frameCount;
    internal static List<GameObject> objects = new List<GameObject>();
    static List<Routine> routines = new List<Routine>();
    static List<Action> later = new List<Action>();

    internal class Routine
    {
      public MonoBehaviour owner;
      public IEnumerator body;
      public int dueFrame;
      public long dueTime;
    }

    /// <summary>
    /// One frame: the answers that came since the last one, Start where it has not run, Update, then
    /// every coroutine whose wait is over.
    /// </summary>
    public static void Frame()
    {
      List<Action> answers = later;
      later = new List<Action>();
      answers.ForEach(answer => answer());
      foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
      {
        behaviour.started = true;
        behaviour.Call("Start");
      }
      foreach (MonoBehaviour behaviour in Behaviours())
      {
        behaviour.Call("Update");
      }
      foreach (Routine routine in routines.ToArray())
      {
        if (routine.owner.destroyed)
          routines.Remove(routine);
        else if (frameCount >= routine.dueFrame && now >= routine.dueTime)
        {
          routines.Remove(routine);
          Step(routine);
        }
      }
      frameCount++;
      now += FrameMilliseconds;
    }

    /// <summary>
    /// Destroys every object, drops what waits for a frame and starts time and the phone anew.
    /// </summary>
    public static void Reset()
    {
      foreach (GameObject gameObject in objects.ToArray())
      {
        gameObject.Destroy();
      }
      routines.Clear();
      later.Clear();
      now = 0;
      frameCount = 0;
      PlayerPrefs.values = null;
      Phone.Reset();
    }

    // Runs the action at the start of the next frame.
    internal static void Later(Action action)
    {
      later.Add(action);
    }

    internal static void Step(Routine routine)
    {
      if (!routine.body.MoveNext())
        return;
      routine.dueFrame = frameCount + 1;
      WaitForSeconds wait = routine.body.Current as WaitForSeconds;
      routine.dueTime = wait == null ? 0 : now + (long)Math.Round(wait.seconds * 1000);
      routines.Add(routine);
    }

    static List<MonoBehaviour> Behaviours()
    {
      return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
    }
  }

  public static class Time
  {
    public static float time => Engine.now / 1000f;
  }

  public class Object
  {
    internal bool destroyed;

    public static void DontDestroyOnLoad(Object target)
    {
      ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
    }

    // As in Unity, a destroyed object equals null.
    public static bool operator ==(Object a, Object b)
    {
      return Dead(a) ? Dead(b) : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b)
    {
      return !(a == b);
    }

    public override bool Equals(object other)
    {
      return base.Equals(other);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    static bool Dead(Object o)
    {
      return ReferenceEquals(o, null) || o.destroyed;
    }
  }

  public class GameObject : Object
  {
    internal bool kept;
    internal List<Component> components = new List<Component>();
    public bool activeSelf { get; private set; } = true;

    public GameObject()
    {
      Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
      T component = new T { gameObject = this };
      components.Add(component);
      (component as MonoBehaviour)?.Call("Awake");
      if (activeSelf)
        (component as MonoBehaviour)?.Call("OnEnable");
      return component;
    }

    public void SetActive(bool value)
    {
      if (value == activeSelf)
        return;
      activeSelf = value;
      foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
      {
        behaviour.Call(value ? "OnEnable" : "OnDisable");
      }
    }

    internal void Destroy()
    {
      SetActive(false);
      destroyed = true;
      components.ForEach(c => c.destroyed = true);
      Engine.objects.Remove(this);
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
  }

  public class MonoBehaviour : Component
  {
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
      Engine.Step(new Engine.Routine { owner = this, body = routine });
    }

    // Runs one of Unity's messages (Awake, Start, Update...) where the script has it.
    internal void Call(string message)
    {
      MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
      method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
  }

  public class WaitForSeconds
  {
    internal float seconds;

    public WaitForSeconds(float seconds)
    {
      this.seconds = seconds;
    }
  }

  // Time is simulated and never scaled, so real time and game time are one.
  public class WaitForSecondsRealtime : WaitForSeconds
  {
    public WaitForSecondsRealtime(float seconds) : base(seconds)
    {
    }
  }

  public class WaitForEndOfFrame
  {
  }

  public static class Debug
  {
    public static void Log(object message)
    {
      Console.WriteLine(message);
    }
  }

  /// <summary>
  /// Keeps its values in a plain file, one key=value a line: the path in UNITY_PLAYERPREFS, else
  /// PlayerPrefs.txt in the working folder. Read on first use, written by Save.
  /// </summary>
  public static class PlayerPrefs
  {
    internal static Dictionary<string, int> values;

    static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.txt";

    static Dictionary<string, int> Values
    {
      get
      {
        if (values == null)
        {
          values = new Dictionary<string, int>();
          if (File.Exists(FilePath))
          {
            foreach (string line in File.ReadAllLines(FilePath))
            {
              int equals = line.LastIndexOf('=');
              values[line.Substring(0, equals)] = int.Parse(line.Substring(equals + 1));
            }
          }
        }
        return values;
      }
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
      return Values.TryGetValue(key, out int value) ? value : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
      Values[key] = value;
    }

    public static void Save()
    {
      File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "=" + pair.Value));
    }
  }

  public enum TextureFormat
  {
    BGRA32
  }

  public class Texture2D : Object
  {
    public int width;
    public int height;

    public Texture2D(int width, int height, TextureFormat format, bool mipChain)
    {
      this.width = width;
      this.height = height;
    }

    // Takes the PNG's own size from its IHDR chunk; no pixel is decoded, as nothing draws them.
    public bool LoadImage(byte[] data)
    {
      if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
        return false;
      width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
      height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
      return true;
    }
  }

  public class Sprite : Object
  {
    public Texture2D texture;
    public Rect rect;

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
    {
      return new Sprite { texture = texture, rect = rect };
    }
  }

  public struct Rect
  {
    public float x, y, width, height;

    public Rect(float x, float y, float width, float height)
    {
      this.x = x;
      this.y = y;
      this.width = width;
      this.height = height;
    }
  }

  public struct Vector2
  {
    public float x, y;

    public static Vector2 zero => new Vector2();
  }

  public struct Vector3
  {
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }
  }

  public class HeaderAttribute : Attribute
  {
    public HeaderAttribute(string header)
    {
    }
  }

  public class HideInInspector : Attribute
  {
  }

  public class AndroidJavaObject
  {
  }

  /// <summary>
  /// Reaches the C# stand-in that carries the Java class's name (stubs/CrossPromotionPlugin.cs).
  /// </summary>
  public class AndroidJavaClass : AndroidJavaObject
  {
    Type type;

    public AndroidJavaClass(string className)
    {
      type = typeof(AndroidJavaClass).Assembly.GetType(className, true);
    }

    public void CallStatic(string methodName, params object[] args)
    {
      CallStatic<object>(methodName, args);
    }

    public T CallStatic<T>(string methodName, params object[] args)
    {
      return (T)type.GetMethod(methodName).Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public T GetStatic<T>(string fieldName)
    {
      return (T)type.GetField(fieldName).GetValue(null);
    }
  }
}

namespace UnityEngine.Events
{
  public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
  public struct Scene
  {
    public string name { get; internal set; }
  }

  public enum LoadSceneMode
  {
    Single
  }

  public static class SceneManager
  {
    public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

    // Destroys every object that DontDestroyOnLoad does not keep, then tells the listeners.
    public static void LoadScene(string sceneName)
    {
      foreach (GameObject gameObject in Engine.objects.Where(o => !o.kept).ToList())
      {
        gameObject.Destroy();
      }
      sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
    }
  }
}

namespace UnityEngine.UI
{
  public class Graphic : MonoBehaviour
  {
    // The alpha the graphic shows; the stand-in has no renderer and fades at once.
    public float alpha { get; private set; } = 1f;

    public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
    {
      this.alpha = alpha;
    }
  }

  public class Image : Graphic
  {
    public Sprite sprite;
  }

  public class Text : Graphic
  {
    public string text;
  }

  public class Button : MonoBehaviour
  {
    public Image image;
  }
}
