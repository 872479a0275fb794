/*
 * Moves a swimming or crawling creature inside a box in its parent's local space with a
 * per-physics-step simulation. Start picks the scene from objects tagged Field and chooses a
 * species profile by a substring of the object's name. It then overrides the limits per scene,
 * places the object at a random point and heading, and calls addForce for the first impulse. Each
 * FixedUpdate alternates a waiting phase, gliding on the decaying previous velocity, with a moving
 * phase on a fresh random velocity from addForce. Along the way it clamps and bounces at the walls
 * and eases the rotation toward the heading. Jellyfish get an upward kick and a constant pull down
 * instead of symmetric vertical motion.
 */
using UnityEngine;

public class FishMove : MonoBehaviour {

	/// <summary>
	/// Compared exactly in every per-scene switch; null or any name other than the two cases falls
	/// to default and keeps the inspector limits.
	/// </summary>
	private string thisSceneName;
	private GameObject[] thisScene;

	private GameObject objFish;
	/// <summary>
	/// Simulated local position; FixedUpdate writes it to transform.localPosition every step, so
	/// moves made to the transform elsewhere are overwritten.
	/// </summary>
	private Vector3 position;
	/// <summary>
	/// Target Euler angles: x is zeroed, y picks the facing from move.x, z is the tilt from
	/// rotatePer.
	/// </summary>
	private Vector3 rotation;
	/// <summary>
	/// Physics steps left in the current moving phase.
	/// </summary>
	private int count;
	/// <summary>
	/// Physics steps left in the current waiting phase; while positive no fresh impulse is applied.
	/// </summary>
	private int nowWaitingCount;
	private int allWaitingCount;
	/// <summary>
	/// Per-step velocity added to position while moving; it loses 1% per step unless isGroundMove.
	/// </summary>
	private Vector3 move;
	/// <summary>
	/// Velocity of the previous moving phase, decayed by 5% per waiting step and used as a glide.
	/// </summary>
	private Vector3 prevMove;
	/// <summary>
	/// Share of the remaining angle covered by each rotation Slerp per physics step.
	/// </summary>
	public float changeTime = 0.1f;
	private Vector3 firstSpeed;
	/// <summary>
	/// Tilt factor, vertical speed over FirstSpeedRange.y, turned into degrees about z by a factor
	/// of 5 or 30.
	/// </summary>
	private float rotatePer;
	/// <summary>
	/// True means the next impulse heads toward negative x, which matches the 180 degree yaw
	/// FixedUpdate gives such motion.
	/// </summary>
	private bool isRightDirection;
	public bool isGroundMove;
	public bool isZRotateFixed;
	public bool isJellyFish;
	/// <summary>
	/// Bounds for the random vertical speed drawn in addForce for non-jellyfish.
	/// </summary>
	private float rangeMin;
	private float rangeMax;
	/// <summary>
	/// Subtracted from a jellyfish's move.y every step, in both phases.
	/// </summary>
	private float jellyGravity = 0.00005f;
	/// <summary>
	/// Added to each jellyfish vertical impulse so every kick starts upward.
	/// </summary>
	private float jellyjump = 0.014f;

	// MoveRange
	private bool isJellyRotateControll = true;
	/// <summary>
	/// Vertical wall bounds for swimmers that are not ground movers; they can differ from a
	/// species' LimitTop and LimitBottom, so a fish may drift outside its own band, where addForce
	/// and the faster countdown steer it back.
	/// </summary>
	private float AquariumTop = 3.6f;
	private float AquariumBottom = 1.8f;
	/// <summary>
	/// Same wall bounds for the area_reference2 scene.
	/// </summary>
	private float GrandAquariumTop = 8.8f;
	private float GrandAquariumBottom = 1.2f;

	// DefaultSettings
	public int WaitingCount = 5;
	/// <summary>
	/// Waiting steps are drawn from WaitingCount up to WaitingCount + AddRandomWaitingCount - 1,
	/// and moving steps the same way from MoveTime and AddRandomMoveTime.
	/// </summary>
	public int AddRandomWaitingCount = 10;
	public int MoveTime = 80;
	public int AddRandomMoveTime = 40;
	/// <summary>
	/// Each impulse reverses heading with chance 1 in KeepDirectionPower: 2 gives 50%, 100 gives
	/// 1%.
	/// </summary>
	public int KeepDirectionPower = 3;
	/// <summary>
	/// Per-axis maximum speed, in units per physics step, for a new impulse.
	/// </summary>
	public Vector3 FirstSpeedRange = new Vector3(0.03f, 0.01f, 0.02f);

