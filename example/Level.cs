// The start: it does the Unity player's part. It builds one level from the real scripts, as a scene
// would, and runs frames from typed lines "FRAMES KEY...". Art and sound are blank placeholders.
using System;
using System.Linq;
using UnityEngine;

public class Level
{
	private const float mFrameTime = 1.0f / 60.0f;
	public GameObject mPlayer;
	public GameObject mEnemy;
	public GameObject mKey;
	public GameObject mChest;
	public GameObject mPlatform;
	public s_AudioManager mAudio;
	public GameObject[] mTrails = new GameObject[12];

	public Level()
	{
		// Start afresh. The managers come first, so their Update runs before the objects'.
		Engine.Clear();
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<s_TimeManager>();
		mAudio = managers.AddComponent<s_AudioManager>();
		mAudio.mBackgroundMusic = Sound(managers, "music", 120.0f, 128);
		mAudio.mPlayerJump = Sound(managers, "jump", 0.5f, 0);
		mAudio.mPlayerJumpBoost = Sound(managers, "boost", 0.5f, 1);
		mAudio.mPlayerDie = Sound(managers, "die", 1.0f, 2);
		mAudio.mEnemyDie = Sound(managers, "enemy die", 0.5f, 3);
		mAudio.mChestOpen = Sound(managers, "chest", 1.0f, 4);
		mAudio.mBackgroundMusic.Play();

		// Ground and two walls.
		Make("Ground", 0, -0.5f).AddComponent<BoxCollider>().size = new Vector3(21, 1, 1);
		Make("LeftWall", -10, 5).AddComponent<BoxCollider>().size = new Vector3(1, 10, 1);
		Make("RightWall", 10, 5).AddComponent<BoxCollider>().size = new Vector3(1, 10, 1);

		// The player, under a parent that also holds its trail sprites.
		GameObject parent = new GameObject("PlayerParent");
		mPlayer = Make("Player", -6, 1);
		mPlayer.tag = "Player";
		mPlayer.transform.parent = parent.transform;
		mPlayer.AddComponent<CharacterController>().size = new Vector3(1, 2, 1);
		mPlayer.AddComponent<s_Player>();
		mPlayer.AddComponent<s_Killable>();
		mPlayer.AddComponent<s_Rewindable>();
		Animate(mPlayer, "player");
		mPlayer.AddComponent<s_MotionTrail>();
		for(int i = 0; i < mTrails.Length; i++)
		{
			mTrails[i] = Make("Trail", -6, 1);
			mTrails[i].transform.parent = parent.transform;
		}

		// The enemy drops to the ground and patrols between the walls.
		mEnemy = Make("Enemy", 7, 2);
		mEnemy.AddComponent<BoxCollider>().isTrigger = true;
		s_Enemy enemy = mEnemy.AddComponent<s_Enemy>();
		enemy.mDirection = new Vector3(1, 0, 0);
		enemy.mMoveSpeed = 2.0f;
		mEnemy.AddComponent<s_Killable>();
		mEnemy.AddComponent<s_Rewindable>();
		Animate(mEnemy, "enemy");

		// The key floats within the player's reach, the chest stands by the left wall.
		mKey = Make("Key", -4, 1.5f);
		mKey.AddComponent<BoxCollider>().isTrigger = true;
		mKey.collider.size = new Vector3(0.5f, 0.5f, 1);
		mKey.AddComponent<Rigidbody>();
		mKey.AddComponent<s_Key>().mOffset = new Vector3(-0.6f, -0.3f, 0);
		mChest = Make("Chest", -8.5f, 0.5f);
		mChest.tag = "Chest";
		mChest.AddComponent<BoxCollider>().isTrigger = true;
		s_OneShotAnimation opening = mChest.AddComponent<s_OneShotAnimation>();
		opening.enabled = false;
		opening.mAnimation = Frames("chest", 4);
		opening.mAnimationSpeed = 0.1f;
		mChest.renderer.material.mainTexture = opening.mAnimation[0];

		// The platform's animation.
		mPlatform = Make("Platform", 0, 4);
		mPlatform.AddComponent<Animation>().AddClip(new AnimationClip(), "a_Platform");
		mPlatform.AddComponent<s_MovingPlatform>();
	}

