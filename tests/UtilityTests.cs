/*
 * Exercises the helper classes one behavior per test: string, number, file and random helpers, AES
 * and XOR ciphers, web requests and picture loading, device and share calls, singletons, banner
 * ads and particle effect components. Network tests run a local HttpListener-based Server on a
 * free loopback port, which records every request. RunUntil pumps Engine frames with short sleeps
 * until a callback fires, so coroutine and background work can progress. Native and ad calls are
 * checked through the text they write to Output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static BannerAds.BannerType;
using Object = UnityEngine.Object;

public class UtilityTests : Fixture
{
    private const string SmallAd = "Ad: banner ADMOB_SMALL_BANNER_UNIT_ID (SmartBanner, Bottom) ";
    private const string MediumAd = "Ad: banner ADMOB_MEDIUM_BANNER_UNIT_ID (MediumRectangle, Top) ";
    private const string Chooser = "startActivity android.content.Intent.createChooser(android.content.Intent()";
    private const string Send = ".addFlags(1).setAction(android.intent.action.SEND).putExtra(android.intent.extra.TEXT, Beat 42!)";

    /// <summary>
    /// Every test gets the Data folder. Reachability is set to LAN so that web requests are really
    /// sent unless a test turns it off.
    /// </summary>
    public UtilityTests()
    {
        Directory.CreateDirectory(Data);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    [Fact]
    public void Base64AndHexGoBothWays()
    {
        // Base64 uses the UTF-8 bytes of the text. Hex output is upper case, and hex input accepts
        // either case.
        Assert.Equal("aMOpbGxv", DGMisc.EncodeBase64("héllo"));
        Assert.Equal("héllo", DGMisc.DecodeBase64("aMOpbGxv"));
        Assert.Equal("00AB7F", DGMisc.byte2Hex(new byte[] { 0x00, 0xAB, 0x7F }));
        Assert.Equal(new byte[] { 0x00, 0xAB, 0x7F }, DGMisc.hex2Byte("00ab7F"));
    }

    [Fact]
    public void OrdinalsTimesAndNumberStrings()
    {
        // 11, 12 and 13 take "th" even though they end in 1, 2 and 3, while 21 takes "st".
        Assert.Equal(new[] { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st" }, new[] { 1, 2, 3, 4, 11, 12, 13, 21 }.Select(DGMisc.ToOrdinal));
        // 3725 seconds is 1 hour, 2 minutes and 5 seconds.
        Assert.Equal("01:02:05", DGMisc.ToTimeString(3725));
        Assert.Equal("1,234,567", DGMisc.ToNumberString(1234567));
    }

    [Fact]
    public void RandomsStayInRangeAndShufflesKeepTheItems()
    {
        for (int i = 0; i < 200; i++)
        {
            Assert.InRange(DGMisc.SafeRandom(), 0, 999999);
            // The upper bound is excluded, so 3 to 7 yields 3 to 6.
            Assert.InRange(DGMisc.RandomRange(3, 7), 3, 6);
        }
        List<int> items = Enumerable.Range(0, 10).ToList();
        int[] array = items.ToArray();
        DGMisc.Shuffle(array);

        // Each shuffle keeps the same items, checked by sorting them back.
        Assert.Equal(items, DGMisc.ShuffleList(items).OrderBy(x => x));
        Assert.Equal(items, DGMisc.ShuffleListObject(new List<int>(items)).OrderBy(x => x));
        Assert.Equal(items, array.OrderBy(x => x));
    }

    [Fact]
    public void FacebookPictureUrlNamesTheType()
    {
        Assert.Equal("http://graph.facebook.com/4/picture?type=large", DGMisc.GetFacebookPictureURL("4", FBPictureType.large));
        Assert.Equal("http://graph.facebook.com/4/picture?type=square", DGMisc.GetFacebookPictureURL(4L, FBPictureType.square));
    }

    [Fact]
    public void FilesAreSizedAndRemoved()
    {
        string folder = Path.Combine(Data, "folder");
        string file = Path.Combine(folder, "file.bin");
        // A missing file reports a size of 0 instead of throwing.
        Assert.Equal(0L, DGMisc.GetFileSize(file));
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(file, new byte[5]);
        Assert.Equal(5L, DGMisc.GetFileSize(file));

        DGMisc.RemoveFile(file);
        // Removing a file or folder twice must not throw on the second call.
        DGMisc.RemoveFile(file);
        Assert.False(File.Exists(file));
        File.WriteAllBytes(file, new byte[5]);
        DGMisc.RemoveDirecotry(folder);
        DGMisc.RemoveDirecotry(folder);
        Assert.False(Directory.Exists(folder));
    }

    [Fact]
    public void BetweenIntWithAndWithoutItsEnds()
    {
        Assert.True(DGMisc.BetweenInt(5, 5, 10));
        Assert.True(DGMisc.BetweenInt(10, 5, 10));
        Assert.False(DGMisc.BetweenInt(4, 5, 10));
        // The two flags make the low and high ends exclusive in turn. Both ends are included by
        // default.
        Assert.False(DGMisc.BetweenInt(5, 5, 10, false));
        Assert.False(DGMisc.BetweenInt(10, 5, 10, true, false));
        Assert.True(DGMisc.BetweenInt(6, 5, 10, false, false));
    }

    [Fact]
    public void AesGoesBothWaysAndEncryptParamIsAesOfTheBase64()
    {
        string secret = DGCipher.EncryptAES("score=42");

        // The ciphertext is upper-case hex in 32-character blocks, so each block holds 16 bytes.
        Assert.Matches("^([0-9A-F]{32})+$", secret);
        Assert.Equal("score=42", DGCipher.DecryptAES(secret));
        // EncryptParam equals AES applied to the Base64 of the text.
        Assert.Equal(DGCipher.EncryptAES(DGMisc.EncodeBase64("score=42")), DGCipher.EncryptParam("score=42"));
    }

    [Fact]
    public void XorRoundTripsPastTheKeysLength()
    {
        // The text is longer than the XOR key and contains a non-ASCII character, so it checks
        // both the key wrap and multi-byte text.
        string text = "a text longer than the xor key, with é";
        string secret = DGCipher.EncryptXOR(text);

        Assert.NotEqual(DGMisc.EncodeBase64(text), secret);
        Assert.Equal(text, DGCipher.DecryptXOR(secret));
    }

    [Fact]
    public void GetAndPostCallBackOnceDone()
    {
        using var server = new Server(Encoding.UTF8.GetBytes("pong"));
        var got = new List<WWW>();
        var form = new WWWForm();
        form.AddField("name", "ball");

        // Each request finishes on a later frame, so frames are pumped until its callback adds the
        // result.
        DGWWW.Instance.GET(server.Url + "get", got.Add);
        RunUntil(() => got.Count == 1);
        DGWWW.Instance.POST(server.Url + "post", form, got.Add);
        RunUntil(() => got.Count == 2);

        Assert.All(got, www => Assert.Equal("pong", Encoding.UTF8.GetString(www.bytes)));
        // The server saw a GET with no body and then a POST whose body carries the form field.
        Assert.Equal(new[] { "GET /get", "POST /post name=ball" }, server.Requests);
    }

    [Fact]
    public void WithoutNetworkTheCallbackGetsNullAtOnce()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        var got = new List<WWW>();

        // With no network, both calls hand null to the callback at once, without any frame being
        // run.
        DGWWW.Instance.GET("http://127.0.0.1:1/", got.Add);
        DGWWW.Instance.POST("http://127.0.0.1:1/", new WWWForm(), got.Add);

        Assert.Equal(new WWW[] { null, null }, got);
    }

    [Fact]
    public void PicturesAreKeptWithoutTheQueryAndShown()
    {
        byte[] png = new Texture2D(3, 2).EncodeToPNG();
        using var server = new Server(png);
        var image = new GameObject("Image").AddComponent<Image>();
        var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();

        // Both URLs differ only in the query. The file is cached under its path name, so the
        // second load reads it from disk and the server sees just one request.
        Load(image, ImageType.Image, server.Url + "face.png?v=2");
        Load(sprite, ImageType.Sprite2D, server.Url + "face.png?v=3");

        Assert.Equal(png, File.ReadAllBytes(Path.Combine(Data, "face.png")));
        Assert.Equal(new[] { "GET /face.png?v=2" }, server.Requests);
        Assert.All(new[] { image.sprite, sprite.sprite }, s => Assert.Equal((3, 2), (s.texture.width, s.texture.height)));
    }

    [Fact]
    public void DataThatIsNoImageIsNeitherKeptNorShown()
    {
        using var server = new Server(Encoding.UTF8.GetBytes("<html>gone</html>"));
        var image = new GameObject("Image").AddComponent<Image>();

        // HTML instead of image data leaves the target without a sprite and writes no file. The
        // log notes the unsupported file.
        Load(image, ImageType.Image, server.Url + "face.png");

        Assert.Null(image.sprite);
        Assert.Empty(Directory.GetFiles(Data));
        Assert.Contains("unsupported file", Output.ToString());
    }

    [Fact]
    public void InactiveLoadWaitsForOnEnableAndTheIndicatorSpins()
    {
        using var server = new Server(new Texture2D(3, 2).EncodeToPNG());
        var go = new GameObject("Picture", typeof(Image));
        var picture = go.AddComponent<DGPicture>();
        var spinner = new GameObject("Spinner");
        picture.indicator = spinner;
        go.SetActive(false);
        int calls = 0;

        // While the object is inactive no request is sent, but the indicator still turns.
        picture.SetPicture(ImageType.Image, server.Url + "face.png", () => calls++);
        Engine.Run(0.25f);
        Assert.Empty(server.Requests);
        Assert.NotEqual(0f, spinner.transform.localEulerAngles.z);

        // Enabling starts the load. Disabling and enabling again after it finished does not reload
        // or call back a second time. The indicator object is destroyed once the picture is shown.
        go.SetActive(true);
        RunUntil(() => calls > 0);
        go.SetActive(false);
        go.SetActive(true);
        Engine.Run(0.25f);

        Assert.Equal(1, calls);
        Assert.Single(server.Requests);
        Assert.True(spinner == null);
        Assert.Equal(3, go.GetComponent<Image>().sprite.texture.width);
    }

    [Fact]
    public void OnALowMemoryDeviceAtMostFivePicturesLoadAtOnce()
    {
        // 512 MB counts as low memory, which caps concurrent picture loads at five.
        SystemInfo.systemMemorySize = 512;
        using var server = new Server(new Texture2D(3, 2).EncodeToPNG());
        int calls = 0;

        for (int i = 0; i < 6; i++)
        {
            new GameObject("Picture", typeof(Image)).AddComponent<DGPicture>().SetPicture(ImageType.Image, server.Url + i + ".png", () => calls++);
        }
        // After five requests arrive, the pause gives a sixth request time to show up if the cap
        // were not held.
        SpinWait.SpinUntil(() => server.Requests.Count >= 5, 5000);
        Thread.Sleep(300);
        Assert.Equal(5, server.Requests.Count);

        RunUntil(() => calls == 6);
        Assert.Equal(6, server.Requests.Count);
    }

    [Fact]
    public void ALoadCutByDeactivationRunsAgainAndTheNextLoadReleasesTheOldPicture()
    {
        using var server = new Server(new Texture2D(3, 2).EncodeToPNG());
        var picture = new GameObject("Picture", typeof(Image)).AddComponent<DGPicture>();
        int calls = 0;

        picture.SetPicture(ImageType.Image, server.Url + "a.png", () => calls++);
        // Deactivating right after starting cuts the load, and reactivating runs it again until
        // its callback.
        picture.gameObject.SetActive(false);
        picture.gameObject.SetActive(true);
        RunUntil(() => calls == 1);
        Sprite first = picture.GetComponent<Image>().sprite;
        picture.SetPicture(ImageType.Image, server.Url + "b.png", () => calls++);
        RunUntil(() => calls == 2);
        // One more frame lets the deferred destroy of the old sprite take effect. The destroyed
        // sprite and its texture then compare equal to null through Unity's object equality.
        Engine.Frame();

        Assert.True(first == null && first.texture == null);
        Assert.True(picture.GetComponent<Image>().sprite != null);
    }

    [Fact]
    public void IncreaseUiNumberCountsUpToTheMaximum()
    {
        var text = new GameObject("Score").AddComponent<Text>();

        // The number counts up over time with digit grouping. An early frame shows an intermediate
        // value, and the text stays at the target once it is reached.
        DGAnimation.Instance.IncreaseUiNumber(text, 12345, "#,#0");
        Engine.Run(0.05f);
        Assert.Equal("2,444", text.text);
        RunUntil(() => text.text == "12,345");
        Engine.Run(0.5f);

        Assert.Equal("12,345", text.text);
    }

    [Fact]
    public void IsLowMemoryBelow900Megabytes()
    {
        // The low memory threshold is strict: 899 MB is low and 900 MB is not.
        SystemInfo.systemMemorySize = 899;
        Assert.True(DGNative.IsLowMemory());
        SystemInfo.systemMemorySize = 900;
        Assert.False(DGNative.IsLowMemory());
    }

    [Fact]
    public void OsVersionAndCountryComeFromTheDevice()
    {
        Assert.Equal(SystemInfo.operatingSystem, DGNative.OSVersion);
        Assert.Equal(RegionInfo.CurrentRegion.TwoLetterISORegionName, DGNative.UserLocaleCountryCode);
    }

    [Fact]
    public void CaptureGivesATextureOfTheSizeGiven()
    {
        Texture2D shot = DGNative.Capture(new GameObject("Camera").AddComponent<Camera>(), 720, 1280);

        Assert.Equal((720, 1280), (shot.width, shot.height));
    }

    [Fact]
    public void ShareTextNativeSendsTheText()
    {
        // The share call is checked through the chain of intent calls it logs.
        DGNative.ShareTextNative("Beat 42!");

        Assert.Contains(Chooser + Send + ".setType(text/plain), Beat 42!)", Output.ToString());
    }

    [Fact]
    public void ShareImageNativeKeepsThePngAndStreamsIt()
    {
        var texture = new Texture2D(4, 3);
        string path = Data + "/image.png";

        // The PNG is written to Data first, and its file URI is passed as the stream extra.
        DGNative.ShareImageNative("Beat 42!", texture);

        Assert.Equal(texture.EncodeToPNG(), File.ReadAllBytes(path));
        Assert.Contains(Chooser + Send + ".putExtra(android.intent.extra.STREAM, android.net.Uri(file://" + path + ")).setType(image/*), Beat 42!)", Output.ToString());
    }

    [Fact]
    public void PopEmailWindowSendsTheMail()
    {
        DGNative.PopEmailWindow("Hi", "Body", "a@b.c");

        Assert.Contains(Chooser + ".setType(message/rfc822).putExtra(android.intent.extra.EMAIL, [a@b.c]).putExtra(android.intent.extra.SUBJECT, Hi).putExtra(android.intent.extra.TEXT, Body).setAction(android.intent.action.SEND), Send email)", Output.ToString());
    }

    [Fact]
    public void SingletonIsMadeOnceAndKeptThroughLoads()
    {
        var other = new GameObject("Other");
        DGWWW made = DGWWW.Instance;
        Engine.RegisterScene("Next", () => { });

        // After a scene load, an ordinary object is destroyed, but the object made by Instance
        // survives and is still returned.
        SceneManager.LoadScene("Next");
        Engine.Frame();

        Assert.True(other == null);
        Assert.True(made != null);
        Assert.Same(made, DGWWW.Instance);
    }

    [Fact]
    public void SingletonUsesTheOneInTheScene()
    {
        DGAnimation placed = null, found = null;
        Engine.RegisterScene("Game", () =>
        {
            placed = new GameObject("Animation").AddComponent<DGAnimation>();
            // When the scene already holds the component, Instance returns it, and no object named
            // after the type is created.
            found = DGAnimation.Instance;
        });

        SceneManager.LoadScene("Game");
        Engine.Frame();

        Assert.Same(placed, found);
        Assert.Same(placed, DGAnimation.Instance);
        Assert.Null(GameObject.Find("DGAnimation"));
    }

    [Fact]
    public void TheSmallBannerInitsShowsHidesAndResets()
    {
        BannerAds ads = BannerAds.Instance;
        ads.Init(Small);
        ads.Show(Small);
        ads.Hide(Small);
        ads.ResetAd(Small);

        // The expected log order for the small banner: init loads it and hides it, Show shows it,
        // Hide hides it, and ResetAd destroys it and runs init again.
        Assert.Equal(new[]
        {
            "init banner", "start init", SmallAd + "loaded", SmallAd + "hidden", "Error: OnAdLoaded", "end init",
            "Show small banner", SmallAd + "shown", SmallAd + "hidden", SmallAd + "destroyed", "init banner",
            SmallAd + "destroyed", "instant not null", "start init", SmallAd + "loaded", SmallAd + "hidden", "Error: OnAdLoaded", "end init",
        }, Lines());
    }

    [Fact]
    public void TheMediumBannerShowsAtOnceHidesAndResets()
    {
        BannerAds ads = BannerAds.Instance;
        // The medium banner needs no Init, because Show loads it directly.
        ads.Show(Medium);
        ads.Hide(Medium);
        ads.ResetAd(Medium);

        Assert.Equal(new[]
        {
            MediumAd + "loaded", "Error: OnAdLoaded", MediumAd + "hidden",
            MediumAd + "destroyed", MediumAd + "loaded", MediumAd + "hidden", "Error: OnAdLoaded",
        }, Lines());
    }

    [Fact]
    public void InitTestLoadsBothBannersForTheTestDevice()
    {
        BannerAds.Instance.InitTest(Medium, "PHONE");
        BannerAds.Instance.InitTest(Small, "PHONE");

        Assert.Contains(MediumAd + "loaded for test device PHONE", Output.ToString());
        Assert.Contains(SmallAd + "loaded for test device PHONE", Output.ToString());
    }

    [Fact]
    public void BannerHeightsFollowTheScreenInDp()
    {
        BannerAds ads = BannerAds.Instance;
        Screen.dpi = 320f;
        var small = new List<float>();
        // 400, 720 and 960 dp high.
        foreach (int height in new[] { 800, 1440, 1920 })
        {
            Screen.SetResolution(height / 2, height, true);
            small.Add(ads.GetBannerHeight(Small));
        }

        // At 320 dpi, 800, 1440 and 1920 pixels are 400, 720 and 960 dp high, and these give small
        // banners of 64, 100 and 180. The medium banner is 500, and the size rate is 2.
        Assert.Equal(new[] { 64f, 100f, 180f }, small);
        Assert.Equal(500f, ads.GetBannerHeight(Medium));
        Assert.Equal(2f, ads.GetBannerSizeRate());
    }

    [Fact]
    public void ShurikenGoesWhenDoneOrOnlyDeactivates()
    {
        var gone = new GameObject("Gone");
        var kept = new GameObject("Kept");
        foreach (GameObject effect in new[] { gone, kept })
        {
            effect.AddComponent<ParticleSystem>().Play(true);
            effect.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = effect == kept;
        }

        // Both effects are still alive after 0.9 seconds. By 2 seconds the plain one has been
        // destroyed and the OnlyDeactivate one has only been deactivated.
        Engine.Run(0.9f);
        Assert.True(gone != null && kept.activeSelf);
        Engine.Run(1.1f);

        Assert.True(gone == null);
        Assert.True(kept != null && !kept.activeSelf);
    }

    [Fact]
    public void AutoRotateTurnsByItsDegreesASecond()
    {
        var rotate = new GameObject("Spinner").AddComponent<CFX_AutoRotate>();
        // At 90 degrees a second for one second, the z angle reaches 90.
        rotate.rotation = new Vector3(0f, 0f, 90f);

        Engine.Run(1f);

        Assert.Equal(90f, rotate.transform.localEulerAngles.z, 3);
    }

    [Fact]
    public void NoChildrenEffectGoesOnceItsChildrenHave()
    {
        var parent = new GameObject("Effects");
        var child = new GameObject("Spark");
        child.transform.SetParent(parent.transform);
        parent.AddComponent<CFX_AutodestructWhenNoChildren>();

        Engine.Run(0.5f);
        // The child's destroy takes effect at the end of the first frame. The parent notices its
        // empty child list only on the next frame.
        Object.Destroy(child);
        Engine.Frame();
        Assert.True(parent != null);
        Engine.Frame();

        Assert.True(parent == null);
    }

    [Fact]
    public void ThreadFixHoldsEmissionOneFrameThenReplays()
    {
        var effect = new GameObject("Effect");
        var child = new GameObject("Sparks");
        child.transform.SetParent(effect.transform);
        ParticleSystem[] systems = { effect.AddComponent<ParticleSystem>(), child.AddComponent<ParticleSystem>() };

        // Adding the component stops emission and clears the parent and child systems. One frame
        // later both are emitting and alive again.
        effect.AddComponent<CFX_ShurikenThreadFix>();
        Assert.All(systems, s => Assert.False(s.enableEmission || s.IsAlive(false)));
        Engine.Frame();

        Assert.All(systems, s => Assert.True(s.enableEmission && s.IsAlive(false)));
    }

    /// <summary>
    /// Output ends with a newline, so the last, empty element is dropped.
    /// </summary>
    private string[] Lines() => Output.ToString().Split(Environment.NewLine)[..^1];

    // Loads the picture into the target's object and runs frames until the load's callback.
    private static void Load(Component target, ImageType type, string url)
    {
        bool done = false;
        target.gameObject.AddComponent<DGPicture>().SetPicture(type, url, () => done = true);
        RunUntil(() => done);
    }

    /// <summary>
    /// Fails after 10 seconds. The 1 ms sleep between frames lets the server and download threads
    /// progress.
    /// </summary>
    private static void RunUntil(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.ElapsedMilliseconds < 10000, "timed out");
            Engine.Frame();
            Thread.Sleep(1);
        }
    }

    // Answers every request with the same bytes and keeps a line for each: method, path, body.
    private sealed class Server : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly byte[] _reply;

        /// <summary>
        /// A TcpListener on port 0 takes a free loopback port. It is stopped before the
        /// HttpListener binds the same port.
        /// </summary>
        public Server(byte[] reply)
        {
            _reply = reply;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(Serve);
        }

        public string Url { get; }

        public List<string> Requests { get; } = new List<string>();

        private async Task Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = await _listener.GetContextAsync();
                    HttpListenerRequest request = context.Request;
                    // Each request is logged as method, raw URL and body. The trailing space is
                    // trimmed when the body is empty, so a GET reads "GET /path".
                    Requests.Add((request.HttpMethod + " " + request.RawUrl + " " + new StreamReader(request.InputStream).ReadToEnd()).TrimEnd());
                    context.Response.OutputStream.Write(_reply);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }

        /// <summary>
        /// Closing the listener makes the pending GetContextAsync throw, and that ends the Serve
        /// loop.
        /// </summary>
        public void Dispose() => _listener.Close();
    }
}
