using System.Collections.Generic;
using System.Reflection;
using Common;
using DarkTonic.MasterAudio;
using GameServers;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class LobbyServicesTests
    {
        /// <summary>
        /// Started once when the class is first used and shared by all its tests: Boot reads its
        /// Port, and UserName reads back what a registration request stored for a UUID.
        /// </summary>
        static readonly GameServer Server = GameServer.Start();

        // A new process: the store connection (kept in IAPManager's statics) is made again, and the game's servers
        // are the stand-in's.
        internal static CoreManager Boot(string folder)
        {
            // The field is private and static, so it is reached by reflection and null is passed
            // as the target; without this, the controller from an earlier boot would still be set.
            typeof(IAPManager).GetField("_storeController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Set on every Boot, so a test that clears ServerHost to go offline gets the server
            // back at its next Boot.
            WWW.ServerHost = "127.0.0.1:" + Server.Port;
            return Game.Boot(folder);
        }

        // Waits for a server's answer: the request runs in real time, beside the frames.
        internal static void WaitFor(System.Func<bool> answered)
        {
            // The 5 ms sleep in each check lets the request progress in wall-clock time; without
            // it, frames would spin quickly while the answer is still on its way.
            Game.RunUntil(() => { System.Threading.Thread.Sleep(5); return answered(); });
        }

        static string Text(string path)
        {
            // GameObject.Find only returns active objects, so this throws if the path is missing
            // or inactive.
            return GameObject.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text;
        }

        [Fact]
        public void OptionsCycleQualityToggleSoundSetLanguageAndSurviveARestart()
        {
            string folder = Game.NewDataFolder();
            Boot(folder);
            LobbyOption option = GameObject.Find("/UI/Lobby Option").GetComponent<LobbyOption>();
            option.ShowPanel();
            Game.Frames(1);
            Assert.True(option.IsOpenPanel());
            // The quality label starts at the mid setting on a fresh data folder.
            Assert.Equal("Lobby/option_graphic_mid", Text("/UI/Lobby Option/Options/Panel/Graphic/Quality/Text"));

            // Records the level after each of three presses; from mid, the cycle reads 2, 0 and
            // then 1, wrapping from the top back to 0.
            var levels = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                option.ToggleGraphicQuality();
                levels.Add(QualitySettings.GetQualityLevel());
            }
            // A fourth press brings the level back to 2, which is the value expected after the
            // restart.
            option.ToggleGraphicQuality();
            option.ToggleBGM();
            option.ToggleSFX();
            option.ShowLanguagePanel();
            option.SetLanguage("Korean");
            Assert.Equal(new[] { 2, 0, 1 }, levels);
            Assert.Equal("Lobby/option_sound_music\nOff", Text("/UI/Lobby Option/Options/Panel/Sound/BGM/Text"));
            // Choosing a language closes its panel, so Language is found under the option object
            // with transform.Find rather than GameObject.Find.
            Assert.False(GameObject.Find("/UI/Lobby Option").transform.Find("Language").gameObject.activeSelf);
            // Saves before rebooting so the second Boot reads these settings from the folder.
            CoreManager.Instance.SaveData();

            // Puts the globals to other values first, so the asserts after the reboot show that
            // the settings were loaded from the folder and were not left over in statics.
            QualitySettings.SetQualityLevel(0);
            MasterAudio.PlaylistsMuted = MasterAudio.MixerMuted = false;
            I2.Loc.LocalizationManager.CurrentLanguage = "English";
            Boot(folder);

            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.True(MasterAudio.PlaylistsMuted);
            Assert.True(MasterAudio.MixerMuted);
            Assert.Equal("Korean", I2.Loc.LocalizationManager.CurrentLanguage);
            // Restores English and unmuted audio so later tests in the same process do not inherit
            // them.
            I2.Loc.LocalizationManager.CurrentLanguage = "English";
            MasterAudio.PlaylistsMuted = MasterAudio.MixerMuted = false;
        }

        [Fact]
        public void LoadingScreenFollowsThePoolsProgressDuringTheFirstStartAndIsGoneInTheLobby()
        {
            // Builds the scene directly instead of through Boot, with a fresh data folder, so this
            // is a first start and the loading screen can be watched from its first frame.
            EngineLoop.Reset();
            Application.persistentDataPath = Game.NewDataFolder();
            Host.Scene.Build();
            GameObject loading = GameObject.Find("/UI/Loading Screen");
            var progress = loading.transform.Find("Progress/Text").GetComponent<TMPro.TextMeshProUGUI>();
            var shown = new List<string>();
            // Gives up after 600 frames; otherwise it stops as soon as the loading screen is
            // hidden.
            for (int i = 0; i < 600 && loading.activeSelf; i++)
            {
                Game.Frames(1);
                string text = progress.text;
                // Keeps only non-empty texts that differ from the last one kept, so a value shown
                // for several frames counts once.
                if (!string.IsNullOrEmpty(text) && (shown.Count == 0 || shown[shown.Count - 1] != text)) shown.Add(text);
            }

            Assert.Equal(GamePhaseType.Lobby, CoreManager.Instance.Phase);
            Assert.True(shown.Count > 2);
            // Each kept value must be strictly larger than the one before it: "40%" is trimmed to
            // 40 before comparing.
            for (int i = 1; i < shown.Count; i++)
                Assert.True(int.Parse(shown[i].TrimEnd('%')) > int.Parse(shown[i - 1].TrimEnd('%')));
            Assert.Equal("100%", shown[shown.Count - 1]);
            // When loading ends, the gauge has its full width of 400.
            Assert.Equal(400f, loading.transform.Find("Progress/Gauge").GetComponent<RectTransform>().sizeDelta.x);
        }

        /// <summary>
        /// Looked up with transform.Find under the UI Manager because the prompt is often inactive,
        /// and GameObject.Find does not return inactive objects.
        /// </summary>
        static GameObject NamePrompt { get { return GameObject.Find("/UI/UI Manager").transform.Find("User Name").gameObject; } }

        [Fact]
        public void AFirstStartRunsTheIntroThenTheNamePromptRegistersTheTypedName()
        {
            CoreManager core = Boot(Game.NewDataFolder());
            GameObject intro = GameObject.Find("/UI/Intro");
            Transform scenes = intro.transform.Find("Scenes");
            GameObject next = intro.transform.Find("Button").gameObject;
            GameObject prompt = NamePrompt;

            // The intro has three pages. On each page, the Next button is hidden for the first 10
            // frames and shown by frame 40, and only the scene named after the page number is
            // active.
            for (int page = 1; page <= 3; page++)
            {
                Game.Frames(10);
                Assert.False(next.activeSelf);
                Game.Frames(30);
                Assert.True(next.activeSelf);
                for (int i = 1; i <= 3; i++)
                    Assert.Equal(i == page, scenes.Find(i.ToString()).gameObject.activeSelf);
                Assert.False(prompt.activeSelf);
                // Clicking hides Next at once; three frames then let the next page start.
                next.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Assert.False(next.activeSelf);
                Game.Frames(3);
            }
            Assert.False(intro.activeSelf);
            Assert.True(prompt.activeSelf);

            var ok = prompt.transform.Find("OK").GetComponent<UnityEngine.UI.Button>();
            // OK with an empty field keeps the prompt open and registers nothing.
            ok.onClick.Invoke();
            Assert.True(prompt.activeSelf);
            Assert.Equal(string.Empty, core.UserName);
            Assert.False(core.IsDoneUserBehaviour(UserBehaviourCheckType.RegisterUserName));
            prompt.transform.Find("Input Field").GetComponent<TMPro.TMP_InputField>().text = "Tester";
            ok.onClick.Invoke();
            Assert.False(prompt.activeSelf);
            // Registration is a server request, so the check waits for its answer before reading
            // the stored name back from the server.
            WaitFor(() => core.RegisteredUserName);
            Assert.Equal("Tester", Server.UserName(core.UUID));
        }

        [Fact]
        public void ANameGivenOfflineIsKeptAndSentAgainOnTheNextStartWhichShowsNoIntroNorPrompt()
        {
            string folder = Game.NewDataFolder();
            CoreManager core = Boot(folder);
            // Cleared after boot so the name request made below cannot reach the server and
            // RegisteredUserName stays false.
            WWW.ServerHost = null;
            GUIIntro intro = GameObject.Find("/UI/Intro").GetComponent<GUIIntro>();
            // Clicks Next on every frame until the prompt appears, skipping the intro's timing.
            Game.RunUntil(() => { intro.OnClickNext(); return NamePrompt.activeSelf; });
            NamePrompt.transform.Find("Input Field").GetComponent<TMPro.TMP_InputField>().text = "Tester";
            NamePrompt.transform.Find("OK").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.False(core.RegisteredUserName);

            // The second Boot on the same folder sets the server host again, so the name saved
            // offline is sent then.
            core = Boot(folder);
            Game.Frames(60);
            // On a start with a saved name, no active intro is found and the prompt stays hidden.
            Assert.Null(GameObject.Find("/UI/Intro"));
            Assert.False(NamePrompt.activeSelf);
            Assert.Equal("Tester", core.UserName);
            WaitFor(() => core.RegisteredUserName);
            Assert.Equal("Tester", Server.UserName(core.UUID));
        }

        [Fact]
        public void PlatformRewardsOfAListedVehicleAndPlatformCompleteTheirAchievements()
        {
            CoreManager core = Boot(Game.NewDataFolder());
            // 12000 progress completes the coconut and oasis achievements but not the safari one.
            core.ProcessPlatformProgress(12000);
            Game.Frames(1);

            var completed = new List<string>();
            // The asserts that follow rely on this callback having already run by the time
            // LoadAchievements returns.
            Social.LoadAchievements(all => { foreach (var a in all) if (a.completed) completed.Add(a.id); });
            Assert.Contains("gp_ach_coconut_01", completed);
            Assert.Contains("gp_ach_oasis_live", completed);
            Assert.DoesNotContain("gp_ach_safari_01", completed);
        }

        [Fact]
        public void ShopAdItemsCreditStarsAndLikes()
        {
            CoreManager core = Boot(Game.NewDataFolder());
            int star = core.CurrentStar, like = core.CurrentLike;
            // Both rewards are credited at once, with no frames in between: +35 stars and +3000
            // likes.
            core.ShowIAPStarRewardAd();
            core.ShowIAPLikeRewardAd();
            Assert.Equal(star + 35, core.CurrentStar);
            Assert.Equal(like + 3000, core.CurrentLike);
        }

        [Fact]
        public void CatalogListsTheProductsByCategoryAndUnpaidPurchasesFailWithNothingCredited()
        {
            CoreManager core = Boot(Game.NewDataFolder());
            IAPManager iap = IAPManager.Instance;
            var stars = new List<GameDataEditor.GDEInAppPurchaseData>();
            var likes = new List<GameDataEditor.GDEInAppPurchaseData>();
            iap.GetIAPList(ShopCategory.Star, ref stars);
            iap.GetIAPList(ShopCategory.Like, ref likes);
            // The catalog holds 4 star products and 3 like products; an unknown id has no data and
            // its price reads "sold".
            Assert.Equal(4, stars.Count);
            Assert.Equal(3, likes.Count);
            Assert.Null(iap.GetIAPData("none"));
            Assert.Equal("sold", iap.GetPrice("unknown"));

            int star = core.CurrentStar, failures = 0;
            // With the store controller Boot left in place, each purchase ends in the failure
            // callback, so the count reaches 2 and the star total stays the same.
            for (int i = 0; i < 2; i++)
                iap.BuyProduct("star_1", text => Assert.Fail("credited"), () => failures++);
            Assert.Equal(2, failures);
            Assert.Equal(star, core.CurrentStar);
        }

        [Theory]
        [InlineData("GooglePlay", "{\"Json\":\"{}\",\"Signature\":\"s\"}")]
        [InlineData("AppleAppStore", "apple-receipt")]
        public void APaidPurchaseIsSentForVerificationAndTheServersAnswerReachesTheShop(string store, string payload)
        {
            Boot(Game.NewDataFolder());
            IAPManager iap = IAPManager.Instance;
            // JsonConvert.ToString quotes and escapes the payload so it can be embedded as a JSON
            // string: apple-receipt becomes "apple-receipt", and the JSON payload has its inner
            // quotes escaped.
            PaidStore.Install(iap, "{\"Store\":\"" + store + "\",\"Payload\":" + Newtonsoft.Json.JsonConvert.ToString(payload) + "}");

            string reply = null;
            // The success callback receives the server's answer text, so the check waits for it
            // and compares it with {"result":0}.
            iap.BuyProduct("like_1", text => reply = text, () => Assert.Fail("failed"));
            WaitFor(() => reply != null);
            Assert.Equal("{\"result\":0}", reply);
        }

        [Fact]
        public void AReceiptFromAnUnknownStoreFails()
        {
            Boot(Game.NewDataFolder());
            IAPManager iap = IAPManager.Instance;
            PaidStore.Install(iap, "{\"Store\":\"fake\",\"Payload\":\"x\"}");
            bool failed = false;
            // An unknown store name goes to the failure callback before BuyProduct returns, so no
            // waiting is needed.
            iap.BuyProduct("like_1", text => Assert.Fail("verified"), () => failed = true);
            Assert.True(failed);
        }

        // A store that takes the payment (test code only): the purchase comes back with the given receipt.
        internal class PaidStore : IStoreController
        {
            /// <summary>
            /// The controller that was in IAPManager before; products is taken from it.
            /// </summary>
            IStoreController _inner;
            IStoreListener _listener;
            string _receipt;

            public ProductCollection products { get { return _inner.products; } }

            /// <summary>
            /// Reads the current controller and extension from IAPManager's private statics, then
            /// calls OnInitialized with this store so that IAPManager's later purchases go through
            /// InitiatePurchase here.
            /// </summary>
            public static void Install(IAPManager iap, string receipt)
            {
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
                var store = new PaidStore
                {
                    _inner = (IStoreController)typeof(IAPManager).GetField("_storeController", flags).GetValue(null),
                    _listener = iap,
                    _receipt = receipt
                };
                iap.OnInitialized(store, (IExtensionProvider)typeof(IAPManager).GetField("_storeExtension", flags).GetValue(null));
            }

            public void InitiatePurchase(Product product)
            {
                // Answers at once, with no payment step: the listener's ProcessPurchase gets a
                // product with id "paid", the bought product's metadata, the flag true and the
                // given receipt.
                _listener.ProcessPurchase(new PurchaseEventArgs(new Product("paid", product.metadata, true, _receipt)));
            }
        }
    }
}