	public void Run(int aFrames, params KeyCode[] aKeys)
	{
		for(int i = 0; i < aFrames; i++) { Engine.Frame(mFrameTime, aKeys); }
	}

	public string Describe()
	{
		// What a player would see.
		AudioSource[] sounds = { mAudio.mPlayerJump, mAudio.mPlayerJumpBoost, mAudio.mPlayerDie, mAudio.mEnemyDie, mAudio.mChestOpen };
		return string.Format("time {0} speed {1} scale {2} | player {3} facing {4} {5}{6} | enemy {7}{8} | key {9} | chest {10} | platform {11} | music {12} | sounds [{13}] | trails {14}",
			s_TimeManager.sTimeStamp, s_TimeManager.sRewindSpeed, Time.timeScale,
			Place(mPlayer), mPlayer.transform.localScale.x < 0 ? "right" : "left", mPlayer.renderer.material.mainTexture.name,
			Dead(mPlayer), Place(mEnemy), Dead(mEnemy),
			mKey.transform.parent == null ? "free" : "carried", mChest.renderer.material.mainTexture.name,
			mPlatform.animation["a_Platform"].speed, mAudio.mBackgroundMusic.pitch,
			string.Join(", ", sounds.Where(aSound => aSound.isPlaying).Select(aSound => aSound.clip.name)),
			string.Join(" ", mTrails.Select(aTrail => aTrail.renderer.material.color.a.ToString("0.00"))));
	}

	public static void Main()
	{
		// Each line runs its frames with its keys held, then shows the level.
		Level level = new Level();
		string line;
		while((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			KeyCode[] keys = new KeyCode[words.Length > 0 ? words.Length - 1 : 0];
			int frames;
			if(words.Length == 0 || !int.TryParse(words[0], out frames) || frames < 0 ||
			   words.Skip(1).Select((aWord, aIndex) => Enum.TryParse(aWord, out keys[aIndex])).Contains(false))
			{
				Console.WriteLine("expected: FRAMES KEY... with keys " + string.Join(", ", Enum.GetNames<KeyCode>()));
				continue;
			}
			level.Run(frames, keys);
			Console.WriteLine(level.Describe());
		}
	}

	private static string Place(GameObject aObject)
	{
		return string.Format("({0:0.00}, {1:0.00})", aObject.transform.position.x, aObject.transform.position.y);
	}

	private static string Dead(GameObject aObject)
	{
		return aObject.GetComponent<s_Killable>().mDead ? " dead" : "";
	}

	private static GameObject Make(string aName, float aX, float aY)
	{
		GameObject made = new GameObject(aName);
		made.transform.position = new Vector3(aX, aY, 0);
		made.AddComponent<Renderer>();
		return made;
	}

	private static AudioSource Sound(GameObject aObject, string aName, float aLength, int aPriority)
	{
		AudioSource source = aObject.AddComponent<AudioSource>();
		source.clip = new AudioClip { name = aName, length = aLength };
		source.priority = aPriority;
		return source;
	}

	private static Texture2D[] Frames(string aName, int aCount)
	{
		return Enumerable.Range(0, aCount).Select(aIndex => new Texture2D { name = aName + aIndex }).ToArray();
	}

	private static void Animate(GameObject aObject, string aName)
	{
		s_AnimationBase animation = aObject.AddComponent<s_AnimationBase>();
		animation.mAnimation = Frames(aName + "_walk", 4);
		animation.mDeadTexture = new Texture2D { name = aName + "_dead" };
		animation.mAnimationSpeed = 0.1f;
		aObject.renderer.material.mainTexture = animation.mAnimation[0];
	}
}
