/*
 * Builds every scene and prefab the game loads, for a host that has no scene files. Register runs
 * once, after Host.Begin has cleared the engine. It appends the project's layers, sets which layer
 * pairs ignore each other, puts one item in the store's catalogue, and gives Host a builder for
 * each scene name and a maker for each prefab path. Host.LoadScene runs a builder while it counts
 * the scene as building, so no script wakes until the whole scene exists. Builders fill public
 * script fields directly and private ones through Set.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the game: the project's layers and layer matrix, the store's catalogue, and the
/// six scenes and three prefabs by path, each with just what the scripts look up.
/// </summary>
public static class Scenes
{
	public const string PrefsFile = "prefs.txt";
	public const string BoardsFile = "leaderboards.txt";

	public static void Register()
	{
		// Appended after the eight layers that Host.Begin lists, so Player becomes number 8 and
		// Cop number 14.
		Host.layers.AddRange(new[] { "Player", "World", "People", "Inactive", "Shit", "Bullets", "Cop" });
		// Covers only the layers in the list at this point, all fifteen; a layer added later would
		// still collide with Inactive.
		for (int i = 0; i < Host.layers.Count; i++)
		{
			Physics2D.IgnoreLayerCollision(Layer("Inactive"), i);
		}
		// Only the pairs named in these calls are ignored. Among the project's layers, these pairs
		// are left: Shit with World, People and Cop; Bullets only with Player; Cop with Player and
		// Shit; and Player, World and Cop each with itself.
		Ignore("Player", "People", "World", "Shit", "Default");
		Ignore("Shit", "Shit", "Bullets");
		Ignore("Bullets", "Bullets", "People", "World", "Cop");
		Ignore("People", "People", "World", "Cop");
		Ignore("Cop", "World");

		// GetPurchasableItemById finds only ids added here, so a purchase of any other id reaches
		// onPurchaseFailed with a null item.
		Unibiller.catalogue.Add(new PurchasableItem("com.zenvalin.kakaataka.removeadsforever", "$0.99"));

		// Host.LoadScene indexes its dictionary by these names, so loading any other name throws
		// KeyNotFoundException.
		Host.AddScene("Intro", Intro);
		Host.AddScene("Menu", Menu);
		Host.AddScene("Tutorial", Tutorial);
		Host.AddScene("Game", Game);
		Host.AddScene("GameOver", GameOver);
		Host.AddScene("Info", Info);
		// A maker runs only on the first Resources.Load of its path, and Host caches the object it
		// returns for later loads.
		Host.AddPrefab("__Prefabs/Camera Effect", () => Host.Prefab("Camera Effect", fx => fx.AddComponent<FxCircle>()));
		Host.AddPrefab("__Prefabs/HiScoreParticles", () => Host.Prefab("HiScoreParticles", p => p.AddComponent<ParticleSystem>()));
		Host.AddPrefab("Prefabs/KakaAtaka", Logo);
	}

	#region scenes

	private static void Intro()
	{
		MainCamera(0);
		Make("GUI");
		GameObject intro = Make("Intro");
		intro.AddComponent<AudioSource>();
		IntroAnimationScript script = intro.AddComponent<IntroAnimationScript>();
		script.sndFart = Sound("fart");
		script.sndBass = Sound("bass");
		// The third event passes 1.2 as its argument to PlayBass; the others take none.
		Clip(intro.AddComponent<Animator>(), "", At(.2f, "PlaySuspense"), At(1f, "PlayBass", 1.2f), At(1.5f, "AnimateLogo"));
	}

	private static GameObject Logo()
	{
		return Host.Prefab("Logo", logo => {
			logo.AddComponent<RectTransform>();
			logo.AddComponent<Animator>();
			logo.AddComponent<AudioSource>();
			logo.AddComponent<LogoAnimations>().blinkDuration = .1f;
			// The children are made inside the build action, so they are created while Host.Prefab
			// has makingPrefab on.
			Make("LogoTop", logo.transform).AddComponent<Image>();
			Make("LogoBottom", logo.transform).AddComponent<Image>();
		});
	}

	private static void Menu()
	{
		CameraFitter fitter = MainCamera(0).gameObject.AddComponent<CameraFitter>();
		fitter.targetViewWidth = 10;
		fitter.targetViewHeight = 14;
		fitter.autoFit = true;

		GameObject menu = Make("Menu");
		menu.AddComponent<MenuNavigation>().adMessage = Label("RemoveAdsMessage", null, "NO MORE ADS? TAP REMOVE ADS");
		menu.AddComponent<AudioSource>();
		menu.AddComponent<MenuSoundsManager>().sndSuspense = Sound("suspense");

		ModelSetUp model = Make("Model").AddComponent<ModelSetUp>();
		model.mMaterial = new Material();
		model.lowResTexture = Texture("menu_low");
		model.hiResTexture = Texture("menu_hi");
		// The two scrolls stand 3 units to either side of the centre.
		model.scrolls = new[] { Scroll("ScrollLeft", -3), Scroll("ScrollRight", 3) };
		model.waveSpeed = 3;
		model.waveAmplitude = 8;
		model.waveLength = 30;
		model.birdSpeed = 2;
		model.raysSpeed = .5f;
		model.rayColor = new Color(1, .9f, .5f);
		Make("Bird", null, 0, 2);
		Make("Rays", null, 0, 2).AddComponent<Renderer>().sharedMaterial = new Material();
		Make("Dude", null, 0, -3);
	}

	private static Transform Scroll(string name, float x)
	{
		GameObject scroll = Make(name, null, x);
		scroll.AddComponent<Renderer>().size = new Vector3(2, 6, 0);
		for (int i = 0; i < 4; i++)
		{
			// Four children at world y 2, 0.5, -1 and -2.5 (2 - 1.5 × i for i from 0 to 3), all at
			// the scroll's x.
			Make(name + i, scroll.transform, x, 2 - 1.5f * i);
		}
		return scroll.transform;
	}

	private static void Tutorial()
	{
		MainCamera(0);
		GameObject tutorial = Make("Tutorial");
		TutorialAnimEvents events = tutorial.AddComponent<TutorialAnimEvents>();
		events.mText = Label("TutorialText", null, "");
		events.skipButton = Make("SkipButton");
		Label("SkipLabel", events.skipButton.transform, "SKIP");
		Animator anim = tutorial.AddComponent<Animator>();
		// Events fire at 0.5 s and then every 3 s, with a skip button at 1.5 s; StartGame comes at
		// 12.5 s.
		Clip(anim, "PlayTutorial",
			At(.5f, "SetTutorialText", "TAP TO WAKE THE BIRD UP"),
			At(1.5f, "ShowSkipButton"),
			At(3.5f, "SetTutorialText", "HOLD TO SLOW DOWN, TURN AND DIVE"),
			At(6.5f, "SetTutorialText", "RELEASE TO DROP ONE ON THEM"),
			At(9.5f, "SetTutorialText", "DON'T LET THEM REACH THE NEST"),
			At(12.5f, "StartGame"));
		// HideTutorial reaches StartGame after only 0.5 s.
		Clip(anim, "HideTutorial", At(.5f, "StartGame"));
	}

	private static void Game()
	{
		GameObject manager = Make("GameManager");
		manager.AddComponent<AudioSource>();
		AudioManager sounds = manager.AddComponent<AudioManager>();
		sounds.defaultFxVolume = 1;
		sounds.defaultMusicVolume = .6f;
		// Each name must be a field declared on AudioManager itself; each value must be assignable
		// to that field's type.
		Set(sounds, "gongSound", Sound("gong"), "fartSounds", new[] { Sound("fart1"), Sound("fart2") },
			"hitSounds", new[] { Sound("bell1"), Sound("bell2") }, "splatSound", Sound("splat"),
			"punchSound", Sound("punch"), "throwSound", Sound("throw"), "eggCrashSound", Sound("eggcrash"));
		manager.AddComponent<GameManager>();
		Make("Music").AddComponent<AudioSource>();
		Make("UIManager").AddComponent<tk2dUIManager>();
		Make("TouchDispatcher").AddComponent<TouchDispatcher>();

		// The score label sits under its shadow, which shows and hides them both.
		GameObject gui = Make("GameGui");
		Text shadow = Label("ScoreShadow", gui.transform, "0");
		shadow.gameObject.AddComponent<Animator>();
		GameObject paused = Make("Paused", gui.transform);
		Label("PausedLabel", paused.transform, "PAUSED: TOUCH TO GO ON");
		Make("PausedBird", paused.transform).AddComponent<tk2dUISpriteAnimator>();
		paused.SetActive(false);
		// The score label is made as a child of its shadow, not of the GUI object.
		Set(gui.AddComponent<GameGui>(), "scoreLbl", Label("Score", shadow.transform, "0"), "scoreShadow", shadow,
			"bg", Make("PausedBg", gui.transform), "paused", paused);

		// The bird sleeps in the nest, below the pivot it circles, until it flies out to its radius.
		GameObject player = Make("Player", null, 0, 1.3f);
		// A 270° turn about z; the bird's world position below is set after the parenting, so the
		// turn does not move it.
		player.transform.rotation = Quaternion.Euler(0, 0, 270);
		// World y -2.6 is 3.9 below the pivot at 1.3 and level with the nest.
		GameObject bird = Make("Bird", player.transform, 0, -2.6f);
		bird.tag = "Player";
		// The bird's, cop's and people's bodies are kinematic; only projectiles get a simulated
		// body.
		bird.AddComponent<Rigidbody2D>().isKinematic = true;
		bird.AddComponent<CircleCollider2D>().radius = .3f;
		// The sprite shares the bird's world position, because Make takes world coordinates.
		Make("BirdSprite", bird.transform, 0, -2.6f).AddComponent<Animator>();
		player.AddComponent<AudioSource>();
		player.AddComponent<BirdMotion>();
		BirdController birdController = player.AddComponent<BirdController>();
		BirdParams flight = new BirdParams();
		flight.DefaultBaseSpeed = 90;
		flight.MaxSpeedMult = 2;
		flight.AccelFactor = 3;
		flight.DiveToFlyMult = 1.5f;
		flight.TouchInertia = .1f;
		flight.NoTouchInertia = .05f;
		flight.TurnSpeed = 8;
		flight.TangentToSpeed = 2.7f * Mathf.Deg2Rad;
		birdController.parameters = flight;
		Set(birdController, "minBirdHeight", Make("MinBirdHeight", null, 0, -1.5f).transform,
			"birdBlood", Host.Prefab("BirdBlood", p => p.AddComponent<ParticleSystem>()));
		Make("BirdShadow", null, 0, -2.9f).AddComponent<BirdShadowScript>();

		// Camera height 0.5 matches CameraFollow.centerY below.
		GameObject camera = MainCamera(.5f).gameObject;
		CameraFollow follow = camera.AddComponent<CameraFollow>();
		follow.centerY = .5f;
		follow.minAmplitudeY = .3f;
		follow.maxAmplitudeY = .8f;
		follow.minAspect = .5f;
		follow.maxAspect = .75f;
		Set(follow, "birdController", birdController, "mShakeAmount", .2f, "mShakeTime", .5f);

		GameObject nest = Make("Nest", null, 0, -2.6f);
		nest.AddComponent<AudioSource>();
		nest.AddComponent<Animator>();
		nest.AddComponent<NestController>();

		// The cop waits out of sight until he is shown on his path. He smacks with the wide trigger;
		// droppings land on his body.
		GameObject cop = Make("Cop", null, 0, -20);
		cop.tag = "Cop";
		cop.layer = Layer("Cop");
		cop.AddComponent<AudioSource>();
		Animator copAnim = cop.AddComponent<Animator>();
		// Clip keeps a list of events under each trigger name; a second Clip call on the same
		// trigger would replace the first list.
		Clip(copAnim, "GetAngry", At(1, "ContinueWalking"));
		Clip(copAnim, "DoSmack", At(.3f, "HitTheBird"), At(1, "ContinueWalking"));
		cop.AddComponent<PathFollowing>().speed = .06f;
		cop.AddComponent<Rigidbody2D>().isKinematic = true;
		// The trigger circle, radius 0.8, is wider than the solid body box, which is 0.6 by 1.6.
		CircleCollider2D reach = cop.AddComponent<CircleCollider2D>();
		reach.radius = .8f;
		reach.isTrigger = true;
		cop.AddComponent<PolygonCollider2D>().points = Box(.3f, .8f);
		Set(cop.AddComponent<CopController>(), "sndMamu", Sound("mamu"));
		// Waypoints at x -3, 0 and 3, at height -2.
		Path("CopPath", -3, 3, -2, 3);

		PeopleManager people = Make("People").AddComponent<PeopleManager>();
		people.maxPeople = 6;
		people.peoplePoolCount = 4;
		people.minSpawnTime = 2;
		people.maxSpawnTime = 4;
		people.decreaseTime = .2f;
		// The particle prefab is handed over as its ParticleSystem component, not as the
		// GameObject.
		Set(people, "mManPrefab", Person("Man", false, "Phone"), "mGirlPrefab", Person("Girl", true, "PinkPhone"),
			"mParticlePrefab", Host.Prefab("Splat", p => p.AddComponent<ParticleSystem>()).GetComponent<ParticleSystem>());
		// Five waypoints at x -5, -2.5, 0, 2.5 and 5, at height -2.2.
		Path("PeoplePath", -5, 5, -2.2f, 5);

		ProjectileManager projectiles = Make("Projectiles").AddComponent<ProjectileManager>();
		projectiles.maxShitCount = 3;
		projectiles.maxBulletCount = 6;
		projectiles.shitForceMult = 1;
		projectiles.shitPrefab = Host.Prefab("Shit", p => {
			p.layer = Layer("Shit");
			ShitController shit = Projectile(p).AddComponent<ShitController>();
			// Projectile has already added the Rigidbody2D, because the argument is evaluated
			// before this line runs.
			shit.body = p.GetComponent<Rigidbody2D>();
			shit.destroyDelay = .2f;
		}).GetComponent<ShitController>();
		projectiles.bulletPrefab = Host.Prefab("Bullet", p => {
			p.layer = Layer("Bullets");
			Projectile(p).AddComponent<BulletController>().destroyDelay = .2f;
		}).GetComponent<BulletController>();

		GameObject background = Make("Background");
		Renderer sprites = background.AddComponent<Renderer>();
		sprites.sharedMaterial = new Material();
		SceneColors colors = background.AddComponent<SceneColors>();
		colors.sceneMaterial = new Material();
		colors.spriteRenderer = sprites;
		// Four schemes, each of background top, background bottom and sprite tint; alertPalette is
		// a separate fifth scheme.
		colors.palette = new[] {
			Colors(new Color(.4f, .7f, 1), new Color(.9f, .95f, 1), Color.white),
			Colors(new Color(1, .6f, .3f), new Color(1, .9f, .6f), new Color(1, .9f, .8f)),
			Colors(new Color(.5f, .3f, .6f), new Color(.9f, .5f, .4f), new Color(.9f, .8f, .9f)),
			Colors(new Color(.1f, .1f, .3f), new Color(.2f, .3f, .5f), new Color(.6f, .6f, .8f))
		};
		colors.alertPalette = Colors(new Color(.8f, 0, 0), new Color(1, .3f, .3f), new Color(1, .6f, .6f));
		MultiResolution resolution = background.AddComponent<MultiResolution>();
		resolution.mMaterial = new Material();
		resolution.lowResTexture = Texture("game_low");
		resolution.hiResTexture = Texture("game_hi");

		GameObject ground = Make("Ground", null, 0, -3.5f);
		ground.tag = "World";
		ground.layer = Layer("World");
		// The ground is 24 wide and 1 high, spanning y -4 to -3.
		ground.AddComponent<PolygonCollider2D>().points = Box(12, .5f);
		foreach (float x in new[] { -7.5f, 7.5f })
		{
			// The side walls are 1 wide and 20 high, at x ±7.5, spanning y -8 to 12; they keep the
			// Default layer.
			GameObject side = Make("Bounds", null, x, 2);
			side.tag = "Bounds";
			side.AddComponent<PolygonCollider2D>().points = Box(.5f, 10);
		}
	}

	private static PeopleController Person(string name, bool isFemale, string phone)
	{
		return Host.Prefab(name, p => {
			p.tag = "Person";
			p.layer = Layer("People");
			Make("Body", p.transform).AddComponent<Animator>();
			p.AddComponent<Rigidbody2D>().isKinematic = true;
			p.AddComponent<PolygonCollider2D>().points = Box(.3f, .7f);
			p.AddComponent<PathFollowing>();
			PeopleController person = p.AddComponent<PeopleController>();
			person.bulletName = phone;
			person.speed = .03f;
			person.fallSeconds = 1;
			person.torqueMult = 1;
			person.forceMult = .5f;
			person.fakeGravity = -12;
			person.shootForce = 9;
			person.isFemale = isFemale;
			person.shadow = Make("Shadow", p.transform);
			person.shadow.AddComponent<Renderer>();
			person.mouth = Make("Mouth", p.transform);
			person.mouth.AddComponent<Renderer>();
		}).GetComponent<PeopleController>();
	}

	private static GameObject Projectile(GameObject p)
	{
		p.AddComponent<Rigidbody2D>();
		p.AddComponent<CircleCollider2D>().radius = .15f;
		p.AddComponent<TrailRenderer>();
		Make("Sprite", p.transform).AddComponent<tk2dSprite>();
		return p;
	}

	private static void GameOver()
	{
		MainCamera(0);
		Make("Canvas").AddComponent<ReferenceResolution>();
		GameObject panel = Make("GameOverPanel");
		panel.AddComponent<Animator>();
		Set(Make("GameOverGui").AddComponent<GameOverGui>(), "gameOver", panel,
			"scoreLabel", Label("ScoreLabel", panel.transform, ""),
			"hiScoreLabel", Label("HiScoreLabel", panel.transform, ""),
			"gameOverImg", Make("GameOverImage", panel.transform).AddComponent<Image>(),
			"removeAdsTxt", Label("RemoveAdsLabel", panel.transform, "REMOVE ADS"),
			"musicLabel", Label("MusicLabel", panel.transform, ""),
			"musicOffImg", Make("MusicOffImage", panel.transform));
	}

	private static void Info()
	{
		MainCamera(0);
		InfoScene info = Make("Info").AddComponent<InfoScene>();
		info.message = Label("Message", null, "");
		for (int i = 0; i < 3; i++)
		{
			// The loop writes into InfoScene's buttons and buttonTexts arrays without creating
			// them, so each array must already hold at least three slots.
			info.buttons[i] = Make("Button" + i);
			info.buttons[i].AddComponent<Image>();
			info.buttonTexts[i] = Label("ButtonLabel" + i, info.buttons[i].transform, "");
		}
		info.headAnim = Make("Head").AddComponent<Animator>();
		info.handsAnim = Make("Hands").AddComponent<Animator>();
		info.bubbleAnim = Make("Bubble").AddComponent<Animator>();
	}

	#endregion

	#region helpers

	private static int Layer(string name)
	{
		return LayerMask.NameToLayer(name);
	}

	private static void Ignore(string layer, params string[] others)
	{
		foreach (string other in others)
		{
			Physics2D.IgnoreLayerCollision(Layer(layer), Layer(other));
		}
	}

	private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
	{
		// Position is set after parenting and through transform.position, so x and y are world
		// coordinates, not offsets from the parent.
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	private static Camera MainCamera(float y)
	{
		GameObject go = Make("Main Camera", null, 0, y);
		// Make places the camera at z 0; it is then pulled back to z -10, in front of the 2D scene
		// at z 0.
		go.transform.position = new Vector3(0, y, -10);
		// The MainCamera tag is what Camera.main looks up in Unity.
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	private static Text Label(string name, Transform parent, string text)
	{
		Text label = Make(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	private static AudioClip Sound(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	private static Texture Texture(string name)
	{
		Texture tex = new Texture();
		tex.name = name;
		return tex;
	}

	private static ColorTriplet Colors(Color top, Color bottom, Color sprite)
	{
		ColorTriplet triplet = new ColorTriplet();
		triplet.TopColor = top;
		triplet.BottomColor = bottom;
		triplet.SpriteColor = sprite;
		return triplet;
	}

	private static Vector2[] Box(float halfWidth, float halfHeight)
	{
		// Corners run from bottom-left, counter-clockwise, around the origin. The box is twice
		// each half size: Box(.3f, .7f) is 0.6 by 1.4.
		return new[] { new Vector2(-halfWidth, -halfHeight), new Vector2(halfWidth, -halfHeight), new Vector2(halfWidth, halfHeight), new Vector2(-halfWidth, halfHeight) };
	}

	// A path's first point is its parent; the others are its children.
	private static void Path(string name, float fromX, float toX, float y, int points)
	{
		Transform path = Make(name, null, fromX, y).transform;
		for (int i = 1; i < points; i++)
		{
			// Float division spaces the points evenly: with 5 points from -5 to 5, i = 2 gives -5
			// + 10 × 2 / 4 = 0. With fewer than two points the loop body never runs, so there is
			// no division by zero.
			Make(name + i, path, fromX + (toX - fromX) * i / (points - 1), y);
		}
	}

	private static AnimationEvent At(float time, string functionName, object argument = null)
	{
		return new AnimationEvent(time, functionName, argument);
	}

	private static void Clip(Animator anim, string trigger, params AnimationEvent[] events)
	{
		anim.clips[trigger] = events;
	}

	// Fields that the scripts keep private and the Inspector sets, as name and value pairs.
	private static void Set(object target, params object[] pairs)
	{
		for (int i = 0; i < pairs.Length; i += 2)
		{
			// The pairs alternate name and value. GetField on the runtime type does not see
			// private fields of base classes. A name it cannot find returns null and throws
			// NullReferenceException. An odd-length list throws IndexOutOfRangeException on its
			// last name.
			target.GetType().GetField((string) pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, pairs[i + 1]);
		}
	}

	#endregion
}
