// Stand-in for Unity's Application: an Android player (not the editor); paths under UNITY_DATA_PATH
// (default ./unity-data); level loads that destroy what DontDestroyOnLoad did not keep.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static readonly List<string> s_Levels = new List<string>();
        internal static string s_LevelName = "";
        internal static int s_Level = -1;

        public static int targetFrameRate = -1;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        static string Dir(string sub)
        {
            string root = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
            string path = Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(Directory.GetCurrentDirectory(), "unity-data") : root, sub);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath
        {
            get { return Dir("files"); }
        }

        public static string temporaryCachePath
        {
            get { return Dir("cache"); }
        }

        public static string dataPath
        {
            get { return Dir("data"); }
        }

        public static string streamingAssetsPath
        {
            get { return Dir("data/StreamingAssets"); }
        }

        public static string loadedLevelName
        {
            get { return s_LevelName; }
        }

        public static int loadedLevel
        {
            get { return s_Level; }
        }

        /// <summary>
        /// This stub only logs the address; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void LoadLevel(string name)
        {
            LoadLevelAsync(name);
        }

        public static void LoadLevel(int index)
        {
            // Indices here follow the order of first load, not the build settings. An index not
            // yet loaded loads a level named "Level" plus the number, where Unity logs an error
            // and loads nothing.
            LoadLevel(index < s_Levels.Count ? s_Levels[index] : "Level" + index);
        }

        public static void LoadLevelAdditive(string name)
        {
            LoadLevelAdditiveAsync(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Load(name, false);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            return Load(name, true);
        }

        static AsyncOperation Load(string name, bool additive)
        {
            AsyncOperation op = new AsyncOperation();
            Action previous = FrameLoop.s_PendingSceneLoad;
            FrameLoop.s_PendingSceneLoad = () =>
            {
                previous?.Invoke();
                if (!s_Levels.Contains(name))
                {
                    s_Levels.Add(name);
                }
                if (!additive)
                {
                    foreach (GameObject go in GameObject.s_All.ToArray())
                    {
                        if (go.transform.parent == null && !go.m_Kept)
                        {
                            go.DestroyNow();
                        }
                    }
                    s_LevelName = name;
                    s_Level = s_Levels.IndexOf(name);
                    foreach (GameObject go in GameObject.s_All.ToArray())
                    {
                        go.SendMessage("OnLevelWasLoaded", s_Level, false);
                    }
                }
                op.isDone = true;
            };
            return op;
        }
    }
}
