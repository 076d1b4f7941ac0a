// A stand-in for the Unity engine, which is not rebuilt here: only the parts that src/ uses.
// Application's values are plain statics that the host (the example, a test) sets.
using System.IO;

namespace UnityEngine
{
    public class Object
    {
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public byte[] bytes { get { return _bytes; } }
    }

    public class MonoBehaviour : Object
    {
    }

    public abstract class PropertyAttribute : System.Attribute
    {
    }

    public class TextAreaAttribute : PropertyAttribute
    {
        public readonly int minLines;
        public readonly int maxLines;

        public TextAreaAttribute(int minLines, int maxLines)
        {
            this.minLines = minLines;
            this.maxLines = maxLines;
        }
    }

    /// <summary>
    /// These are assignable fields here. In Unity they are read-only properties.
    /// </summary>
    public static class Application
    {
        public static bool isEditor;
        public static string version;
        public static string dataPath;
        public static string persistentDataPath;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            System.Console.WriteLine("Warning: " + message);
        }
    }

    public static class Resources
    {
        // Reads <dataPath>/Resources/<path>.bytes, where ConfigHandle.SaveBaked writes.
        public static Object Load(string path)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".bytes");
            return File.Exists(file) ? new TextAsset(File.ReadAllBytes(file)) : null;
        }
    }
}
