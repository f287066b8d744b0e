/*
 * Registers one builder per scene name with Engine. Each builder creates the objects that scripts
 * look up by name, adds their components and fills the inspector fields they read. Templates are
 * built as ordinary objects and then handed to Engine.Prefab, which takes them out of the scene,
 * so only clones made by Instantiate take part. PanelTarget is set by the Tutorial and Game
 * builders and read by the host when the pointer is released. Objects left inactive at the end of
 * a builder are not woken by Engine.Load until a script activates them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The game's scenes, built in code as the editor would lay them out: every object the scripts find
// or reference, with the inspector values they read.
public static class Scenes
{
	/// <summary>The object whose CirclePanelClickUp a release on the ring panel calls.</summary>
	public static GameObject PanelTarget;

	public static void Register ()
	{
		// Keys are the names Engine.Load and Application.LoadLevel look up; a name missing here
		// makes Engine.Load throw.
		Engine.Scenes ["Load"] = Load;
		Engine.Scenes ["Menu"] = Menu;
		Engine.Scenes ["Tutorail"] = Tutorial;
		Engine.Scenes ["Game"] = Game;
		Engine.Scenes ["Test"] = () => Add<TestGameObject> (Sprite (Obj ("TestGameObject", 0, 0)));
	}

	/// <summary>The audio players; the Load scene keeps them through AudioPlayer.</summary>
	public static GameObject AudioPlayers ()
	{
		// The two other players are children of the first, so DontDestroyOnLoad on this root keeps
		// all three across loads.
		GameObject player = Obj ("AudioPlayer0", 0, 0);
		Add<AudioSource> (player);
		Add<AudioSource> (Obj ("AudioPlayer1", 0, 0, player));
		Add<AudioSource> (Obj ("AudioPlayer2", 0, 0, player));
		return player;
	}

	static void Load ()
	{
		// Builds the same three players that Host.Start builds for later scenes, with the
		// AudioPlayer script on the root.
		Add<AudioPlayer> (AudioPlayers ());
	}

	static void Menu ()
	{
		Add<Animator> (Obj ("FadeInOut", 0, 0));
		Add<UIController> (Obj ("UIController", 0, 0));
		GameObject bar = Obj ("Scrollbar", 0, -5);
		Add<ScrollArea> (bar).targetScrollBar = Add<Scrollbar> (bar);
		for (int i = 1; i <= 3; i++) {
			// Tag images sit at x = -1, 0 and 1 for i = 1 to 3, each with its highlight image as a
			// child at the same spot.
			GameObject tag = Image (Obj ("TagImage" + i, i - 2, 0));
			Add<TagImage> (tag).selfIndex = i;
			Image (Obj ("HighlightTagImage" + i, i - 2, 0, tag));
		}
		Add<GameLogoImage> (Image (Obj ("GameLogoImage", 0, 0)));
		Button<PlayButton> ("PlayButton", 0, 0);
		Button<TutorialButton> ("TutorialButton", 0, 0);
		Button<RankButton> ("RankButton", -1, 0);
		Button<RateButton> ("RateButton", 1, 0);
		Add<SettingTextImage> (Image (Obj ("SettingTextImage", 10, 0)));
		Add<SoundTextImage> (Image (Obj ("SoundTextImage", 9, 0)));
		GameObject slider = Image (Obj ("SoundSlierImage", 11, 0.45f));
		Add<Animator> (slider);
		Add<SoundSlierImage> (slider);
		Button<ShareButton> ("ShareButton", 10, 0);
		Button<MoreGameButton> ("MoreGameButton", 10, 0);
		Button<ContactUsButton> ("ContactUsButton", 10, 0);
		Add<RewardTitle> (Image (Obj ("RewardTitle", 20, 0)));
		Add<RewardBackground> (Image (Obj ("RewardBackground", 20, 0)));
		for (int i = 0; i < 6; i++) {
			// Two rows of three: i % 3 picks x = 18, 20 or 22 and i / 3 picks y = 2 or -1, so i =
			// 4 lands at (20, -1).
			GameObject reward = Image (Obj ("RewardValueImage" + i, 18 + 2 * (i % 3), 2 - 3 * (i / 3)));
			Add<RewardValueImage> (reward).selfIndex = i;
			// Each mark is created at its reward image's position and parented to it, so it
			// follows that image's moves.
			Image (Obj ("UnlockMark" + i, reward.transform.position.x, reward.transform.position.y, reward));
		}
	}

	static void Tutorial ()
	{
		Add<Animator> (Obj ("FadeInOut", 0, 0));
		GameObject panel = Image (Obj ("CirclePanel", 0, 0));
		// Host.Up sends CirclePanelClickUp to this object after a release while CirclePanel can be
		// found.
		PanelTarget = Obj ("TutorialController", 0, 0);
		TutorialController controller = Add<TutorialController> (PanelTarget);
		GameObject ball = Obj ("Ball", 0, 0);
		Add<SpriteRenderer> (ball);
		Add<Animator> (ball);
		Add<TutorialBall> (ball).combineMoveAngleSpeed = 600f;
		// Prefab marks the ball and its children as templates and drops them from the scene list,
		// so Find, updates and show skip them while the controller's Instantiate calls clone them.
		controller.ballPrefab = Engine.Prefab (ball);
		GameObject hint = Obj ("TutorialSprite", 0, 0);
		Add<SpriteRenderer> (hint);
		Add<TutorialSprite> (hint);
		controller.tutorialSpritePrefab = Engine.Prefab (hint);
		controller.plusShinePrefab = Particles ("PlusShine", 0);
		controller.minuShinePrefab = Particles ("MinuShine", 0);
		controller.sxlShinePrefab = Particles ("SxlShine", 0);
		controller.explosionPrefab = Explosion ("Explosion");
		controller.enterButton = Button<EnterButton> ("EnterButton", 0, -4.5f);
		// During a build objects are not yet awake, so this only leaves the button inactive;
		// Engine.Load then skips waking it until it is set active.
		controller.enterButton.SetActive (false);
		controller.tutorialLevelText = Text ("TutorialLevelText", 0, 5);
		controller.tutorialInformationText = Text ("TutorialInformationText", 0, 4.2f);
		(controller.indicateCircleImage, controller.outlineGreyCircle, controller.indicateSpriteRenderer) = Indicators<TutorialIndicatePointer> ();
		controller.ballColor = BallColors ();
		controller.tutorialInitBallNumber = new int[] { 5, 5, 8, 8, 5, 17 };
		controller.tutorialInitMaxValue = new int[] { 2, 4, 3, 5, 4, 6 };
		Button<MenuButton> ("MenuButton", -3, 5);
	}

	static void Game ()
	{
		Add<Animator> (Obj ("FadeInOut", 0, 0));
		Image (Obj ("CirclePanel", 0, 0));
		PanelTarget = Obj ("GameController", 0, 0);
		GameController controller = Add<GameController> (PanelTarget);
		controller.ballPrefab = Engine.Prefab (Ball ("Ball"));
		GameObject seal = Ball ("SealBall");
		// SealEnd goes out 0.5 s after each clone of this template is enabled, since the clone's
		// Animator carries the same entries.
		seal.GetComponent<Animator> ().Calls (null, "SealEnd", 0.5f);
		controller.sealBallPrefab = Engine.Prefab (seal);
		controller.plusShinePrefab = Particles ("PlusShine", 0);
		controller.minuShinePrefab = Particles ("MinuShine", 0);
		controller.transformationShinePrefab = Particles ("TransformationShine", 0);
		controller.sxlShinePrefab = Particles ("SxlShine", 0);
		controller.fragmentFallPrefab = Particles ("FragmentFall", 2f);
		controller.explosionPrefab = Explosion ("Explosion");
		controller.sealExplosionPrefab = Explosion ("SealExplosion");
		controller.scoreText = Text ("ScoreText", 0, 5);
		controller.scoreText.text = "0";
		(controller.indicateCircleImage, controller.outlineGreyCircle, controller.indicatePointer) = Indicators<IndicatePointer> ();
		controller.ballColor = BallColors ();
		GameObject warning = Image (Obj ("WarningImage", 0, 0));
		Add<AudioSource> (warning).clip = MyClass.AudioClipResources [11];
		Add<WarningImage> (warning);
		Add<StepWarningImage> (Image (Obj ("StepWarningImage", 0, -4))).targetBallNumer = 17;
		GameObject confirm = Image (Obj ("ReconfirmInterface", 0, 0));
		Button<RestartButton> ("RestartButton", 3, 5).GetComponent<RestartButton> ().reconfirmInterface = confirm;
		Button<ReconfirmYesButton> ("ReconfirmYesButton", -1, -1, confirm);
		Button<ReconfirmNoButton> ("ReconfirmNoButton", 1, -1, confirm);
		// Hiding the panel also hides the Yes and No buttons parented to it, since
		// activeInHierarchy follows the parent.
		confirm.SetActive (false);
		Button<MenuButton> ("MenuButton", -3, 5);
		Add<RegularSave> (Obj ("RegularSave", 0, 0)).savePeriod = 10f;
		GameObject account = Image (Obj ("AccountInterface", 0, 0));
		Add<AccountInterface> (account);
		GameObject best = Obj ("BestScoreText", 0, 2, account);
		controller.bestScoreText = Add<Text> (best);
		Button<AccountShareButton> ("AccountShareButton", -1, -3, account);
		Button<NewGameButton> ("NewGameButton", 1, -3, account);
		controller.accountInterfaceImage = account;
		account.SetActive (false);
		GameObject menu1 = Image (Obj ("RewardMenu1", 0, 0));
		GameObject menu2 = Image (Obj ("RewardMenu2", 0, 0));
		Animator animator = Add<Animator> (menu2);
		// UnlockReward goes out 0.5 s after menu2 is enabled, and RewardMenuEnd 0.5 s after a
		// FadeIn trigger.
		animator.Calls (null, "UnlockReward", 0.5f);
		animator.Calls ("FadeIn", "RewardMenuEnd", 0.5f);
		GameRewardMenu rewardMenu = Add<GameRewardMenu> (menu2);
		rewardMenu.rewardMenu1 = menu1;
		GameObject rotate = Particles ("UnlockRotateParticle", 0);
		UnlockParticle unlock = Add<UnlockParticle> (rotate);
		unlock.angleSpeed = 60f;
		unlock.totalAngle = 60f;
		rewardMenu.unlockRotateParticle = rotate;
		GameObject unlockParticle = Particles ("UnlockParticle", 1f);
		for (int i = 0; i < 6; i++) {
			float angle = (90f + 60f * i) * Mathf.PI / 180f;
			// Six images on a circle of radius 2 round menu2, starting straight up and stepping 60
			// degrees counter-clockwise: i = 0 at (0, 2), i = 1 at about (-1.73, 1), i = 3 at (0,
			// -2).
			GameObject reward = Image (Obj ("RewardValueImage" + i, 2f * Mathf.Cos (angle), 2f * Mathf.Sin (angle), menu2));
			RewardValueImage value = Add<RewardValueImage> (reward);
			value.selfIndex = i;
			// All six share one UnlockParticle template.
			value.unlockParticle = unlockParticle;
			Image (Obj ("UnlockMark" + i, reward.transform.position.x, reward.transform.position.y, reward));
		}
		controller.rewardMenuImage1 = menu1;
		controller.rewardMenuImage2 = menu2;
		// Both menus start hidden, so Engine.Load does not wake them.
		menu1.SetActive (false);
		menu2.SetActive (false);
	}

	// The indicator arc, the grey outline and the pointer, named after its script.
	static (Image, SpriteRenderer, SpriteRenderer) Indicators<T> () where T : MonoBehaviour, new()
	{
		Image circle = Image (Obj ("IndicateCircleImage", 0, 0)).GetComponent<Image> ();
		SpriteRenderer outline = Add<SpriteRenderer> (Obj ("OutlineGreyCircle", 0, 0));
		// The pointer object takes the script's type name, e.g. IndicatePointer in Game and
		// TutorialIndicatePointer in the tutorial.
		GameObject pointer = Obj (typeof(T).Name, 0, 0);
		SpriteRenderer renderer = Add<SpriteRenderer> (pointer);
		Add<T> (pointer);
		return (circle, outline, renderer);
	}

	static GameObject Ball (string name)
	{
		GameObject ball = Obj (name, 0, 0);
		Add<SpriteRenderer> (ball);
		Add<Animator> (ball);
		Add<Ball> (ball).combineMoveAngleSpeed = 600f;
		return ball;
	}

	// 122 number colours round the colour wheel, then plus, minus, transformation and energy.
	static Color[] BallColors ()
	{
		Color[] colors = new Color[126];
		for (int i = 0; i < 122; i++) {
			// Consecutive indices land 0.618034 of the wheel apart, and hue runs from 0 up to 6
			// across six segments.
			float hue = i * 0.618034f % 1f * 6f;
			float x = 1f - Math.Abs (hue % 2f - 1f);
			// i = 0 gives hue 0 and x = 0, pure red (1, 0, 0); i = 1 gives hue 3.708 and x =
			// 0.292, so the fourth branch makes (0, 0.292, 1).
			colors [i] = hue < 1 ? new Color (1, x, 0) : hue < 2 ? new Color (x, 1, 0) : hue < 3 ? new Color (0, 1, x)
				: hue < 4 ? new Color (0, x, 1) : hue < 5 ? new Color (x, 0, 1) : new Color (1, 0, x);
		}
		colors [122] = new Color (1, 0.2f, 0.2f);
		colors [123] = new Color (0.2f, 0.4f, 1);
		colors [124] = new Color (0.6f, 0.2f, 0.8f);
		colors [125] = new Color (1, 0.8f, 0.1f);
		return colors;
	}

	static GameObject Particles (string name, float lifeTime)
	{
		GameObject particles = Obj (name, 0, 0);
		Add<ParticleSystem> (particles);
		// A lifeTime of 0 adds no PrefabAutoDestroy.
		if (lifeTime > 0) {
			Add<PrefabAutoDestroy> (particles).lifeTime = lifeTime;
		}
		return Engine.Prefab (particles);
	}

	static GameObject Explosion (string name)
	{
		GameObject explosion = Particles (name, 1f);
		// Particles has already turned the root into a template, so this sparks child, created
		// afterwards as a live scene object, needs the second Prefab call below to be taken out of
		// the scene too.
		Add<ParticleSystem> (Obj (name + "Sparks", 0, 0, explosion));
		return Engine.Prefab (explosion);
	}

	static GameObject Button<T> (string name, float x, float y, GameObject parent = null) where T : MonoBehaviour, new()
	{
		GameObject button = Image (Obj (name, x, y, parent));
		Add<T> (button);
		return button;
	}

	static Text Text (string name, float x, float y)
	{
		return Add<Text> (Obj (name, x, y));
	}

	static GameObject Sprite (GameObject go)
	{
		Add<SpriteRenderer> (go);
		return go;
	}

	static GameObject Image (GameObject go)
	{
		Add<Image> (go);
		return go;
	}

	/// <summary>
	/// AddComponent wakes a component at once only on an awake object; during a build nothing is
	/// awake yet, and Engine.Load wakes the new objects once the builder returns.
	/// </summary>
	static T Add<T> (GameObject go) where T : Component, new() => go.AddComponent<T> ();

	static GameObject Obj (string name, float x, float y, GameObject parent = null)
	{
		GameObject go = new GameObject (name);
		// The position given is in world units; since children follow later moves of their parent,
		// a child is placed at its final spot here rather than relative to the parent.
		go.transform.position = new Vector3 (x, y, 0);
		go.transform.SetParent (parent?.transform);
		return go;
	}
}
