// Stand-in for the Unity engine, which cannot run here: only the members that the project's
// scripts call. Resources are read from the Resources folder beside the running program.
using System;
using System.IO;

namespace UnityEngine
{
    public class Object
    {
        // As in Unity, an object converts to true when it is there.
        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null);
        }
    }

    public class MonoBehaviour : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public readonly string text;
    }

    public static class Resources
    {
        // Gives a TextAsset holding <Application.dataPath>/Resources/<path>.txt, or null.
        public static Object Load(string path)
        {
            string file = Application.dataPath + "/Resources/" + path + ".txt";
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
        }
    }

    public static class Application
    {
        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
