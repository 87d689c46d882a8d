/*
 * Checks the saved countdown file, the scene manager and the keep-on-load component against the
 * test engine. Each test starts from Engine.Reset, and the file tests also point Engine.DataPath
 * at a new temporary folder, so a save from one test never shows up in another. The file tests
 * write through a CountDownTimeFile component, read the JSON back from disk, and check that Load
 * both returns the values and writes them into GameData's energy time. The scene tests register
 * builder callbacks with Engine.AddScene, advance frames with Engine.Step and read the scene
 * contents from Engine.Roots.
 */
using System;
using System.IO;
using System.Linq;
using GameCode.Common;
using GameCode.Flie;
using GameCode.Scene;
using GameScript.Loading.File;
using GameScript.Main.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace GameTests
{
    public class FileAndSceneTests
    {
        /// <summary>
        /// Resets the engine and gives it a data folder named by a new GUID under the system temp
        /// path, so each test starts with an empty save area; the folder is returned for building
        /// expected file paths.
        /// </summary>
        private static string FreshData()
        {
            Engine.Reset();
            Engine.DataPath = Path.Combine(Path.GetTempPath(), "gamecode-tests", Guid.NewGuid().ToString("N"));
            return Engine.DataPath;
        }

        private static CountDownTimeFile MakeFile()
        {
            // Each call builds a new GameObject with a new file component, so the Load in a test
            // goes through a different instance from the one that saved.
            return new GameObject("file").AddComponent<CountDownTimeFile>();
        }

        [Fact]
        public void GameFile_SaveThenLoad()
        {
            string data = FreshData();
            MakeFile().Save(5);
            // With the default platform and version the file lands in StreamingAssets/0.0.1, and
            // the value 5 is stored as the zero-padded string "05".
            string path = Path.Combine(data, "StreamingAssets", "0.0.1", "CountDownTime.json");
            Assert.Contains("\"05\"", File.ReadAllText(path));

            // Zeroing the energy time first shows that Load itself puts 5 back into GameData.
            GameData.SetGetEnergyTime(0);
            GlobalJson json = MakeFile().Load();
            Assert.Equal(new[] { "05" }, json.Values);
            Assert.Equal(5, GameData.GetEnergyTime);
        }

        [Fact]
        public void GameFile_MissingBrokenOrWrongLengthFallsBackToDefault()
        {
            string path = Path.Combine(FreshData(), "StreamingAssets", "0.0.1", "CountDownTime.json");
            // Three bad cases in turn: no file at all, text that is not JSON, and a Values array
            // with two entries; each must fall back to the default 60.
            string[] contents = { null, "{ not json", "{\"Values\":[\"7\",\"8\"]}" };
            foreach (string text in contents)
            {
                // The null case writes nothing, so the first pass loads from a folder that holds
                // no file.
                if (text != null)
                {
                    File.WriteAllText(path, text);
                }
                GameData.SetGetEnergyTime(0);
                GlobalJson json = MakeFile().Load();
                Assert.Equal(new[] { "60" }, json.Values);
                Assert.Equal(60, GameData.GetEnergyTime);
                // The fallback is written to disk as well as returned.
                Assert.Contains("\"60\"", File.ReadAllText(path));
            }
        }

        [Fact]
        public void GameFile_FolderFollowsPlatformAndVersion()
        {
            string data = FreshData();
            // On iPhone the root folder switches from StreamingAssets to Persistent.
            Application.platform = RuntimePlatform.IPhonePlayer;
            CountDownTimeFile file = MakeFile();
            file.Save(7);
            Assert.True(File.Exists(Path.Combine(data, "Persistent", "0.0.1", "CountDownTime.json")));
            // Back on Android the root stays Persistent, and SetVersion moves later saves of the
            // same instance from 0.0.1 to 1.2.3.
            Application.platform = RuntimePlatform.Android;

            GameVersion.Version v;
            v.Big = 1;
            v.Middle = 2;
            v.Small = 3;
            file.SetVersion(v);
            file.Save(8);
            Assert.True(File.Exists(Path.Combine(data, "Persistent", "1.2.3", "CountDownTime.json")));
            // Neither save in this test went to StreamingAssets, so that folder was never created.
            Assert.False(Directory.Exists(Path.Combine(data, "StreamingAssets")));
        }

        [Fact]
        public void GameSceneManager_LoadAndLoadAsync()
        {
            Engine.Reset();
            // Scene 0 builds nothing, while 1 and 2 each build one named root, so Roots shows
            // which scene is loaded.
            Engine.AddScene(0, () => { });
            Engine.AddScene(1, () => new GameObject("one"));
            Engine.AddScene(2, () => new GameObject("two"));
            int calls = 0;
            GameAction count = () => calls++;
            // The static callback is removed in finally, so a failing assert does not leave it
            // counting in later tests.
            GameSceneManager.OnLoadCallBack += count;
            try
            {
                // Load takes the previous scene and then the new one; the callback has run by the
                // time Load returns, and the new root is checked after a step.
                GameSceneManager.Load(0, 1);
                Assert.Equal(1, calls);
                Assert.Equal(0, GameSceneManager.Last);
                Assert.Equal(1, GameSceneManager.Current);
                Engine.Step(0f);
                Assert.Equal(new[] { "one" }, Engine.Roots.Select(r => r.name));

                // LoadAsync also fires the callback straight away, but Progress stays 0 until the
                // next step, when it reaches 1 and the new scene's root is in place.
                GameSceneManager.LoadAsync(1, 2);
                Assert.Equal(2, calls);
                Assert.Equal(0f, GameSceneManager.Progress);
                Engine.Step(0f);
                Assert.Equal(1f, GameSceneManager.Progress);
                Assert.Equal(1, GameSceneManager.Last);
                Assert.Equal(2, GameSceneManager.Current);
                Assert.Equal(new[] { "two" }, Engine.Roots.Select(r => r.name));
            }
            finally
            {
                GameSceneManager.OnLoadCallBack -= count;
                // Back to 0 and 0, as the game starts, for the tests that follow.
                GameSceneManager.Load(0, 0);
            }
        }

        [Fact]
        public void GameDontDestroyOnLoad_KeepsTargetAcrossLoad()
        {
            Engine.Reset();
            Engine.AddScene(1, () => new GameObject("one"));
            GameObject keep = new GameObject("keep");
            GameObject other = new GameObject("other");
            // Target is set before the first step, during which the component runs and raises
            // DontDestroyRunOK once.
            GameDontDestroyOnLoad d = new GameObject("holder").AddComponent<GameDontDestroyOnLoad>();
            d.Target = keep;
            int ok = 0;
            d.DontDestroyRunOK += () => ok++;

            Engine.Step(0f);
            Assert.Equal(1, ok);
            // Loading scene 1 destroys everything that was not kept: the other object and the
            // holder itself compare equal to null afterwards, while the target survives.
            SceneManager.LoadScene(1);
            Engine.Step(0f);
            Assert.True(keep != null);
            Assert.True(other == null);
            Assert.True(d == null);
        }
    }
}
