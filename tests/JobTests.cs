// One test a job, driven by keys through the example level's frame loop.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
	private const KeyCode mLeft = KeyCode.LeftArrow;
	private const KeyCode mRight = KeyCode.RightArrow;
	private const KeyCode mShift = KeyCode.LeftShift;
	private Level mLevel = new Level();

	private Vector3 Position(GameObject aObject) { return aObject.transform.position; }

	private string Texture(GameObject aObject) { return aObject.renderer.material.mainTexture.name; }

	[Fact]
	public void PlayerWalksJumpsOnceFromTheGroundAndIsStoppedByWalls()
	{
		mLevel.Run(10, mRight);
		Assert.True(Position(mLevel.mPlayer).x > -5.0f);
		Assert.Equal(1.0f, Position(mLevel.mPlayer).y, 2);

		// A jump plays its sound and rises; Space in the air does not jump again.
		mLevel.Run(1, KeyCode.Space);
		Assert.True(mLevel.mAudio.mPlayerJump.isPlaying);
		mLevel.Run(20);
		Assert.True(Position(mLevel.mPlayer).y > 2.5f);
		mLevel.Run(1, KeyCode.Space);
		mLevel.Run(40);
		Assert.Equal(1.0f, Position(mLevel.mPlayer).y, 2);

		mLevel.Run(90, mLeft);
		Assert.Equal(-9.0f, Position(mLevel.mPlayer).x, 2);
	}

	[Fact]
	public void TimeRunsBackHoldsAtBothEndsAndPlayResumes()
	{
		mLevel.Run(30);
		mLevel.Run(10, mShift);
		Assert.Equal(20, s_TimeManager.sTimeStamp);
		Assert.Equal(-1, s_TimeManager.sRewindSpeed);

		// Forward again up to the latest moment played, where time holds.
		mLevel.Run(1, mShift, mRight);
		Assert.Equal(1, s_TimeManager.sRewindSpeed);
		mLevel.Run(20, mShift);
		Assert.Equal(30, s_TimeManager.sTimeStamp);
		Assert.Equal(0.0f, Time.timeScale);

		// Back at -2 to the level's start, where time holds.
		mLevel.Run(1, mShift, mLeft);
		mLevel.Run(1, mShift);
		mLevel.Run(1, mShift, mLeft);
		Assert.Equal(-2, s_TimeManager.sRewindSpeed);
		mLevel.Run(20, mShift);
		Assert.Equal(0, s_TimeManager.sTimeStamp);
		Assert.Equal(0.0f, Time.timeScale);

		mLevel.Run(5);
		Assert.Equal(5, s_TimeManager.sTimeStamp);
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(s_TimeManager.sRewind);
	}

	[Fact]
	public void PositionsAreRetracedAndForgottenAfterTheReleasePoint()
	{
		mLevel.Run(10, mRight);
		Vector3 player = Position(mLevel.mPlayer);
		mLevel.Run(30, mRight);
		Vector3 enemy = Position(mLevel.mEnemy);
		mLevel.Run(50);
		Assert.True(Position(mLevel.mEnemy).x < enemy.x);

		// The enemy turned at the wall since timestamp 40; the player walked on since 10.
		mLevel.Run(50, mShift);
		Assert.Equal(enemy.x, Position(mLevel.mEnemy).x, 2);
		mLevel.Run(30, mShift);
		Assert.Equal(player.x, Position(mLevel.mPlayer).x, 2);

		// Released at 10, the enemy walks its way again, towards the wall.
		// Standing, the player is found there at 20, not where it walked before.
		enemy = Position(mLevel.mEnemy);
		mLevel.Run(20);
		Assert.True(Position(mLevel.mEnemy).x > enemy.x);
		mLevel.Run(10, mShift);
		Assert.Equal(20, s_TimeManager.sTimeStamp);
		Assert.Equal(player.x, Position(mLevel.mPlayer).x, 2);
	}

	[Fact]
	public void EnemyFallsLandsAndTurnsAtTheWall()
	{
		mLevel.Run(60);
		Assert.Equal(0.5f, Position(mLevel.mEnemy).y, 1);
		Assert.Equal(9.0f, Position(mLevel.mEnemy).x, 1);
		mLevel.Run(30);
		Assert.True(Position(mLevel.mEnemy).x < 8.5f);
	}

	[Fact]
	public void LandingOnTheEnemyKillsItAndBouncesThePlayer()
	{
		mLevel.Run(447);
		mLevel.Run(1, KeyCode.Space);
		mLevel.Run(50);
		Assert.True(mLevel.mEnemy.GetComponent<s_Killable>().mDead);
		Assert.Equal("enemy_dead", Texture(mLevel.mEnemy));
		Assert.True(mLevel.mAudio.mPlayerJumpBoost.isPlaying);
		Assert.False(mLevel.mPlayer.GetComponent<s_Killable>().mDead);
		mLevel.Run(40);
		Assert.True(Position(mLevel.mPlayer).y > 5.0f);
	}

	[Fact]
	public void SideContactKillsThePlayerAndPausesUntilRewoundBeforeTheDeath()
	{
		mLevel.Run(490);
		Assert.True(mLevel.mPlayer.GetComponent<s_Killable>().mDead);
		Assert.Equal("player_dead", Texture(mLevel.mPlayer));
		Assert.True(mLevel.mAudio.mPlayerDie.isPlaying);
		Assert.False(s_Player.sDead);

		// The game pauses one second after the death.
		mLevel.Run(60);
		Assert.True(s_Player.sDead);
		Assert.Equal(0.0f, Time.timeScale);

		// Not rewound far enough: still dead and paused.
		mLevel.Run(30, mShift);
		mLevel.Run(1);
		Assert.True(s_Player.sDead);
		Assert.Equal(0.0f, Time.timeScale);

		// Rewound to before the death: alive, and play goes on.
		mLevel.Run(60, mShift);
		mLevel.Run(1);
		Assert.False(s_Player.sDead);
		Assert.False(mLevel.mPlayer.GetComponent<s_Killable>().mDead);
		Assert.Equal("player_walk0", Texture(mLevel.mPlayer));
		Assert.Equal(1.0f, Time.timeScale);
		mLevel.Run(10, mLeft);
		Assert.True(Position(mLevel.mPlayer).x < -6.5f);
	}

	[Fact]
	public void WalkFramesCycleAndTheSpriteFacesItsWay()
	{
		mLevel.Run(8, mRight);
		Assert.NotEqual("player_walk0", Texture(mLevel.mPlayer));
		Assert.True(mLevel.mPlayer.transform.localScale.x < 0.0f);
		mLevel.Run(8, mLeft);
		Assert.True(mLevel.mPlayer.transform.localScale.x > 0.0f);
		mLevel.Run(2);
		Assert.Equal("player_walk0", Texture(mLevel.mPlayer));
	}

	[Fact]
	public void SoundsReplayReversedAndMusicFollowsTheSpeed()
	{
		mLevel.Run(10);
		mLevel.Run(1, KeyCode.Space);
		mLevel.Run(60);
		Assert.False(mLevel.mAudio.mPlayerJump.isPlaying);

		// Running back over the jump plays it reversed.
		mLevel.Run(35, mShift);
		Assert.True(mLevel.mAudio.mPlayerJump.isPlaying);
		Assert.Equal(-1.0f, mLevel.mAudio.mPlayerJump.pitch);
		Assert.Equal(-1.0f, mLevel.mAudio.mBackgroundMusic.pitch);

		// A jump after the release point is forgotten by the next rewind.
		mLevel.Run(30, mShift);
		mLevel.Run(61);
		mLevel.Run(40, mShift);
		Assert.False(mLevel.mAudio.mPlayerJump.isPlaying);

		// At the level's start the music holds still at its beginning.
		mLevel.Run(40, mShift);
		Assert.Equal(0.0f, mLevel.mAudio.mBackgroundMusic.pitch);
		Assert.Equal(0.0f, mLevel.mAudio.mBackgroundMusic.time);
	}

	[Fact]
	public void TrailFadesInBySpeedAndOutOnRelease()
	{
		mLevel.Run(200);
		mLevel.Run(1, mShift, mLeft);
		mLevel.Run(70, mShift);
		float[] opacities = mLevel.mTrails.Select(aTrail => aTrail.renderer.material.color.a).OrderByDescending(aAlpha => aAlpha).ToArray();
		Assert.Equal(new float[] { 0.3f, 0.3f, 0.3f, 0.3f, 0.15f, 0.1f, 0, 0, 0, 0, 0, 0 }, opacities);
		mLevel.Run(70);
		Assert.All(mLevel.mTrails, aTrail => Assert.Equal(0.0f, aTrail.renderer.material.color.a));
	}

	[Fact]
	public void PlatformAnimationFollowsTheRewindSpeed()
	{
		mLevel.Run(10);
		mLevel.Run(1, mShift, mLeft);
		Assert.Equal(-2.0f, mLevel.mPlatform.animation["a_Platform"].speed);
		mLevel.Run(1);
		Assert.Equal(1.0f, mLevel.mPlatform.animation["a_Platform"].speed);
	}

	[Fact]
	public void KeyIsCarriedToTheChestWhichOpensOnce()
	{
		mLevel.Run(20, mRight);
		Assert.Equal(mLevel.mPlayer.transform, mLevel.mKey.transform.parent);
		mLevel.Run(40, mLeft);
		Assert.Null(mLevel.mKey.transform.parent);
		Assert.True(mLevel.mAudio.mChestOpen.isPlaying);
		mLevel.Run(60);
		Assert.Equal("chest3", Texture(mLevel.mChest));
		Assert.False(mLevel.mChest.GetComponent<s_OneShotAnimation>().enabled);
	}
}