	// InspectorAttachable
	public float LimitLeft = 5.9f;
	/// <summary>
	/// Box in parent local space: LimitLeft is the larger x and LimitRight the smaller, LimitTop
	/// the larger y, LimitFront the larger z and LimitBack the smaller.
	/// </summary>
	public float LimitRight = -5.9f;
	public float LimitTop = 3.6f;
	public float LimitBottom = 1.8f;
	public float LimitFront = -6.5f;
	public float LimitBack = -9.2f;


	// Use this for initialization
	void Start () {

		// Only the first Field object whose name contains area_reference is used; since
		// area_reference2 also contains that text, whichever of the two is found first decides the
		// scene.
		if (this.thisScene == null) {
			this.thisScene = GameObject.FindGameObjectsWithTag ("Field");
			foreach(GameObject scene in this.thisScene)
			{
				if(scene.name.Contains("area_reference"))
				{
					this.thisSceneName = scene.name;
					break;
				}
			}
		}

		// Cached for the name checks here and the Pleco check in FixedUpdate.
		objFish = gameObject;

		//"SmallFish_aji(Clone)"
		if (objFish.name.Contains ("SmallFish_")) {
			// Each branch sets a species profile and then overrides limits, and sometimes speeds,
			// per scene; only the first prefix in this chain that the name contains applies.
			isGroundMove = false;
			WaitingCount = 5;
			AddRandomWaitingCount = 10;
			MoveTime = 50;
			AddRandomMoveTime = 40;
			KeepDirectionPower = 2;
			isZRotateFixed = false;
			FirstSpeedRange.x = 0.045f;
			FirstSpeedRange.y = 0.02f;
			FirstSpeedRange.z = 0.02f;
			this.changeTime = 0.15f;

			// With an unknown or null scene name only the species profile applies and the limits
			// keep their inspector values.
			switch ( this.thisSceneName ) {

				case "area_reference":

					//本大学館以外
					this.LimitLeft = 5.9f;
					this.LimitRight = -5.9f;
					this.LimitTop = 3.5f;
					this.LimitBottom = 1.8f;
					this.LimitFront = -6.5f;
					this.LimitBack = -9.2f;
					break;

				case "area_reference2":

					//本大学館
					this.LimitLeft = 6.7f;
					this.LimitRight = -6.7f;
					this.LimitTop = 4.8f;
					this.LimitBottom = 1f;
					this.LimitFront = -11.5f;
					this.LimitBack = -15.5f;
					break;

				default:
					break;
			}

		}

		//"MiddleFish_panda(Clone)"
		else if (objFish.name.Contains ("MiddleFish_")) {
			isGroundMove = false;
			WaitingCount = 5;
			AddRandomWaitingCount = 10;
			MoveTime = 150;
			AddRandomMoveTime = 40;
			KeepDirectionPower = 4;
			isZRotateFixed = false;
			FirstSpeedRange.x = 0.025f;
			FirstSpeedRange.y = 0.01f;
			FirstSpeedRange.z = 0.02f;
			this.changeTime = 0.1f;

			switch ( this.thisSceneName ) {

				case "area_reference":

					//本大学館以外
					this.LimitLeft = 5.9f;
					this.LimitRight = -5.9f;
					this.LimitTop = 3.4f;
					this.LimitBottom = 2.7f;
					this.LimitFront = -6.5f;
					this.LimitBack = -9.2f;
					break;

				case "area_reference2":

					//本大学館
					this.WaitingCount = 5;
					this.AddRandomWaitingCount = 10;
					this.MoveTime = 40;
					this.AddRandomMoveTime = 100;
					this.KeepDirectionPower = 8;
					this.FirstSpeedRange.x = 0.05f;
					this.FirstSpeedRange.y = 0.03f;
					this.FirstSpeedRange.z = 0.02f;

					this.LimitLeft = 6.7f;
					this.LimitRight = -6.7f;
					this.LimitTop = 6.3f;
					this.LimitBottom = 2f;
					this.LimitFront = -12f;
					this.LimitBack = -15.5f;
					break;

				default:
					break;
			}

		}

		//"BigFish_manbo(Clone)"
		else if (objFish.name.Contains ("BigFish_")) {
			isGroundMove = false;
			WaitingCount = 5;
			AddRandomWaitingCount = 10;
			MoveTime = 60;
			AddRandomMoveTime = 60;
			// With 100, only about 1 impulse in 100 reverses, so this fish mostly keeps its
			// heading until it hits an x wall.
			KeepDirectionPower = 100;
			isZRotateFixed = true;


			// FirstSpeedRange and changeTime are set only per scene in this branch, so an unknown
			// scene keeps their inspector values.
			switch ( this.thisSceneName ) {

				case "area_reference":

					//本大学館以外
					this.changeTime = 0.05f;
					this.FirstSpeedRange.x = 0.007f;
					this.FirstSpeedRange.y = 0.001f;
					this.FirstSpeedRange.z = 0.001f;
					this.LimitLeft = 5.7f;
					this.LimitRight = -5.7f;
					this.LimitTop = 3.6f;
					this.LimitBottom = 2.3f;
					this.LimitFront = -6.5f;
					this.LimitBack = -9.2f;
					break;

				case "area_reference2":

					this.changeTime = 0.05f;

					//本大学館
					//"BigFish_manbo(Clone)"
					this.WaitingCount = 5;
					this.AddRandomWaitingCount = 5;
					this.FirstSpeedRange.x = 0.02f;
					this.FirstSpeedRange.y = 0.005f;
					this.FirstSpeedRange.z = 0.003f;
					this.LimitLeft = 6.7f;
					this.LimitRight = -6.7f;
					this.LimitTop = 8.5f;
					this.LimitBottom = 6.5f;
					this.LimitFront = -12f;
					this.LimitBack = -15.5f;
					break;

				default:
					break;
			}
		}

		//"Crab_gazami(Clone)"
		else if (objFish.name.Contains ("Crab_")) {
			isGroundMove = true;
			WaitingCount = 300;
			AddRandomWaitingCount = 180;
			MoveTime = 420;
			AddRandomMoveTime = 120;
			KeepDirectionPower = 2;
			isZRotateFixed = true;
			FirstSpeedRange.x = 0.005f;
			FirstSpeedRange.y = 0f;
			FirstSpeedRange.z = 0.003f;
			this.changeTime = 0.1f;

			switch ( this.thisSceneName ) {

				case "area_reference":

					//本大学館以外
					this.LimitLeft = 6.5f;
					this.LimitRight = -6.5f;
					// Equal top and bottom pin the crab to one height; with zero y speed it only
					// moves in x and z.
					this.LimitTop = 1.55f;
					this.LimitBottom = 1.55f;
					this.LimitFront = -6f;
					this.LimitBack = -7.8f;
					break;

				case "area_reference2":

					//本大学館
					this.LimitLeft = 7.3f;
					this.LimitRight = -7.3f;
					this.LimitTop = 0.95f;
					this.LimitBottom = 0.95f;
					this.LimitFront = -12f;
					this.LimitBack = -15.5f;

					//"Crab_crab1(Clone)" 「アカテガニ」
					this.FirstSpeedRange.x = 0.012f;
					this.FirstSpeedRange.y = 0f;
					this.FirstSpeedRange.z = 0.006f;

					break;

				default:
					break;
			}
		}

		//"Shell_232470796(Clone)", "Shell_133463238(Clone)",  "Shell_442063172(Clone)" 「スイジガイ(雌雄/外面)」
		else if (objFish.name.Contains ("Shell_")) {
			isGroundMove = true;
			WaitingCount = 1;
			AddRandomWaitingCount = 10;
			// MoveTime 1000 is the largest value LimitRangeValue allows, and with these tiny
			// speeds the shell creeps for long phases.
			MoveTime = 1000;
			AddRandomMoveTime = 120;
			KeepDirectionPower = 2;
			isZRotateFixed = true;
			FirstSpeedRange.x = 0.001f;
			FirstSpeedRange.y = 0f;
			FirstSpeedRange.z = 0.0005f;
			this.changeTime = 0.025f;

			switch ( this.thisSceneName ) {

				case "area_reference":

					//本大学館以外
					this.LimitLeft = 6.5f;
					this.LimitRight = -6.5f;
					this.LimitTop = 1.55f;
					this.LimitBottom = 1.55f;
					this.LimitFront = -6.5f;
					this.LimitBack = -8.6f;
					break;

				case "area_reference2":

					//本大学館
					this.LimitLeft = 7.3f;
					this.LimitRight = -7.3f;
					this.LimitTop = 0.95f;
					this.LimitBottom = 0.95f;
					this.LimitFront = -12f;
					this.LimitBack = -15.5f;

					break;

				default:
					break;
			}
		}

		//"JellyFish_kamekurage(Clone)" 「ヨツアシハナガサクラゲ」
		else if (objFish.name.Contains ("JellyFish_")) {
			this.isGroundMove = false;
			this.WaitingCount = 10;
			this.AddRandomWaitingCount = 5;
			this.MoveTime = 400;
			this.AddRandomMoveTime = 200;
			this.KeepDirectionPower = 2;
			this.isZRotateFixed = false;
			// This flag switches addForce, FixedUpdate and ReverseCheckY to the kick-and-sink
			// model.
			this.isJellyFish = true;
			this.FirstSpeedRange.x = 0.015f;
			this.FirstSpeedRange.y = 0.01f;
			this.FirstSpeedRange.z = 0.02f;
			this.changeTime = 0.05f;

			switch ( this.thisSceneName ) {

				case "area_reference":

					//本大学館以外
					this.LimitLeft = 6.5f;
					this.LimitRight = -6.5f;
					this.LimitTop = 3.8f;
					this.LimitBottom = 2f;
					this.LimitFront = -6.5f;
					this.LimitBack = -9.2f;
					break;

				case "area_reference2":

					//本大学館
					this.MoveTime = 200;
					this.AddRandomMoveTime = 500;
					this.FirstSpeedRange.x = 0.02f;
					this.FirstSpeedRange.y = 0.01f;
					this.FirstSpeedRange.z = 0.02f;
					this.LimitLeft = 7.3f;
					this.LimitRight = -7.3f;
					this.LimitTop = 8.5f;
					this.LimitBottom = 2f;
					this.LimitFront = -12f;
					this.LimitBack = -15.5f;
					break;

				default:
					break;
			}
		}

		//"Pleco_pleco1(Clone)" 「ヒメシシャモ」
		else if (objFish.name.Contains ("Pleco_")) {
			this.isGroundMove = true;
			this.WaitingCount = 300;
			this.AddRandomWaitingCount = 120;
			this.MoveTime = 300;
			this.AddRandomMoveTime = 120;
			this.KeepDirectionPower = 5;
			this.isZRotateFixed = false;
			this.FirstSpeedRange.x = 0.02f;
			this.FirstSpeedRange.y = 0.002f;
			this.FirstSpeedRange.z = 0.003f;
			this.changeTime = 0.1f;

			switch ( this.thisSceneName ) {

				case "area_reference":

					//本大学館以外
					this.LimitLeft = 6.5f;
					this.LimitRight = -6.5f;
					// Top and bottom differ by only 0.009, so the pleco stays in a thin layer and
					// bounces between them through ReverseCheckY.
					this.LimitTop = 1.731f;
					this.LimitBottom = 1.722f;
					this.LimitFront = -6.5f;
					this.LimitBack = -8.6f;
					break;

				case "area_reference2":

					//本大学館
					this.FirstSpeedRange.x = 0.035f;
					this.FirstSpeedRange.y = 0.0015f;
					this.FirstSpeedRange.z = 0.003f;
					this.LimitLeft = 7.3f;
					this.LimitRight = -7.3f;
					this.LimitTop = 1.181f;
					this.LimitBottom = 1.172f;
					this.LimitFront = -12f;
					this.LimitBack = -15.5f;
					break;

				default:
					break;
			}
		}

		//"SlowlyUpperFish_oikawa(Clone)" 「オイカワ」
		else if (objFish.name.Contains ("SlowlyUpperFish_")) {
			// WaitingCount, AddRandomWaitingCount and FirstSpeedRange are set only per scene here,
			// so an unknown scene keeps their inspector values.
			this.isGroundMove = false;
			this.MoveTime = 60;
			this.AddRandomMoveTime = 60;
			this.KeepDirectionPower = 200;
			this.isZRotateFixed = true;
			this.changeTime = 0.05f;

			switch ( this.thisSceneName ) {

				case "area_reference":
					
					//本大学館以外
					this.changeTime = 0.05f;
					this.WaitingCount = 5;
					this.AddRandomWaitingCount = 10;
					this.FirstSpeedRange.x = 0.007f;
					this.FirstSpeedRange.y = 0.001f;
					this.FirstSpeedRange.z = 0.001f;
					this.LimitLeft = 5.7f;
					this.LimitRight = -5.7f;
					this.LimitTop = 3.7f;
					this.LimitBottom = 3f;
					this.LimitFront = -6.5f;
					this.LimitBack = -9.2f;
					break;

				case "area_reference2":
					
					//本大学館
					this.changeTime = 0.05f;
					this.WaitingCount = 5;
					this.AddRandomWaitingCount = 5;
					this.FirstSpeedRange.x = 0.015f;
					this.FirstSpeedRange.y = 0.002f;
					this.FirstSpeedRange.z = 0.003f;
					this.LimitLeft = 6.7f;
					this.LimitRight = -6.7f;
					this.LimitTop = 8.5f;
					this.LimitBottom = 7f;
					this.LimitFront = -12f;
					this.LimitBack = -15.5f;
					break;

				default:
					break;
			}
		}

		//"MiddleCenterFish_neosilurus(Clone)" 「モリコシイタセンベラ」
		else if (objFish.name.Contains ("MiddleCenterFish_")) {
			// isZRotateFixed is not set in this branch and FirstSpeedRange only per scene, so
			// those keep inspector values where not assigned.
			this.isGroundMove = false;
			this.WaitingCount = 5;
			this.AddRandomWaitingCount = 10;
			this.MoveTime = 150;
			this.AddRandomMoveTime = 40;
			this.KeepDirectionPower = 8;
			this.changeTime = 0.1f;

			switch ( this.thisSceneName ) {

				case "area_reference":

					//本大学館以外
					this.FirstSpeedRange.x = 0.02f;
					this.FirstSpeedRange.y = 0.0015f;
					this.FirstSpeedRange.z = 0.003f;
					this.LimitLeft = 5.9f;
					this.LimitRight = -5.9f;
					this.LimitTop = 3.5f;
					this.LimitBottom = 2.3f;
					this.LimitFront = -6.5f;
					this.LimitBack = -9.2f;
					break;

				case "area_reference2":

					//本大学館
					this.WaitingCount = 10;
					this.AddRandomWaitingCount = 10;
					this.MoveTime = 50;
					this.AddRandomMoveTime = 50;
					this.KeepDirectionPower = 20;
					this.FirstSpeedRange.x = 0.05f;
					this.FirstSpeedRange.y = 0.02f;
					this.FirstSpeedRange.z = 0.02f;
					this.LimitLeft = 6.7f;
					this.LimitRight = -6.7f;
					this.LimitTop = 6.8f;
					this.LimitBottom = 4.8f;
					this.LimitFront = -12f;
					this.LimitBack = -15.5f;
					break;

				default:
					break;
			}
		}

		//"SlowlyLowerFish_himemasu(Clone)", "SlowlyLowerFish_hime(Clone)" 「ヒメマス(赤/青)」
		else if (objFish.name.Contains ("SlowlyLowerFish_")) {
			this.isGroundMove = false;
			this.WaitingCount = 5;
			this.AddRandomWaitingCount = 10;
			this.MoveTime = 60;
			this.AddRandomMoveTime = 60;
			this.KeepDirectionPower = 10;
			this.isZRotateFixed = true;
			this.changeTime = 0.1f;

			switch ( this.thisSceneName ) {

				case "area_reference":

					//本大学館以外
					this.changeTime = 0.05f;
					this.FirstSpeedRange.x = 0.007f;
					this.FirstSpeedRange.y = 0.0015f;
					this.FirstSpeedRange.z = 0.001f;
					this.LimitLeft = 5.7f;
					this.LimitRight = -5.7f;
					this.LimitTop = 2.5f;
					this.LimitBottom = 1.9f;
					this.LimitFront = -6.5f;
					this.LimitBack = -9.2f;
					break;

				case "area_reference2":
					
					//本大学館
					//"SlowlyLowerFish_hime(Clone)" 「ヒメマス(青)」
					this.changeTime = 0.07f;
					this.FirstSpeedRange.x = 0.03f;
					this.FirstSpeedRange.y = 0.0015f;
					this.FirstSpeedRange.z = 0.002f;
					this.LimitLeft = 6.5f;
					this.LimitRight = -6.5f;
					this.LimitTop = 4.5f;
					this.LimitBottom = 2.8f;
					this.LimitFront = -12f;
					this.LimitBack = -15.5f;
					break;

				default:
					break;
			}
		}

		//"SmallUpperFish_kawamutsu(Clone)", "SmallUpperFish_kawa(Clone)" 「カワムツ(オス/メス)」
		else if (objFish.name.Contains ("SmallUpperFish_")) {
			this.isGroundMove = false;
			this.WaitingCount = 5;
			this.AddRandomWaitingCount = 10;
			this.MoveTime = 50;
			this.AddRandomMoveTime = 40;
			this.KeepDirectionPower = 2;
			this.isZRotateFixed = false;
			this.FirstSpeedRange.x = 0.045f;
			this.FirstSpeedRange.y = 0.02f;
			this.FirstSpeedRange.z = 0.02f;
			this.changeTime = 0.1f;

			switch ( this.thisSceneName ) {

				case "area_reference":

					//本大学館以外
					this.LimitLeft = 5.9f;
					this.LimitRight = -5.9f;
					this.LimitTop = 3.8f;
					this.LimitBottom = 2.5f;
					this.LimitFront = -6.5f;
					this.LimitBack = -9.2f;
					break;

				case "area_reference2":

					//本大学館
					//"SmallUpperFish_kawa(Clone)" 「カワムツ(メス)」
					this.LimitLeft = 6.7f;
					this.LimitRight = -6.7f;
					this.LimitTop = 8f;
					this.LimitBottom = 4f;
					this.LimitFront = -12f;
					this.LimitBack = -15.5f;
					break;

				default:
					break;
			}
		}

		//"MiddleLowerFish_bitter(Clone)", "MiddleLowerFish_crussian(Clone)" 「ニッポンバラタナゴ(オス/メス)」
		else if (objFish.name.Contains ("MiddleLowerFish_")) {
			this.isGroundMove = false;
			this.WaitingCount = 5;
			this.AddRandomWaitingCount = 10;
			this.MoveTime = 40;
			this.AddRandomMoveTime = 100;
			this.KeepDirectionPower = 4;
			this.isZRotateFixed = false;
			this.FirstSpeedRange.x = 0.025f;
			this.FirstSpeedRange.y = 0.01f;
			this.FirstSpeedRange.z = 0.01f;
			this.changeTime = 0.1f;

			switch ( this.thisSceneName ) {

				case "area_reference":

					//本大学館以外
					this.LimitLeft = 5.9f;
					this.LimitRight = -5.9f;
					this.LimitTop = 3f;
					this.LimitBottom = 1.8f;
					this.LimitFront = -6.5f;
					this.LimitBack = -9.2f;
					break;

				case "area_reference2":

					//本大学館
					this.FirstSpeedRange.x = 0.05f;
					this.FirstSpeedRange.y = 0.025f;
					this.FirstSpeedRange.z = 0.02f;
					this.LimitLeft = 6.7f;
					this.LimitRight = -6.7f;
					this.LimitTop = 5.5f;
					this.LimitBottom = 2f;
					this.LimitFront = -12f;
					this.LimitBack = -15.5f;
					break;

				default:
					break;
			}
		}

		//"others"
		else {
			// Profile for any name that matched none of the prefixes above.
			isGroundMove = false;
			WaitingCount = 5;
			AddRandomWaitingCount = 10;
			MoveTime = 150;
			AddRandomMoveTime = 40;
			KeepDirectionPower = 4;
			isZRotateFixed = false;
			FirstSpeedRange.x = 0.025f;
			FirstSpeedRange.y = 0.01f;
			FirstSpeedRange.z = 0.02f;
			this.changeTime = 0.1f;

			switch ( this.thisSceneName ) {

				case "area_reference":

					//本大学館以外
					this.LimitLeft = 5.9f;
					this.LimitRight = -5.9f;
					this.LimitTop = 3.6f;
					this.LimitBottom = 1.8f;
					this.LimitFront = -6.5f;
					this.LimitBack = -9.2f;
					break;

				case "area_reference2":

					//本大学館
					this.LimitLeft = 6.7f;
					this.LimitRight = -6.7f;
					this.LimitTop = 5.5f;
					this.LimitBottom = 2f;
					this.LimitFront = -12f;
					this.LimitBack = -15.5f;
					break;

				default:
					break;
			}
		}

		// The starting local position is read and then fully replaced by a random point inside the
		// limits.
		position = transform.localPosition;
		RandomPosition ();

		rotation = transform.localEulerAngles;
		// Sets the initial isRightDirection that the first addForce may flip.
		RandomRotation ();

		// First impulse; move is still zero here, so prevMove becomes zero and the first waiting
		// phase does not glide.
		addForce ();
	}

