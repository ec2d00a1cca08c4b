using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One launch of the game in this process, as a new process would have it: every static of the
    /// game and the stand-ins back to its start value, the example's scenes, a prefs file of its own.
    /// </summary>
    public sealed class Play : IDisposable
    {
        public readonly string Prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs.json");

        /// <summary>
        /// The start value of every static field of the game and the stand-ins, taken before any of
        /// their code ran. A reference value there is always a new, empty object (a list, a
        /// dictionary, a generator), so a fresh one of its type stands for it.
        /// </summary>
        static readonly (FieldInfo field, object value)[] start =
            new[] { typeof(GameManager), typeof(Host) }.SelectMany(t => t.Assembly.GetTypes())
                .Where(type => !type.Name.Contains('<') && !type.IsGenericTypeDefinition)
                .SelectMany(type =>
                {
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    return type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                })
                .Where(field => !field.IsLiteral && !field.IsInitOnly)
                .Select(field => (field, field.GetValue(null)))
                .ToArray();

        public Play(int seed = 7)
        {
            Launch(seed);
        }

        /// <summary>Starts the game again on the same save, as a new process would.</summary>
        public void Launch(int seed = 7)
        {
            foreach (var (field, value) in start)
            {
                bool fresh = value != null && !(value is string) && !field.FieldType.IsValueType;
                field.SetValue(null, fresh ? Activator.CreateInstance(value.GetType(), true) : value);
            }
            UnityEngine.Random.InitState(seed);
            Host.SetPrefsFile(Prefs);
            Program.Start();
            Run("frames 30");
        }

        public string Run(string command) => Commands.Run(command);

        /// <summary>Presses the secret-code buttons in order; the code itself opens the debug menu.</summary>
        public void PressCode(string buttons = "0012223320")
        {
            foreach (char button in buttons)
            {
                Run("click Canvas/SecretDebug/Code" + button);
            }
        }

        public string Screen => Run("screen");

        /// <summary>The tap command on the screen point of a world text line of the screen.</summary>
        public static string TapOn(string worldLine) => "tap " + worldLine.Split(" at ")[1].Split(':')[0];

        /// <summary>Saves a level of one block of that life, at screen point 425 749.</summary>
        public static void SaveOneBlockLevel(int level, double life) => PlayerData.SaveLevelSystemData(new LevelSystemData
        {
            CurrentLevel = level,
            BlocksData = new BlocksData { Blocks = { new BlockData { SpawnPointIndex = 5, Life = life, MaxLife = life } } }
        });

        public static T Find<T>(string path) => Commands.Find(path).GetComponent<T>();

        public static string Text(string path) => Find<UnityEngine.UI.Text>(path).text;

        public void Dispose() => File.Delete(Prefs);
    }
}
