/*
 * Runs the shared logic of one area scene. Initialize sets up the tagged field objects, the camera
 * and its lights, ambient sound and the battle state for the current area. The subclass's
 * per-frame code calls worldProc, which advances the game clock, drives background NPC work,
 * queued achievement and mission panels, and each animal's view update in the area. Other methods
 * spawn and erase character views, run the current battle, choose the area BGM, and chain server
 * save, ranking-point and login-bonus requests with retry alerts. The quest queue and the zoom
 * choice are static, so they outlast any one controller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// エリアコントローラー抽象クラス
/// </summary>
public class AbstractController : MonoBehaviour
{
  // Singleton
  private static AbstractController instance;

  /// <summary>
  /// worldProc alternates between these two kinds of slower NPC background work, one on each
  /// half-second tick.
  /// </summary>
  private enum backNPC
  {
    BusyArea,
    Dungeon,
  }
  private backNPC backMode;
  /// <summary>
  /// Game time in seconds gathered since the last background tick. It is reset to zero while paused
  /// and after each tick.
  /// </summary>
  private float npcSec = 0f;

  /// <summary>
  /// Looks up the scene object named "AreaController" and caches its component. When no such object
  /// exists it returns null and tries again on the next call. Unity's null check also treats a
  /// destroyed cached component as null, so after a scene change the cache is filled again.
  /// </summary>
  public static AbstractController GetInstance
  {
    get
    {
      if (instance == null)
      {
        GameObject go = GameObject.Find("AreaController");
        if (go != null)
        {
          instance = go.GetComponent<AbstractController>();
        }
      }
      return instance;
    }
  }

  public AreaName CurrentArea
  {
    get
    {
      return WorldData.LoadCurrentAreaName;
    }
  }

  public string CurrentAreaName
  {
    get
    {
      return AreaData.GetAreaName(WorldData.LoadCurrentAreaName);
    }
  }
  public bool IsDungeon
  {
    get
    {
      return AreaData.IsDungeon(CurrentArea);
    }
  }
  public bool IsEventDungeon
  {
    get
    {
      return AreaData.IsEventDungeon(CurrentArea);
    }
  }
  public bool IsPvpArea
  {
    get
    {
      return AreaData.IsPvpArea(CurrentArea);
    }
  }
  public bool IsFomosArea
  {
    get
    {
      return AreaData.IsFomosArea(CurrentArea);
    }
  }
  public bool IsPremiumArea
  {
    get
    {
      return AreaData.IsPremiumArea(CurrentArea);
    }
  }

  // カメラ
  protected AreaCamera areaCamera = null;
  public AreaCamera Camera
  {
    get
    {
      return areaCamera;
    }
  }
  // カメラズーム状態（static）
  private static bool isCameraZoom = false;
  /// <summary>
  /// Returns the stored zoom choice, which is static so it carries over to the next area. The
  /// camera may differ while ForceIsZoom is in use.
  /// </summary>
  public bool IsZoom
  {
    get
    {
      return isCameraZoom;
    }
  }
  /// <summary>
  /// Flips the stored choice and applies it to the camera at once, so areaCamera must already
  /// exist.
  /// </summary>
  public void ToggleZoom()
  {
    isCameraZoom = !isCameraZoom;
    this.RefleshZoom();
  }
  /// <summary>
  /// Sets the camera zoom directly and leaves the stored choice unchanged. RefleshZoom puts the
  /// camera back to the stored choice.
  /// </summary>
  public bool ForceIsZoom
  {
    get
    {
      return areaCamera.IsZoom;
    }
    set
    {
      areaCamera.IsZoom = value;
    }
  }
  public void RefleshZoom()
  {
    areaCamera.IsZoom = this.IsZoom;
  }

  protected HumanData playerData
  {
    get
    {
      return WorldData.PlayerData;
    }
  }

  /// <summary>
  /// 初期化
  /// </summary>
  public virtual void Initialize()
  {
    // initializeField must run first because it creates areaCamera and fills fieldObjects, which
    // the later getters and zoom calls read.
    GameSystem.SetDisablePausePanel();
    this.initializeField();
    AmbientData.CreateAmbients(AmbientData.GetAreaData(this.CurrentArea), null);
    charactersParent = new GameObject("Characters").transform;
    // Adopts a battle already registered for this area, if there is one, so a fight that was under
    // way is picked up again.
    ScanBattleData();
  }

  protected GameObject createUIRoot()
  {
    return ResourceLoad.Widget("UI Root");
  }
  protected void playSE(string fileName)
  {
    GameSystem.Instance.AudioManager.PlaySE(fileName);
  }

  /// <summary>
  /// エリア内のBGMを再生
  /// </summary>
  protected void playAreaBGM()
  {
    // Does nothing during a scene change, so a BGM request does not cut into the transition.
    if (GameSystem.Instance.IsSceneChangeNow) return;
    GameSystem.Instance.AudioManager.PlayBGM(this.CurrentAreaBGM);
  }
  /// <summary>
  /// Checks in priority order and returns the first match: event BGM, ghost view, date, the rain
  /// track in dungeon_challenge1, the star-day or weather track outdoors, the night track after the
  /// start of the game, then the area default. For example, an outdoor area in clear weather at
  /// night, once the game has started, gets the area's night BGM.
  /// </summary>
  public string CurrentAreaBGM
  {
    get
    {
      //イベント中の場合の特殊BGM
      if (AreaData.EventBGM != null)
      {
        return AreaData.EventBGM;
      }

      //幽霊の場合
      if (WorldData.PlayerData.IsDeadViewPC) return "bgm_ghost";

      if (WorldData.PlayerData.IsDate)
        return "bgm_datemove";

      //ドラゴン
      if (this.CurrentArea == AreaName.dungeon_challenge1)
      {
        WeatherData.WeatherType weather = WorldData.CurrentWeather;
        switch (weather)
        {
          case WeatherData.WeatherType.Rain:
            return "bgm_dragondungeon_rainday";
          default:
            return AreaData.GetAreaBGM(this.CurrentArea);
        }
      }

      // Only cloudy, snowy and rainy weather have tracks here. Other weather falls through to the
      // night and default checks.
      if (AreaData.IsOutsideBGM(this.CurrentArea))
      {
        //外
        if (WorldData.SaveData.Today.IsStarDay)
        {
          //流れ星
          return "bgm_starday";
        }
        switch (WorldData.CurrentWeather)
        {
          case WeatherData.WeatherType.Cloudy:
            return "bgm_cloudday";
          case WeatherData.WeatherType.Snow:
            return "bgm_snowday";
          case WeatherData.WeatherType.Rain:
            return "bgm_rainday";
        }
      }
      if (!WorldData.SaveData.Today.IsBeforeStart)
      {
        //夜
        if (WorldData.SaveData.Today.IsNight)
        {
          return AreaData.GetAreaNightBGM(this.CurrentArea);
        }
      }
      return AreaData.GetAreaBGM(this.CurrentArea);
    }
  }

  protected void alertCloseButtonClick()
  {
    this.playSE("se_cancel");
  }
  protected void alertOKButtonClick()
  {
    this.playSE("se_ok");
  }

  // Achievementが出るまでの時間
  private float panelEnableTimer = 0f;
  /// <summary>
  /// Set by ReloadMapParts when any map part reports that it is waiting on a boost. worldProc
  /// reloads the map parts once the boost has ended.
  /// </summary>
  private bool isAlreadyBoost = false;
  /// <summary>
  /// Setting the timer to zero makes the next achievement or mission panel wait one more full
  /// second.
  /// </summary>
  public void ResetDelayTimerAchievementPanel()
  {
    panelEnableTimer = 0;
  }

	/// <summary>
	/// タイトルへ戻るボタン
	/// </summary>
	private void goTitle(){
		// The pause set when the critical-condition alert opened is cleared before going back to
		// the title.
		GameSystem.Instance.IsPause = false;
		GameSystem.Instance.GoTitle ();
	}

  /// <summary>
  /// Worldのタイマー
  /// </summary>
  protected void worldProc(float sec)
  {
    //自動セーブ中の場合はなにもしない
    if (GameSystem.Instance.IsNowSaving) return;
    // The guards are checked in order. Saving and fading stop all work. A pause also clears
    // npcSec, and a paused world also clears the panel delay.
    if (GameSystem.Instance.IsNowFade) return;

    if (GameSystem.Instance.IsPause)
    {
      this.npcSec = 0f;
      return;
    }
    if (WorldData.PlayerData.IsWorkingMotion)
      return;
    if (WorldData.IsSkipping) return;
    if (this.IsPvpArea)
      return;
    if (WorldData.IsPauseWorld)
    {
      this.panelEnableTimer = 0f;
      return;
    }
    // Only the player's view is updated in a link area. The expel alert's OK button calls
    // expelAreaFomosOKButtonClick by name, and while a boost is on no alert is raised.
    if (this.IsFomosArea)
    {
      //リンクエリア
      playerData.UpdateViewPC();
      if (!WorldData.IsBoost)
      {
        String message = String.Format(SystemTextExt.GetText(SystemText.ExpelAreaFomosConfirm), this.LinkAreaName);
        AbstractRoot.Find().AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "expelAreaFomosOKButtonClick", true, AtlasImage.button_foot_green), null, true);
      }
      return;
    }
		// A traveler at zero life pauses the game and is sent back to the title through the
		// goTitle button, which is named as a string.
		if (WorldData.PlayerData.IsTraveler) {
			if (WorldData.PlayerData.IsCriticalCondition) {		//ライフ・スズムがゼロになった
	      GameSystem.Instance.IsPause = true;

	      AbstractRoot.Find().AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.GoBackTitle),
	        new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "goTitle", true, AtlasImage.button_foot_green), null, true);
	      return;						
			}
		}

    // The delay uses real frame time, not the sec argument. It only builds up while no event is
    // running.
    if (WorldData.PlayerData.IsEvent || WorldData.IsSkipping)
    {
      panelEnableTimer = 0f;
    }
    else
    {
      panelEnableTimer += Time.deltaTime;
      // The timer is not reset after a panel is shown. So once it passes one second, each later
      // call can show the next queued achievement, or else try the mission panels.
      if (panelEnableTimer > 1f)
      {
        if (WorldData.Achievement.IsWaitView)
        {
          // Queued achievements are shown one per call, starting with the first in the list, and
          // each is removed after it is shown.
          AchievementData.Kind kind = WorldData.Achievement.WaitViewList[0];
          AbstractRoot.Find().AddAchievementGetPanel(kind, null);
          WorldData.Achievement.RemoveWaitView(kind);
          WorldData.TutorialInfo.GetAchievement(WorldData.PlayerData, kind);
        }
        else
        {
          nextmissionPanel();
          if (!IsOpenMissionPanel && WorldData.PlayerData.IsView && WorldData.PlayerData.IsManual)
          {
            WorldData.TutorialInfo.GetItem(playerData);
          }
        }
        // A panel opened above may have paused the game, in which case time stops for this call.
        if (GameSystem.Instance.IsPause) return;
      }
    }

    // While a timed event is being skipped to, the clock stays still. NPC, auto-play and animal
    // updates below are skipped as well.
    if (GameSystem.Instance.ScheduleManager.IsSkipTimeEvent)
    {
      //時間の時間指定イベントが起こるまで時間は進まない
      return;
    }

    // When the boost ends, the map parts are reloaded once so that parts waiting on it appear.
    if (isAlreadyBoost && !WorldData.IsBoost){
      isAlreadyBoost = false;
      ReloadMapParts();
    }

    //時間進行
    GameDate before = WorldData.SaveData.Today;
    WorldData.SaveData.IsChanged = true;
    bool isBeforStart = WorldData.SaveData.Today.IsBeforeStart;
		// A true result from AddSec means one koku step is due. StepKoku returns flags saying
		// whether an hour or a day was also crossed.
		bool dayChange = before.AddSec(sec);
    if (dayChange)
    {
      // With a koku step, the weather is renewed on a new hour, the field is refreshed, the lights
      // are reset and the schedule is checked. NPC thinking runs only when no new day began and
      // the game had already started.
      GameDate.Result kokuChanged = before.StepKoku(1);

			if ((kokuChanged & GameDate.Result.NextHour) == GameDate.Result.NextHour)
      {
        WorldData.UpdateWeathers();
      }

      this.updateField();
      if (this.areaCamera != null)
      {
        this.areaCamera.RefleshLightSetting(!WorldData.IsSkipping);
      }
      if ((kokuChanged & GameDate.Result.NextDay) != GameDate.Result.NextDay)
      {
        if (!isBeforStart)
        {
          ThinkNPC.ExecuteNPC();
        }
      }
      GameSystem.Instance.ScheduleManager.Check(WorldData.SaveData.Today);
      GameSystem.Instance.ScheduleManager.PrintDelayPanel();

      // The PubBattle tutorial fires at the step where the time is afternoon and koku is zero, and
      // only for a player who is fighting today and not in critical condition.
      if (before.IsAfternoon)
      {
        //正午
        if (before.ValueKoku == 0)
        {
          HumanData player = WorldData.PlayerData;
          if (player != null)
          {
            if (!player.IsCriticalCondition && player.IsTodayFight)
            {
				WorldData.TutorialInfo.Panel(player, TutorialData.ID.PubBattle, null, true);
            }
          }
        }
      }
    }
    else
    {
      // Between koku steps, ticks lighter than half a second run BackgroundNPC. At half a second
      // the heavier jobs alternate. For example, with sec = 0.2 the totals 0.2 and 0.4 run
      // BackgroundNPC, and 0.6 resets the total and runs the next job in turn.
      this.npcSec += sec;
      if (this.npcSec >= 0.5f)
      {
        //NPCのバックグラウンド処理
        this.npcSec = 0;
        switch (this.backMode)
        {
          case backNPC.BusyArea:
            this.backMode = backNPC.Dungeon;
            ThinkNPC.EscapeNPC();
            break;
          case backNPC.Dungeon:
            this.backMode = backNPC.BusyArea;
            WorldData.DungeonPartys.SilentDungeon();
            break;
        }
      }
      else
      {
        ThinkNPC.BackgroundNPC();
      }
    }

    // スキップガードは実質的なオートでは適用しない
    if (!GameSystem.Instance.IsJumpGuard)
    {
      // 実質的なオートはメニュー表示等でのポーズ(パネルあり)状態でも進めたいので内部で判断させて戻り値に応じてタイマーを更新する
      if (WorldData.PlayerData.IsManual == false)
      {
        // An auto-playing player is updated even when the jump guard is off. Its timer moves only
        // when UpdateActionNPC reports that an action ran.
        if (WorldData.PlayerData.UpdateActionNPC(false))
        {
          WorldData.PlayerData.UpdateTimer(WorldData.SaveData.Today);
        }
      }
    }

    // Animals are walked from the last to the first. A view update can add or remove animals, so
    // the ids already handled are kept in a list to find the right place to continue.
    List<AnimalData> animals = WorldData.CurrentAreaAnimals;
    List<uint> list = new List<uint>();

    //アニマルのタイマー処理
    for (int i = animals.Count - 1; i >= 0; --i)
    {
      if (WorldData.IsPauseWorld) break;
      AnimalData data = animals[i];
      if (data != null)
      {
        // The count taken before the update shows whether the update added or removed animals.
        int size = animals.Count;
        list.Add(data.AnimalId);

        if (data.IsPlayer)
        {
          data.UpdateViewPC();
        }
        else
        {
          data.UpdateViewMove();
        }

        // New animals are appended after index i, so the backward walk will not reach them. Their
        // ids are recorded as handled.
        if (size < animals.Count)
        {
          //リストの追加。iを再調整（新リストが既存リストの後方）。
          for (int n = size; n < animals.Count; ++n)
          {
            list.Add(animals[n].AnimalId);
          }
        }
        else if (animals.Count < size)
        {
          // リストの削除。iを再調整
          i = animals.Count;
          // After a removal, i moves to the lowest index holding a handled id, and the walk goes
          // on below it. For example, with [A,B,C,D], if handling C removes B, the list becomes
          // [A,C,D], i becomes 1, and A is handled next. If no handled id remains, the walk starts
          // again from the end.
          for (int n = animals.Count - 1; n >= 0; --n)
          {
            uint id = animals[n].AnimalId;
            if (list.FindIndex((uint e) => { return id == e; }) >= 0)
            {
              i = n;
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Returns the first adjoining area from LinkAreaData, or unknown when there is none.
  /// </summary>
  public static AreaName GetLinkAreaName(AreaName areaName)
  {
    AreaName[] list = LinkAreaData.GetAdjoin(areaName);
    for (int n = 0; n < list.Length; ++n)
    {
      AreaName a = list[n];
      return a;
    }
    return AreaName.unknown;
  }
  protected void changeLinkArea(bool sceneChange = true)
  {
    AreaName to = GetLinkAreaName(CurrentArea);
    playerData.ChangeCurrentArea(to, sceneChange);
  }
  public AreaName LinkArea
  {
    get
    {
      return GetLinkAreaName(CurrentArea);
    }
  }
  public string LinkAreaName
  {
    get
    {
      return AreaData.GetAreaName(GetLinkAreaName(CurrentArea));
    }
  }
  /// <summary>
  /// Checks again that the player is still in a link area before moving to the adjoining area, so a
  /// late button press does nothing after the player has left.
  /// </summary>
  protected void expelAreaFomosOKButtonClick()
  {
    if (AreaData.IsFomosArea(playerData.NowArea))
    {
      this.playSE("se_ok");
      this.changeLinkArea(true);
    }
  }

  /// <summary>
  /// Returns null both before initializeField has run and for a tag that was not collected.
  /// </summary>
  public GameObject[] GetFieldObjects(WorldData.Tag tag)
  {
    if (fieldObjects != null)
    {
      string str = WorldData.TagToString(tag);
      if (fieldObjects.ContainsKey(str))
      {
        return fieldObjects[str];
      }
    }
    return null;
  }
  public GameObject GetFieldObject(WorldData.Tag tag)
  {
    GameObject[] objs = GetFieldObjects(tag);
    if (objs != null && objs.Length > 0)
    {
      return objs[0];
    }
    return null;
  }

  protected GameObject[] mapParts
  {
    get
    {
      return this.GetFieldObjects(WorldData.Tag.MapParts);
    }
  }


  /// <summary>
  /// フィールド初期化
  /// </summary>
  protected virtual void initializeField()
  {
    // Every tag string is collected once at setup. Objects tagged later will not appear in
    // GetFieldObjects.
    this.fieldObjects = new Dictionary<string, GameObject[]>();
    if (this.fieldObjects != null)
    {
      foreach (string tag in WorldData.TagStrings)
      {
        this.fieldObjects.Add(tag, GameObject.FindGameObjectsWithTag(tag));
      }
    }
    // Without a Field object, no camera, lights or field objects are set up, and updateField will
    // do nothing.
    this.field = this.GetFieldObject(WorldData.Tag.Field);

    if (this.field != null)
    {
      AreaCameraSettings cs = this.gameObject.GetComponent<AreaCameraSettings>();
      // Only a newly added settings component is initialized with the current area. One that
      // already exists on the object is kept as it is.
      if (cs == null)
      {
        cs = this.gameObject.AddComponent<AreaCameraSettings>();
        cs.Initialize(this.CurrentArea);
      }
      GameObject area_camera = AreaCamera.Create();
      if (area_camera != null)
      {
        this.areaCamera = area_camera.GetComponent<AreaCamera>();
        if (this.areaCamera != null)
        {
          Light light = this.field.GetComponentInChildren<Light>();
          if (light != null)
          {
            this.areaCamera.SetDirectionalLight(light);
          }

          {
            // A light in the field takes priority, and the camera's own light is then destroyed.
            // Without a field light, the camera's light is enabled and used as the directional
            // light.
            Light cameraLight = this.areaCamera.GetComponentInChildren<Light>();
            if (cameraLight != null)
            {
              if (light != null)
              {
                UnityEngine.Object.Destroy(cameraLight.gameObject);
              }
              else
              {
                this.areaCamera.SetDirectionalLight(cameraLight);
                cameraLight.enabled = true;
              }
            }
          }
        }
      }

      // GetFieldObjects returns an array for every tag collected above, so these loops get an
      // empty array, not null, when nothing has the tag.
      foreach (GameObject go in this.GetFieldObjects(WorldData.Tag.Fish))
      {
        go.AddComponent<FishMove>();
      }
      foreach (GameObject go in this.GetFieldObjects(WorldData.Tag.MapItem))
      {
        go.AddComponent<LookAtCamera>();
      }

      // updateField runs before the camera is initialized, so the background and map parts are in
      // place first. The stored zoom choice is then applied.
      this.updateField();
      if (this.areaCamera != null)
      {
        this.areaCamera.Initialize(AreaCamera.GetCameraType(), cs);
        this.RefleshZoom();
      }
    }
    else
    {
    }
  }

  /// <summary>
  /// フィールド更新
  /// </summary>
  protected void updateField()
  {
    if (this.field == null) return;

    {
      // Runs only when the background changes. It activates the field child whose name matches the
      // lowercase enum name, hides the other children, and takes its light as the directional
      // light.
      WeatherData.Background bg = WorldData.CurrentBackground;
      if (this.currentFieldBG != bg)
      {
        this.currentFieldBG = bg;
        foreach (WeatherData.Background work in Enum.GetValues(typeof(WeatherData.Background)))
        {
          string name = work.ToString().ToLower();
          Transform t = this.field.transform.Find(name);
          if (t != null)
          {
            bool b = bg == work;
            t.gameObject.SetActive(b);
            if (b)
            {
              Light light = t.GetComponentInChildren<Light>();
              if (light != null)
              {
                this.areaCamera.SetDirectionalLight(light);
              }
            }
          }
        }
      }
    }

    // Map parts are reloaded when the country level or the day changes. Both values start at 0, so
    // the first call reloads unless both are still 0.
    int kouhan = WorldData.SaveData.CurrentCountryLevel;
    int day = WorldData.SaveData.Today.ValueDay;
    if (currentCountryLevel != kouhan //refresh country level
      || this.currentDay != day       //refresh day
    )
    {
      this.currentCountryLevel = kouhan;
      this.currentDay = day;
      this.ReloadMapParts();
    }
  }

  /// <summary>
  /// マップパーツを再読み込みして設置物を更新
  /// </summary>
  public void ReloadMapParts()
  {
    if (mapParts != null)
    {
      foreach (GameObject go in mapParts)
      {
        bool boostWait;
        // Each part is turned on or off by its name, the country level and the day. The out value
        // reports that the part is waiting on a boost.
        bool b = MapPartsData.IsActive(go.name, WorldData.SaveData.CurrentCountryLevel, WorldData.SaveData.Today.ValueDay, out boostWait);
        go.SetActive(b);
        if (boostWait)
        {
          isAlreadyBoost = true;
        }
      }
    }
  }

  protected GameObject field;
  protected WeatherData.Background currentFieldBG;
  protected Dictionary<string, GameObject[]> fieldObjects = null;
  protected int currentCountryLevel = 0;
  protected int currentDay = 0;

  protected Transform charactersParent = null;
  /// <summary>
  /// Holds the character views spawned through AddCharacter. EraseAnimalView removes them again.
  /// </summary>
  protected List<Animal> characters = new List<Animal>();

  public Transform CharactersParent
  {
    get
    {
      return charactersParent;
    }
  }

  public int CharactersCount
  {
    get
    {
      return characters.Count;
    }
  }

  /// <summary>
  /// Animal（View）を追加
  /// </summary>
  /// <param name="data"></param>
  public Animal AddCharacter(AnimalData data)
  {
    // Each tribe's view is created at SubspacePosition1 and reports back through
    // addCharacterFinished, which a subclass can override. An unknown tribe or a failed creation
    // returns null and adds nothing.
    if (data != null)
    {
      Vector3 pos = GameSystem.SubspacePosition1;
      Animal animal;
      switch (data.Tribe)
      {
        case AnimalData.TribeCode.Human:
          animal = Human.Create(data.GetHuman, pos, addCharacterFinished);
          break;
        case AnimalData.TribeCode.Imu:
          animal = Imu.Create(data.GetImu, pos, addCharacterFinished);
          break;
        case AnimalData.TribeCode.Mofu:
          animal = Mofu.Create(data.GetMofu, pos, addCharacterFinished);
          break;
        case AnimalData.TribeCode.SacredBeast:
          animal = Beast.Create(data.GetBeast, pos, addCharacterFinished);
          break;
        case AnimalData.TribeCode.Lada:
          animal = Lada.Create(data.GetLada, pos, addCharacterFinished);
          break;
        case AnimalData.TribeCode.Monster:
          animal = Monster.Create(data.GetMonster, pos, addCharacterFinished);
          break;
        case AnimalData.TribeCode.Steward:
          animal = Steward.Create(data.GetSteward, pos, addCharacterFinished);
          break;
        case AnimalData.TribeCode.Dragon:
          animal = Dragon.Create(data.GetDragon, pos, addCharacterFinished);
          break;
        default:
          animal = null;
          break;
      }
      // Views are placed under the Characters object that Initialize created, so AddCharacter must
      // be called after Initialize.
      if (animal != null)
      {
        animal.transform.parent = this.charactersParent;
        this.characters.Add(animal);
        return animal;
      }
    }
    return null;
  }
  protected virtual void addCharacterFinished(AnimalData data)
  {
  }

  protected void addPlayer()
  {
    //プレイヤー追加
    if (playerData != null)
    {
      this.AddCharacter(playerData);
    }
    else
    {
    }
  }

  /// <summary>
  /// 動物の実体オブジェクトが消える
  /// </summary>
  /// <param name="data"></param>
  /// <param name="destroyFlag"></param>
  public void EraseAnimalView(AnimalData data, bool destroyFlag)
  {
    // A view that exists is removed from the list and, if asked, destroyed after a delay. With no
    // view yet, the pending draw is cancelled instead.
    if (data.ViewObject != null)
    {
      Animal animal = characters.Find((Animal c) =>
      {
        return (c == data.ViewObject as Animal);
      });
      if (animal != null)
      {
        characters.Remove(animal);
        if (destroyFlag)
        {
          data.ViewObject.SetDelayDestroyMyself();
        }
      }
      else
      {
      }
      // The link is cleared even when the view was not in the list, so the data never points to a
      // stale view.
      data.ViewObject = null;
    }
    else
    {
      WorldData.CancelWaitDraw(data);
    }
  }



  protected bool isExistBattlePanel
  {
    get
    {
      return (this.battlePanel != null);
    }
  }
  private BattleData currentBattleData;
  public BattleData CurrentBattleData
  {
    get
    {
      return currentBattleData;
    }
  }
  /// <summary>
  /// Only the first battle is kept, and only if it belongs to the current area. Its member list is
  /// cleaned when it is adopted.
  /// </summary>
  private void setCurrentBattleData(BattleData value)
  {
    if (currentBattleData != null)
    {
      //protect
      return;
    }
    if (value == null || !AreaNameExt.IsEqual(value.Area, this.CurrentArea))
    {
      return;
    }
    currentBattleData = value;
    value.CleanMembers();
  }
  public void RemoveBattle()
  {
    if (currentBattleData != null)
    {
      WorldData.RemoveBattle(currentBattleData.BattleId);
      currentBattleData = null;
    }
  }
  /// <summary>
  /// Returns true when a battle is current, whether it was found now or earlier.
  /// </summary>
  public bool ScanBattleData()
  {
    if (currentBattleData == null)
    {
      BattleData battleData = WorldData.ScanBattleByArea(CurrentArea);
      if (battleData != null)
      {
        setCurrentBattleData(battleData);
      }
    }
    return (currentBattleData != null);
  }

  /// <summary>
  /// When a battle is already current, no new one is made and the existing one is returned.
  /// </summary>
  protected BattleData createBattle(MatchData.Group match, GamePoint[] points)
  {
    if (currentBattleData == null)
    {
      BattleData battleData = WorldData.CreateBattle(match, CurrentArea, points);
      if (battleData != null)
      {
        setCurrentBattleData(battleData);
      }
    }
    return currentBattleData;
  }
  protected virtual void startBattle()
  {
    if (currentBattleData != null)
    {
      // For tournament, dragon and boss matches, each non-player human picks an amulet. For all
      // other matches, the amulet in hand is removed. The player is left alone in both cases.
      switch (currentBattleData.MatchGroup)
      {
        case MatchData.Group.KnightT:
        case MatchData.Group.ChooseT:
        case MatchData.Group.StrikerL:
        case MatchData.Group.DDCup:
        case MatchData.Group.VsDragon:
        case MatchData.Group.DungeonBoss:
        case MatchData.Group.EventDungeonBoss:
        case MatchData.Group.Pre1DungeonBoss:
        case MatchData.Group.Pre2DungeonBoss:
        case MatchData.Group.Pre3DungeonBoss:
        case MatchData.Group.Pre4DungeonBoss:
          //お守りつける
          foreach (BattleMember bm in currentBattleData.Members)
          {
            AnimalData animalData = bm.Data;
            if (animalData != null && animalData.IsHuman)
            {
              HumanData humanData = animalData.GetHuman;
              if (humanData != null && !humanData.IsPlayer)
              {
                humanData.SelectAmulet();
              }
            }
          }
          break;
        default:
          //お守りはずす
          foreach (BattleMember bm in currentBattleData.Members)
          {
            AnimalData animalData = bm.Data;
            if (animalData != null && animalData.IsHuman)
            {
              HumanData humanData = animalData.GetHuman;
              if (humanData != null && !humanData.IsPlayer)
              {
                humanData.RemoveHandAmulet();
              }
            }
          }
          break;
      }

      // The battle panel is only added once while its reference is held.
      if (this.battlePanel == null)
      {
        this.battlePanel = AbstractRoot.Find().AddBattlePanel(currentBattleData);
      }
      else
      {
      }
    }
  }

  protected GameObject battlePanel = null;
  protected virtual void endBattle()
  {
    if (currentBattleData != null)
    {
      // The member objects are taken before RemoveBattle clears currentBattleData.
      List<Animal> battleMembers = currentBattleData.MemberObjects;
      RemoveBattle();
      foreach (Animal a in battleMembers)
      {
        // Monsters are removed from the world and destroyed. Other members move to the dungeon,
        // none or area state, depending on the area type.
        if (a.Data.IsMonster)
        {
          //エリアから削除する
          WorldData.RemoveAnimal(a.Data);
          Destroy(a.gameObject);
        }
        else if (this.IsDungeon)
        {
          //ダンジョンへいく
          a.ChangeDungeonState();
        }
        else if (this.IsPvpArea)
        {
          a.ChangeNoneState();
        }
        else
        {
          a.ChangeAreaState();
        }
      }
    }
  }


  /// <summary>
  /// A static queue of quest ids whose panels are waiting. The first entry is the current quest,
  /// and 0 means the queue is empty.
  /// </summary>
  private static List<uint> questList = null;

  public static void ResetQuestList()
  {
    questList = null;
  }
  uint currentQuestId
  {
    get
    {
      return (questList != null && questList.Count > 0) ? questList[0] : 0;
    }
  }
  void removeCurrentQuest()
  {
    questList.Remove(this.currentQuestId);
  }

  private GameObject missionPanel = null;
  public bool IsOpenMissionPanel
  {
    get { return (this.missionPanel != null); }
  }

  /// <summary>
  /// Creates the queue when needed and ignores ids already in it.
  /// </summary>
  public void AddQuestList(uint questId)
  {
    if (questList == null) questList = new List<uint>();
    if (!questList.Contains(questId))
    {
      questList.Add(questId);
    }
  }
  void closeMissionPanel()
  {
    this.removeCurrentQuest();
    //イベントが終了していない可能性がある。
    this.nextmissionPanel();
  }
  /// <summary>
  /// Shows nothing while a panel is open or during talk, the daily angel, login bonus, a work
  /// motion or an event. The guide panel is tried first, then the details panel.
  /// </summary>
  void nextmissionPanel()
  {
    if (this.missionPanel != null) return;

    if (WorldData.IsTalk
      || WorldData.IsDailyAngel
      || WorldData.IsLoginBonus
      || WorldData.PlayerData.IsWorkingMotion
      || WorldData.PlayerData.IsEvent
    ) return;

    if (this.currentQuestId != 0)
    {
      bool flag = openMissionGuidePanel();
      if (!flag)
      {
        flag = openMissionDetailsPanel();
      }
    }
  }
  /// <summary>
  /// Moves the quest to the front so it becomes current. It does nothing when the quest is already
  /// first or not queued.
  /// </summary>
  private void changeCurrentQuest(uint curQ)
  {
    int n = questList.FindIndex((uint q) => q == curQ);
    if (n > 0)
    {
      questList.Remove(curQ);
      questList.Insert(0, curQ);
    }
  }
  /// <summary>
  /// Completed quests with a done guide are checked before current quests with a pre guide. The
  /// matching quest is made current so that the details panel shown later belongs to the same
  /// quest.
  /// </summary>
  private bool openMissionGuidePanel()
  {
    if (this.missionPanel == null && questList != null && questList.Count > 0)
    {
      uint guideId = 0;
      //チェックを反映
      List<QuestData.Finished> qlist = WorldData.PlayerData.ListCompletedQuest;
      if (qlist != null)
      {
        QuestData.Finished finished = qlist.Find(
          (QuestData.Finished f) =>
          {
            return (f.DoneGuideId != 0
              && (questList.FindIndex((uint q) => q == (uint)f.QuestID) >= 0)
            );
          }
        );
        if (finished != null)
        {
          guideId = finished.DoneGuideId;
          changeCurrentQuest(finished.QuestID);
        }
      }
      // The pre guide is only looked for when no completed quest supplied a guide.
      if (guideId == 0)
      {
        List<QuestData.Current> clist = WorldData.PlayerData.ListCurrentQuest;
        if (clist != null)
        {
          QuestData.Current current = clist.Find(
            (QuestData.Current f) =>
            {
              return (f.PreGuideId != 0
              && (questList.FindIndex((uint q) => q == f.QuestID) >= 0)
              );
            }
          );
          if (current != null)
          {
            guideId = current.PreGuideId;
            changeCurrentQuest(current.QuestID);
          }
        }
      }

      if (guideId != 0)
      {
        missionPanel = AbstractRoot.Find().AddGuidePanel(guideId, closeMissionGuidePanel);
        return true;
      }
    }
    return false;
  }
  /// <summary>
  /// When the guide panel closes, the details panel follows. If none opens, the quest is dropped
  /// and the next one is tried.
  /// </summary>
  private void closeMissionGuidePanel()
  {
    missionPanel = null;
    if (!openMissionDetailsPanel())
    {
      this.closeMissionPanel();
    }
  }
  private bool openMissionDetailsPanel()
  {
    if (this.missionPanel == null)
    {
      QuestData.Current current
        = WorldData.PlayerData.ListCurrentQuest.Find(
          (QuestData.Current f) =>
          {
            return (f.QuestID == this.currentQuestId);
          }
        );
      if (current != null)
      {
        // The details panel opens only for Tutorial-mode quests. Both of its callbacks close it
        // the same way, which removes the current quest and moves on.
        if (current.Mode == MasterQuest.Mode.Tutorial)
        {
          missionPanel = AbstractRoot.Find().AddMissionDetailsPanel(current, null, this.closeMissionDetailsPanel, this.closeMissionDetailsPanel, false);
          return true;
        }
      }
    }
    return false;
  }
  private void closeMissionDetailsPanel()
  {
    this.missionPanel = null;
    this.closeMissionPanel();
  }

  /// <summary>
  /// サーバーにセーブ
  /// </summary>
  protected void startServerSave()
  {
    // Success does nothing. Failure shows an alert whose OK button calls saveRetryOKButtonClick by
    // name, so that name must match the method.
    GameSystem.Instance.StartSaveProc(serverSaveOK, serverSaveNG, true, true);
  }

  protected void serverSaveOK()
  {
  }

  protected void serverSaveNG()
  {
    AbstractRoot.Find().AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.CommunicationError), new AlertPanel.ButtonParam[] { new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "saveRetryOKButtonClick", true, AtlasImage.button_foot_green) }, null, true);
  }

  protected void saveRetryOKButtonClick()
  {
    // A retry starts only if no save is already running, so repeated presses do not start a second
    // save.
    if (!GameSystem.Instance.IsNowSaving)
    {
      startServerSave();
      playSE("se_ok");
    }
  }

  /// <summary>
  /// ランキング送信可能な状態にする
  /// </summary>
  public RankingData StartEnablePointRequest()
  {
    // The chain runs enable, then send, then reset. When enabling succeeds, the local points are
    // sent. Each failure shows its own alert, and its retry button repeats that step.
    return RankingData.EnablePointRequest(enablePointRequestOK, enablePointRequestNG);
  }
  protected void enablePointRequestOK()
  {
    this.StartPointRequest();
  }
  protected void enablePointRequestNG()
  {
    AbstractRoot.Find().AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.CommunicationError), new AlertPanel.ButtonParam[] { new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "eventPointRetryOKButtonClick", true, AtlasImage.button_foot_green) }, null, true);
  }
  protected void eventPointRetryOKButtonClick()
  {
    this.StartEnablePointRequest();
    this.playSE("se_ok");
  }

  /// <summary>
  /// ランキングポイント送信を開始（ランキング送信可能な状態）
  /// </summary>
  public RankingData StartPointRequest()
  {
    // Nothing is sent, and null is returned, when there are no local points above zero. Success
    // resets the local count.
    int point = GameSystem.Instance.LoadLocalEventPoint();
    if (point > 0)
    {
      return RankingData.PointRequest((uint)point, pointRequestOK, pointRequestNG);
    }
    return null;
  }
  protected virtual void pointRequestOK()
  {
    GameSystem.Instance.ResetLocalEventPoint();
  }
  protected void pointRequestNG()
  {
    AbstractRoot.Find().AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.CommunicationError), new AlertPanel.ButtonParam[] { new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "pointRetryOKButtonClick", true, AtlasImage.button_foot_green) }, null, true);
  }
  protected void pointRetryOKButtonClick()
  {
    this.StartPointRequest();
    this.playSE("se_ok");
  }

  /// <summary>
  /// ログインボーナスの受け取りと反映がなされているかをチェック
  /// </summary>
  protected void checkLoginBonus()
  {
    AbstractRoot.Find().AddLoginBonusPanel(false, this.loginBonusFinished);
  }
  /// <summary>
  /// Once the login bonus panel has finished, the first active Info notice not yet seen is shown.
  /// Its id is saved so it is not shown again.
  /// </summary>
  protected void loginBonusFinished(LoginbonusData loginbonusData)
  {
    List<uint> noticeList = GameSystem.Instance.GetNoticeInfo();
    MasterLocalNotice info = Master.GetNoticeRecord(
      (MasterLocalNotice f) =>
      {
        return (f.GetCategory == MasterLocalNotice.CategoryType.Info && f.IsActiveDate && !noticeList.Contains(f.NoticeId));
      }
    );
    if (info != null)
    {
      AbstractRoot.Find().AddNoticeInfoPanel(info, null);
      GameSystem.Instance.SaveNoticeInfo(info.NoticeId);
    }
  }
}