	void RandomPosition ()
	{
		// Float Random.Range includes both ends, so equal top and bottom give a fixed height.
		position.x = Random.Range (LimitRight, LimitLeft);
		position.y = Random.Range (LimitBottom, LimitTop);
		position.z = Random.Range (LimitBack, LimitFront);
	}

	void RandomRotation ()
	{
		// Integer Random.Range(0, 2) returns 0 or 1, so each heading has a 50% chance; the 0
		// degree rotate leaves the transform as it was.
		if (Random.Range (0, 2) < 1) {
			isRightDirection = true;
			transform.Rotate (Vector3.up, 180);
		} else {
			isRightDirection = false;
			transform.Rotate (Vector3.up, 0);
		}
	}

	void LimitRangeValue ()
	{

		// Clamps MoveTime to 10..1000, AddRandomMoveTime to 0..1000 and each FirstSpeedRange axis
		// to 0..1000 before they feed Random.Range; the waiting counts are not clamped.
		if (MoveTime < 10) {

			MoveTime = 10;
		} else if (MoveTime > 1000) {

			MoveTime = 1000;
		}

		if (AddRandomMoveTime < 0) {

			AddRandomMoveTime = 0;
		} else if (AddRandomMoveTime > 1000) {

			AddRandomMoveTime = 1000;
		}

		if (FirstSpeedRange.x < 0) {

			FirstSpeedRange.x = 0;
		} else if (FirstSpeedRange.x > 1000) {

			FirstSpeedRange.x = 1000;
		}

		if (FirstSpeedRange.y < 0) {

			FirstSpeedRange.y = 0;
		} else if (FirstSpeedRange.y > 1000) {

			FirstSpeedRange.y = 1000;
		}

		if (FirstSpeedRange.z < 0) {

			FirstSpeedRange.z = 0;
		} else if (FirstSpeedRange.z > 1000) {

			FirstSpeedRange.z = 1000;
		}
	}
	void addForce ()
	{
		
		// Keep the outgoing velocity so the coming waiting phase can glide on it.
		prevMove = move;

		LimitRangeValue();
		// Integer Random.Range excludes the upper bound: MoveTime 50 with AddRandomMoveTime 40
		// gives 50 to 89 steps, and AddRandomMoveTime 0 gives exactly MoveTime.
		count = Random.Range (MoveTime, MoveTime + AddRandomMoveTime);
		nowWaitingCount = Random.Range (WaitingCount, WaitingCount + AddRandomWaitingCount);
		// Swimmers get a 0.01 floor, so SmallFish with range 0.045 moves 0.01 to 0.055 units per
		// step in x, while ground movers can get close to 0.
		firstSpeed.x = Random.Range (0, FirstSpeedRange.x) + (isGroundMove ? 0 : 0.01f);

		// Range(0, K) returns 0 to K-1, so the heading flips with chance 1/K, and K of 1 flips
		// every time.
		if (Random.Range (0, KeepDirectionPower) < 1) {
			isRightDirection = !isRightDirection;
		}
		// The direction is applied as the sign of x after the magnitude has been drawn.
		if (isRightDirection) {
			firstSpeed.x = -firstSpeed.x;
		}

		if (!isJellyFish) {

			rangeMin = -FirstSpeedRange.y;
			rangeMax = FirstSpeedRange.y;

			// A swimmer outside its band may only head back: below LimitBottom it draws only
			// upward speeds, above LimitTop only downward ones.
			if (!isGroundMove) {
				if (position.y < LimitBottom) {
					rangeMin = 0;
				} else if (position.y > LimitTop) {
					rangeMax = 0;
				}
			}

			firstSpeed.y = Random.Range (rangeMin, rangeMax);
		} else {
			// Jellyfish always kick upward: with FirstSpeedRange.y 0.01 the kick is 0.014 to
			// 0.024.
			firstSpeed.y = Random.Range (0, FirstSpeedRange.y) + jellyjump;
		}
		firstSpeed.z = Random.Range (-FirstSpeedRange.z, FirstSpeedRange.z);

		move = firstSpeed;

		if (!isJellyFish) {
			// Tilt follows the share of the maximum vertical speed, from -1 to 1, and a zero range
			// gives no tilt.
			rotatePer = FirstSpeedRange.y == 0 ? 0 : move.y / FirstSpeedRange.y;
		} else {
			// move equals firstSpeed here and jellyjump keeps it above 0, so a jellyfish starts
			// each kick at rotatePer 1.
			rotatePer = move.y / firstSpeed.y;
		}
	}


