/*
 * Drives the scene object of one animal or human. Initialize binds it to its AnimalData, makes
 * sure a NavMeshAgent, CapsuleCollider and AnimalModel exist, and starts the model load. The load
 * callback places the model, restores the sitting, sleeping or standing pose and fires the init
 * delegate at most once. A small state machine (None, Area, Battle, Dungeon) decides whether the
 * agent walks, and only Area is ticked in Update, to end a hail pause. Trigger enters and exits
 * keep the list of zones the body is in, which exit jumps, zone actions and the zone queries all
 * read, and model animation events come back through OnAnimationEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// 動物（人間を含む）の表示オブジェクト.
/// AnimalData の見た目で、NavMeshAgent で歩き、トリガーで入ったゾーンを覚え、アニメーターを動かす.
/// </summary>
public class Animal : MonoBehaviour {

	/// 表示の初期化（モデルの読み込み）が終わった時に呼ばれる.
	public delegate void InitializedDelegate(AnimalData data);

	/// ステート.
	public enum State {
		/// <summary>
		/// Also the starting state; entering it through changeState switches the agent off.
		/// </summary>
		None,		// 何もしない（PvP会場など）
		Area,		// エリアを歩く
		Battle,		// 戦闘中
		Dungeon,	// ダンジョン探索中
	}

	/// フェイスカメラの向き.
	public enum FaceAngle {
		TalkLeft,
		TalkRight,
	}

	// 呼び止められて立ち止まっている時間.
	private const float calledTime = 5.0f;

	protected AnimalData data;
	protected AnimalModel animalModel;
	/// <summary>
	/// Starts at None, so the first state change runs no end handler.
	/// </summary>
	protected State currentState = State.None;
	/// <summary>
	/// Set from outside and dropped when the battle state ends; hit and effect events that arrive
	/// while it is null are ignored.
	/// </summary>
	protected BattleMember battleMember;
	/// <summary>
	/// Written by prepareZoneAction; protected so derived types can read which zone the current
	/// action belongs to.
	/// </summary>
	protected Zone currentActionZone;

	/// <summary>
	/// Cleared in modelLoaded before it is called, so it can run at most once even though every
	/// reload reaches modelLoaded again.
	/// </summary>
	private InitializedDelegate initializedDelegate;
	/// <summary>
	/// Becomes true on the first load callback, whether or not a model came back; Update does
	/// nothing before then.
	/// </summary>
	private bool isInitialized;
	private NavMeshAgent agent;
	private CapsuleCollider capsuleCollider;
	/// <summary>
	/// The agent's speed as found at Initialize, before any SetSpeed. agentSpeed returns it unless
	/// it is overridden.
	/// </summary>
	private float defaultSpeed;
	private bool isStoppedWalk;
	/// <summary>
	/// Together with calledTimer, this times the pause after a hail; procAreaState counts
	/// calledTimer down from calledTime, five seconds.
	/// </summary>
	private bool isCalled;
	private float calledTimer;
	/// <summary>
	/// Re-entry guard: getUp calls SetDestination again, and while this is set that inner call
	/// skips the stand-up branch and goes straight to the agent.
	/// </summary>
	private bool isStandingUp;
	private bool isShowNamePlate = true;
	/// <summary>
	/// Zones whose triggers this body is in. Destroyed zones stay here as null until stayZoneList
	/// prunes them.
	/// </summary>
	private List<Zone> stayZones = new List<Zone>();
	/// <summary>
	/// Effects owned by this view, all destroyed and rebuilt together by UpdatePermanencyEffect.
	/// </summary>
	private List<Effect> permanencyEffects = new List<Effect>();

	// ========================================
	// 初期化

	/// <summary>
	/// Binds this view to the data and starts loading the model. The delegate runs once, when the
	/// first model has been set.
	/// </summary>
	public void Initialize(AnimalData data, InitializedDelegate initializedDelegate) {
		this.data = data;
		this.initializedDelegate = initializedDelegate;
		// Links the data back to this view. modelLoaded checks this link, so if the data later
		// points at another view, this view's delegate is not called.
		data.ViewObject = this;
		gameObject.name = data.ViewObjectName;
		gameObject.tag = data.ViewObjectTag.ToString();

		// Components already on the object are reused and only missing ones are added, so
		// Initialize also works on a bare object.
		agent = GetComponent<NavMeshAgent>();
		if (agent == null) {
			agent = gameObject.AddComponent<NavMeshAgent>();
		}
		// Read before any state sets a speed, so it holds the agent's configured speed.
		defaultSpeed = agent.speed;
		capsuleCollider = GetComponent<CapsuleCollider>();
		if (capsuleCollider == null) {
			capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
		}

		// The model component must exist first, since createModel calls into it.
		initializeAnimalModel();
		createModel();
	}

	public AnimalData Data { get { return data; } }
	public AnimalModel AnimalModel { get { return animalModel; } }
	public GameObject Model { get { return (animalModel != null) ? animalModel.RootModel : null; } }
	public CapsuleCollider Collider { get { return capsuleCollider; } }

	public bool IsInitialized { get { return isInitialized; } }
	public bool IsLoadingModel { get { return animalModel != null && animalModel.IsLoadingModel; } }
	/// <summary>
	/// True only after the first load callback and while the model reports itself loaded.
	/// </summary>
	public bool IsLoadedModel { get { return isInitialized && animalModel != null && animalModel.IsLoadedModel; } }
	public bool IsView { get { return data != null && data.IsView; } }
	protected bool IsPlayer { get { return data != null && data.IsPlayer; } }

	// The area's root, for zone actions and a talk's face camera; null in a dungeon, where a held item goes too.
	protected AreaRoot root { get { return AreaRoot.FindAreaRoot(); } }
	/// <summary>
	/// Same lookup as root; each read calls FindAreaRoot again.
	/// </summary>
	protected AreaRoot areaRoot { get { return root; } }

	// ========================================
	// モデル

	protected virtual void initializeAnimalModel() {
		// Kept across reloads; only the first call looks up or adds the component.
		if (animalModel == null) {
			animalModel = gameObject.GetComponent<AnimalModel>();
			if (animalModel == null) {
				animalModel = gameObject.AddComponent<AnimalModel>();
			}
		}
	}

	protected virtual void createModel() {
		// modelLoaded is the callback here, so it also runs after every ReloadModel.
		animalModel.CreateModel(data.ModelName, data.TextureName, modelLoaded, data.Accessory, data.BodyColor);
	}

	/// モデル読み込み完了.
	protected void modelLoaded(GameObject model) {
		// A null model still completes initialization below, so a failed load does not leave the
		// delegate waiting forever.
		if (model != null) {
			setModel(model);
		}
		if (!isInitialized) {
			isInitialized = true;
			// Taken and cleared before the call, so neither re-entry from the delegate nor a later
			// reload can fire it again.
			InitializedDelegate d = initializedDelegate;
			initializedDelegate = null;
			// Skipped when the data now points at another view.
			if (d != null && data.ViewObject == this) {
				d(data);
			}
		}
	}

	/// <summary>
	/// Hangs the loaded model under this object, wires its animation events back to this view and
	/// restores the posture the data is in.
	/// </summary>
	protected virtual void setModel(GameObject model) {
		// Parent first, then zero the local pose, so the model sits at this object's origin and
		// faces its forward.
		model.transform.parent = transform;
		model.transform.localPosition = Vector3.zero;
		model.transform.localEulerAngles = Vector3.zero;
		UnityUtility.SetLayer(model, gameObject.layer);

		AnimatorListener listener = model.GetComponent<AnimatorListener>();
		if (listener == null) {
			listener = model.AddComponent<AnimatorListener>();
		}
		// The listener is pointed at this view; one already on the model is reused.
		listener.Target = this;

		animalModel.CreateShadow(data.ShadowName);

		// The pose follows the data's idle code, so a reload keeps a sleeping or sitting animal in
		// place. Sleep and SitDown also switch the agent off.
		switch (data.GetIdle()) {
		case AnimalData.IdleCode.Sleeping:	Sleep(); break;
		case AnimalData.IdleCode.Sitting:	SitDown(); break;
		default:
			// A standing animal in battle gets the battle stance instead of the plain stand.
			if (currentState == State.Battle) {
				BattleStandAnimation();
			} else {
				StandAnimation();
			}
			break;
		}
		// The effects attach to the model's targets, so they are rebuilt after every model change.
		UpdatePermanencyEffect();
	}

	/// 見た目（衣装・髪型など）が変わった時に作り直す.
	public void ReloadModel() {
		if (animalModel != null && data != null) {
			createModel();
		}
	}

	public void SetEnableModel(bool enabled) {
		if (animalModel != null && animalModel.IsExistRootModel) {
			animalModel.SetEnableModel(enabled);
		}
	}

	public void SetShadowEnabled(bool enabled) {
		Transform shadow = (animalModel != null) ? animalModel.ShadowTarget : null;
		if (shadow != null) {
			shadow.gameObject.SetActive(enabled);
		}
	}

	public void AddWeaponModel(AnimalModel.Region region, string fname) {
		animalModel.AddWeaponModel(region, fname);
	}

	/// 武器モデルを全部外す（右手は手持ちアイテム用なので残す）.
	public void RemoveWeaponModel() {
		// Goes through every Region value, skipping only RightHand.
		foreach (AnimalModel.Region region in System.Enum.GetValues(typeof(AnimalModel.Region))) {
			if (region != AnimalModel.Region.RightHand) {
				animalModel.RemoveRegionModel(region, true);
			}
		}
	}

	/// 戦闘の終わりに武器をしまう.
	public void RemoveWeapon() {
		RemoveWeaponModel();
	}

	/// <summary>
	/// Removal waits for a model that is still loading: the model cancels and destroys this object
	/// once its loads are done.
	/// </summary>
	public void SetDelayDestroyMyself() {
		// While loading, only the load is cancelled and the object is not destroyed here; Destroy
		// runs directly only when nothing is loading.
		if (animalModel != null && animalModel.IsLoadingModel) {
			animalModel.CancelLoad();
		} else {
			Destroy(gameObject);
		}
	}

	// ターゲット.
	public Transform CameraTarget { get { return (animalModel != null) ? animalModel.CameraTarget : null; } }
	public Transform CenterTarget { get { return (animalModel != null) ? animalModel.CenterTarget : null; } }
	public Transform NamePlateTarget { get { return (animalModel != null) ? animalModel.NamePlateTarget : null; } }
	public Transform TopTarget { get { return (animalModel != null) ? animalModel.TopTarget : null; } }
	public MeshRenderer ShadowRenderer { get { return (animalModel != null) ? animalModel.ShadowRenderer : null; } }

	public List<Transform> GetEffectTargets(int no) {
		// An empty list, never null, before a model exists.
		if (Model == null) {
			return new List<Transform>();
		}
		return animalModel.GetEffectTargets(no);
	}

	public bool IsShowNamePlate {
		get { return isShowNamePlate; }
		set { isShowNamePlate = value; }
	}

	// ========================================
	// ステート

	public bool IsBattle { get { return currentState == State.Battle; } }

	public void ChangeAreaState() { changeState(State.Area); }
	public void ChangeBattleState() { changeState(State.Battle); }
	public void ChangeDungeonState() { changeState(State.Dungeon); }
	public void ChangeNoneState() { changeState(State.None); }

	/// <summary>
	/// The old state's end handler runs before currentState changes and the new state's start
	/// handler runs after, each given the other state. None has no end handler.
	/// </summary>
	private void changeState(State next) {
		State prev = currentState;
		switch (prev) {
		case State.Area:	endAreaState(next); break;
		case State.Battle:	endBattleState(next); break;
		case State.Dungeon:	endDungeonState(next); break;
		}
		currentState = next;
		switch (next) {
		case State.Area:	startAreaState(prev); break;
		case State.Battle:	startBattleState(prev); break;
		case State.Dungeon:	startDungeonState(prev); break;
		// Reached only for None: the agent is switched off.
		default:			AgentEnabled = false; break;
		}
	}

	/// The agent runs only while the data stands; sitting and sleeping keep it still.
	protected virtual void startAreaState(State prevState) {
		AgentEnabled = data.IsStanding;
		// Reapplies agentSpeed, which derived types may override.
		SetSpeed(agentSpeed);
	}

	protected virtual void procAreaState() {
		// Counted down each frame in Area. For example, five seconds after Hail the timer reaches
		// zero and ResumeWalk clears the stop.
		if (isCalled) {
			calledTimer -= Time.deltaTime;
			if (calledTimer <= 0f) {
				isCalled = false;
				ResumeWalk();
			}
		}
	}

	protected virtual void endAreaState(State nextState) {
		// Leaving Area drops the path and the walking flag.
		CancelDestination();
	}

	/// Battle positions are placed by the battle itself, so the agent is switched off.
	protected virtual void startBattleState(State prevState) {
		AgentEnabled = false;
	}

	protected virtual void endBattleState(State nextState) {
		// The battle reference goes when the battle ends, so later hit and effect events are
		// dropped.
		battleMember = null;
	}

	/// The dungeon party is placed by the dungeon controller.
	protected virtual void startDungeonState(State prevState) {
		AgentEnabled = false;
	}

	protected virtual void endDungeonState(State nextState) {
	}

	protected void Update() {
		// Nothing runs before the first model callback.
		if (data == null || !isInitialized) {
			return;
		}
		if (currentState == State.Area) {
			procAreaState();
		}
	}

	// ========================================
	// 移動

	public NavMeshAgent Agent { get { return agent; } }

	public bool AgentEnabled {
		// False when there is no agent, so callers need no null check.
		get { return agent != null && agent.enabled; }
		set {
			if (agent != null) {
				agent.enabled = value;
			}
		}
	}

	/// 移動速度.
	protected virtual float agentSpeed { get { return defaultSpeed; } }

	public void SetSpeed(float speed) {
		if (agent != null) {
			agent.speed = speed;
		}
	}

	public bool IsMoving {
		// Needs the agent on, not stopped, and a speed above 0.01 (0.0001 squared).
		get { return AgentEnabled && !agent.isStopped && agent.velocity.sqrMagnitude > 0.0001f; }
	}

	public bool IsStoppedWalk { get { return isStoppedWalk; } }

	/// <summary>
	/// A sitting or sleeping animal first gets up, and the destination is taken up once standing.
	/// With the agent switched off (scripted placement) nothing moves and false is returned.
	/// </summary>
	public bool SetDestination(Vector3 position) {
		// While a stand-up animation plays, the request is dropped but still reported as success.
		if (IsStandingAnimation) {
			return true;
		}
		if (!isStandingUp) {
			AnimalData.IdleCode idle = data.GetIdle();
			if (idle != AnimalData.IdleCode.Standing) {
				isStandingUp = true;
				if (idle == AnimalData.IdleCode.Sitting) {
					StandUp(position);
				} else {
					GetUp(position);
				}
				// Cleared right after the call. The position was handed to StandUp or GetUp, so
				// true is returned whatever they did with it.
				isStandingUp = false;
				return true;
			}
		}
		if (!AgentEnabled) {
			return false;
		}
		// Clears the stop and the hail, so a walk command ends a hail pause early.
		agent.isStopped = false;
		isStoppedWalk = false;
		isCalled = false;
		return agent.SetDestination(position);
	}

	public void CancelDestination() {
		if (AgentEnabled) {
			agent.ResetPath();
		}
		// The walking flag is cleared even when there is no agent.
		setWalking(false);
	}

	public void StopWalk() {
		if (AgentEnabled) {
			agent.isStopped = true;
		}
		// Set even without an agent, so IsStoppedWalk reflects the request.
		isStoppedWalk = true;
		setWalking(false);
	}

	public void ResumeWalk() {
		if (AgentEnabled) {
			agent.isStopped = false;
		}
		isStoppedWalk = false;
		// Also ends a hail, so procAreaState stops counting.
		isCalled = false;
	}

	/// 目的地に着いたか（エージェントが止まっていれば着いた扱い）.
	public bool IsArrivedGoal() {
		// With the agent off, this always counts as arrived. With the agent on and no path yet, it
		// counts as arrived only when no path is pending, so a destination that was just set is
		// not taken for arrival.
		if (!AgentEnabled || !agent.hasPath) {
			return !AgentEnabled || !agent.pathPending;
		}
		// The data's ArrivedGoalDistance is the tolerance. For example, 0.3 remaining with a
		// tolerance of 0.5 counts as arrived.
		return !agent.pathPending && agent.remainingDistance <= data.ArrivedGoalDistance;
	}

	/// 歩きアニメーションを移動に合わせる.
	protected void procWalk() {
		// The speed is set again on each call, so an overridden agentSpeed that changes takes
		// effect.
		SetSpeed(agentSpeed);
		bool moving = IsMoving;
		setWalking(moving);
		// Running is shown only while moving.
		setRunning(moving && data.IsRunning);
	}

	/// 止まってからの時間をリセットする.
	protected void resetFrozenTimer() {
		// RemainGoal is assigned ResetTimer's return value rather than changed in place.
		data.RemainGoal = data.RemainGoal.ResetTimer();
	}

	// プレイヤーの移動.
	public bool IsPlayerMoveOK {
		get {
			// All must hold: the player's own manual character, in Area, agent on, not standing
			// up, world not paused and no working motion.
			return IsPlayer && data.IsManual && currentState == State.Area && AgentEnabled &&
				!IsStandingAnimation && !WorldData.IsPauseWorld && !data.IsWorkingMotion;
		}
	}

	public void PlayerMove(Vector3 position) {
		SetDestination(position);
	}

	/// 呼び止められて立ち止まっている.
	public bool IsCalled { get { return isCalled; } }

	/// プレイヤーが名前をタップして呼び止める.
	public void Hail() {
		// Only a non-player that is standing in Area and not in a working motion can be hailed.
		if (!IsPlayer && currentState == State.Area && data.IsStanding && !data.IsWorkingMotion) {
			StopWalk();
			isCalled = true;
			// A second hail restarts the full pause from calledTime.
			calledTimer = calledTime;
			Human player = WorldData.PlayerData.HumanObject;
			if (player != null) {
				Vector3 target = player.transform.position;
				// The character's own height is kept, so LookAt turns it only around the vertical
				// axis.
				target.y = transform.position.y;
				transform.LookAt(target);
			}
		}
	}

	/// <summary>
	/// A random NavMesh point near center (spread by diffusion), found within range of it.
	/// </summary>
	public static bool RandomPoint(Vector3 center, float range, out Vector3 result, float diffusion = 0f) {
		// A diffusion of 0 samples at center itself; range is the search radius given to
		// SamplePosition.
		Vector3 point = center + Random.insideUnitSphere * diffusion;
		NavMeshHit hit;
		if (NavMesh.SamplePosition(point, out hit, range, NavMesh.AllAreas)) {
			result = hit.position;
			return true;
		}
		// On failure the result is zero, so callers must check the return value.
		result = Vector3.zero;
		return false;
	}

	/// 隣のエリアへ行く.
	public void JumpNextArea(AreaName link) {
		// A link that is not enabled leaves the area unchanged.
		if (link.IsEnable()) {
			data.ChangeCurrentArea(link);
		}
	}

	/// <summary>
	/// True when standing in an exit zone that leads somewhere this animal may go now.
	/// </summary>
	public bool TestEnableExitZone() {
		// The first exit zone found decides; any exits listed after it are never checked.
		foreach (Zone zone in stayZoneList) {
			ZoneExit exit = zone as ZoneExit;
			if (exit != null) {
				AreaName link = exit.LinkAreaName;
				// A disabled link, a working motion, or not standing blocks the exit.
				if (!link.IsEnable() || data.IsWorkingMotion || !data.IsStanding) {
					return false;
				}
				if (IsPlayer && WorldData.IsPauseWorld) {
					return false;
				}
				// A dungeon link also needs the data to pass the license test.
				if (AreaData.IsDungeon(link) && !AreaData.TestDungeonLicense(data, link, false)) {
					return false;
				}
				return true;
			}
		}
		return false;
	}

	// ========================================
	// ゾーン

	private List<Zone> stayZoneList {
		get {
			// Unity makes destroyed objects compare equal to null, so this drops zones that
			// vanished without a trigger exit.
			stayZones.RemoveAll(z => z == null);
			return stayZones;
		}
	}

	/// <summary>
	/// Public because a walker that stopped at an exit's edge is pushed into it from ActionData.
	/// </summary>
	public void OnTriggerEnter(Collider other) {
		Zone zone = other.GetComponent<Zone>();
		// Each zone is listed once, even if its colliders fire enter more than once.
		if (zone == null || stayZones.Contains(zone)) {
			return;
		}
		// Recorded in any state, so the zone queries stay correct after returning to Area; only
		// the reactions below need Area.
		stayZones.Add(zone);
		if (data == null || currentState != State.Area) {
			return;
		}
		if (IsPlayer) {
			// 自分で歩いて出口に入ったら隣のエリアへ (not when placed there on arrival).
			if (zone is ZoneExit && data.IsManual && AgentEnabled && agent.hasPath && TestEnableExitZone()) {
				JumpNextArea(((ZoneExit)zone).LinkAreaName);
			}
			// 星の花に触れたら光るかどうかの抽選
			if (zone is ZoneStarFlower) {
				((ZoneStarFlower)zone).Lottery();
			}
		} else {
			// 目的のゾーンに着いたら作業する.
			if (data.RemainGoal.goal == zone.gameObject) {
				// A non-player acts only at the zone that is its goal.
				ZoneAction(zone);
			}
			// Eating is tried on every zone a non-player enters.
			EatItem();
		}
	}

	protected void OnTriggerExit(Collider other) {
		Zone zone = other.GetComponent<Zone>();
		// Removed on exit. A zone destroyed while inside is left for stayZoneList to prune.
		if (zone != null) {
			stayZones.Remove(zone);
		}
	}

	/// <summary>
	/// 接触している相手: another character (they share the characters' parent) whose collider
	/// touches this one.
	/// </summary>
	public AnimalData CollisionTarget {
		get {
			// Only siblings under the same parent are checked.
			Transform parent = transform.parent;
			if (parent == null || capsuleCollider == null) {
				return null;
			}
			// Compares the axis-aligned bounds of the colliders, which is coarser than the
			// capsules themselves; the first hit in child order wins.
			Bounds bounds = capsuleCollider.bounds;
			for (int i = 0; i < parent.childCount; i++) {
				Animal other = parent.GetChild(i).GetComponent<Animal>();
				if (other != null && other != this && other.Data != null && other.Collider != null &&
					bounds.Intersects(other.Collider.bounds)) {
					return other.Data;
				}
			}
			return null;
		}
	}

	public int GetZoneCount() {
		return stayZoneList.Count;
	}

	public Zone GetStayZone(int index) {
		List<Zone> list = stayZoneList;
		// An index out of range gives null.
		return (index >= 0 && index < list.Count) ? list[index] : null;
	}

	public Zone GetStayZone(WorldData.Tag tag) {
		return stayZoneList.Find(z => z.Tag == tag);
	}

	public bool IsStayZone() {
		return stayZoneList.Count > 0;
	}

	public bool IsStayZone(Zone zone) {
		return zone != null && stayZoneList.Contains(zone);
	}

	public bool IsStayZoneTag(WorldData.Tag tag) {
		return GetStayZone(tag) != null;
	}

	public bool IsStayEntranceZone() {
		return stayZoneList.Exists(z => WorldData.IsEntranceTag(z.Tag));
	}

	public bool IsStayFarmTableZone() {
		return stayZoneList.Exists(z => WorldData.IsFarmTableTag(z.Tag));
	}

	public Zone GetStayInteriorZone() {
		return stayZoneList.Find(z => WorldData.IsInteriorTag(z.Tag));
	}

	/// <summary>
	/// The chair or bed of this tag that this animal holds. A placement on load may seat it without
	/// a trigger, so the scene is searched when the stay list has none.
	/// </summary>
	public Zone GetStayCharacterZone(WorldData.Tag tag) {
		// Zones entered by trigger are searched first; the scene search by tag runs only when none
		// is found.
		Zone zone = stayZoneList.Find(z => z.Tag == tag && z.StayCharacter == this);
		if (zone == null) {
			GameObject[] objs = WorldData.FindGameObjectsWithTag(tag);
			if (objs != null) {
				foreach (GameObject obj in objs) {
					Zone z = obj.GetComponent<Zone>();
					if (z != null && z.StayCharacter == this) {
						return z;
					}
				}
			}
		}
		return zone;
	}

	public void RemoveStayZone(Zone zone) {
		stayZones.Remove(zone);
	}

	/// 入っているゾーンの作業をする.
	public bool ZoneAction(WorldData.Tag tag) {
		Zone zone = GetStayZone(tag);
		return zone != null && ZoneAction(zone);
	}

	public virtual bool ZoneAction(Zone zone) {
		// The base type never acts.
		return false;
	}

	public virtual bool IsCanZoneAction(Zone zone) {
		return false;
	}

	/// 作業の前に、ゾーンを覚えてそちらを向く.
	protected void prepareZoneAction(Zone zone) {
		currentActionZone = zone;
		// The path is dropped first, so the animal stays at the zone while it acts.
		CancelDestination();
		Transform look = zone.LookMarker;
		if (look != null) {
			Vector3 target = look.position;
			// Turns only around the vertical axis.
			target.y = transform.position.y;
			transform.LookAt(target);
		}
	}

	/// 入ったゾーンにある物を食べる.
	protected virtual void EatItem() {
	}

	// ========================================
	// アニメーション

	public Animator Animator { get { return (animalModel != null) ? animalModel.Animator : null; } }

	public void AnimatorPlay(string name, int layer = -1) {
		Animator animator = Animator;
		if (animator != null) {
			// The default layer of -1 makes Animator.Play use the first state with that name on
			// any layer.
			animator.Play(name, layer);
		}
	}

	public void AnimatorCrossFade(string name, float duration, int layer = -1) {
		Animator animator = Animator;
		if (animator != null) {
			animator.CrossFade(name, duration, layer);
		}
	}

	public void AnimatorCrossFadeInFixedTime(string name, float duration) {
		Animator animator = Animator;
		if (animator != null) {
			animator.CrossFadeInFixedTime(name, duration);
		}
	}

	public void AnimatorSetBool(string name, bool value) {
		Animator animator = Animator;
		if (animator != null) {
			animator.SetBool(name, value);
		}
	}

	public void AnimatorSetTrigger(string name) {
		Animator animator = Animator;
		if (animator != null) {
			animator.SetTrigger(name);
		}
	}

	public bool IsPlayingAnimation(string name) {
		Animator animator = Animator;
		return animator != null && UnityUtility.IsPlayingAnimation(animator, name);
	}

	public virtual int GetAnimationLayer() {
		return 0;
	}

	/// <summary>
	/// The base type is never standing up, so the early return in SetDestination only applies in
	/// derived types.
	/// </summary>
	public virtual bool IsStandingAnimation { get { return false; } }

	protected virtual void setWalking(bool enabled) {
		AnimatorSetBool("walking", enabled);
	}

	/// <summary>
	/// Empty here, so running shows nothing unless a derived type overrides it.
	/// </summary>
	protected virtual void setRunning(bool enabled) {
	}

	public virtual void SetSwimming(bool enabled) {
		AnimatorSetBool("swimming", enabled);
	}

	public void StandAnimation() {
		AnimatorPlay("stand");
	}

	public void Sleep() {
		// The idle code is written to the data first, so a model reload restores the sleep through
		// setModel.
		data.SetIdle(AnimalData.IdleCode.Sleeping);
		AgentEnabled = false;
		AnimatorPlay("sleep_idle");
	}

	public virtual void SitDown() {
		data.SetIdle(AnimalData.IdleCode.Sitting);
		// The agent is switched off so the seat holds the animal; SetDestination gets it up again.
		AgentEnabled = false;
	}

	/// 椅子から立って position へ向かう.
	public virtual void StandUp(Vector3 position) {
		getUp(position);
	}

	/// ベッドから起きて position へ向かう.
	public virtual void GetUp(Vector3 position) {
		getUp(position);
	}

	private void getUp(Vector3 position) {
		data.SetIdle(AnimalData.IdleCode.Standing);
		// Outside Area the pose changes, but the agent stays off and the position is not used.
		if (currentState == State.Area) {
			AgentEnabled = true;
			// The idle code is now Standing, so this call goes past the stand-up branch to the
			// agent.
			SetDestination(position);
		}
	}

	// 戦闘.
	public BattleMember BattleMember {
		get { return battleMember; }
		set { battleMember = value; }
	}

	public virtual void BattleStartAnimation(MatchData.Group matchGroup) {
		BattleStandAnimation();
	}

	public virtual void BattleEndAnimation() {
		StandAnimation();
	}

	public void BattleStandAnimation() {
		// Uses the layer from GetAnimationLayer, which is 0 unless overridden.
		AnimatorPlay("attack_stand", GetAnimationLayer());
	}

	public virtual void DieAnimation(bool isTransition) {
		AnimatorPlay(isTransition ? "die" : "die_idle");
	}

	public virtual void RevivalAnimation() {
		StandAnimation();
	}

	public void VictoryAnimation() {
		AnimatorPlay("victory");
	}

	public void BossVictoryAnimation() {
		AnimatorPlay("boss_victory");
	}

	/// 残りHPの割合で傷ついた構えにする.
	public void SetWoundedAnimation(float hpRate) {
		// For example, 0.35 is wounded and 0.36 is not.
		AnimatorSetBool("wounded", hpRate <= 0.35f);
	}

	/// <summary>
	/// Animation events of the model: hits and effects go to the battle member, the end of a
	/// working motion to the data.
	/// </summary>
	public void OnAnimationEvent(AnimatorListener.EventType eventType, string param, int no) {
		switch (eventType) {
		case AnimatorListener.EventType.HitAttack:
			if (battleMember != null) { battleMember.HitAttackEvent(); }
			break;
		case AnimatorListener.EventType.EndAttack:
			if (battleMember != null) { battleMember.EndAttackEvent(); }
			break;
		case AnimatorListener.EventType.ReplayAttack:
			if (battleMember != null) { battleMember.ReplayAttackEvent(); }
			break;
		case AnimatorListener.EventType.SelfEffect:
			if (battleMember != null) { battleMember.SelfComboEffect(param, no); }
			break;
		case AnimatorListener.EventType.TargetEffect:
			if (battleMember != null) { battleMember.TargetsComboEffect(param, no); }
			break;
		case AnimatorListener.EventType.EndAction:
			// Not tied to battleMember: a working motion ends in any state.
			data.EndWorkingMotion();
			break;
		case AnimatorListener.EventType.PlaySE:
			// Goes through playAnimalSE, so it is heard only where the player can see it.
			playAnimalSE(param);
			break;
		}
	}

	/// イベントが終わって元の場所と姿勢に戻る.
	public void RecoverEventEnd() {
		data.CurrentEvent = ScheduleSystem.EventLabel.Unknown;
		GamePoint point = data.NowPoint;
		// A random point keeps the current position and angle.
		if (point != null && !point.IsRandomPoint) {
			transform.position = point.Point;
			transform.eulerAngles = point.Angle;
		}
		if (currentState == State.Area) {
			// The agent comes back only in Area, and only when the data is standing.
			AgentEnabled = data.IsStanding;
		}
		if (data.IsStanding) {
			StandAnimation();
		}
	}

	// ========================================
	// エフェクト

	public void AddEffectToTop(string name) {
		addEffect(name, TopTarget);
	}

	public void AddEffectToOverhead(string name) {
		addEffect(name, (animalModel != null) ? animalModel.OverheadTarget : null);
	}

	private Effect addEffect(string name, Transform target) {
		if (target == null) {
			// Falls back to this object when the model has no such target.
			target = transform;
		}
		Effect effect = Effect.Create(name, (int)WorldData.Layer.Effect, target);
		// An effect not created as a child is placed at the target once and does not follow it.
		if (effect != null && !effect.IsChild) {
			effect.transform.position = target.position;
		}
		return effect;
	}

	public bool IsExistEffect(Transform target, string name) {
		if (target != null) {
			// Checks only active effects anywhere under target, matched by object name.
			foreach (Effect effect in target.GetComponentsInChildren<Effect>()) {
				if (effect.name == name) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Effects that stay while a state lasts: happiness, smell, pregnancy and a critical
	/// condition. They are rebuilt from the data each time.
	/// </summary>
	public void UpdatePermanencyEffect() {
		// Everything is removed first, so repeated calls never duplicate effects.
		RemovePermanencyEffectAll();
		// Nothing is added without a model, which is why setModel calls this again.
		if (data == null || Model == null) {
			return;
		}
		// Happy and unhappy never show together; happy wins.
		if (data.IsHappy) {
			addPermanencyEffect("ef_happy");
		} else if (data.IsUnHappy) {
			addPermanencyEffect("ef_unhappy");
		}
		// Smell, pregnancy and critical condition apply only when the data has a human.
		HumanData human = data.GetHuman;
		if (human != null) {
			switch (human.MySmell) {
			case HumanData.Smell.Bad:	addPermanencyEffect("ef_smell_bad"); break;
			case HumanData.Smell.Hell:	addPermanencyEffect("ef_smell_hell"); break;
			}
			if (human.IsHaveBaby) {
				addPermanencyEffect("ef_pregnancy");
			}
			if (human.IsCriticalCondition) {
				addPermanencyEffect("ef_critical");
			}
		}
	}

	/// These stay on the character, so they follow it.
	private void addPermanencyEffect(string name) {
		Transform target = (animalModel != null) ? animalModel.OverheadTarget : null;
		Effect effect = addEffect(name, target);
		if (effect != null) {
			// Reparented under the overhead target, or this object, and zeroed, so the effect
			// moves with the character.
			effect.transform.parent = (target != null) ? target : transform;
			effect.transform.localPosition = Vector3.zero;
			permanencyEffects.Add(effect);
		}
	}

	public void RemovePermanencyEffectAll() {
		// Entries already destroyed are skipped; the list is cleared either way.
		foreach (Effect effect in permanencyEffects) {
			if (effect != null) {
				Destroy(effect.gameObject);
			}
		}
		permanencyEffects.Clear();
	}

	// ========================================
	// サウンド

	protected void playSE(string name) {
		GameSystem.Instance.AudioManager.PlaySE(name);
	}

	/// 動物の出す音は、プレイヤーのいるエリアで見えている時だけ鳴らす.
	protected void playAnimalSE(string name) {
		// Needs the animal in view, no skipping, and the data's area equal to the currently loaded
		// area.
		if (IsView && !WorldData.IsSkipping && data.NowArea.IsEqual(WorldData.LoadCurrentAreaName)) {
			playSE(name);
		}
	}

	// ========================================
	// フェイスカメラ

	/// 会話パネル用に、モデルの顔を写すカメラを作る.
	public static FaceCamera CreateFaceCamera(AnimalModel model, FaceAngle angle, AnimalData.TribeCode tribe, WorldData.Layer layer, CameraClearFlags clearFlags) {
		// Null when there is no model or when the camera prefab fails to load.
		if (model == null || model.RootModel == null) {
			return null;
		}
		GameObject go = ResourceLoad.Camera("FaceCamera");
		if (go == null) {
			return null;
		}
		FaceCamera face = go.GetComponent<FaceCamera>();
		if (face == null) {
			// The component is added when the prefab lacks one.
			face = go.AddComponent<FaceCamera>();
		}
		face.Initialize(model, angle, tribe, layer, clearFlags);
		return face;
	}
}
