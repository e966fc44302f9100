/*
 * Plays the Game scene through the Play and Host helpers. It checks the game's scripts by their
 * public fields, by private fields read by name, and by the host's loaded level, time scale and
 * logged sounds. StartGame fixes the random seed, sets a hi score of 100 so that an ending shows
 * its own image rather than the hi score one, and can store the last game's speed before Game
 * loads. Most tests then call Play.Wake before they check a flying bird. Spawned counts pooled
 * objects per prefab, and AssertGameOver waits for the Game Over screen and checks the ending.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Game scene: the bird, droppings and phones, people, the cop, the nest, speed, pause and the
/// endings that reach the Game Over screen.
/// </summary>
public class GameTests
{
	/// <summary>
	/// The point where the mouse test presses. That test checks only the bird's state and the
	/// droppings.
	/// </summary>
	private static readonly Vector2 nowhere = Vector2.zero;

	// A game whose hi score stands high, so an ending's own image shows.
	private static GameManager StartGame(float lastSpeed = 0, int seed = 1)
	{
		Play.Start(null, false, seed);
		PlayerPrefs.SetInt("hiScore", 100);
		// A lastSpeed of 0 leaves the stored speed alone. Tests pass 1 and expect 0.9, and pass
		// 0.5 and expect 0.725.
		if (lastSpeed > 0)
		{
			PlayerPrefs.SetFloat("lastGameSpeed", lastSpeed);
		}
		Host.LoadScene("Game");
		return Play.Find<GameManager>();
	}

	private static BirdController.States State()
	{
		return Play.Get<BirdController.States>(Play.Find<BirdController>(), "state");
	}

	private static int Spawned<T>(T prefab) where T : Component
	{
		return ObjectPoolExtensions.CountSpawned(prefab);
	}

	private static void AssertGameOver(GameOverReason reason, string image)
	{
		// Three seconds is enough for the ending to reach the Game Over screen, which then shows
		// the reason and image.
		Play.Do("wait 3");
		Assert.Equal("GameOver", Host.loadedLevel);
		Assert.Equal(reason, SceneManager.Instance.globalData.gameOverReason);
		Assert.Equal(image, Play.Get<Image>(Play.Find<GameOverGui>(), "gameOverImg").sprite.name);
	}

	[Fact]
	public void TheFirstTapWakesTheBirdThatFliesOutAndPeopleCome()
	{
		StartGame();
		Assert.Equal("game_hi", Play.Find<MultiResolution>().mMaterial.mainTexture.name);
		BirdController bird = Play.Find<BirdController>();
		Play.Do("wait 0.5", "touch");
		// A touch alone does not wake the bird: it sleeps until the release, and the time scale
		// stays at the starting speed of 0.725.
		Assert.Equal(BirdController.States.SLEEP, State());
		Assert.Equal(.725f, Time.timeScale);

		Play.Do("release");
		Assert.Equal(BirdController.States.FLY, State());
		Assert.Equal(1, GameObject.Find("People").transform.childCount);
		Assert.True(GameObject.Find("Music").audio.isPlaying);
		float angle = bird.angle;
		Play.Do("wait 3");
		// The flight radius settles at 2.7, checked to 2 decimals, and the angle keeps changing.
		Assert.Equal(2.7f, bird.flightRadius, 2);
		Assert.NotEqual(angle, bird.angle);
		Assert.Equal(bird.position.x, GameObject.Find("BirdShadow").transform.position.x);
	}

	[Fact]
	public void HoldingSlowsAndTurnsTheBirdIntoADiveAndAReleaseDropsOne()
	{
		StartGame();
		Play.Wake();
		BirdController bird = Play.Find<BirdController>();
		Play.RunUntil(() => State() == BirdController.States.FLY, 5);
		float speed = bird.angularVelocity;
		Play.Do("touch", "wait 0.3");
		// Holding first slows the bird's turn. A product below zero after 1.5 s more means the
		// turn has reversed into a dive.
		Assert.True(Mathf.Abs(bird.angularVelocity) < Mathf.Abs(speed));
		Play.Do("wait 1.5");
		Assert.True(bird.angularVelocity * speed < 0);
		Assert.Equal(BirdController.States.DIVE, State());
		Assert.True(bird.transform.GetChild(0).GetChild(0).GetComponent<Animator>().GetBool("IsDiving"));

		Play.Do("release");
		// Releasing from the dive spawns one dropping and plays a fart clip.
		Assert.Equal(1, Spawned(Play.Find<ProjectileManager>().shitPrefab));
		Assert.StartsWith("fart", GameObject.Find("GameManager").audio.lastClip.name);
	}

	/// <summary>
	/// Which part of the circle counts as the way down depends on the sign of speed. At +90, angle
	/// 180 dives and 300 does not; at -90 it is the other way round.
	/// </summary>
	[Theory]
	[InlineData(90, 180, true)]
	[InlineData(90, 300, false)]
	[InlineData(-90, 300, true)]
	[InlineData(-90, 180, false)]
	public void TheBirdDivesOnTheDownSideOfItsCircle(float speed, float angle, bool dives)
	{
		StartGame();
		Play.Wake();
		BirdMotion motion = Play.Find<BirdMotion>();
		motion.speed = speed;
		motion.angle = angle;
		Assert.Equal(dives, motion.IsInDiveZone());
		Host.Frame();
		Assert.Equal(dives ? BirdController.States.DIVE : BirdController.States.FLY, State());
	}

	[Fact]
	public void DroppingsAndPhonesAreCappedAndEachDrawsOverTheLast()
	{
		StartGame();
		Play.Wake();
		ProjectileManager projectiles = Play.Find<ProjectileManager>();
		for (int i = 0; i < 5; i++)
		{
			Play.Do("touch", "release");
		}
		// Five taps give only 3 droppings, the cap.
		Assert.Equal(3, Spawned(projectiles.shitPrefab));
		ShitController[] shit = projectiles.GetComponentsInChildren<ShitController>();
		for (int i = 0; i < shit.Length; i++)
		{
			// Each dropping sorts one above the last, starting at 2, so the orders are 2, 3, 4.
			Assert.Equal(i + 2, shit[i].GetComponentInChildren<tk2dSprite>().SortingOrder);
		}

		for (int i = 0; i < 8; i++)
		{
			projectiles.ShootBullet(new Vector3(-6, -2, 0), new Vector3(-6, 5, 0), 1, "Phone");
		}
		// Eight shots give only 6 phones, the cap, and each phone uses the sprite name passed in.
		Assert.Equal(6, Spawned(projectiles.bulletPrefab));
		Assert.Equal("Phone", projectiles.GetComponentInChildren<BulletController>().GetComponentInChildren<tk2dSprite>().spriteName);
	}

	[Fact]
	public void TheMouseIsAFingerTooAndADelegateAddedTwiceIsCalledOnce()
	{
		StartGame();
		BirdController bird = Play.Find<BirdController>();
		// The bird is registered again here. The test checks that this adds no second call.
		Play.Find<TouchDispatcher>().addTargetedDelegate(bird, 1, false);
		foreach (bool down in new[] { true, false, true, false })
		{
			// Two mouse presses give one wake and one dropping. The count of 1 shows that each
			// press reached the bird once.
			Host.SetTouch(down, nowhere, true);
			Host.Frame();
		}
		Assert.Equal(BirdController.States.FLY, State());
		Assert.Equal(1, Spawned(Play.Find<ProjectileManager>().shitPrefab));
	}

	[Fact]
	public void AHitScoresFellsThePersonSpeedsUpAndCallsTheCop()
	{
		GameManager game = StartGame();
		Play.Wake();
		PathFollowing copWalk = Play.Find<CopController>().GetComponent<PathFollowing>();
		Assert.False(copWalk.enabled);
		PeopleController person = Play.Find<PeopleController>();
		Assert.True(Play.DropOn(person));
		Assert.True(Play.RunUntil(() => person.isDead, 2));

		Assert.Equal("1", GameObject.Find("Score").GetComponent<Text>().text);
		// One hit multiplies the speed by 1.025, so 0.725 becomes about 0.7431. The time scale and
		// music pitch follow.
		Assert.Equal(.725f * 1.025f, game.gameSpeed, 4);
		Assert.Equal(game.gameSpeed, Time.timeScale);
		Assert.True(GameObject.Find("Music").audio.pitch > 1);
		Assert.True(copWalk.enabled);
		Assert.True(person.transform.GetChild(0).GetComponent<Animator>().GetBool("DoFall"));
		Assert.True(Play.Find<ParticleSystem>().isPlaying);
		Play.Do("wait 1.5");
		Assert.False(person.gameObject.activeSelf);
		// After the fall the person is hidden, and the cop, now walking, has reached y of about
		// -2.
		Assert.Equal(-2f, copWalk.transform.position.y, 1);

		// Stopped and resumed, the cop walks on.
		CopController cop = Play.Find<CopController>();
		cop.Stop();
		cop.Resume();
		float x = cop.transform.position.x;
		Play.Do("wait 0.5");
		Assert.NotEqual(x, cop.transform.position.x);
	}

	[Fact]
	public void ADroppingOnTheCopShakesHimAndPeopleThrow()
	{
		GameManager game = StartGame();
		Play.Wake();
		CopController cop = Play.Find<CopController>();
		cop.Show();
		// Walking is turned off so the cop stays where the test puts him.
		cop.GetComponent<PathFollowing>().enabled = false;
		cop.transform.position = new Vector3(3, -2, 0);
		Assert.True(Play.DropOn(cop));
		Assert.True(Play.RunUntil(() => cop.GetComponent<Animator>().GetBool("DoShake"), 2));
		// A dropping on the cop scores nothing. Instead, each person throws one phone, so the
		// phone count equals the number of people.
		Assert.Equal("0", GameObject.Find("Score").GetComponent<Text>().text);
		Play.Do("wait 0.5");
		int phones = Spawned(Play.Find<ProjectileManager>().bulletPrefab);
		Assert.True(phones > 0);
		Assert.Equal(GameObject.Find("People").transform.childCount, phones);
	}

	[Fact]
	public void EveryFifthPointTurnsTheColoursToTheNextScheme()
	{
		GameManager game = StartGame();
		Play.Wake();
		SceneColors colors = Play.Find<SceneColors>();
		PeopleController person = Play.Find<PeopleController>();
		// The next scheme wraps to 0 after the last one in the palette.
		int first = Play.Get<int>(colors, "currTripletIndex"), next = (first + 1) % colors.palette.Length;
		for (int score = 1; score <= 5; score++)
		{
			game.HitPerson(person, new Vector2(1, -3), person.transform.position);
			// Hits 1 to 4 keep the scheme, and the fifth moves it on.
			Assert.Equal(score == 5 ? next : first, Play.Get<int>(colors, "currTripletIndex"));
		}
		Play.Do("wait 5");
		Color top = colors.sceneMaterial.GetColor("_TopColor");
		// After 5 s the top colour's red is closer to the new scheme than to the old one; this
		// still holds while a blend is in progress.
		Assert.True(Mathf.Abs(top.r - colors.palette[next].TopColor.r) < Mathf.Abs(top.r - colors.palette[first].TopColor.r));
	}

	[Fact]
	public void AMissSlowsTheGameAndPeopleThrowPhones()
	{
		GameManager game = StartGame(1);
		// Last game's speed of 1 carries on as 90%, which is 0.9.
		Assert.Equal(.9f, game.gameSpeed, 4);
		Play.Wake();
		BirdController bird = Play.Find<BirdController>();
		// The test waits for the bird to be low on its circle before dropping, and this drop
		// misses.
		Play.RunUntil(() => bird.position.y < -1, 10);
		Play.Do("touch", "release");
		Assert.True(Play.RunUntil(() => game.gameSpeed < .9f, 2));
		// A miss divides the speed by 1.01: 0.9 / 1.01 ≈ 0.8911.
		Assert.Equal(.9f / 1.01f, game.gameSpeed, 4);

		Play.Do("wait 0.5");
		int people = GameObject.Find("People").transform.childCount;
		Assert.Equal(people, Spawned(Play.Find<ProjectileManager>().bulletPrefab));
		Assert.True(Play.Find<PeopleController>().transform.GetChild(0).GetComponent<Animator>().GetBool("DoShoot"));
	}

	[Fact]
	public void SpeedRisesWithHitsToItsCapFallsWithMissesAndCarriesNinetyPercentOn()
	{
		GameManager game = StartGame(.5f);
		// Carried over, 90% of 0.5 would be 0.45, but the game starts at 0.725, the same as a
		// first game.
		Assert.Equal(.725f, game.gameSpeed);
		Play.Wake();
		PeopleController person = Play.Find<PeopleController>();
		for (int i = 0; i < 20; i++)
		{
			game.HitPerson(person, new Vector2(1, 0), Vector3.zero);
		}
		// 0.725 × 1.025^20 ≈ 1.188, so the speed stops at its cap of 1.1; the 17th hit already
		// reaches it.
		Assert.Equal(1.1f, game.gameSpeed);
		game.ShitMissed();
		// 1.1 / 1.01 ≈ 1.0891.
		Assert.Equal(1.1f / 1.01f, game.gameSpeed, 4);

		// The game is paused and resumed, then ended by breaking the egg. Playing again loads a
		// new Game.
		Play.Do("tap PauseGame", "tap OnPausedTouch");
		game.BreakEgg(false);
		Play.Do("wait 3", "tap OnPlayButton", "wait 1");
		// The next game starts at 90% of where this one ended: 0.9 × 1.0891 ≈ 0.9802.
		Assert.Equal(.9f * 1.1f / 1.01f, Play.Find<GameManager>().gameSpeed, 4);

		// The second game of the run draws on fresh pools.
		Play.Wake();
		Play.Do("touch", "release");
		Assert.Equal(1, Spawned(Play.Find<ProjectileManager>().shitPrefab));
	}

	[Fact]
	public void PauseStopsTheGameUntilThePausedPanelIsTouched()
	{
		GameManager game = StartGame();
		Play.Wake();
		BirdController bird = Play.Find<BirdController>();
		GameObject paused = Play.Get<GameObject>(Play.Find<GameGui>(), "paused");
		Play.Do("tap PauseGame");
		// Pausing sets the time scale to 0, shows the paused panel and stops the music.
		Assert.Equal(0, Time.timeScale);
		Assert.True(paused.activeSelf);
		Assert.False(GameObject.Find("Music").audio.isPlaying);
		float angle = bird.angle;
		Play.Do("touch", "release", "wait 1");
		// While paused, the bird does not move and a tap drops nothing.
		Assert.Equal(angle, bird.angle);
		Assert.Equal(0, Spawned(Play.Find<ProjectileManager>().shitPrefab));

		Play.Do("tap OnPausedTouch");
		// Touching the panel restores the game's speed as the time scale.
		Assert.Equal(game.gameSpeed, Time.timeScale);
		Assert.False(paused.activeSelf);
		Assert.True(GameObject.Find("Music").audio.isPlaying);

		// The system's pause stops it too, and coming back leaves it paused for a touch.
		Play.Do("pause", "resume");
		Assert.False(game.isPlaying);
		Assert.True(paused.activeSelf);
		Play.Do("tap OnPausedTouch");
		Assert.True(game.isPlaying);
	}

	[Fact]
	public void ThePausedPanelsSpriteAnimatesWhileTheGameIsStopped()
	{
		StartGame();
		Play.Wake();
		Play.Do("tap PauseGame", "wait 0.1");
		tk2dUISpriteAnimator sprite = Play.Find<tk2dUISpriteAnimator>();
		float before = sprite.clipTime;
		Play.Do("wait 1");
		// The clip time grows by about 1 over a one-second wait even though the time scale is 0.
		Assert.Equal(1f, sprite.clipTime - before, 1);
	}

	[Fact]
	public void PeopleComeAtAQuickeningPaceUpToTheCap()
	{
		GameManager game = StartGame();
		// dontDie keeps the game going through the long waits below.
		game.dontDie = true;
		Play.Wake();
		PeopleManager people = Play.Find<PeopleManager>();
		Assert.Equal(1, people.transform.childCount);
		Play.Do("wait 5");
		Assert.Equal(2, people.transform.childCount);
		// After the second person arrives, the spawn time has come down to 3.8 s.
		Assert.Equal(3.8f, people.spawnTime, 3);

		Play.Do("wait 60");
		// After a minute, the number of people has reached maxPeople, and the minimum spawn time
		// is under 2 s.
		Assert.Equal(people.maxPeople, people.transform.childCount);
		Assert.True(people.minSpawnTime < 2);

		// Stopped and resumed, they walk on.
		people.Stop();
		people.Resume();
		Assert.All(people.GetComponentsInChildren<PathFollowing>(), walk => Assert.True(walk.isMoving));
	}

	[Fact]
	public void APhoneOnTheBirdEndsTheGame()
	{
		GameManager game = StartGame();
		Play.Wake();
		BirdController bird = Play.Find<BirdController>();
		// A phone is shot from 1.3 below the bird, straight at it, at speed 9.
		Play.Find<ProjectileManager>().ShootBullet(bird.position - new Vector3(0, 1.3f, 0), bird.position, 9, "Phone");
		Assert.True(Play.RunUntil(() => !game.isPlaying, 1));
		Assert.False(bird.isAlive);
		AssertGameOver(GameOverReason.PHONE, "gameover_bullet");
	}

	[Theory]
	[InlineData(-90, 0, true)]
	[InlineData(90, 180, true)]
	[InlineData(90, 0, false)]
	public void TheCopSmacksABirdComingAtHisFaceAndElseGetsAngry(float birdSpeed, float copFacing, bool smacks)
	{
		GameManager game = StartGame();
		Play.Wake();
		CopController cop = Play.Find<CopController>();
		// A hit is made first, since that is what sends the cop out, as the earlier test shows.
		game.HitPerson(Play.Find<PeopleController>(), new Vector2(1, 0), Vector3.zero);
		cop.GetComponent<PathFollowing>().enabled = false;
		Play.Find<BirdMotion>().speed = birdSpeed;
		cop.transform.rotation = Quaternion.Euler(0, copFacing, 0);
		// The cop faces 0 or 180 about y and is placed on the bird. Only a bird coming at his face
		// (-90 at 0, or 90 at 180) gets smacked.
		cop.transform.position = Play.Find<BirdController>().position;
		Host.Frame();
		// One frame decides: a cop who does not smack turns angry instead.
		Assert.Equal(!smacks, Play.Get<bool>(cop, "isAngry"));
		Play.Do("wait 0.6");
		Assert.Equal(smacks, !game.isPlaying);
		if (smacks)
		{
			AssertGameOver(GameOverReason.COP, "gameover_cop");
		}
		else
		{
			// The angry cop plays "mamu", and his anger is gone a second later.
			Assert.Equal("mamu", cop.audio.lastClip.name);
			Play.Do("wait 1");
			Assert.False(Play.Get<bool>(cop, "isAngry"));
		}
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void TheNestAlertsAsPeopleNearAndBreaksWithinAQuarter(int seed)
	{
		// Two seeds let the person be either a man or a woman; the branch at the end expects the
		// matching ending.
		GameManager game = StartGame(0, seed);
		Play.Wake();
		NestController nest = Play.Find<NestController>();
		SceneColors colors = Play.Find<SceneColors>();
		PeopleController person = Play.Find<PeopleController>();
		// The person is stopped so the test can set their distance from the nest by hand.
		person.GetComponent<PathFollowing>().isMoving = false;

		person.transform.position = new Vector3(.5f, -2.2f, 0);
		Play.Do("wait 0.2");
		// At x 0.5 the alert level and the nest's volume are 0.5. The nest panics and the top
		// colour loses green.
		Assert.Equal(.5f, colors.alertLevel, 2);
		Assert.Equal(.5f, nest.audio.volume, 2);
		Assert.True(nest.GetComponent<Animator>().GetBool("DoPanic"));
		Assert.True(colors.sceneMaterial.GetColor("_TopColor").g < .5f);

		person.transform.position = new Vector3(-.9f, -2.2f, 0);
		Play.Do("wait 0.2");
		// At x -0.9 the alert falls to 0.1. The panic ends and the top colour is the scheme's own
		// again.
		Assert.Equal(.1f, colors.alertLevel, 2);
		Assert.False(nest.GetComponent<Animator>().GetBool("DoPanic"));
		Assert.Equal(colors.palette[Play.Get<int>(colors, "currTripletIndex")].TopColor, colors.sceneMaterial.GetColor("_TopColor"));

		person.transform.position = new Vector3(.2f, -2.2f, 0);
		Play.Do("wait 0.05");
		// At x 0.2 the nest breaks within 0.05 s, and the game stops.
		Assert.False(game.isPlaying);
		Assert.True(nest.GetComponent<Animator>().GetBool("IsBroken"));
		if (person.isFemale)
		{
			AssertGameOver(GameOverReason.GIRL, "gameover_woman");
		}
		else
		{
			AssertGameOver(GameOverReason.NEST, "gameover_man");
		}
	}
}
