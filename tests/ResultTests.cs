/*
 * Plays short runs through the event bus until health reaches zero, then drives the result
 * screen's animation events and buttons. It checks the shown viewer, like and star counts against
 * what CoreManager and the platform record were credited. Run sends a fixed batch of feedback
 * events per round, then money pickups and a lethal trap hit. EnterResult fires the enter event
 * and waits for the Next button. Expected star income is the run's stars plus 10 less a floored
 * commission percentage, and expected likes add a ceiled viewer-bonus percentage.
 */
using System.IO;
using Common;
using GameServers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ResultTests
    {
        static readonly GameServer Server = GameServer.Start();
        /// <summary>
        /// Root of the result UI, which Node and Text resolve their child paths under.
        /// </summary>
        const string kResult = "/UI/UI Manager/Result";

        // A run on the desert platform (30 % commission; 1,000 likes at 500 viewers): rounds of five feedbacks
        // (400 viewers a round), the stars and likes picked up, then zero health ends it.
        static CoreManager Run(CoreManager core, int rounds, int stars, int likes, bool crash = false)
        {
            core.PlayGame();
            // Events sent before the phase reaches InGame would arrive outside a run, so this
            // waits first.
            Game.RunUntil(() => core.Phase == GamePhaseType.InGame);
            for (int i = 0; i < rounds; i++)
            {
                // Each round sends the same five feedback events, then advances 31 frames before
                // the next round; two rounds send ten events.
                Send<EvntCitizenDead>(e => { e.Type = ECitizenType.Police; e.CrimeScore = 0; });
                Send<EvntCitizenDead>(e => { e.Type = ECitizenType.HostileCitizen; e.CrimeScore = 0; });
                Send<EvntVehicleNearMiss>(e => { });
                Send<EvntVehicleCrash>(e => { });
                Send<EvntPlayerPassTrap>(e => e.Succeed = true);
                Game.Frames(31);
            }
            // Adds one more feedback event after the rounds, so a run with zero rounds still gets
            // a feedback.
            if (crash)
                Send<EvntVehicleCrash>(e => { });
            Send<EvntGameObtainMoneyParticle>(e => { e.Type = MoneyType.Star; e.Amount = stars; });
            Send<EvntGameObtainMoneyParticle>(e => { e.Type = MoneyType.Like; e.Amount = likes; });
            // The damage is meant to exceed any health so the run ends; RunTests shows the phase
            // is Result two frames later.
            Send<EvntGameTrapDamage>(e => e.Damage = 1000);
            Game.Frames(2);
            return core;
        }

        /// <summary>
        /// Takes an event from EventManager, lets the caller set its fields and only then triggers
        /// it, so listeners see the filled values.
        /// </summary>
        static void Send<T>(System.Action<T> fill) where T : GameEvent, new()
        {
            T e = EventManager.Instance.GetEvent<T>();
            fill(e);
            EventManager.Instance.TriggerEvent(e);
        }

        // The result's animation event, then its count-ups until the Next button shows.
        static InGameResult EnterResult()
        {
            InGameResult result = GameObject.Find(kResult).GetComponent<InGameResult>();
            // Calls the handler the enter animation would call instead of waiting for the
            // animation, then waits, with a limit of 900, for the count-ups to reveal Next.
            result.OnAnimationEvent("End_Enter_Result");
            Game.RunUntil(() => Node("Panel/Result/Next Button").activeSelf, 900);
            return result;
        }

        /// <summary>
        /// transform.Find also reaches inactive children, so activeSelf can be read on hidden
        /// buttons, but the root found by GameObject.Find must be active.
        /// </summary>
        static GameObject Node(string path) { return GameObject.Find(kResult).transform.Find(path).gameObject; }
        static string Text(string path) { return Node(path).GetComponent<TMPro.TextMeshProUGUI>().text; }
        static PlatformInfo Platform(CoreManager core) { PlatformInfo p; core.GetCurrentPlatformInfo(out p); return p; }

        [Fact]
        public void ResultShowsTheRunAndCreditsProgressRewardsAndIncomeOnce()
        {
            // With no host set, no ranking request is made and the result runs offline.
            WWW.ServerHost = null;
            CoreManager core = Game.Boot(Game.NewDataFolder());
            // Balances before the run, so each credit is checked as a difference.
            int star = core.CurrentStar, like = core.CurrentLike;
            Run(core, 2, 20, 70);
            GameManager gm = GameManager.Instance;
            int viewers = gm.CurrentViewerCount, stars = gm.CurrentStarCount;
            Assert.True(GameObject.Find(kResult).activeSelf);
            // The reward asserts below need the viewer count at or above the first threshold and
            // below 1,500.
            Assert.InRange(viewers, 500, 1499);

            EnterResult();
            Assert.Equal(viewers.ToString("N0"), Text("Panel/Result/Body/Viewer/Count"));
            // Example: if CurrentStarCount is 20 at 30 %, (20 + 10) × 30 × 0.01 = 9, floored to 9,
            // so 21 stars are credited.
            int commission = Mathf.FloorToInt((stars + 10) * core.CalculatePlatformCommission() * 0.01f);
            // Example: 501 viewers at a 3 % bonus give 15.03, ceiled to 16 likes.
            int bonus = Mathf.CeilToInt(viewers * core.GetUserStatus(UserStatusType.Like_Result_Bonus) * 0.01f);
            Assert.Equal((70 + bonus).ToString("N0"), Text("Panel/Result/Body/Money/Like/Count"));
            Assert.Equal((stars + 10 - commission).ToString("N0"), Text("Panel/Result/Body/Money/Star/Count"));
            Assert.Equal(viewers, Platform(core).TotalViewer);
            // Only the first viewer threshold is reached, so only its reward flag is set.
            Assert.True(Platform(core).AchieveReward1 && !Platform(core).AchieveReward2);
            Assert.Equal(star + stars + 10 - commission, core.CurrentStar);
            // The 1000 is the first threshold's like reward, on top of the collected likes and the
            // viewer bonus.
            Assert.Equal(like + 1000 + 70 + bonus, core.CurrentLike);

            Node("Panel/Result/Next Button").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            // As on the result panel, the reward panel's enter animation event is called directly.
            GameObject.Find(kResult).GetComponent<InGameResult>().OnAnimationEvent("End_Enter_Reward");
            Game.RunUntil(() => Node("Panel/Reward/Return Button").activeSelf, 900);
            // Slot 1's check mark shows the threshold reward just achieved.
            Assert.True(Node("Panel/Reward/Body/Rewards/Slot 1/Check").activeSelf);
            // Balances are unchanged on the reward screen, so income and the reward are credited
            // once, at the result.
            Assert.Equal(star + stars + 10 - commission, core.CurrentStar);
            Assert.Equal(like + 1000 + 70 + bonus, core.CurrentLike);
        }

        [Fact]
        public void RankingAnswerIsSavedAndWithoutServerTheResultGoesOn()
        {
            WWW.ServerHost = "127.0.0.1:" + Server.Port;
            CoreManager core = Run(Game.Boot(Game.NewDataFolder()), 1, 0, 0);
            EnterResult();
            // Sleeps 5 ms per check so the server thread has time to answer, until the ranking is
            // written into the platform record.
            Game.RunUntil(() => { System.Threading.Thread.Sleep(5); return Platform(core).CurrentRanking > 0; });
            // The ranking label starts with '#' followed by the saved ranking.
            Assert.StartsWith("#" + Platform(core).CurrentRanking, Text("Ranking/Ranking"));

            WWW.ServerHost = null;
            core = Run(Game.Boot(Game.NewDataFolder()), 1, 0, 0);
            EnterResult();
            // With no server the ranking stays 0 after 90 frames, while EnterResult still reached
            // the Next button.
            Game.Frames(90);
            Assert.Equal(0, Platform(core).CurrentRanking);
        }

        [Fact]
        public void AdRefundsTheCommissionTwiceOverAndReturnWritesTheSave()
        {
            WWW.ServerHost = null;
            string folder = Game.NewDataFolder();
            CoreManager core = Run(Game.Boot(folder), 1, 30, 0);
            EnterResult();
            // Read after EnterResult, when the run's income is already credited.
            int star = core.CurrentStar;
            int commission = Mathf.FloorToInt((GameManager.Instance.CurrentStarCount + 10) * core.CalculatePlatformCommission() * 0.01f);
            Assert.True(Node("Panel/Result/Ad Button").activeSelf);
            Node("Panel/Result/Ad Button").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.False(Node("Panel/Result/Ad Button").activeSelf);
            // The ad pays twice the commission; e.g. 30 stars at 30 % give a commission of 12, and
            // the ad adds 24.
            Assert.Equal(star + 2 * commission, core.CurrentStar);
            // After the ad the commission line shows a plus sign; before it, it shows a minus.
            Assert.Equal("+" + commission.ToString("N0"), Text("Panel/Result/Body/Star Detail/Commission/Count"));

            // Found through transform.Find, so the Return button is reachable even while the
            // reward panel is hidden.
            Node("Panel/Reward/Return Button").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Game.RunUntil(() => core.Phase == GamePhaseType.Lobby && GameObject.Find("/Managers/Game Manager") == null);
            Assert.Null(GameObject.Find(kResult));
            int saved = core.CurrentStar;
            // A new Boot on the same folder reads the save that returning to the lobby wrote.
            Assert.Equal(saved, Game.Boot(folder).CurrentStar);
        }

        [Fact]
        public void CommissionIsFlooredAndViewerBonusCeiled()
        {
            WWW.ServerHost = null;
            CoreManager core = Game.Boot(Game.NewDataFolder());
            int star = core.CurrentStar, like = core.CurrentLike;
            // No rounds, one crash and 3 stars keep the numbers small.
            Run(core, 0, 3, 0, true);
            float percent = core.CalculatePlatformCommission(), bonus = core.GetUserStatus(UserStatusType.Like_Result_Bonus);
            int viewers = GameManager.Instance.CurrentViewerCount, stars = GameManager.Instance.CurrentStarCount + 10;
            // Floor and ceiling differ from plain division only when the products are not whole
            // hundreds, so these asserts make the rounding observable.
            Assert.NotEqual(0f, (stars * percent) % 100f);
            Assert.NotEqual(0f, (viewers * bonus) % 100f);
            // For positive values the int cast truncates, which equals the floor.
            Assert.Equal(star + stars - (int)(stars * percent / 100f), core.CurrentStar);
            // With a nonzero remainder, truncating and adding 1 equals the ceiling.
            Assert.Equal(like + (int)(viewers * bonus / 100f) + 1, core.CurrentLike);
        }

        [Fact]
        public void TheResultShowsTheCommissionCredited()
        {
            WWW.ServerHost = null;
            CoreManager core = Game.Boot(Game.NewDataFolder());
            int star = core.CurrentStar;
            Run(core, 0, 0, 0, true);
            EnterResult();
            // The new record's 10 stars at the desert platform's 30 %
            Assert.Equal(0, GameManager.Instance.CurrentStarCount);
            Assert.Equal(30f, core.CalculatePlatformCommission());
            // 10 × 30 % = 3, so 7 stars are shown and credited and the commission line reads -3.
            Assert.Equal("7", Text("Panel/Result/Body/Money/Star/Count"));
            Assert.Equal("-3", Text("Panel/Result/Body/Star Detail/Commission/Count"));
            Assert.Equal(star + 7, core.CurrentStar);
        }

        [Fact]
        public void ThresholdRewardIsPaidOnceAcrossTwoRuns()
        {
            WWW.ServerHost = null;
            // Two rounds reach the first viewer threshold, paying its reward once.
            CoreManager core = Run(Game.Boot(Game.NewDataFolder()), 2, 0, 0);
            Assert.True(Platform(core).AchieveReward1);
            // Leaves the run without opening the result screen.
            core.ReturnToLobby();
            Game.RunUntil(() => core.Phase == GamePhaseType.Lobby && GameObject.Find("/Managers/Game Manager") == null);

            int like = core.CurrentLike, total = Platform(core).TotalViewer;
            Run(core, 0, 0, 0, true);
            int viewers = GameManager.Instance.CurrentViewerCount;
            int bonus = Mathf.CeilToInt(viewers * core.GetUserStatus(UserStatusType.Like_Result_Bonus) * 0.01f);
            // The platform's total viewers accumulate across runs.
            Assert.Equal(total + viewers, Platform(core).TotalViewer);
            // The second run gains only the viewer bonus; the threshold's 1000 likes are not paid
            // again.
            Assert.Equal(like + bonus, core.CurrentLike);
        }
    }
}
