using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each of the game's tasks through the player's own scenes, as a user drives them.
public class GameTests {
	/// <summary>
	/// xUnit builds a new instance per test, so every test starts from an empty folder;
	/// DownloadingNewQuestionFiles swaps it mid-test to get a second fresh player.
	/// </summary>
	string prefs = Directory.CreateTempSubdirectory().FullName;

	// As a new player process: no cover kept in memory.
	void Start(int scene) {
		// Statics outlive Player.Start in this process, so the array is emptied here;
		// BackKeepsTheScratchedCover depends on this to see the cover read back from its saved
		// file instead of the same in-memory texture.
		Array.Clear(ScratchTexture.textureRegular);
		Player.Start(scene, prefs);
	}

	// Runs the commands; returns what they showed and what the game printed.
	static string Run(params string[] commands) {
		var printed = new StringWriter();
		var console = Console.Out;
		// Swapping Console.Out captures the game's own prints, such as the share and ad lines,
		// together with what each command returns.
		Console.SetOut(printed);
		foreach (var c in commands) printed.Write(Player.Do(c));
		Console.SetOut(console);
		return printed.ToString();
	}

	/// <summary>
	/// The cast goes through object because T has no constraint; First throws if no such component
	/// exists.
	/// </summary>
	static T Find<T>() => (T)(object)Object.FindObjectsOfType(typeof(T)).First();

