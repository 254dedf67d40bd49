using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        const string Shop = "/UI/UI Manager/Shop";
        const string Dialogue = "/UI/UI Manager/Modal Dialogue/Dialogue";

        static string[] Products()
        {
            // Ordered by Index, so the list follows the order the entries are listed in.
            return GameObject.Find(Shop + "/Panel/Selection/Contents").GetComponentsInChildren<ShopSelectionEntry>()
                .OrderBy(e => e.Index).Select(e => e.IAPData.id).ToArray();
        }

        static void SelectProduct(string id)
        {
            // Clicks the entry directly with empty pointer data; one frame lets the question
            // dialogue open.
            GameObject.Find(Shop + "/Panel/Selection/Contents").GetComponentsInChildren<ShopSelectionEntry>()
                .First(e => e.IAPData.id == id).OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
            Game.Frames(1);
        }

        static void Press(string path)
        {
            GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
            // Two frames let the click's dialogue or panel change take effect.
            Game.Frames(2);
        }

        static string Question()
        {
            // The asserts compare this text with localization keys such as
            // "Lobby/iap_purchase_question".
            return GameObject.Find(Dialogue + "/Question").GetComponent<TMPro.TextMeshProUGUI>().text;
        }

        [Fact]
        public void ShopListsEachTabsProductsAnUnpaidPurchaseFailsCreditingNothingAndAdItemsCredit()
        {
            CoreManager core = LobbyServicesTests.Boot(Game.NewDataFolder());
            UIManager.Instance.ShowShopPanel();
            Game.Frames(2);
            LobbyShop shop = GameObject.Find(Shop).GetComponent<LobbyShop>();
            Assert.True(shop.IsOpenPanel());
            // The Star tab is shown first and lists the no_ads product after the three star packs.
            Assert.Equal(new[] { "star_1", "star_2", "star_3", "no_ads" }, Products());
            Press(Shop + "/Panel/Menu/Like");
            Assert.Equal(new[] { "like_1", "like_2", "like_3" }, Products());
            Assert.Same(shop.ActiveTabSprite, GameObject.Find(Shop + "/Panel/Menu/Like").GetComponent<Image>().sprite);

            int star = core.CurrentStar, like = core.CurrentLike;
            // Done twice to show that after a failure the dialogue closes, the wait screen hides
            // and the shop can buy again.
            for (int i = 0; i < 2; i++)
            {
                SelectProduct("like_2");
                Assert.Equal("Lobby/iap_purchase_question", Question());
                // No paid store is installed here, so confirming ends in the failure dialogue.
                Press(Dialogue + "/YesNo Panel/YES");
                Assert.Equal("Lobby/iap_purchase_fail", Question());
                Assert.False(GameObject.Find(Shop).transform.Find("Wait Screen").gameObject.activeSelf);
                Press(Dialogue + "/OK Panel/OK");
                Assert.False(UIManager.Instance.IsOpendDialogue());
            }
            Assert.Equal(like, core.CurrentLike);

            Press(Shop + "/Panel/Ad Item/Star");
            Press(Shop + "/Panel/Ad Item/Like");
            // The ad items credit 35 stars and 3000 likes.
            Assert.Equal(star + 35, core.CurrentStar);
            Assert.Equal(like + 3000, core.CurrentLike);
        }

        [Theory]
        [InlineData("{\"result\":1,\"PurchaseData\":[{\"productId\":\"star_2\"}]}", "Star", "star_2", 600, 0, true)]
        [InlineData("{\"result\":1,\"PurchaseData\":[{\"productId\":\"like_2\"}]}", "Like", "like_2", 0, 60000, true)]
        [InlineData("{\"result\":0}", "Star", "star_2", 0, 0, false)]
        public void APaidPurchaseCreditsTheProductAndMarksNoAdsOnlyWhenTheServerVerifiesIt(string answer, string tab, string product,
            int stars, int likes, bool noAds)
        {
            CoreManager core = LobbyServicesTests.Boot(Game.NewDataFolder());
            // Set before the purchase, because the listener thread reads it for each request.
            Verification.Answer = answer;
            WWW.ServerHost = "127.0.0.1:" + Verification.Port;
            // The receipt passed to the installed store, in the store-and-payload JSON form.
            LobbyServicesTests.PaidStore.Install(IAPManager.Instance, "{\"Store\":\"AppleAppStore\",\"Payload\":\"receipt\"}");
            UIManager.Instance.ShowShopPanel();
            Game.Frames(2);
            Press(Shop + "/Panel/Menu/" + tab);
            int star = core.CurrentStar, like = core.CurrentLike;

            SelectProduct(product);
            Press(Dialogue + "/YesNo Panel/YES");
            // Polls until the result dialogue opens, then clears the host so later tests don't
            // reach this server.
            LobbyServicesTests.WaitFor(() => UIManager.Instance.IsOpendDialogue());
            WWW.ServerHost = null;

            Assert.Equal("Lobby/iap_purchase_success", Question());

            Assert.Equal(star + stars, core.CurrentStar);
            Assert.Equal(like + likes, core.CurrentLike);
            // NoAds follows the server's answer: set after either verified purchase, unset when
            // result is 0.
            Assert.Equal(noAds, core.NoAds);
            Assert.False(GameObject.Find(Shop).transform.Find("Wait Screen").gameObject.activeSelf);
        }

        // The receipt-verification server, played by the test: every request is answered with Answer.
        static class Verification
        {
            public static string Answer;
            /// <summary>
            /// Static initialization runs Start once, on first use of the class.
            /// </summary>
            public static readonly int Port = Start();

            static int Start()
            {
                // Binding port 0 makes the system pick a free port, which is read and released for
                // the HttpListener to take.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // A background thread doesn't keep the process alive; it ignores request contents
                // and writes Answer as UTF-8 to each response.
                new Thread(() =>
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        byte[] body = Encoding.UTF8.GetBytes(Answer);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }) { IsBackground = true }.Start();
                return port;
            }
        }
    }
}
