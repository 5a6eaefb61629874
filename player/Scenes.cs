// The scenes, built in code with just the objects and fields that the scripts use: 0 Cover, 1 Menu, 2 Game, and the Lab.
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Player {
	/// <summary>
	/// The Regular and Local buttons pass "regular" or "local" to EnterMenu, and Coins passes 2 to
	/// setPanelConfirm. SubmitPanel is an inactive root object that the Create button opens with
	/// SetActive(true). The three input fields are named after the handler fields they fill, which
	/// can be typed into by those names.
	/// </summary>
	static void Cover() {
		var cover = Obj("Cover");
		var controller = cover.AddComponent<CoverController>();
		Btn("Regular", cover, controller, "EnterMenu", "regular");
		Btn("Local", cover, controller, "EnterMenu", "local");
		Btn("Coins", cover, controller, "setPanelConfirm", 2);
		var submit = Obj("SubmitPanel", null, null, false);
		Btn("Create", cover, submit, "SetActive", true);
		var create = submit.AddComponent<CreateHandler>();
		foreach (var field in new[] { "nama", "judul", "linknya" }) Set(create, field, Obj(field, submit).AddComponent<InputField>());
		create.tipe = Obj("Tipe", submit).AddComponent<ToggleGroup>();
		foreach (var label in new[] { "Anime", "Local Game" }) {
			// Each toggle is named after the first word of its label: "Anime" and "Local". "toggle
			// Local Game" still works because toggle matches the label too.
			var toggle = Obj(label.Split(' ')[0], create.tipe.gameObject).AddComponent<Toggle>();
			Obj("Label", toggle.gameObject, label);
			toggle.group = create.tipe;
			// isOn is set before the listener is added, so building the scene fires no
			// KategoriChange.
			toggle.isOn = label == "Anime";
			toggle.onValueChanged.AddPersistentListener(create, "KategoriChange");
		}
		Btn("Submit", submit, create, "Submit");
		controller.pathText = Obj("Path", submit).AddComponent<InputField>();
		controller.pathImage = Obj("Picture", submit).AddComponent<Image>();
		Btn("Gallery", submit, controller, "OpenImage");
		controller.submitPanel = submit;
		// One dialog serves as both the controller's confirmPanel and the handler's PanleInfo. Its
		// Yes calls OnConfirm, and the OK added next closes it.
		controller.confirmPanel = create.PanleInfo = Dialog("ConfirmPanel", null, controller, "OnConfirm", true);
		Btn("OK", controller.confirmPanel, controller.confirmPanel, "SetActive", false);

		Obj("Ads").AddComponent<AdsManager>().videoID = "1041234";
		var download = Obj("Download");
		// The button and popUp OK send messages to the Download object, which holds the Download
		// script. The button starts hidden. Its TextMesh label contains spaces, so it can only be
		// clicked by the name "download".
		var button = Btn("download", download, download, "SendMessage", "downloadButtonAction");
		Mesh("text", button, "Soal baru, download?");
		button.SetActive(false);
		var popUp = Obj("popUp", download, null, false);
		Mesh("text", popUp);
		Mesh("title", popUp);
		Mesh("okText", Btn("ok", popUp, download, "SendMessage", "cancelButtonAction"), "OK");
		var script = download.AddComponent<Download>();
		Set(script, "downloadGO", button);
		Set(script, "popUp", popUp);
		Obj("BGM").AddComponent<BGM>();
		Obj("ScratchTexture").AddComponent<ScratchTexture>();
	}

	/// <summary>
	/// The Pack button under Content has no click call of its own. Its label "LEVEL 1" contains a
	/// space, so click must use the name "Pack". The two panels start hidden.
	/// </summary>
	static void Menu() {
		var menu = Obj("Menu");
		var controller = menu.AddComponent<MenuController>();
		var pack = Obj("Pack", Obj("Content", menu));
		pack.AddComponent<Button>();
		pack.AddComponent<Image>();
		Obj("Label", pack, "LEVEL 1");
		Obj("Progress", pack).AddComponent<Slider>();
		controller.buttonMaster = pack;
		controller.panelAlreadyComplete = Obj("Complete", menu, "This pack is complete", false);
		controller.panelInfo = Obj("Info", menu, "Characters of local games", false);
		controller.splash = Obj("Splash", menu).AddComponent<Image>();
		controller.gemText = Obj("Coins", menu, "").GetComponent<Text>();
		controller.sfx = menu.AddComponent<AudioSource>();
		// Two clip slots and, in Game, four; every entry is null.
		controller.clip = new AudioClip[2];
		Btn("Back", menu, controller, "Back");
	}

	static void Game() {
		Obj("Camera").AddComponent<Camera>();
		var game = Obj("Game");
		var manager = game.AddComponent<GameManager>();
		var data = game.AddComponent<DataManager>();
		// The word list comes from Assets/Resources/listKata.*; with no such file, Load returns
		// null.
		data.listKata = (TextAsset)Resources.Load("listKata");
		manager.sfxSource = game.AddComponent<AudioSource>();
		manager.sfx = new AudioClip[4];
		manager.levelText = Obj("Level", game, "").GetComponent<Text>();
		manager.gemText = Obj("Coins", game, "").GetComponent<Text>();
		manager.progressLevel = Obj("Progress", game).AddComponent<Slider>();
		manager.mainImage = Obj("Picture", game).AddComponent<Image>();
		var scratch = Obj("Scratch", game);
		scratch.transform.position = new Vector2(400, 792);
		// The box is centred on (400,792) and is 512 by 512, so OverlapPoint covers x 144 to 656
		// and y 536 to 1048. A drag must stay inside it to scratch.
		scratch.AddComponent<BoxCollider2D>().size = new Vector2(512, 512);
		manager.scratchedTexture = scratch.AddComponent<RawImage>();
		scratch.AddComponent<RectUtil>().revealBar = Obj("Reveal", game).AddComponent<Slider>();
		manager.splash = Obj("Splash", game).AddComponent<Image>();

		manager.buttonGroup = Obj("Letters", game);
		manager.buttonMaster = Obj("Letter", manager.buttonGroup);
		manager.buttonMaster.AddComponent<Button>();
		manager.buttonMaster.AddComponent<Image>();
		Obj("Text", manager.buttonMaster, "");
		manager.wordMaster = Obj("Box", Obj("Words", game));
		manager.wordMaster.transform.parent.gameObject.AddComponent<GridLayoutGroup>();
		manager.wordMaster.AddComponent<Image>();
		// The listener targets the box's own LetterBoxProperties, so each Instantiate copy calls
		// balikinButton on its own copy.
		manager.wordMaster.AddComponent<Button>().onClick.AddPersistentListener(manager.wordMaster.AddComponent<LetterBoxProperties>(), "balikinButton");
		Obj("Text", manager.wordMaster, "");

		manager.buttonNext = Btn("Next", game, manager, "NextLevel");
		manager.buttonHintGroup = Obj("Helps", game);
		var helps = new[] { "OpenLetter", "RemoveLetter", "MoreScratch", "Hint", "Skip" };
		// Each help button passes its place in the list plus one: OpenLetter 1, RemoveLetter 2,
		// MoreScratch 3, Hint 4, Skip 5.
		for (int i = 0; i < helps.Length; i++) Btn(helps[i], manager.buttonHintGroup, manager, "ShowConfirmDialog", i + 1);
		Btn("Share", manager.buttonHintGroup, data, "Share");
		Btn("Back", game, manager, "Back");
		// The Yes button calls ConfirmButton, and the OK added next calls Back. The dialog has no
		// Title.
		manager.PopUp = Dialog("PopUp", game, manager, "ConfirmButton", false);
		Btn("OK", manager.PopUp, manager, "Back");
		manager.rewardPanel = Obj("Reward", game, null, false);
		Obj("Coins", manager.rewardPanel, "");
		Obj("Note", manager.rewardPanel, "");
	}

	static void Lab() {
		var camera = Obj("Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<ScratchRaycast>();
		var pixel = Obj("Pixel");
		// The Pixel box spans x 250 to 550 and y 490 to 790.
		pixel.transform.position = new Vector2(400, 640);
		pixel.AddComponent<Image>();
		pixel.AddComponent<BoxCollider2D>().size = new Vector2(300, 300);
		// Stat is a root object of its own, not a child of Pixel.
		pixel.AddComponent<ScratchPixel>().stat = Obj("Stat", null, "").GetComponent<Text>();
		var line = Obj("Line");
		line.AddComponent<LineRenderer>();
		line.AddComponent<ScratchIt>();
		var grid = Obj("Grid");
		var thumb = Obj("Thumb", grid);
		thumb.transform.position = new Vector2(100, 100);
		grid.AddComponent<ScratchGridManager>().thumb = thumb;
	}

	// A dialog: 0 message, (1 title,) Yes/No (No closes it); the caller adds its OK.
	static GameObject Dialog(string name, GameObject parent, Object target, string yes, bool titled) {
		// The dialog starts hidden, and No hides the dialog itself rather than calling the target.
		var dialog = Obj(name, parent, null, false);
		Obj("Message", dialog, "");
		if (titled) Obj("Title", dialog, "Info");
		var yesNo = Obj("YesNo", dialog);
		Btn("Yes", yesNo, target, yes);
		Btn("No", yesNo, dialog, "SetActive", false);
		return dialog;
	}
}