	void FixedUpdate ()
	{

		// Waiting is handled first, and a moving phase runs only once nowWaitingCount reaches 0.
		if (nowWaitingCount <= 0) {
			if (count > 0) {
				count--;
				// Outside the vertical band the phase counts down twice as fast, ending it sooner
				// so addForce can pick a speed back toward the band.
				if ((position.y > LimitTop) || (position.y < LimitBottom)) {
					count--;
				}
				position += move;
				// A 1% loss per step leaves about 37% of the speed after 100 steps.
				move = isGroundMove ? move : move * 0.99f;
			} else {
				// When count runs out, the next impulse and waiting count are drawn; the object
				// does not move on this step.
				addForce ();
			}
		} else {
			nowWaitingCount--;
			if (!isJellyFish) {
				// Non-jellyfish glide on the previous velocity while waiting; at 0.95 per step the
				// glide halves in about 14 steps.
				position += prevMove;
			}
			prevMove = prevMove * 0.95f;
		}

		if (isJellyFish) {

			// Gravity acts in both phases, so a jellyfish sinks once its kick has worn off.
			move.y -= jellyGravity;
			if (isJellyRotateControll) {
				// Tilt is 0 while sinking and move.y / FirstSpeedRange.y while rising, which can
				// exceed 1: a 0.024 kick over a 0.01 range gives 2.4, or 72 degrees when tilt is
				// not fixed.
				rotatePer = move.y <= 0 ? 0 : move.y / FirstSpeedRange.y;
			}
		}

		//x座標の制限
		if (position.x > LimitLeft) {
			// Hitting an x wall clamps and mirrors both velocities and sets the heading flag so
			// the next impulse points inward; jellyfish are only clamped.
			position.x = LimitLeft;
			if (!isJellyFish) {
				move.x = -move.x;
				prevMove.x = -prevMove.x;
				isRightDirection = true;
			}
		} else if (position.x < LimitRight) {
			position.x = LimitRight;
			if (!isJellyFish) {
				move.x = -move.x;
				prevMove.x = -prevMove.x;
				isRightDirection = false;
			}
		}

		//y座標の制限

		//カメ
		if (objFish.name.Contains("Pleco_") || isGroundMove)
		{
			// Pleco and ground movers bounce between their own LimitTop and LimitBottom; other
			// creatures use the scene's tank bounds, and an unknown scene uses AquariumTop and
			// AquariumBottom.
			this.ReverseCheckY(LimitTop, LimitBottom);

		}

		//カメ以外
		else
		{
			switch ( this.thisSceneName ) {

				case "area_reference":
					//本大学館以外
					this.ReverseCheckY(AquariumTop, AquariumBottom);
					break;

				case "area_reference2":
					//本大学館
					this.ReverseCheckY(GrandAquariumTop, GrandAquariumBottom);
					break;

				default:
					//とりあえず本大学館以外
					this.ReverseCheckY(AquariumTop, AquariumBottom);
					break;
			}
		}

		//z座標の制限
		if (position.z > LimitFront) {
			// The z walls clamp and mirror both velocities for every creature, jellyfish included.
			position.z = LimitFront;
			move.z = -move.z;
			prevMove.z = -prevMove.z;
		} else if (position.z < LimitBack) {
			position.z = LimitBack;
			move.z = -move.z;
			prevMove.z = -prevMove.z;
		}

		rotation.x = 0;
		if (!isJellyFish) {
			// Yaw is 0 when moving toward positive x and 180 otherwise; jellyfish use the opposite
			// mapping.
			rotation.y = move.x > 0 ? 0 : 180;
		} else {
			rotation.y = move.x > 0 ? 180 : 0;
		}
		// Tilt in degrees: rotatePer 0.5 gives 2.5 with isZRotateFixed and 15 without.
		rotation.z = isZRotateFixed ? 5 * rotatePer : 30 * rotatePer;
		if (nowWaitingCount > 0) {
			// Ground movers level out while waiting.
			rotation.z = isGroundMove ? 0 : rotation.z;
		}
		transform.localPosition = position;
		if (!isGroundMove) {
			// Slerp by changeTime covers a fixed share of the remaining angle each step; at 0.1
			// about 65% of a turn is done after 10 steps.
			transform.localRotation = Quaternion.Slerp (transform.localRotation, Quaternion.Euler (rotation), changeTime);
		} else {
			// Ground movers turn only during a moving phase.
			if (nowWaitingCount <= 0) {
				transform.localRotation = Quaternion.Slerp (transform.localRotation, Quaternion.Euler (rotation), changeTime);
			}
		}
	}


	/// <summary>
	/// Clamps position.y to the given top and bottom and changes the vertical motion on a hit.
	/// </summary>
	void ReverseCheckY ( float top, float bottom) {

		if (position.y > top) {
			position.y = top;
			// At the top a non-jellyfish mirrors its vertical velocity and tilt, while a jellyfish
			// keeps rising at a third of the speed until gravity turns it.
			if (!isJellyFish) {
				move.y = -move.y;
				prevMove.y = -prevMove.y;
				rotatePer = FirstSpeedRange.y == 0 ? 0 : move.y / FirstSpeedRange.y;
			} else {
				move.y = move.y / 3f;
				rotatePer = FirstSpeedRange.y == 0 ? 0 : move.y / FirstSpeedRange.y;
			}
		} else if (position.y < bottom) {
			position.y = bottom;
			// At the bottom every creature mirrors its vertical velocity; a jellyfish then gets a
			// new kick from addForce, which restarts both counts and stores the mirrored velocity
			// as prevMove.
			move.y = -move.y;
			prevMove.y = -prevMove.y;
			if (!isJellyFish) {
				rotatePer = FirstSpeedRange.y == 0 ? 0 : move.y / FirstSpeedRange.y;
			} else {
				addForce ();
			}
		}
	}
}