	// A quiz server stand-in with two question files, reached as quizstudio.example through the proxy setting.
	static string Serve() {
		string folder = Directory.CreateTempSubdirectory().FullName;
		File.WriteAllText(Path.Combine(folder, "soal1.xml"), "<soal/>");
		File.WriteAllText(Path.Combine(folder, "soal2.xml"), "<soal/>");
		var port = new TcpListener(IPAddress.Loopback, 0);
		port.Start();
		int number = ((IPEndPoint)port.LocalEndpoint).Port;
		port.Stop();
		QuizServer.Start(folder, number);
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + number);
		return folder;
	}

	/// <summary>
	/// Nothing is expected to listen on loopback port 1, so requests through this proxy fail to
	/// connect.
	/// </summary>
	static void ServerDown() => HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");

	[Fact]
	public void QuizTypeIsSavedAndOpensTheMenu() {
		Start(0);
		Run("click Local");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("local", PlayerPrefs.GetString("soali"));
	}

	[Fact]
	public void EscapeClosesTheSubmitPanelElseAsksAndYesQuits() {
		// The first escape only closes the Submit panel that Create opened; the second, with no
		// panel, asks for confirmation.
		Start(0);
		Assert.Contains("Submit [button]", Run("click Create", "show"));
		Assert.DoesNotContain("Submit", Run("key escape", "show"));
		Assert.Contains("Message: Are you sure?", Run("key escape", "show"));
		Run("click Yes");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void AnAdPlayedToItsEndPaysTenCoinsAndNoAdIdShowsNone() {
		Start(0);
		Assert.Contains("test ad played", Run("click Coins", "click Yes"));
		Assert.Equal(10, DataManager.Coin);
		// The second Start reuses the same prefs folder, so the coins stay 10 and an empty video
		// id must add none.
		Start(0);
		Find<AdsManager>().videoID = "";
		Assert.DoesNotContain("test ad", Run("click Coins", "click Yes"));
		Assert.Equal(10, DataManager.Coin);
	}

	[Fact]
	public void SubmittingAQuestion() {
		string server = Serve();
		Start(0);
		// Choosing Local Game shows the link field; choosing Anime hides it, and its name is then
		// sent as the link value.
		Assert.Contains("linknya", Run("click Create", "toggle Local Game", "show"));
		Assert.DoesNotContain("linknya", Run("toggle Anime", "show"));
		Assert.Contains("Fields can't be blank", Run("type nama Naruto Uzumaki", "click Submit", "show"));
		// The second Submit arrives while the first request is still open, so it must only report
		// that it is busy.
		Assert.Contains("Still processing", Run("type judul Naruto", "click Submit", "click Submit", "show"));
		var shown = Run("wait 1", "show");
		Assert.Contains("Message: Question sent", shown);
		Assert.DoesNotContain("Submit", shown);
		Assert.Contains("judul=Naruto&character=Naruto Uzumaki&link=Anime", File.ReadAllText(Path.Combine(server, "submitted.txt")));
		Assert.Contains("nama: \n", Run("click OK", "click Create", "show"));
		ServerDown();
		// With the proxy pointing at a dead port the same submit path must end in the failure
		// message.
		Assert.Contains("Question failed to send", Run("type nama Goku", "type judul Dragon Ball", "click Submit", "wait 1", "show"));
	}

	[Fact]
	public void PickingAGalleryPicture() {
		string picture = Path.Combine(prefs, "picture.png");
		// The Android camera stub reads the file named by GALLERY_IMAGE, so a 40 by 30 PNG must
		// arrive as a sprite 40 wide.
		File.WriteAllBytes(picture, new Texture2D(40, 30).EncodeToPNG());
		Environment.SetEnvironmentVariable("GALLERY_IMAGE", picture);
		Start(0);
		Assert.Contains("Path: loaded", Run("click Create", "click Gallery", "show"));
		Assert.Equal(40, Find<CoverController>().pathImage.sprite.texture.width);
		Environment.SetEnvironmentVariable("GALLERY_IMAGE", picture + ".missing");
		Assert.Contains("Path: gagal", Run("click Gallery", "show"));
	}

	[Fact]
	public void DownloadingNewQuestionFiles() {
		string server = Serve();
		Start(0);
		Assert.Contains("download [button]", Run("wait 1", "show"));
		Assert.Contains("text: Download gagal,\\nmau ulang?", Run("click download", "click Cancel", "show"));
		// Renaming takes soal2.xml out of the list and makes its request answer 404, so the
		// download fails and saves nothing.
		File.Move(Path.Combine(server, "soal2.xml"), Path.Combine(server, "later.xml"));
		Assert.Contains("text: Download gagal,\\nmau ulang?", Run("click download", "wait 1", "show"));
		Assert.False(File.Exists(Path.Combine(prefs, "soal", "soal2.xml")));
		File.Move(Path.Combine(server, "later.xml"), Path.Combine(server, "soal2.xml"));
		var shown = Run("click download", "wait 1", "show");
		Assert.Contains("text: Downloading...\\n100%(1/1)", shown);
		Assert.Contains("okText: OK", shown);
		Assert.True(File.Exists(Path.Combine(prefs, "soal", "soal2.xml")));
		Assert.DoesNotContain("okText", Run("click OK", "show"));
		// A restart with the downloaded file in place finds nothing new, so no download button
		// appears.
		Start(0);
		Assert.DoesNotContain("download", Run("wait 1", "show"));
		// A fresh folder with the server down cannot get the list, so again no button.
		prefs = Directory.CreateTempSubdirectory().FullName;
		ServerDown();
		Start(0);
		Assert.DoesNotContain("download", Run("wait 1", "show"));
	}

	[Fact]
	public void MusicAndTheScratchKeeperSurviveSceneChanges() {
		Start(0);
		// Scene 1 and back rebuilds scene 0, which must not duplicate the kept music and cover
		// keeper.
		Run("click Regular", "click Back", "show");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Single(Object.FindObjectsOfType(typeof(BGM)));
		Assert.Single(Object.FindObjectsOfType(typeof(ScratchTexture)));
	}

	[Fact]
	public void ThePackList() {
		Start(0);
		var shown = Run("click Regular", "show");
		Assert.Equal(10, shown.Split("Label: LEVEL").Length - 1);
		Assert.Contains("Coins: 100", shown);
		Run("click Back");
		// Pack index 2 shows as LEVEL 3; 4 of its 10 levels gives progress 0.4, and the finished
		// flag of index 3 gives 1.
		PlayerPrefs.SetInt("local2leveli", 4);
		PlayerPrefsX.SetBool("local3selesaii", true);
		shown = Run("click Local", "show");
		Assert.Equal(7, shown.Split("Label: LEVEL").Length - 1);
		Assert.Contains("Info: Characters of local games", shown);
		Assert.Contains("Label: LEVEL 3\nProgress = 0.4\n", shown);
		Assert.Contains("Label: LEVEL 4\nProgress = 1\n", shown);
		var packs = Find<MenuController>().buttonMaster.transform.parent;
		// Pack buttons are coloured by index, so the seventh child takes colorButton[6].
		Assert.Equal(MenuController.colorButton[6], packs.GetChild(6).GetComponent<Image>().color);
		Run("click Back");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void EnteringAPack() {
		Start(0);
		PlayerPrefs.SetInt("regular2leveli", 3);
		PlayerPrefs.SetInt("regular4leveli", 10);
		// A pack at level 10 counts as complete and stays on the pack list instead of opening.
		Assert.Contains("Complete: This pack is complete", Run("click Regular", "click Pack(Clone) 4", "show"));
		Assert.Equal(1, Application.loadedLevel);
		var shown = Run("click Pack(Clone) 2", "show");
		Assert.Equal(2, PlayerPrefs.GetInt("packi"));
		Assert.Equal("PICCOLO", DataManager.answer);
		Assert.Contains("Level: LEVEL 3", shown);
		// Pack 2 level 3 answers PICCOLO, so seven boxes match its seven letters, offered among
		// twelve letters.
		Assert.Equal(12, shown.Split("\nLetter").Length - 1);
		Assert.Equal(7, shown.Split("\nBox").Length - 1);
	}

	// Opens pack 0 of the regular quiz; level 0's answer is NARUTO.
	void OpenGame(string pack = "Pack") {
		Start(0);
		Run("click Regular", "click " + pack, "show");
	}

	/// <summary>
	/// The wordMaster template is itself child 0, so Box(0) is the template box named "Box" and the
	/// clones follow.
	/// </summary>
	static Transform Box(int index) => Find<GameManager>().wordMaster.transform.parent.GetChild(index);

	[Fact]
	public void PlayingALevel() {
		OpenGame();
		// Typing the letters of NARUTO in the wrong order fills every box and colours them with
		// colorButton[4].
		Run("click O", "click T", "click U", "click R", "click A", "click N");
		Assert.Equal(MenuController.colorButton[4], Box(0).GetComponent<Image>().color);
		Run("click Box(Clone) 2");
		Assert.Equal("", Box(2).GetComponentInChildren<Text>().text);
		Assert.Equal("O", Box(0).GetComponentInChildren<Text>().text);
		Run("click Box", "click Box(Clone) 1", "click Box(Clone) 3", "click Box(Clone) 4", "click Box(Clone) 5");
		var shown = Run("click N", "click A", "click R", "click U", "click T", "click O", "show");
		Assert.Equal(MenuController.colorButton[3], Box(5).GetComponent<Image>().color);
		Assert.Contains("Next [button]", shown);
		// The message says +157 while Coin rises from 100 by 187.
		Assert.Contains("Coins: +157 coins", shown);
		Assert.Equal(100 + 187, DataManager.Coin);
		Assert.Equal(1, PlayerPrefs.GetInt("regular0leveli"));
	}

	[Fact]
	public void ScratchingTheCover() {
		OpenGame();
		var cover = (Texture2D)Find<GameManager>().scratchedTexture.texture;
		Assert.Equal(512, cover.width);
		// Screen point (300, 700) lands on texture pixel (156, 164), offset by (144, 536), which
		// this drag must clear.
		Assert.Contains("Reveal = 0.88", Run("drag 300 700 500 700", "show"));
		Assert.Equal(new Color(0, 0, 0, 0), cover.GetPixel(300 - 144, 700 - 536));
		int revealed = DataManager.currentReveal;
		// A 200-pixel drag is expected to reveal between 8000 and 9600.
		Assert.InRange(revealed, 200 * 40, 240 * 40);
		DataManager.currentReveal = DataManager.maxReveal;
		Run("drag 300 900 500 900");
		Assert.NotEqual(new Color(0, 0, 0, 0), cover.GetPixel(300 - 144, 900 - 536));
		DataManager.currentReveal = revealed;
		// The skip reward is the unrevealed remainder divided by 500 with integer division.
		Assert.Contains("Coins: +" + (DataManager.maxReveal - revealed) / 500 + " coins", Run("click Skip", "click Yes", "show"));
	}

	[Fact]
	public void Helps() {
		OpenGame();
		// MoreScratch costs 50 of the starting 100 coins and pushes the reveal count below zero by
		// the extra amount.
		Run("click MoreScratch", "click Yes");
		Assert.Equal(50, DataManager.Coin);
		Assert.Equal(-DataManager.aditionalReveal, DataManager.currentReveal);
		var letters = Find<GameManager>().buttonMaster.transform.parent.Cast<Transform>();
		Run("click OpenLetter", "click Yes");
		Assert.Equal(1, Box(0).parent.Cast<Transform>().Count(w => w.GetComponentInChildren<Text>().text != ""));
		Assert.Equal(0, DataManager.Coin);
		Run("click RemoveLetter", "click Yes");
		// The first RemoveLetter at zero coins still disables one letter; the second takes exactly
		// 30 coins for a second one.
		Assert.Equal(1, letters.Count(l => !l.GetComponent<Button>().interactable));
		DataManager.Coin = 30;
		Run("click RemoveLetter", "click Yes");
		Assert.Equal(2, letters.Count(l => !l.GetComponent<Button>().interactable));
		Assert.Equal(0, DataManager.Coin);
		Assert.Contains("OpenURL https://en.wikipedia.org/wiki/Naruto", Run("click Hint", "click Yes"));
		Assert.Contains("Next [button]", Run("click Skip", "click Yes", "show"));
	}

	[Fact]
	public void NextLevelAndTheEndOfAPack() {
		OpenGame();
		// Skipping then Next must load SASUKE with the cover fully opaque again and the reveal
		// count reset to zero.
		Run("drag 300 700 500 700", "click Skip", "click Yes", "click Next", "show");
		Assert.Equal("SASUKE", DataManager.answer);
		Assert.Equal(0, DataManager.currentReveal);
		Assert.Equal(1, ((Texture2D)Find<GameManager>().scratchedTexture.texture).GetPixel(300 - 144, 700 - 536).a);
		// Level 9 is the pack's last, so skipping it marks the pack finished rather than reporting
		// a passed level.
		PlayerPrefs.SetInt("regular0leveli", 9);
		Assert.DoesNotContain("already passed", Run("click Back", "click Pack", "show", "click Skip", "click Yes", "show"));
		Assert.True(PlayerPrefsX.GetBool("regular0selesaii"));
		// The completion message appears only after a delay of about four seconds, hence the
		// 4.2-second wait.
		Assert.Contains("Message: level 1 complete", Run("wait 4.2", "show"));
		Run("click OK", "click Pack", "show");
		Assert.Equal("NARUTO", DataManager.answer);
		Assert.Contains("Coins: +0\nNote: level already passed", Run("click Skip", "click Yes", "show"));
	}

	[Fact]
	public void BackKeepsTheScratchedCover() {
		// The name is kept exactly as the game writes it.
		string kept = Path.Combine(prefs, "ScrathedPicregular1.png.bytes");
		OpenGame("Pack(Clone) 1");
		Run("drag 300 700 500 700");
		int revealed = DataManager.currentReveal;
		var cover = Find<GameManager>().scratchedTexture.texture;
		Run("click Back");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(File.Exists(kept));
		Run("click Pack(Clone) 1", "show");
		// Within one process the pack reuses the very same texture object.
		Assert.Same(cover, Find<GameManager>().scratchedTexture.texture);
		Assert.Equal(revealed, DataManager.currentReveal);
		// After a restart the pixel scratched earlier is still transparent, so the cover came from
		// the saved file.
		OpenGame("Pack(Clone) 1");
		Assert.Equal(0, ((Texture2D)Find<GameManager>().scratchedTexture.texture).GetPixel(300 - 144, 700 - 536).a);
		Assert.Equal(revealed, DataManager.currentReveal);
	}

	[Fact]
	public void SharingAScreenshot() {
		OpenGame();
		Assert.Contains("Share: ask friends | what character is this?", Run("click Share"));
	}

	[Fact]
	public void TheLab() {
		Start(3);
		// The printed start and end points come from this drag and are checked further down.
		var printed = Run("drag 300 600 330 620", "show");
		Assert.Contains("Stat: 80-130", printed);
		var pixels = (Texture2D)Find<ScratchPixel>().GetComponent<Image>().material.mainTexture;
		Assert.Equal(new Color(0, 0, 0, 0), pixels.GetPixel(80, 130));
		Assert.Equal(Color.blue, pixels.GetPixel(0, 0));
		Assert.Contains("Stat: y", Run("drag 10 10 30 10", "show"));
		Assert.Contains("mulai: (300.0, 600.0, 0.0)", printed);
		Assert.Contains("end: (330.0, 620.0, 0.0)", printed);
		Assert.DoesNotContain("Exception", printed);
		Run("drag 0 0 300 0");
		var line = Find<LineRenderer>().positions;
		Assert.Equal(20, line.Length);
		Assert.Equal(new Vector3(300, 600), line[0]);
		Assert.Equal(new Vector3(120, 0), line[19]);
		var thumb = Find<ScratchGridManager>().thumb.transform;
		// Input is set directly here because a drag command would also release the mouse; Frame
		// clears mouseDown and mouseUp but not mouseHeld.
		Input.mousePosition = new Vector2(50, 60);
		Input.mouseDown = Input.mouseHeld = true;
		Engine.Frame();
		Assert.Equal(new Vector3(50, 60), thumb.position);
		// Releasing the mouse must send the thumb back to (100, 100).
		Input.mouseHeld = false;
		Input.mouseUp = true;
		Engine.Frame();
		Assert.Equal(new Vector3(100, 100), thumb.position);
	}
}
