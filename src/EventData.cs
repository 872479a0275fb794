/*
 * Runs one scripted cutscene on the GameObject it is attached to. Awake loads a JSON script of
 * numbered blocks into listScript, hooks an end event onto every Animation clip and backs up the
 * event cameras. Start anchors the event in the field and pauses the world. Each Update first
 * drives the static ExEvent camera state (moves, shake, look-at smoothing, field of view) and
 * actor turning, then checks the current wait condition. Once the block's wait runs out it pops
 * blocks from the front of listScript into executeScript until one returns a positive wait.
 * executeScript filters a block by Target, Scene and Need, then passes it through the analyze*
 * handlers in a fixed order; End, Panel, Next or a council vote leads to eventEnd, which restores
 * world state, notifies AreaController and destroys the object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Besides the per-event logic, the class nests the camera helpers ExpansionEvent and ExpansionFov
/// and the enums that name the script's block fields (Keys), effect values (EffectVal) and
/// condition tokens (needCond).
/// </summary>
public class EventData : MonoBehaviour
{
	/// <summary>
	/// One static instance serves every EventData, so all live events read and write the same
	/// camera lists and flags; Awake resets it with Initialize and OriginalBackup, and eventEnd
	/// empties its lists through ReleaseList.
	/// </summary>
	public static ExpansionEvent ExEvent = new ExpansionEvent();

	/// <summary>
	/// Holds camera and look-at state for the running event. The per-camera lists OriginalCameras,
	/// ExFov, NoShakeCameraPosition, cameraMoving and endCameraPosition are all indexed by the same
	/// camera number as EventData.Cameras, because OriginalBackup appends exactly one entry per
	/// Cameras slot, empty slots included.
	/// </summary>
	public class ExpansionEvent
	{
		/// <summary>
		/// Registered through CopyCamera; the CameraCopy mode with Goal "ExCamera" copies the main
		/// camera's pose and field of view into it.
		/// </summary>
		public UnityEngine.Camera ExpansionCamera = null;

		/// <summary>
		/// Clones of the event cameras made in OriginalBackup, kept only so their transforms
		/// preserve the starting pose for CameraInit; ReleaseList destroys the cloned GameObjects.
		/// </summary>
		public List<Transform> OriginalCameras = new List<Transform>(); 
		public List<ExpansionFov> ExFov = new List<ExpansionFov>();

		/// <summary>
		/// Target position for each camera's CameraMove glide, filled with each camera's starting
		/// position by OriginalBackup and overwritten through SetEndCameraPosiiton.
		/// </summary>
		public List<Vector3> endCameraPosition = new List<Vector3>(); 
		/// <summary>
		/// True while a camera is gliding toward its endCameraPosition entry. UpdateCameraPosition
		/// keeps pulling the current camera there while the flag stays set; analyzeCamera snaps and
		/// clears it when another camera is chosen.
		/// </summary>
		public List<bool> cameraMoving = new List<bool>();

		/// <summary>
		/// Direct children of the event root, collected in Start. getGoalPosition and getGoalLook
		/// search this list by exact name for "Marker…" goals, and ReleaseList destroys every
		/// entry.
		/// </summary>
		public List<GameObject> eventObj = new List<GameObject>();
	
		//カメラのシェイクを一時的に停止する際に使います
		private bool shakeEnable = true;
		/// <summary>
		/// The camera position without the shake offset. UpdateCameraPosition resets the camera to
		/// it while shaking, so each frame's random offset replaces the previous one instead of
		/// adding to it.
		/// </summary>
		public List<Vector3> NoShakeCameraPosition = new List<Vector3>();
		
		/// <summary>
		/// Construction runs the same reset as Initialize, so the static instance starts with
		/// CurrentCameraNo -1 and all flags off.
		/// </summary>
		public ExpansionEvent()
		{
			Initialize();
		}
	
		/// <summary>
		/// When true, Update stops counting stoppedTimer, so the one-second idle rule that ends an
		/// event with no playing clip does not fire.
		/// </summary>
		public bool IsSceneTimeIgnore
		{
			get;
			set;
		}

		/// <summary>
		/// Read by sceneStopCheck: while true the current clip is stopped with its time remembered;
		/// once false again and nothing plays, the clip resumes from that time.
		/// </summary>
		public bool IsSceneTimeStopping
		{
			get; 
			set;
		}
		
		/// <summary>
		/// Index into EventData.Cameras of the active camera. The value -1 means none has been
		/// chosen, which makes UpdateCameraPosition, CalcFov and the shake offset do nothing.
		/// </summary>
		public int CurrentCameraNo
		{
			get; 
			set;
		}

		/// <summary>
		/// When true, CalcPosition smooths the look point toward targetPosition; when false, it
		/// looks three units straight ahead of the camera, which leaves the camera's rotation as it
		/// is.
		/// </summary>
		public bool IsAutoLookEnable
		{
			get; 
			set;
		}

		/// <summary>
		/// When false, CalcPosition switches auto-look off as soon as the smoothed look point
		/// reaches the target; when true, it keeps following a moving target.
		/// </summary>
		public bool IsCameraLookKeepEnable
		{
			get;
			set;
		}

		/// <summary>
		/// These two flags choose where updateTargetPosition reads the target from: an actor (with
		/// an optional marker child) takes precedence, then a marker object, else targetPosition
		/// stays as last set.
		/// </summary>
		private bool actorSet = false;
		private bool markerObjectSet = false;

		/// <summary>
		/// Smoothing times for Vector3.SmoothDamp: the first is used for the look point, the second
		/// for CameraMove glides, where 0 means the camera jumps straight to its end position.
		/// </summary>
		private float smoothCameraFollowTime = 0.2f;
		private float smoothCameraMoveTime = 0.0f;

		/// <summary>
		/// targetMarker names a child transform to look for under targetActor through FindDeep;
		/// when it is empty or not found, the actor's own position is used.
		/// </summary>
		private EventActor		targetActor = null;
		private string			targetMarker = "";
		private GameObject		targetObjectMarker = null;
	
		/// <summary>
		/// positionAdjustY is added to the y of actor-based targets only; marker objects and raw
		/// coordinates are used unchanged.
		/// </summary>
		private Vector3	targetPosition = Vector3.zero;
		private float	positionAdjustY = 0.0f;


		/// <summary>
		/// The two velocities are carried by ref between SmoothDamp calls; ResetCameraMoveVelocity
		/// zeroes them so a new camera does not inherit the previous one's motion.
		/// </summary>
		private Vector3 currentLookAtPosition = Vector3.zero;
		private Vector3 cameraLookVelocity = Vector3.zero;
		private Vector3 cameraMoveVelocity = Vector3.zero;


		/// <summary>
		/// Set by a Function block "chainskip"; while true, a tap sets Chainskiping.
		/// </summary>
		public bool ChainskipEnable
		{
			get;
			set;
		}

		/// <summary>
		/// Once true, every Update with a running wait snaps all actor moves and ends the wait, so
		/// blocks run back to back until a Function block other than chainskip clears it.
		/// </summary>
		public bool Chainskiping
		{
			get;
			set;
		}

		//カメラのシェイクを定義します（初期化時に行う）
		private bool shaking = false;
		/// <summary>
		/// Shake parameters: shakeMaxPower is the radius of the random offset, shakeTime the
		/// seconds left, and shakeDecayTime the final stretch during which the radius ramps down to
		/// zero.
		/// </summary>
		private float shakeMaxPower = 0.0f;
		private float shakeDecayTime = 0.0f;
		private float shakeTime = 0.0f;
		private Vector3 shakeIntensity = Vector3.zero;

		/// <summary>
		/// When a block sets this, the Update block loop stops after that block even if its wait is
		/// 0, so the remaining blocks run on the next frame after the camera code has applied the
		/// change; the loop clears it again.
		/// </summary>
		public bool ForceReadSkip
		{
			get;
			set;
		}

		/// <summary>
		/// Resets look-at, skip and shake state; the per-camera lists are untouched here, so Awake
		/// calls this and then OriginalBackup to refill them.
		/// </summary>
		public void Initialize()
		{
			//初期化
			IsSceneTimeIgnore	=	false;
			IsSceneTimeStopping	=	false;
			IsAutoLookEnable		=	false;
			IsCameraLookKeepEnable	=	false;
			actorSet			=	false;

			//ディレイ時間
			smoothCameraFollowTime	=	0.2f;
			smoothCameraMoveTime	=	0.0f;

			//現在のカメラ番号
			CurrentCameraNo			=	-1;

			//注視対象
			targetActor				=	null;
			targetMarker			=	string.Empty;
			targetPosition			=	Vector3.zero;
			positionAdjustY			=	0.0f;

			//カメラ注視位置
			currentLookAtPosition	=	Vector3.zero;
			cameraLookVelocity		=	Vector3.zero;
			cameraMoveVelocity		=	Vector3.zero;

			// チェインスキップ用
			ChainskipEnable = false;	// スキップ禁止
			Chainskiping = false;		// スキップ無効


			//シェイクのリセット
			shakeEnable			=	true;
			shaking				=	false;
			shakeMaxPower		=	0.0f;
			shakeDecayTime		=	0.0f;
			shakeTime			=	0.0f;
			shakeIntensity		=	Vector3.zero;

			ForceReadSkip = false;
		}

		/// <summary>
		/// Empties the per-camera lists and destroys both the camera clones and the event's child
		/// objects, then returns CurrentCameraNo to -1 so the camera code stays idle until a Camera
		/// block runs.
		/// </summary>
		public void ReleaseList()
		{
			// 複製したカメラは手動でDestroyする
			foreach(var item in OriginalCameras)
				if(item != null)
					GameObject.Destroy(item.gameObject);

			OriginalCameras.Clear();
			ExFov.Clear();
			cameraMoving.Clear();

			// 初期値に戻す
			CurrentCameraNo = -1;

			NoShakeCameraPosition.Clear();

			// イベントオブジェクトを破棄する
			foreach(var item in eventObj)
				GameObject.Destroy(item);
			
			eventObj.Clear();
		}

		//リストに格納して後で状態を戻す際に使用
		public void OriginalBackup(Camera[] cameras)
		{
			// Indexing with i lines up only while the lists start empty, so this must run on a
			// fresh or released instance. Example: Cameras of length 2 with slot 1 empty gives
			// OriginalCameras [clone, null] and default ExFov and zero positions in slot 1.
			for(var i = 0; i < cameras.Length; i++)
			{
				if(cameras[i] != null)
				{
					// Instantiating a Transform copies its whole GameObject; Awake disables the
					// event cameras before this call, so the clones carry a disabled Camera.
					OriginalCameras.Add((Transform)GameObject.Instantiate(cameras[i].transform));
					OriginalCameras[i].position		=	cameras[i].transform.position;
					OriginalCameras[i].rotation		=	cameras[i].transform.rotation;
					OriginalCameras[i].localScale	=	cameras[i].transform.localScale;

					ExFov.Add(new ExpansionFov());
					// NowFov keeps the constructor's 1 here, so the first CalcFov smooths toward
					// this camera's field of view; with AllChangeTime 0 the smoothing time is 0,
					// which Unity raises to a tiny minimum, so the value arrives almost at once.
					ExFov[i].SetOriginalFov(cameras[i].fieldOfView);
					ExFov[i].SetFov(cameras[i].fieldOfView);

					NoShakeCameraPosition.Add(cameras[i].transform.position);
					cameraMoving.Add(false);
					EventData.ExEvent.endCameraPosition.Add(cameras[i].transform.position);
				}
				else
				{
					// 空きスロットも番号を揃えるために埋めておく
					OriginalCameras.Add(null);
					ExFov.Add(new ExpansionFov());
					NoShakeCameraPosition.Add(Vector3.zero);
					cameraMoving.Add(false);
					EventData.ExEvent.endCameraPosition.Add(Vector3.zero);
				}
			}
		}

		//カメラの初期状態を取得する
		public Transform GetInitCameraTransform(int i)
		{
			// Returns the clone's transform, which still holds the pose captured in Awake;
			// CameraInit copies it back onto the live camera.
			if(OriginalCameras.Count > i)
			{
				return OriginalCameras[i].transform;
			}

			return null;
		}

		public float GetInitCameraFov(int i)
		{
			// An index past the list falls back to a field of view of 45.
			if(OriginalCameras.Count > i)
			{
				return ExFov[i].OriginalFov;
			}

			return 45;
		}

		//イベントスクリプトから注視点の対象となるオブジェクトを受け取る
		public bool SetTargetActor(EventActor ea, bool autoEnable = true)
		{
			// A null actor is rejected with false and leaves the current target alone; otherwise
			// the actor takes precedence over any marker object from now on.
			if(ea != null)
			{
				targetActor = ea;
				actorSet = true;
				markerObjectSet = false;
				IsAutoLookEnable	=	autoEnable;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true even for null, in which case both target flags end up false and
		/// updateTargetPosition leaves targetPosition as last set, which is how raw coordinates are
		/// followed.
		/// </summary>
		public bool SetTargetMarker(GameObject markerObject, bool autoEnable = true)
		{
			targetObjectMarker = markerObject;
			actorSet = false;
			IsAutoLookEnable	=	autoEnable;

			if(markerObject != null)
			{
				markerObjectSet = true;
			}
			else
			{
				markerObjectSet = false;
			}
			return true;
		}

		//マーカーの名前をセットするのみ
		public void SetMarker(string name)
		{
			targetMarker = name;
		}

		//アクターを注視対象にするか
		public void TargetisActor(bool target)
		{
			actorSet = target;
		}

		//注視Y座標調整用
		public void SetAdjastPositionY(float posY)
		{
			positionAdjustY = posY;
		}

		//注視対象のワールド座標を直接格納（対象設定は変更しない）
		public void SetTargetFirstPosition(Vector3 pos, bool autoEnable = true)
		{
			// Only seeds targetPosition; actorSet is left as is, so when an actor is the target,
			// updateTargetPosition overwrites this value on the next CalcPosition.
			targetPosition = pos;
			IsAutoLookEnable	=	autoEnable;
		}

		//直接注視対象ワールド座標を注視する
		public void SetTargetPosition(Vector3 pos, bool autoEnable = true)
		{
			// Clears actorSet, so the given coordinates are not replaced by an actor's position in
			// updateTargetPosition.
			targetPosition = pos;
			actorSet = false;
			IsAutoLookEnable	=	autoEnable;
		}

		//値が短いとカクカクします
		public void SetSmoothFollowTime(float time)
		{
			smoothCameraFollowTime = time;
		}

		//カメラの目標位置を格納する
		public void SetEndCameraPosiiton(int No, Vector3 pos)
		{
			// Numbers outside the list, including -1 when no camera is chosen, are ignored.
			if(No >= 0 && No < endCameraPosition.Count)
			{
				endCameraPosition[No] = pos;
				return;
			}
			else
			{
				return;
			}
		}
	
		//カメラ移動時間をセットするだけ
		public void SetCameraMoveTime(float time)
		{
			smoothCameraMoveTime = time;
		}

		//拡張カメラを登録する
		public void CopyCamera(Camera tempCamera)
		{
			ExpansionCamera = tempCamera;
		}

		//イベント用カメラの、視野と位置を更新する
		public void UpdateCameraPosition(ref Camera currentCamera)
		{
			// Update calls this before UpdateShake, so the offset added last frame is removed
			// first. Example: base (0,2,-5), last frame shook to (0.1,2,-5); here the camera goes
			// back to (0,2,-5) before a new offset is added.
			if(CurrentCameraNo >= 0 && CurrentCameraNo < OriginalCameras.Count)
			{
				if(shaking == false)
				{
					//シェイク処理をする前に、上書きされる前の情報を格納しておく
					NoShakeCameraPosition[CurrentCameraNo] = currentCamera.transform.position;
				}
				else
				{
					//シェイク時処理
					currentCamera.transform.position = NoShakeCameraPosition[CurrentCameraNo];
				}
				
				//カメラムーブ処理
				if(cameraMoving[CurrentCameraNo] == true)
				{
					// A move time of 0 jumps to the end position in one frame; otherwise
					// SmoothDamp glides there using cameraMoveVelocity.
					if(smoothCameraMoveTime == 0.0f)
					{
						currentCamera.transform.position = endCameraPosition[CurrentCameraNo];
					}
					else
					{
						currentCamera.transform.position = Vector3.SmoothDamp(currentCamera.transform.position, endCameraPosition[CurrentCameraNo], ref cameraMoveVelocity, smoothCameraMoveTime);
					}
					// The moved position becomes the new unshaken base, so shaking during a glide
					// wobbles around the moving point.
					NoShakeCameraPosition[CurrentCameraNo] = currentCamera.transform.position;
				}
			}
		}

		//カメラが注視する場所を計算
		public void CalcPosition(ref Camera camera)
		{
			// With auto-look off, the look point is rebuilt three units ahead of the camera each
			// frame, so switching auto-look on later starts smoothing from where the camera
			// already faces.
			if(IsAutoLookEnable == false)
			{
				if(camera != null)
				{
					CalcLookAtPosition(ref camera);
					camera.transform.LookAt(currentLookAtPosition);
				}
				return;
			}

			updateTargetPosition();

			//滑らか注視
			currentLookAtPosition = Vector3.SmoothDamp(currentLookAtPosition, targetPosition, ref cameraLookVelocity, smoothCameraFollowTime);

			//LookAt処理
			if(camera != null)
			{
				camera.transform.LookAt(currentLookAtPosition);
			}

			//キープしないときは到達したら自動注視を止める
			if(IsCameraLookKeepEnable == false)
			{
				// Unity's Vector3 == compares within a tiny tolerance, so this fires once the
				// smoothed point has settled on a fixed target; a moving target only stops it when
				// caught exactly.
				if(currentLookAtPosition == targetPosition)
				{
					IsAutoLookEnable = false;
				}
			}
		}

		public void CalcLookAtPosition(ref Camera camera)
		{
			// Places the look point three units along the camera's forward axis, so LookAt on it
			// keeps the current rotation.
			currentLookAtPosition = camera.transform.position + camera.transform.forward * 3.0f;
		}

		/// <summary>
		/// Example: actor set, targetMarker "FaceTarget", positionAdjustY 0.3 gives the FaceTarget
		/// child's position raised by 0.3; with no such child, the actor root raised by 0.3 is
		/// used.
		/// </summary>
		private void updateTargetPosition()
		{
			if(actorSet == true)
			{
				Transform markerTransform = null;

				if(string.IsNullOrEmpty(targetMarker) == false)
				{
					var marker = FindDeep(targetActor, targetMarker);
					if(marker != null)
					{
						markerTransform = marker.transform;
					}

					if(markerTransform != null)
					{
						targetPosition = markerTransform.position;
						targetPosition.y += positionAdjustY;
						return;
					}
				}

				//markerの命名がないときもしくは該当がないとき
				targetPosition = targetActor.transform.position;
				targetPosition.y += positionAdjustY;
				return;
			}

			if(markerObjectSet == true)
			{
				if(targetObjectMarker != null)
				{
					targetPosition = targetObjectMarker.transform.position;
					return;
				}
			}
		}
		//視野角更新
		public void CalcFov(ref Camera camera)
		{
			// Every ExFov is advanced, not only the active one, so a transition started on another
			// camera is finished by the time that camera is switched to.
			if(CurrentCameraNo >= 0)
			{
				foreach(var temp in ExFov)
				{
					temp.CalcFov();
				}
				camera.fieldOfView = ExFov[CurrentCameraNo].NowFov;
			}
		}

		/// <summary>
		/// GetComponentsInChildren includes the actor's own transform and, unless includeInactive
		/// is set, skips inactive children; the first transform whose name matches exactly wins.
		/// </summary>
		public GameObject FindDeep(EventActor ea, string name, bool includeInactive = false)
		{
			var trans = ea.GetComponentsInChildren<Transform>(includeInactive);
			foreach(var tr in trans)
			{
				if(tr.name==name)
				{
					return tr.gameObject;
				}
			}
			return null;
		}


		//カメラのシェイクを切る
		public void SetShakeCameraActive(bool val)
		{
			// While disabled, UpdateShake does nothing at all: shakeTime does not count down and
			// shaking keeps its last value.
			shakeEnable = val;
		}

		public bool ShakeCameraEnable()
		{
			return shakeEnable;
		}

		public bool ShakingNow()
		{
			return shaking;
		}

		//シェイク前のカメラ情報を保持した位置に再配置する
		public void NoneShakeCurrentCamera(ref Camera currentCamera)
		{
			// Puts the current camera back on its unshaken position; analyzeCamera calls this on
			// the outgoing camera so it is not left displaced.
			if(CurrentCameraNo >= 0 && shaking == true)
			{
				currentCamera.transform.position = NoShakeCameraPosition[CurrentCameraNo];
			}
		}

		/// <summary>
		/// Example: power 0.5, decay 0.2, MaxTime 0.5 shakes with radius 0.5 for 0.3 seconds, then
		/// fades linearly, reaching radius 0.25 when 0.1 seconds remain.
		/// </summary>
		public void SetShakeState(float power, float decay = 0.0f, float MaxTime = 0.5f)
		{
			shakeMaxPower		=	power;
			shakeDecayTime		=	decay;
			shakeTime			=	MaxTime;
		}

		/// <summary>
		/// Picks a fresh random offset each frame; it is added to the camera after
		/// UpdateCameraPosition has restored the unshaken base.
		/// </summary>
		public void UpdateShake(ref Camera currentCamera)
		{
			//シェイクに関する処理
			if(shakeEnable == true)
			{
				if(shakeTime > 0.0f)
				{
					float tempPower = 1.0f;

					if(shakeTime < shakeDecayTime)
					{
						// With decay 0 this test can never pass while shakeTime is positive, so
						// the power stays 1 and no division by zero occurs.
						tempPower = (shakeTime / shakeDecayTime);
					}

					shakeIntensity = (UnityEngine.Random.insideUnitSphere * shakeMaxPower) * tempPower;

					shakeTime -= Time.deltaTime;
					shaking = true;
				}
				else
				{
					shakeIntensity = Vector3.zero;
					shaking = false;
				}

				//直接シェイク
				if(CurrentCameraNo >= 0)
				{
					// With no camera chosen the offset is computed but not applied.
					currentCamera.transform.position += shakeIntensity;
				}
			}
		}

		public Vector3 GetCurrentLookAtPosition()
		{
			Vector3 temp = currentLookAtPosition;
			return temp;
		}

		/// <summary>
		/// Two modes per actor: IsLookingKeep turns toward a tracked target each frame, otherwise a
		/// timed rotation set by ActorRotate plays out; actors without AnimalData are skipped.
		/// </summary>
		public void CalcAllActorRotate(EventActor[] allActor)
		{
			// 注視キープ中は対象の方向へ、回転中は開始から終了の向きへ補間する
			foreach(var actor in allActor)
			{
				if(actor != null)
				{
					var animal = actor.AnimalData;
					if(animal != null)
					{
						if(actor.IsLookingKeep == true)
						{
							Vector3 targetDir	=	actor.GetLookTargetPosition() - actor.transform.position;
							// Flattening y keeps actors upright by turning them only around the
							// vertical axis.
							targetDir.y			=	0.0f;
							Quaternion lookRot	=	Quaternion.LookRotation(targetDir);
							// rotateTime is used as a per-frame Slerp fraction, not as seconds:
							// with 0.5 the actor closes half of the remaining angle every frame.
							actor.transform.rotation = Quaternion.Slerp(actor.transform.rotation, lookRot, actor.rotateTime);
						}
						else
						{
							if(actor.IsRotating == true)
							{
								// Example: maxRotateTime 0.5 at 60 fps with timeScale 1 adds about
								// 0.0167 per frame, so the Slerp fraction reaches 1 after about 30
								// frames and IsRotating clears.
								actor.nowRotateTime += Time.deltaTime* Time.timeScale;

								if(actor.nowRotateTime > actor.maxRotateTime)
								{
									actor.nowRotateTime = actor.maxRotateTime;
									actor.IsRotating = false;
								}

								actor.transform.rotation = Quaternion.Slerp(actor.GetBeginRotate, actor.GetEndRotate, actor.nowRotateTime / actor.maxRotateTime);
							}

						}
					}
				}
			}
		}

		//チェインスキップの時はアクターの移動と向きを一瞬で終わらせる
		public void	SkipActorMoveRotate(EventActor[] allActor)
		{
			if(allActor != null)
			{
				foreach(var actor in allActor)
				{
					if(actor != null)
					{
						var animal = actor.AnimalData;
						if(animal != null)
						{
							if(actor.IsMoveEnable == true)
							{
								iTween.Stop(actor.gameObject, "move");
								actor.gameObject.transform.position = actor.GetEndMovePosition;
								actor.IsMoveEnable = false;
							}

							if(actor.IsRotateEnable == true)
							{
								iTween.Stop(actor.gameObject, "rotate");
								actor.transform.rotation = actor.GetEndRotate;
								actor.IsRotateEnable = false;
							}

							if(actor.IsRotating == true)
							{
								actor.transform.rotation = actor.GetEndRotate;
								actor.IsRotating = false;
							}
						}
					}
				}
			}
		}

		//カメラの速度を0にする
		public void ResetCameraMoveVelocity()
		{
			// analyzeCamera calls this on every camera switch so SmoothDamp does not carry speed
			// from the previous camera's look point or glide.
			cameraMoveVelocity = Vector3.zero;
			cameraLookVelocity = Vector3.zero;
		}

	}


	/// <summary>
	/// Field-of-view transition for one event camera: SetFov picks the goal, SetChangeTime the
	/// duration, and CalcFov moves NowFov toward the goal one frame at a time.
	/// </summary>
	public class ExpansionFov
	{
		public float velocity = 0.0f;
	
		public ExpansionFov()
		{
			// 初期値設定
			OriginalFov = 1.0f;
			GoalFov = 45.0f;
			NowFov  = 1.0f;
			AllChangeTime = 0.0f;
			velocity = 0.0f;
		}

		// getter / setter
		public float OriginalFov
		{
			get;
			set;
		}

		public float GoalFov
		{
			get;
			set;
		}

		public float NowFov
		{
			get;
			set;
		}

		public float AllChangeTime
		{
			get;
			set;
		}

		// 関数
		public void Initialize()
		{
			OriginalFov = 1.0f;
			GoalFov = 45.0f;
			NowFov  = 1.0f;
			AllChangeTime = 0.0f;
			velocity = 0.0f;
		}

		public void SetOriginalFov(float fov)
		{
			OriginalFov = fov;
		}

		/// <summary>
		/// Zeroing velocity makes every new transition start from rest.
		/// </summary>
		public void SetFov(float fov)
		{
			GoalFov = fov;
			this.velocity = 0.0f;
		}

		public void SetChangeTime(float time)
		{
			AllChangeTime = time;
		}

		// シームレス遷移処理、スケール用
		public float CalcFov()
		{
			// The smoothing time is half of AllChangeTime and the speed is unlimited. Example:
			// FovSet with Time 2 smooths toward the new goal with a smoothing time of 1.
			NowFov = Mathf.SmoothDamp(NowFov, GoalFov, ref this.velocity, AllChangeTime/2.0f, float.PositiveInfinity);
			return NowFov;
		}
	}

	/// <summary>
	/// Field names of one script block; initialyze parses each JSON key of a block into one of
	/// these, so a block becomes a Dictionary from Keys to its string value.
	/// </summary>
	public enum Keys
	{
		Target,		// アクター属性（System, Actor1, Actor2）
		Camera,		// カメラ切り替え（カメラ番号）
		Need,		// 実行条件
		Speak,		// 発言内容
		BGM,		// BGM切り替え（BGM_Name）
		SE,			// SE演奏（SE_Name）
		Scene,		// 条件（指定シーン再生中）
		Disable,	// 無効シーン（識別情報）
		Play,		// 再生（再生シーン）
		Wait,		// 指定秒数待機
		Effect,		// 演出
		Face,		// 顔面演出
		End,		// 強制終了
		Panel,		// パネル指定
		Next,		// 次のイベント（IDを指定）
		Function,	// イベント独自のシステム処理
		Motion,     // モーション再生
		RightHand,  // 右手装備
		LeftHand,   // 左手装備
		FreeHand,   // 左右手装備
		ZoneTable,  // テーブルに給餌
		Mode,  // アクター・カメラ移動系Mode切り替え
		Goal,  // Mode切り替えの移動先（例Actor0,Actor1,Actor0:Marker,x,y,z）
		Time,  // Mode切り替えのイージング時間
	}

	/// <summary>
	/// イベント演出処理
	/// </summary>
	public enum EffectVal
	{
		/// <summary>
		/// Values accepted by an Effect field; analyzeEffect acts on the named cases and does
		/// nothing for Unknown.
		/// </summary>
		Unknown,
		/// <summary>
		/// 黒幕から開ける演出
		/// </summary>
		BlackIn,
		/// <summary>
		/// 黒幕に閉じる演出
		/// </summary>
		BlackOut,
		/// <summary>
		/// 白幕から開ける演出
		/// </summary>
		WhiteIn,
		/// <summary>
		/// 白幕に閉じる演出
		/// </summary>
		WhiteOut,
		/// <summary>
		/// 雷の演出。
		/// </summary>
		Thunder,
		/// <summary>
		/// 紙吹雪の演出。
		/// </summary>
		Confetti,
		/// <summary>
		/// NGUI黒幕から開ける演出
		/// </summary>
		BlackInNGUI,
		/// <summary>
		/// NGUI黒幕に閉じる演出
		/// </summary>
		BlackOutNGUI,
		/// <summary>
		/// NGUI白幕から開ける演出
		/// </summary>
		WhiteInNGUI,
		/// <summary>
		/// NGUI白幕に閉じる演出
		/// </summary>
		WhiteOutNGUI,
		Emotion_1,
		Emotion_2,
		Emotion_3,
		Emotion_4,
		Emotion_5,
		Emotion_6,
		Emotion_7,
		Emotion_8,
		Emotion_9,
		Emotion_10,
		Emotion_11,
		Emotion_12,
		Emotion_13,
	}

	/// <summary>
	/// システム必要条件判定
	/// </summary>
	private enum needCond
	{
		/// <summary>
		/// Tokens accepted in a Need field. analyzeNeed resolves Actor and Lack tokens by their own
		/// rules before parsing here; a token that fails to parse becomes Unknown, for which
		/// testNeedOne returns true.
		/// </summary>
		Unknown,
		/// <summary>
		/// 左側の勝利
		/// </summary>
		LeftWin,
		/// <summary>
		/// 右側の勝利
		/// </summary>
		RightWin,
		/// <summary>
		/// ドラゴンドロップカップ　優勝チーム
		/// </summary>
		DDCupChampion,
		/// <summary>
		/// 騎士トーナメント　優勝チーム
		/// </summary>
		KnightChampion,
		/// <summary>
		/// ストライカーリーグ　優勝チーム
		/// </summary>
		LeagueChampion,
		ChooseChampion,
		/// <summary>
		/// エリースタメン、0番マッチ　男性代表
		/// </summary>
		enaWinM0,
		/// <summary>
		/// エリースタメン、1番マッチ　男性代表
		/// </summary>
		enaWinM1,
		/// <summary>
		/// エリースタメン、2番マッチ　男性代表
		/// </summary>
		enaWinM2,
		/// <summary>
		/// エリースタメン、3番マッチ　男性代表
		/// </summary>
		enaWinM3,
		/// <summary>
		/// エリースタメン、0番マッチ　女性代表
		/// </summary>
		enaWinF0,
		/// <summary>
		/// エリースタメン、1番マッチ　女性代表
		/// </summary>
		enaWinF1,
		/// <summary>
		/// エリースタメン、2番マッチ　女性代表
		/// </summary>
		enaWinF2,
		/// <summary>
		/// エリースタメン、3番マッチ　女性代表
		/// </summary>
		enaWinF3,
		/// <summary>
		/// エリースタメン、選択メンバーにPCが存在する
		/// </summary>
		enaSetPC,
		/// <summary>
		/// エリースタメン、選択メンバーにPCが存在しない
		/// </summary>
		enaNotPC,
		/// <summary>
		/// 才能が発現した赤ちゃんがいる
		/// </summary>
		Tarent,
		/// <summary>
		/// Actor00が存在しない場合
		/// </summary>
		Lack00,
		/// <summary>
		/// Actor01が存在しない場合
		/// </summary>
		Lack01,
		/// <summary>
		/// Actor02が存在しない場合
		/// </summary>
		Lack02,
		/// <summary>
		/// Actor03が存在しない場合
		/// </summary>
		Lack03,
		/// <summary>
		/// Actor04が存在しない場合
		/// </summary>
		Lack04,
		/// <summary>
		/// Actor05が存在しない場合
		/// </summary>
		Lack05,
		/// <summary>
		/// Actor06が存在しない場合
		/// </summary>
		Lack06,
		/// <summary>
		/// Actor07が存在しない場合
		/// </summary>
		Lack07,
		/// <summary>
		/// Actor08が存在しない場合
		/// </summary>
		Lack08,
		/// <summary>
		/// Actor09が存在しない場合
		/// </summary>
		Lack09,
		/// <summary>
		/// Actor10が存在しない場合
		/// </summary>
		Lack10,
		/// <summary>
		/// Actor11が存在しない場合
		/// </summary>
		Lack11,
		/// <summary>
		/// Actor12が存在しない場合
		/// </summary>
		Lack12,
		/// <summary>
		/// Actor13が存在しない場合
		/// </summary>
		Lack13,
		/// <summary>
		/// Actor14が存在しない場合
		/// </summary>
		Lack14,
		/// <summary>
		/// Actor15が存在しない場合
		/// </summary>
		Lack15,
		/// <summary>
		/// Actorが2人以上いるか
		/// </summary>
		Family,
		/// <summary>
		/// Actorが1人のみか
		/// </summary>
		Solo,
		/// <summary>
		/// 家長の誕生日か
		/// </summary>
		HeadBD,
		/// <summary>
		/// 家長の伴侶の誕生日か
		/// </summary>
		MateBD,
		/// <summary>
		/// 家族の誰かの誕生日か
		/// </summary>
		FamilyBD,
		/// <summary>
		/// 家長が葬られる日か
		/// </summary>
		HeadFuneral,
		/// <summary>
		/// 家長の伴侶が葬られる日か
		/// </summary>
		MateFuneral,
		/// <summary>
		/// 家族の誰かが葬られる日か
		/// </summary>
		FamilyFuneral,
		/// <summary>
		/// 対象の誕生日か
		/// </summary>
		SelfBD,
		/// <summary>
		/// 対象の誕生日ではないか
		/// </summary>
		NotSelfBD,
		/// <summary>
		/// 家族の葬儀の日か
		/// </summary>
		Funeral,
		/// <summary>
		/// 家族の葬儀の日ではないか
		/// </summary>
		NotFuneral,
		/// <summary>
		/// 対象は結婚するのか
		/// </summary>
		SelfMarry,
		/// <summary>
		/// 対象は結婚しないのか
		/// </summary>
		NotMarry,
		/// <summary>
		/// PCは団長か
		/// </summary>
		PcLeader,
		/// <summary>
		/// PCは団長以外か
		/// </summary>
		PcNotLeader,
		/// <summary>
		/// 新団長は騎士団の団員か
		/// </summary>
		NewLeaderK,
		/// <summary>
		/// 新団長はストライカーズ隊の団員か
		/// </summary>
		NewLeaderS,
		/// <summary>
		/// 新団長はガンナーズ隊の団員か
		/// </summary>
		NewLeaderM,
		/// <summary>
		/// 新団長は村民か
		/// </summary>
		NewLeaderF,
		/// <summary>
		/// 議会会議03日か
		/// </summary>
		Gikai03,
		/// <summary>
		/// 議会会議03日かつ騎士団員か
		/// </summary>
		PcGikai03,
		/// <summary>
		/// 議会会議03日かつ騎士団員以外か
		/// </summary>
		NotPcGikai03,
		/// <summary>
		/// 議会会議11日か
		/// </summary>
		Gikai11,
		/// <summary>
		/// 議会会議11日かつガンナーズ隊の団員か
		/// </summary>
		PcGikai11,
		/// <summary>
		/// 議会会議11日かつガンナーズ隊の団員以外か
		/// </summary>
		NotPcGikai11,
		/// <summary>
		/// 議会会議19日か
		/// </summary>
		Gikai19,
		/// <summary>
		/// 議会会議19日かつストライカーズ隊の団員か
		/// </summary>
		PcGikai19,
		/// <summary>
		/// 議会会議19日かつストライカーズ隊の団員以外か
		/// </summary>
		NotPcGikai19,
		/// <summary>
		/// 議会会議27日か
		/// </summary>
		Gikai27,
		/// <summary>
		/// 議会会議27日かつ村民か
		/// </summary>
		PcGikai27,
		/// <summary>
		/// 議会会議27日かつ村民以外か
		/// </summary>
		NotPcGikai27,
		/// <summary>
		/// PCは議会議員か
		/// </summary>
		PcVote,
		/// <summary>
		/// PCは議会議員以外か
		/// </summary>
		NotPcVote,
		/// <summary>
		/// 王の決議がされているか
		/// </summary>
		VotePcKing,
		/// <summary>
		/// 対象は次期団長か
		/// </summary>
		NextChief,
		/// <summary>
		/// 対象は次期団長以外か
		/// </summary>
		NotNextChief,
		/// <summary>
		/// ドラゴンドロップカップの開催前年か
		/// </summary>
		BeforeDDCupYear,
		/// <summary>
		/// ドラゴンドロップカップの開催前年以外か
		/// </summary>
		NotBeforeDDCupYear,
		/// <summary>
		/// 対象の所属の次期団長が現団長か
		/// </summary>
		WePresident,
		/// <summary>
		/// 対象の所属の次期団長が現団長以外か
		/// </summary>
		NotWePresident,
		/// <summary>
		/// ドラゴンドロップカップ開催年か
		/// </summary>
		DDCupYear,
		/// <summary>
		/// ドラゴンドロップカップ開催年以外か
		/// </summary>
		NotDDCupYear,
		/// <summary>
		/// 対象は男性か
		/// </summary>
		Male,
		/// <summary>
		/// 対象は女性か
		/// </summary>
		Female,
		/// <summary>
		/// 対象は少年か
		/// </summary>
		Boy,
		/// <summary>
		/// 対象は少女か
		/// </summary>
		Girl,
		/// <summary>
		/// ガンナー投票者にプレイヤーが選ばれているか
		/// </summary>
		VoteGunnerPC,
		/// <summary>
		/// ガンナー投票者にプレイヤーが選ばれていないか
		/// </summary>
		NotVoteGunnerPC,
		/// <summary>
		/// ガンナー次期団長の判定
		/// </summary>
		IsNextChief0,
		/// <summary>
		/// ガンナー次期団長の判定
		/// </summary>
		IsNextChief1,
		/// <summary>
		/// ガンナー次期団長の判定
		/// </summary>
		IsNextChief2,
		/// <summary>
		/// ガンナー次期団長の判定
		/// </summary>
		IsNextChief3,
		/// <summary>
		/// 恋愛デートのリーダーが男性
		/// </summary>
		MaleLeadDate,
		/// <summary>
		/// 恋愛デートのリーダーが女性
		/// </summary>
		FemaleLeadDate,
		/// <summary>
		/// 農家MVPが存在する
		/// </summary>
		ExistFarmMVP,
		/// <summary>
		/// 農家MVPが呼び出し条件を満たしていない
		/// </summary>
		LackFarmMVP,
		/// <summary>
		/// PCisCalled and PCisSpectator depend on whether a living player human is among Actor3;
		/// DragonWin and DragonLose read the DDCup dragon result; Act00BD to Act09BD test the
		/// birthday of that numbered actor.
		/// </summary>
		PCisCalled,
		PCisSpectator,
		DragonWin,
		DragonLose,
		Act00BD,
		Act01BD,
		Act02BD,
		Act03BD,
		Act04BD,
		Act05BD,
		Act06BD,
		Act07BD,
		Act08BD,
		Act09BD,
		
	}

	/// <summary>
	/// Base name of the script: initialyze loads "Events/" plus this name plus the language footer,
	/// trying an "_ex" variant first for premium users.
	/// </summary>
	public string ScriptFileName = "evtTest";

	/// <summary>
	/// Selects event-specific handling in Start, eventEnd, the Need checks and the food handling.
	/// </summary>
	public ScheduleSystem.EventLabel EventID;

	// イベントの基準位置にするフィールド上のオブジェクト名
	public string CenterObjectName;

	// イベントフレームを使っているアニメーションとアクターを紐つける
	public EventActor[] Actor3 = new EventActor[1];

	/// <summary>
	/// Cameras are addressed by the script's Camera number plus the area offset cameraType, so the
	/// array must be long enough for the offset numbers.
	/// </summary>
	public Camera[] Cameras = new Camera[2];

	/// <summary>
	/// デバッグ時限定でfpsを変更できます。フレームレートの初期値である-1はできる限り高く、60フレームが最大になります(iOS/Android)
	/// </summary>
	[Range(-1,180 )]
	[Tooltip("デバッグ時限定でfpsを変更できます。" +
		"\n変更範囲：-1～180 デフォルトフレームレート：-1" +
		"\nスタンドアロン/無制限" +
		"\nモバイル/機種依存"
	)]
	[Space(15)]
	public int changeFps = -1;
	/// <summary>
	/// Debug-only frame-rate state: nowfps remembers the last applied target rate, and frameCount
	/// with prevTime measure the FPS shown in OnGUI.
	/// </summary>
	private int nowfps = -1;
	private int frameCount = 0;
	private float prevTime = 0.0f;

	/// <summary>
	/// Counts executed blocks so the debug display can show the key of the block just run from
	/// blockValue.
	/// </summary>
	private int nowBlockNo = 0;						// デバッグ用 現在実行中のブロック番地

	private string fpsMessage = string.Empty;

	/// <summary>
	/// Every block key in ascending order, filled once in initialyze for the debug display.
	/// </summary>
	private List<int>		blockValue = new List<int>();			// デバッグ用 int整列ソート用リスト
	
	private List<string>	DebugMessage = new List<string>();		// デバッグ表示用リストメッセージ

	[Space(15)]
	public string   DebugErrorMes   =   string.Empty;				// デバッグ用、エラーメッセージを表示できます

	private string DebugEventName = string.Empty;					// スクリプト名を表示します

	[TextArea(2,30)]
	public string DebugEventBlock = string.Empty;					// デバッグイベント内容表示

	/// <summary>
	/// Tables that received food, keyed by the diner's id; eventEnd makes living owners eat
	/// whatever is still on their table.
	/// </summary>
	private Dictionary<uint, ZoneTable> listFoodTables = null;
	/// <summary>
	/// Blocks still to run, in ascending key order; Update removes them from the front, and
	/// eventEnd sets this to null.
	/// </summary>
	private List<Dictionary<Keys, string>> listScript = null;
	/// <summary>
	/// Seconds left before the next block is read; positive values come from a block's Wait field.
	/// </summary>
	private float waitTimer = 0.0f;
	private string waitScene = null;
	/// <summary>
	/// The wait that Update must see satisfied before reading further blocks; none means only
	/// waitTimer matters.
	/// </summary>
	private waitCond condition = waitCond.none;
	/// <summary>
	/// The actor or player that the current block acts on, resolved from Target at the start of
	/// executeScript; many Need checks read it without a null test.
	/// </summary>
	private AnimalData tmpTarget = null;
	private List<string> disableScenes = null;
	/// <summary>
	/// True only when this event paused the animals itself, so eventEnd resumes exactly the pause
	/// it added.
	/// </summary>
	private bool pauseFlag = false;
	private HumanData humanOwner1 = null;
	private HumanData humanOwner2 = null;
	/// <summary>
	/// Lookups cached for the event's lifetime, keyed by role names such as HouseLeader or by
	/// "home_" plus an area name.
	/// </summary>
	private Dictionary<string, AnimalData> cacheActors = null;
	private Dictionary<string, List<HumanData>> cacheListActors = null;
	/// <summary>
	/// Legacy Animation on this object; each of its clips is a scene that Play blocks start by
	/// name.
	/// </summary>
	private Animation animationData = null;
	/// <summary>
	/// The clip being followed; AnimEndEvent clears it one second before that clip ends.
	/// </summary>
	private string currentScene = null;
	private List<string> listAnimations = null;
	/// <summary>
	/// Seconds with no clip playing and no key wait; Update ends the event once it passes 1.
	/// </summary>
	private float stoppedTimer = 0.0f;
	private string stoppedScene = null;
	/// <summary>
	/// Cached number of loaded actors; 0 means not counted yet.
	/// </summary>
	private int cacheCount = 0;
	/// <summary>
	/// Set once all actors finished loading and duplicates were resolved, so checkLoadingAll stops
	/// scanning.
	/// </summary>
	private bool isLoadFinished = false;
	/// <summary>
	/// Clip time saved when a key wait or SceneTimeStop stops the current clip, so it can resume
	/// from there.
	/// </summary>
	private float pauseSceneTime = 0.0f;
	private DinnerMessage msgDinner = null;
	/// <summary>
	/// Guards bornOut so the baby conversion runs once even though both a born Function block and
	/// eventEnd for Born call it.
	/// </summary>
	private bool flagAlreadyBorn = false;
	/// <summary>
	/// Area camera offset added to Camera numbers; -1 until AreaData is first asked.
	/// </summary>
	private int cameraType = -1;

	/// <summary>
	/// A Target of "System" makes the player the block's target and shows speech without a speaker
	/// name.
	/// </summary>
	public enum Vals
	{
		Unknown,
		System, // システムメッセージ、該当が無いときデフォルトで設定
	}

	/// <summary>
	/// システムメッセージに対応させる
	/// </summary>
	public HumanData HumanOwner1
	{
		get { return humanOwner1; }
	}

	public HumanData HumanOwner2
	{
		get { return humanOwner2; }
	}

	/// <summary>
	/// Returns null both when nothing is cached yet and when the key is absent.
	/// </summary>
	public AnimalData GetCacheActors(string key)
	{
		if(cacheActors != null)
		{
			if(cacheActors.ContainsKey(key) == true)
			{
				return cacheActors[key];
			}
		}
		return null;
	}

	public List<HumanData> GetCacheListActors(string key)
	{
		if(cacheListActors != null)
		{
			if(cacheListActors.ContainsKey(key) == true)
			{
				return cacheListActors[key];
			}
		}
		return null;
	}

	/// <summary>
	/// Later calls with the same key replace the cached value.
	/// </summary>
	public void SetCacheActors(string key, AnimalData man)
	{
		if(cacheActors == null)
		{
			cacheActors = new Dictionary<string, AnimalData>();
		}

		if(cacheActors != null)
		{
			cacheActors[key] = man;
		}
	}

	public void SetCacheListActors(string key, List<HumanData> list)
	{
		if(cacheListActors == null)
		{
			cacheListActors = new Dictionary<string, List<HumanData>>();
		}

		if(cacheListActors != null)
		{
			cacheListActors[key] = list;
		}
	}

	/// <summary>
	/// Order matters here: the screen is blacked out first, clips get their end events, the script
	/// is loaded, and the cameras are disabled before OriginalBackup clones them.
	/// </summary>
	void Awake()
	{
		cacheCount = 0;
		listScript = null;

		// フェード更新
		GameSystem.Instance.BegFadeOut(0.0f, GameSystem.FadeColor.FadeBlack);
		condition = waitCond.none;
		waitTimer = 0;
		currentScene = null;
		animationData = GetComponent< Animation >();
		stoppedTimer = 0.0f;

		listAnimations = new List<string>();
		foreach(AnimationState state in animationData)
		{
			AnimationEvent animEvt = new AnimationEvent();
			// The end event fires one second before each clip ends. Example: a 5-second clip calls
			// AnimEndEvent at 4 seconds.
			animEvt.time = state.length - 1.0f;
			animEvt.stringParameter = state.name;
			animEvt.functionName = "AnimEndEvent";
			state.clip.AddEvent(animEvt);
			listAnimations.Add(state.name);
		}

		// Without a script name listScript stays null, and Update never processes blocks or ends
		// the event on its own.
		if(string.IsNullOrEmpty(ScriptFileName) == true) {
		} else {
			// スクリプトを読み込む
			initialyze(ScriptFileName);
		}

		// イベント起動時、イベント用カメラをすべて非アクティブ化する
		for (int i = 0; i < Cameras.Length; i++)
		{
			if(Cameras[i] != null)
			{
				Cameras[i].enabled = false;
			}
		}
			   
		//起動時に初期化をする
		ExEvent.Initialize();

		//停止用のカメラをリストに作っておく
		ExEvent.OriginalBackup(Cameras);
	}

	/// <summary>
	/// Hides CharaBase children under every child whose name contains "Actor", anchors the event on
	/// the field object named by CenterObjectName, pauses the world and saves the game.
	/// </summary>
	void Start()
	{
		// イベント開始時、特定のオブジェクトを非アクティブ化する
		foreach(Transform obj in gameObject.transform)
		{
			ExEvent.eventObj.Add(obj.gameObject);

			if(obj.name.Contains("Actor") == true)
			{
				foreach(Transform child in obj)
				{
					if(child.name.Contains("CharaBase") == true)
					{
						child.gameObject.SetActive(false);
					}
				}
			}
		}
			
		if(string.IsNullOrEmpty(CenterObjectName) == false)
		{
			AreaController areaCtrl = AreaController.Instance;
			if(areaCtrl != null)
			{
				GameObject fieldObj = areaCtrl.GetFieldObject(WorldData.Tag.Field);
				if(fieldObj != null)
				{
					Transform objectTr = fieldObj.transform.Find(CenterObjectName);
					if(objectTr != null)
					{
						// Copying the anchor's position and rotation moves every camera and marker
						// under this object with it, since they are children.
						gameObject.transform.position = objectTr.position;
						gameObject.transform.rotation = objectTr.rotation;
					}
					else
					{
						// 指定のオブジェクトが見つからない
					}
				}
				else
				{
					// Tagでオブジェクトが見つからない
				}
			}
		}

		// ワープ・イベントに入る時、イベント情報を破棄します
		if(WorldData.IsWarpEvent == true)
		{
			WorldData.ClearEventWarp();
		}

		// イベントに入る前にポーズのフラグを立てているか
		if(GameSystem.Instance.IsPause == true)
		{
			pauseFlag = false;
		}
		else
		{
			pauseFlag = true;
			WorldData.PauseAllAnimals(WorldData.PauseMode.Event);
		}

		// 試合・式典系のイベントは待機状態にする
		switch(EventID)
		{
		case ScheduleSystem.EventLabel.Assembly:
		case ScheduleSystem.EventLabel.AssemblyPartB:
		case ScheduleSystem.EventLabel.President:
		case ScheduleSystem.EventLabel.PresidentPartB:
		case ScheduleSystem.EventLabel.Contest:
		case ScheduleSystem.EventLabel.ContestPartB:
		case ScheduleSystem.EventLabel.OpenDDCup:
		case ScheduleSystem.EventLabel.CloseDDCup:
		case ScheduleSystem.EventLabel.DragonDropCup1:
		case ScheduleSystem.EventLabel.DragonDropCup2:
		case ScheduleSystem.EventLabel.DragonBattle1:
		case ScheduleSystem.EventLabel.DragonBattle2:
		case ScheduleSystem.EventLabel.OpenKnight:
		case ScheduleSystem.EventLabel.CloseKnight:
		case ScheduleSystem.EventLabel.KnightCup1:
		case ScheduleSystem.EventLabel.KnightCup2:
		case ScheduleSystem.EventLabel.OpenChoose:
		case ScheduleSystem.EventLabel.CloseChoose:
		case ScheduleSystem.EventLabel.ChooseCup1:
		case ScheduleSystem.EventLabel.ChooseCup2:
		case ScheduleSystem.EventLabel.OpenStrikersLeague:
		case ScheduleSystem.EventLabel.CloseStrikersLeague:
		case ScheduleSystem.EventLabel.StrikersLeague1:
		case ScheduleSystem.EventLabel.StrikersLeague2:
		case ScheduleSystem.EventLabel.GunnerElection:
		case ScheduleSystem.EventLabel.GunnerElectionPartB:
		case ScheduleSystem.EventLabel.ContestPartC:
		case ScheduleSystem.EventLabel.AssemblyPartC:
		case ScheduleSystem.EventLabel.AssemblyPartD:
		case ScheduleSystem.EventLabel.ArenaBegin:
		case ScheduleSystem.EventLabel.ArenaEnd:
		case ScheduleSystem.EventLabel.MarriagePartA:
		case ScheduleSystem.EventLabel.MarriagePartB:
		case ScheduleSystem.EventLabel.Born:
		case ScheduleSystem.EventLabel.BornPartB:
			// The WaitBattle pause set here stays after the event ends; eventEnd lifts it only for
			// the events in its own list.
			WorldData.PauseAllAnimals(WorldData.PauseMode.WaitBattle);
			break;
		}

		// アリーナ以外はイベント開始時にセーブする
		if(EventID != ScheduleSystem.EventLabel.ArenaBegin && EventID != ScheduleSystem.EventLabel.ArenaEnd)
		{
			// Arena events are the only ones not saved on entry.
			WorldData.SavePC(true, false);
		}
	}

	/// <summary>
	/// Called by the Animation events added in Awake. When the ending clip is the current one, its
	/// name moves to stoppedScene so a key wait can resume it; stoppedTimer resets either way.
	/// </summary>
	private void AnimEndEvent(string endScene)
	{
		stoppedTimer = 0;
		if(string.IsNullOrEmpty(currentScene) == true)
		{}
		else if(currentScene.Equals(endScene) == true)
		{
			currentScene = null;
			stoppedScene = endScene;
		}
	}

	/// <summary>
	/// The order is that of listAnimations, filled while enumerating the Animation. Example: clips
	/// [a, b, c] give b → c, while c or an unknown name gives null.
	/// </summary>
	private string scanNextScene(string scene)
	{
		if(listAnimations != null)
		{
			int idx = listAnimations.FindIndex(a => a == scene);
			if(idx >= 0)
			{
				int next = (idx + 1);
				if(next < listAnimations.Count)
				{
					return listAnimations[next];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// An empty or unknown name jumps every clip to its end. A clip that is already playing is
	/// adopted only when nothing is current; otherwise the named clip restarts from time 0 and
	/// becomes current.
	/// </summary>
	private void playScene(string scene)
	{
		bool otherScene = false;
		if(string.IsNullOrEmpty(scene))
		{
			otherScene = true;
		}
		else if(animationData.IsPlaying(scene) == true)
		{
			if(string.IsNullOrEmpty(currentScene) == true)
			{
				currentScene = scene;
			}
		}
		else if(listAnimations.FindIndex(f => f == scene) >= 0)
		{
			currentScene = scene;
			animationData[scene].time = 0.0f;
			animationData.Play(scene);
		}
		else
		{
			otherScene = true;
		}

		if(otherScene == true)
		{
			foreach(string anim in listAnimations)
			{
				animationData[anim].time = animationData[anim].length; 
			}
		}
	}

	void OnDestroy()
	{
		if(msgDinner != null)
		{
			msgDinner = null;
		}
	}

	/// <summary>
	/// イベント終了時挙動
	/// </summary>
	/// <param name="panel"></param>
	/// <param name="next"></param>
	private void eventEnd(string panel, string next)
	{

		// アニメーション再生停止
		if(animationData != null && listAnimations != null)
		{
			foreach(string scene in listAnimations)
			{
				animationData.Stop(scene);
			}
		}

		//イベントオブジェクト自体を削除する
		ExEvent.ReleaseList();

		animationData = null;
		listAnimations = null;
		listScript = null;
		// Only a chained Next event keeps the event BGM; otherwise it is cleared.
		if(next == null)
		{
			AreaData.EventBGM = null;
		}
		if(listFoodTables != null)
		{
			if(0 < listFoodTables.Count)
			{
				// テーブルに残った料理を食べさせる
				foreach(System.Collections.Generic.KeyValuePair<uint, ZoneTable> item in listFoodTables)
				{
					ZoneTable zone = item.Value;
					if(zone != null)
					{
						if(zone.Info != null)
						{
							AnimalData data = WorldData.FindAnimal(item.Key);
								
							if(data != null)
							{
								if(data.IsLiving == true)
								{
									// Food still on a table is eaten by its owner if alive; each
									// table's Info is cleared either way.
									WorldData.DropData.FoodEat(data.GetHuman, zone.Info.Point);
								}
							}

							zone.Info = null;
						}
					}
				}
			}
			listFoodTables.Clear();
			listFoodTables = null;
		}
		List<HumanData> members = new List<HumanData>();
		AnimalData animal;
		HumanData pcHuman = null;
		if(Actor3 != null)
		{
			for(int i = 0; i < Actor3.Length; ++i)
			{
				animal = actor3Data(Actor3, i);
				if (animal != null && animal.IsHuman == true && animal.IsLiving == true)
				{
					if (animal.IsPlayer == false)
						members.Add(animal.GetHuman);
					else
						pcHuman = animal.GetHuman;
				}
			}
		}
		// The player is added only afterwards, so the player gets no impression change.
		ActorsImpression(members);
		if (pcHuman != null)
		{
			members.Add(pcHuman);
		}
		foreach (HumanData member in members)
		{
			// Critical sets Happy to -127 for every collected member, the player included.
			if (EventID == ScheduleSystem.EventLabel.Critical)
			{
				member.Happy = -127;
			}
		}
		members.Clear();
		members = null;

		switch(EventID)
		{
		case ScheduleSystem.EventLabel.Critical:
			{
				if(WorldData.SaveData.TomorrowDead != null)
				{
					WorldData.SetDisableSimleSavePC();
					WorldData.SaveData.TomorrowDead.Data.Kill();
				}
			}
			break;

		case ScheduleSystem.EventLabel.Funeral:
			{
				// PC死亡時のエンディング処理へ
				if(WorldData.PlayerData.IsDeadViewPC == true)
				{
					WorldData.PlayerData.IsDeadEndPcFlag = true;

					AreaController areaCtrl = AreaController.Instance;
					if(areaCtrl != null)
					{
						WorldData.SetDisableSimleSavePC();
						areaCtrl.PlayerDeadEnding();
					}
				}
			}
			break;

			case ScheduleSystem.EventLabel.Admission:
			{
				// Admission and Graduation replace any panel passed in; if the player is swapped,
				// the SkipSave pause is added.
				panel = "swapStudent";
				if(WorldData.Companys.School.IsSwapNewStudentPC() == true)
				{
					WorldData.PauseAllAnimals(WorldData.PauseMode.SkipSave);
				}
			}
			break;

			case ScheduleSystem.EventLabel.Graduation:
			{
				panel = "swapAdult";
				if(WorldData.Companys.School.IsSwapNewAdultPC() == true)
				{
					WorldData.PauseAllAnimals(WorldData.PauseMode.SkipSave);
				}
			}
			break;

			case ScheduleSystem.EventLabel.LoverDate10:
			{
				panel = "propose";

				if(HumanOwner1 != null && HumanOwner2 != null)
					{

					if(HumanOwner1.IsPlayer == true || HumanOwner2.IsPlayer == true)
					{
						WorldData.PauseAllAnimals(WorldData.PauseMode.SkipSave);
					}
				}
			}
			break;

			case ScheduleSystem.EventLabel.CloseDDCup:
			{
				var man = WorldData.Companys.DDCup.TournamentWinner;
				if(man != null)
				{
					if(man.IsView == true)
					{
						man.ViewObject.ReloadModel();
					}
				}
			}
			break;

			case ScheduleSystem.EventLabel.Born:
			{
				WorldData.SetDisableSimleSavePC();
				bornOut();
			}
			break;
			}

		switch(EventID)
		{
			case ScheduleSystem.EventLabel.CloseDDCup:
			case ScheduleSystem.EventLabel.DragonDropCup2:
			case ScheduleSystem.EventLabel.DragonBattle1:
			case ScheduleSystem.EventLabel.DragonBattle2:
			case ScheduleSystem.EventLabel.CloseKnight:
			case ScheduleSystem.EventLabel.KnightCup2:
			case ScheduleSystem.EventLabel.CloseChoose:
			case ScheduleSystem.EventLabel.ChooseCup2:
			case ScheduleSystem.EventLabel.CloseStrikersLeague:
			case ScheduleSystem.EventLabel.StrikersLeague2:
			case ScheduleSystem.EventLabel.ContestPartC:
			case ScheduleSystem.EventLabel.AssemblyPartD:
			case ScheduleSystem.EventLabel.ArenaBegin:
			case ScheduleSystem.EventLabel.ArenaEnd:
			case ScheduleSystem.EventLabel.MarriagePartB:
			case ScheduleSystem.EventLabel.BornPartB:
			case ScheduleSystem.EventLabel.PresidentPartB:
			case ScheduleSystem.EventLabel.GunnerElectionPartB:

				// Ends the WaitBattle pause for the closing events only, which matches the pause
				// added in Start for those events.
				WorldData.ResumeAllAnimals(WorldData.PauseMode.WaitBattle);
				
				break;

		}

		// 元々ポーズ状態かどうかの記録を見て、試合・イベント停止を解除するかどうかを判定する
		if(pauseFlag == true)
		{
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Event);
		}

		AreaController areaController = AreaController.Instance;
		if(areaController != null)
		{
			// Runs before the fade-in and before this object is destroyed, so AreaController
			// receives the panel, next event and both owners.
			areaController.EndEvent(EventID, panel, next, HumanOwner1, HumanOwner2);
		}

		GameSystem.Instance.BegFadeIn(1.0f, GameSystem.FadeColor.FadeBlack);

		if(Actor3 != null)
		{
			foreach(EventActor ea in Actor3)
			{
				if(ea != null)
				{
					if(ea.AnimalData != null)
					{
						// Clears each actor's CurrentEvent so it is free for other events.
						ea.AnimalData.CurrentEvent = ScheduleSystem.EventLabel.Unknown;

						HumanData man = ea.AnimalData.GetHuman;
						if(man != null)
						{
							switch(EventID)
							{
							case ScheduleSystem.EventLabel.Critical:
								if(0 < man.Happy)
								{
									man.Happy = 0;
								}
								break;
							}
						}
					}
				}
			}
		}

		if(EventID == ScheduleSystem.EventLabel.School)
		{
			HumanData man = WorldData.Companys.School.GetTodayTeacher;
			if(man != null)
			{
				GameSystem.Instance.ScheduleManager.SendMessage("silentEventSchool");	// セーブ禁止
			}
		}

		WorldData.SaveData.DelEventList(EventID);
		// Destroy takes effect at the end of the frame, which is why Update relies on
		// executeScript's 0.01 return to stop reading blocks right after this.
		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// Loads the script once. Top-level keys are block numbers and values map field names to
	/// strings. Example: keys "10", "2" and "1" are ordered numerically as 1, 2, 10, not as text.
	/// </summary>
	private void initialyze(string fname)
	{
		if(listScript == null)
		{
			Dictionary<string, object> res;
			// 課金ユーザーは_exのスクリプトを優先して探す
			string evtPath; 
			// 課金ユーザーかどうか
			if(PremiumData.IsPremium == true)
			{
				// _exスクリプトを探す
				evtPath = "Events/" + fname + "_ex" + LanguageSettings.ResourceFooter;
				res = ResourceLoad.Json(evtPath);
				
				// なかったら普通のスクリプト探し
				if(res == null)
				{
					evtPath = "Events/" + fname + LanguageSettings.ResourceFooter;
					res = ResourceLoad.Json(evtPath);
				}
			}
			else
			{
				// 普通のスクリプト探し
				evtPath = "Events/" + fname + LanguageSettings.ResourceFooter;
				res = ResourceLoad.Json(evtPath);
			}

			if(res != null)
			{
				if(GameSystem.Instance.IsDebugMode == true)
				{
					DebugEventName = string.Format("【{0}】", evtPath);	// イベントscript名表示
				}

				var map = new SortedDictionary<int, object>(); 
				List<int> idxs = new List<int>();
				foreach(KeyValuePair<string, object> kv in res)
				{
					// int.Parse throws on a non-numeric key, so every top-level key must be an
					// integer.
					int n = int.Parse(kv.Key);
					map[n] = kv.Value;
					idxs.Add(n);
					blockValue.Add(n);
				}
				idxs.Sort((x, y) => x - y);
				blockValue.Sort((x, y) => x - y);
				listScript = new List<Dictionary<Keys, string>>();
				foreach(int idx in idxs)
				{
					Dictionary<Keys, string> dic = new Dictionary<Keys, string>();
					foreach(KeyValuePair<string, object> kv in (Dictionary<string, object>)map[idx])
					{
						// Each value is cast to string, so every field in a block must be a JSON
						// string, numbers included.
						dic[EnumUtility.Parse<Keys>(kv.Key)] = (string)kv.Value;
					}
					listScript.Add(dic);
				}

				//値の初期化
				waitTimer = 0f;
				tmpTarget = null;
			}
		}
	}

	/// <summary>
	/// システムメッセージに対応させる
	/// </summary>
	public void Initialyze(HumanData own1, HumanData own2)
	{
		humanOwner1 = own1;
		humanOwner2 = own2;
	}

	/// <summary>
	/// Keys must be "Actor" plus a numeric suffix of at least two characters. Example: "Actor03"
	/// gives index 3, while "Actor3" is too short and gives null.
	/// </summary>
	private EventActor findViewActorObject(string key)
	{
		if(key.Length >= 7)
		{
			string head = key.Substring(0, 5);
			if(head == "Actor")
			{
				int a;
				a = int.Parse(key.Substring(5));

				// イベント側で設定されたオブジェクトの
				if(Actor3 != null && a >= 0 && a < Actor3.Length && Actor3[a] != null && Actor3[a].AnimalData != null)
				{
					return Actor3[a];
				}
			}
		}
		return null;
	}

	// 外部から参照する、イベントメンバーの人間情報
	public HumanData GetActorHuman(string key)
	{
		AnimalData aniA0 = getActors(key);
		if(aniA0 != null)
		{
			return aniA0.GetHuman;
		}
		return null;
	}


	/// <summary>
	/// Same parsing as findViewActorObject but returns the actor's AnimalData.
	/// </summary>
	private AnimalData getActors(string key)
	{
		if(key.Length >= 7)
		{
			string head = key.Substring(0, 5);
			if(head == "Actor")
			{
				int a;
				a = int.Parse(key.Substring(5));
				AnimalData act3;
				if((act3 = actor3Data(Actor3, a)) != null)
				{
					return act3;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Every ordered pair of the living non-player humans that played an event gains 25 impression, once in each
	/// direction. For example, 3 members make 6 AddImpression calls.
	/// </summary>
	public static void ActorsImpression(List<HumanData> members)
	{
		if (2 <= members.Count)
		{
			foreach (HumanData member in members)
			{
				foreach (HumanData member2 in members)
				{
					if (member.ManId != member2.ManId)
					{
						member.AddImpression(member2, 25);
					}
				}
			}
		}
	}

	/// <summary>
	/// リスト中から該当の要素番号の人間情報を取得する
	/// </summary>
	/// <param name="list"></param>
	/// <param name="index"></param>
	/// <returns></returns>
	private AnimalData actor3Data(EventActor[] list, int index)
	{
		if(list != null && index >= 0 && index < list.Length && list[index] != null)
		{
			AnimalData ret;
			if((ret = list[index].AnimalData) != null)
			{
				return ret;
			}
		}
		return null;
	}

	/// <summary>
	/// A result of 0 is not cached because 0 means not counted, so an event without actors recounts
	/// on every call.
	/// </summary>
	private int countActors()
	{
		if(cacheCount == 0) {
			int cnt3;
			if(Actor3 != null && 0 < Actor3.Length) {
				cnt3 = 0;
				for(int i = 0; i < Actor3.Length; ++i) {
					if(actor3Data(Actor3, i) != null) {
						cnt3++;
					}
				}
			} else {
				cnt3 = 0;
			}
			cacheCount = cnt3;
		}
		return cacheCount;
	}

	/// <summary>
	/// リストの中からモデルをロード中かを判定する
	/// LoadingModelフラグはロード中にtrue、ロード完了後にfalse
	/// </summary>
	private bool testLoadingList(EventActor[] list)
	{
		if(list != null)
		{
			foreach(EventActor act in list)
			{
				if(act != null && act.AnimalData != null)
				{
					if(act.IsLoadingModel == true)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// ロード中かどうかの判定
	/// </summary>
	private bool checkLoadingAll()
	{
		if(isLoadFinished == false) {
			if(testLoadingList(Actor3)) {
				return true;
			}

			// ロード中評価がおわったら
			isLoadFinished = true;

			if(Actor3 != null)
			{
				// 同じ人物が重複しているアクターを探す
				int cntActor = Actor3.Length;

				for(int i = 0; (i+1) < cntActor; ++i)
				{
					EventActor act3 = Actor3[i];

					if(act3 != null)
					{
						// 基準
						AnimalData act00 = act3.AnimalData;

						if(act00 != null)
						{
							for(int j = i + 1; j < cntActor; ++j)
							{
								EventActor act3_Under = Actor3[j];

								if(act3_Under != null)
								{
									// 比較
									AnimalData act01 = act3_Under.AnimalData;

									if(act01 != null)
									{
										// Example: Actor00 with priority 1 and Actor02 with
										// priority 3 share an AnimalId, so Actor00 is disabled and
										// the inner loop stops; on a tie the later actor is
										// disabled.
										if(act00.AnimalId == act01.AnimalId)
										{
											// 対象と被っていたら、優先度の低い方を無効にする
											if(act3.PriorityConflict < act3_Under.PriorityConflict)
											{
												act3.SetDisableAnimal();
												break;
											}
											else
											{
												act3_Under.SetDisableAnimal();
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Per frame: debug FPS, then a stop while a fade is in progress or models load, then the
	/// camera pipeline and actor turning, then the wait logic, then reading new blocks.
	/// </summary>
	void Update()
	{
		if(GameSystem.Instance.IsDebugMode == true)
		{
			if(nowfps != changeFps)
			{
				Application.targetFrameRate = changeFps;
				nowfps = changeFps;
			}

			frameCount++;
			float dt = Time.realtimeSinceStartup - prevTime;
			// Real time is used so the FPS shown every half second ignores timeScale. Example: 30
			// frames in 0.5 seconds shows 60.00.
			if (dt >= 0.5f)
			{
				fpsMessage = string.Format("FPS：{0}", (frameCount / dt).ToString("F2"));
				frameCount = 0;
				prevTime = Time.realtimeSinceStartup;
			}
		}

		if(0.0f < GameSystem.Instance.FadeAlpha && GameSystem.Instance.FadeAlpha < 1.0f)
		{
			return;
		}

		if(checkLoadingAll() == true)
		{
			return;
		}

		// The tap is read once and reused by every check below, so one tap advances only one step.
		bool tap = testTouch();

		if(currentCamera != null)
		{
			// Order matters: restore the unshaken position and apply moves, add the shake, aim the
			// camera, then set the field of view.
			ExEvent.UpdateCameraPosition(ref currentCamera);
			ExEvent.UpdateShake(ref currentCamera);

			ExEvent.CalcPosition(ref currentCamera);
			ExEvent.CalcFov(ref currentCamera);
		}

		ExEvent.CalcAllActorRotate(Actor3);

		

		if(listScript != null)
		{
			// 通常のアニメーションも停止している間はシーン停止処理待ち
			if ((animationData.isPlaying == true) || (condition == waitCond.key))
			{
				stoppedTimer = 0.0f;
			}
			else
			{
				// シーン時間を無視する設定でなければ停止時間を計測する
				if (ExEvent.IsSceneTimeIgnore == false)
				{
					stoppedTimer += Time.deltaTime;
				}

				// So a timed Wait longer than one second with no clip playing ends the event after
				// one second unless SceneTimeIgnore is on.
				if (1.0f < stoppedTimer)
				{
					// 停止状態が続いたらイベントを終了する
					eventEnd(null, null);
					return;
				}
				
			}

			switch(condition)
			{
			case waitCond.scene: // シーン完了を待つ ----------------------------------
				// Waiting for a scene blocks only while the awaited clip is still current; a tap
				// then starts the next clip. Once passed, the wait timer is zeroed so the next
				// block runs this frame.
				if(string.IsNullOrEmpty(currentScene)) {
				} else if(waitScene == currentScene) {
					if(tap == true){
						// 次のシーンを再生する
						playScene(scanNextScene(currentScene));
					} else {
						return;
					}
				}
				waitTimer = 0f;
				break;
			case waitCond.fadein:  // フェードインが終わるまで待つ
				// Fades that are still in progress were already stopped above, so this only waits
				// for the alpha to reach the fully clear value 0.
				if(GameSystem.Instance.FadeAlpha != 0f)
				{
					return;
				}
				waitTimer = 0f;
				break;
			case waitCond.fadeout:  // フェードアウトが終わるまで待つ
				if(GameSystem.Instance.FadeAlpha != 1f)
				{
					return;
				}
				waitTimer = 0f;
				break;
			case waitCond.fadeNGUI:  // NGUIフェード処理については、完了まで待つ
				if(eventPanel.IsFadeNGUI == true)
				{
					return;
				}
				waitTimer = 0f;
				break;
			case waitCond.key: // プレイヤーのキー入力を待つ

				// タイマー設定（タイマー制御秒数が経過するか入力があった場合のみ通過する。通常は0）
				if(waitTimer > 0)
				{

					waitTimer -= Time.deltaTime;

					if(waitTimer > 0)
					{
						if(tap)
						{
							break;
						}
						return;
					}
				}

				// プレイヤー入力を待ち続ける間はシーンを止めておく
				if(animationData.isPlaying)
				{
					pauseSceneTime = 0f;
					// Animation.Stop rewinds the clips, so the current clip's time is saved first
					// and restored after the tap.
					foreach(AnimationState state in animationData)
					{
						if(state.name.Equals(currentScene))
						{
							pauseSceneTime = state.time;
							break;
						}
					}

					animationData.Stop();
				}

				// タッチが行われたら、解除する
			
				if(tap)
				{
					condition = waitCond.none;
					if(pauseSceneTime > 0f)
					{
						foreach(AnimationState state in animationData)
						{
							if(state.name.Equals(currentScene))
							{
								state.time = pauseSceneTime;
								break;
							}
						}
						pauseSceneTime = 0f;
					}
					// If the clip's end event fired during the wait, the remembered stoppedScene
					// becomes current again so Play has a name.
					if(currentScene == null && stoppedScene != null)
					{
						currentScene = stoppedScene;
						stoppedScene = null;
					}
					animationData.Play(currentScene);
				}
				else
				{
					return;
				}
				break;
			}

			if(disableScenes != null && currentScene != null)
			{
				// A clip registered through Disable is skipped by jumping to the next clip as soon
				// as it becomes current.
				foreach(string d in disableScenes)
				{
					if(currentScene == d)
					{
						playScene(scanNextScene(currentScene));
					}
				}
			}

			float wt = waitTimer - Time.deltaTime;
			if(tap == true)
			{
				if(ExEvent.ChainskipEnable == true)
				{
					ExEvent.Chainskiping = true;
				}

				// A tap during a timed wait also finishes actor moves and turns, so skipping never
				// leaves actors mid-walk.
				if(waitTimer > 0)
				{
					// アクターの移動を一瞬で終わらせる
					ExEvent.SkipActorMoveRotate(Actor3);
				}
			
				wt = 0f;
				waitTimer = 0f;
			}

			if(ExEvent.Chainskiping == true && waitTimer > 0)
			{
				// アクターの移動を一瞬で終わらせる
				ExEvent.SkipActorMoveRotate(Actor3);
				wt = 0f;
			}

			if (wt > 0)
			{
				waitTimer = wt;
			}
			else
			{
				// 再生終了、次のスクリプトを解析する。
				waitTimer = 0f;
				condition = waitCond.none;
				// Blocks run until one yields a wait. Example: waits 0, 0 and 2 run three blocks
				// this frame and leave waitTimer at 2. The 0.01 returned after eventEnd breaks the
				// loop before the nulled listScript is read.
				while(listScript.Count > 0)
				{
					Dictionary<Keys, string> json = listScript[0];
					listScript.RemoveAt(0);
					waitTimer += executeScript(json);

					if(waitTimer > 0 || ExEvent.ForceReadSkip == true)
					{
						ExEvent.ForceReadSkip = false;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Debug overlay: FPS, script name, current block, each actor's name and any error text.
	/// </summary>
	void OnGUI()
	{

		if(GameSystem.Instance.IsDebugMode == true)
		{
			DebugMessage.Clear();
			DebugMessage.Add(fpsMessage);
			DebugMessage.Add(DebugEventName);
			DebugMessage.Add(DebugEventBlock);

			DebugMessage.Add("Actor設定＝名前");

			// Actor名のルールはScript上から定義
			foreach(EventActor actor in Actor3)
			{

				if(actor != null)
				{
					AnimalData animal;
					if((animal = actor.AnimalData) != null)
					{
						DebugMessage.Add(string.Format("{0}={1:D}", actor.Actors, animal.IsHuman ? animal.GetHuman.AutoNameLong : animal.Name));
					}
				}
			}

			if(string.IsNullOrEmpty(DebugErrorMes) == false)
			{
				DebugMessage.Add("\n【Error Message!】");
				DebugMessage.Add(DebugErrorMes);
			}

			debugOnGUIListString(0,0, DebugMessage);
		}
	}

	private void debuOnGUIgString(int x, int y, string str)
	{
		if(GameSystem.Instance.IsDebugMode == true)
		{
			GUIStyle gStyle = new GUIStyle();
			//文字のフォントを指定
			GUIStyleState stateFont = new GUIStyleState();
			gStyle.normal = stateFont;
			gStyle.fontSize = Screen.width/35;
			gStyle.wordWrap = true;
			//文字の色を指定
			stateFont.textColor = Color.black;
			gStyle.normal = stateFont;

			//影
			GUILayout.BeginArea(new Rect(x+1,y+1,Screen.width,Screen.height));
			GUILayout.Label(str, gStyle);
			GUILayout.EndArea();
			//文字の色を指定
			stateFont.textColor = Color.white;
			gStyle.normal = stateFont;
			//通常
			GUILayout.BeginArea(new Rect(x,y,Screen.width,Screen.height));
			GUILayout.Label(str, gStyle);
			GUILayout.EndArea();
		}
	}

	/// <summary>
	/// Each line is drawn twice, in black one pixel offset and then in white, to give a shadow; the
	/// font scales with screen width. The list is cleared afterward.
	/// </summary>
	private void debugOnGUIListString(int x, int y, List<string> strs)
	{
		if(GameSystem.Instance.IsDebugMode == true)
		{
			GUIStyle gStyle = new GUIStyle();
			//文字のフォントを指定
			GUIStyleState stateFont = new GUIStyleState();
			gStyle.normal = stateFont;
			gStyle.fontSize = Screen.width/35;
			gStyle.wordWrap = true;
			//文字の色を指定
			stateFont.textColor = Color.black;
			gStyle.normal = stateFont;

			//影
			GUILayout.BeginArea(new Rect(x+1,y+1,Screen.width,Screen.height));
			foreach(string str in strs)
			{
				GUILayout.Label(str, gStyle);
			}
			GUILayout.EndArea();
			//文字の色を指定
			stateFont.textColor = Color.white;
			gStyle.normal = stateFont;
			//通常
			GUILayout.BeginArea(new Rect(x,y,Screen.width,Screen.height));
			foreach(string str in strs)
			{
				GUILayout.Label(str, gStyle);
			}
			GUILayout.EndArea();

			strs.Clear();
		}
	}

	
	/// <summary>
	/// Appends to the debug error text, which executeScript clears at the start of each block in
	/// debug mode.
	/// </summary>
	public string			ErrorMessageShare(string str)
	{
		DebugErrorMes += str  + "\n";
		return str;
	}



	/// <summary>
	/// True when the fighter on the requested side is today's winner. Arena: a Next status counts
	/// as a left win and any other status as a right win.
	/// </summary>
	private bool testWinnerSide(needCond need)
	{
		HumanData enaWinner;
		HumanData enaWinnerOpponent = null;

		switch(EventID)
		{
		case ScheduleSystem.EventLabel.CloseKnight:
		case ScheduleSystem.EventLabel.KnightCup2:
			enaWinner = WorldData.Companys.Knights.GetTodayWinner(CompanyKnight.Category.Chivalric);
			if(enaWinner != null)
			{
				if(need == needCond.LeftWin)
				{
					enaWinnerOpponent = WorldData.Companys.Knights.GetTodayLeftFighter(CompanyKnight.Category.Chivalric);
				}
				else if(need == needCond.RightWin)
				{
					enaWinnerOpponent = WorldData.Companys.Knights.GetTodayRightFighter(CompanyKnight.Category.Chivalric);
				}
			}
			break;
			
		case ScheduleSystem.EventLabel.CloseChoose:
		case ScheduleSystem.EventLabel.ChooseCup2:
			enaWinner = WorldData.Companys.Knights.GetTodayWinner(CompanyKnight.Category.Choose);
			if(enaWinner != null)
			{
				if (need == needCond.LeftWin)
				{
					enaWinnerOpponent = WorldData.Companys.Knights.GetTodayLeftFighter(CompanyKnight.Category.Choose);
				}
				else if(need == needCond.RightWin)
				{
					enaWinnerOpponent = WorldData.Companys.Knights.GetTodayRightFighter(CompanyKnight.Category.Choose);
				}
			}
			break;
		
		case ScheduleSystem.EventLabel.CloseStrikersLeague:
		case ScheduleSystem.EventLabel.StrikersLeague2:
			enaWinner = WorldData.Companys.Strikers.TodayWinner;
			if(enaWinner != null)
			{
				if(need == needCond.LeftWin)
				{
					enaWinnerOpponent = WorldData.Companys.Strikers.TodayLeftFighter;
				}
				else if(need == needCond.RightWin)
				{
					enaWinnerOpponent = WorldData.Companys.Strikers.TodayRightFighter;
				}
			}
			break;
		
		case ScheduleSystem.EventLabel.CloseDDCup:
		case ScheduleSystem.EventLabel.DragonDropCup2:
			enaWinner = WorldData.Companys.DDCup.TodayWinner;
			if(enaWinner != null)
			{
				if(need == needCond.LeftWin)
				{
					enaWinnerOpponent = WorldData.Companys.DDCup.TodayLeft;
				}
				else if(need == needCond.RightWin)
				{
					enaWinnerOpponent = WorldData.Companys.DDCup.TodayRight;
				}
			}
			break;

		case ScheduleSystem.EventLabel.ArenaEnd:
			{
				AreaController ACnt = AreaController.Instance;
				if(ACnt != null)
				{
					UserArenaData arena = ACnt.ArenaData;

					if(arena != null)
					{
						if(arena.Status == UserArenaData.StatusArena.Next)
						{
							if(need == needCond.LeftWin)
							{
								return true;
							}
							return false;
						}

						if(need == needCond.RightWin)
						{
							return true;
						}
						return false;
					}
				}
			}
			
			// Reached when the arena has no controller or data, so the arena case then counts as
			// no win.
			enaWinner = null;
			break;
		default:
			enaWinner = null;
			break;

		}

		if(enaWinner != null && enaWinnerOpponent != null)
		{
			if(enaWinnerOpponent.ManId == enaWinner.ManId)
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// シーン分岐の条件
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private bool analyzeScene(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Scene) == true)
		{
			string val = json[Keys.Scene];
			if(testDisableScene(val) == true || val != currentScene)
			{
				// 条件外の時は条件不成立
				return false;
			}
		}
		// 定義なしか合致のときは条件成立
		return true;
	}

	// 現在のエリア
	public AreaName CurrentArea
	{
		// The area name is loaded on first use and kept for the rest of the event.
		get
		{
			if (AreaNameExt.IsUnknown(curArea))
			{
				curArea = WorldData.LoadCurrentAreaName;
			}
			return curArea;
		}
	}

	/// <summary>
	/// Reads the cache only, so it yields null until ScanFamilyHome or SetCacheListActors has
	/// filled that area's key.
	/// </summary>
	public List<HumanData> GetHomeMember()
	{
		// キーは"home_AreaName"にして取得
		string key = "home_" + CurrentArea.ToString();
		return GetCacheListActors(key);
	}

	/// <summary>
	/// Collects living residents of the given home, leaving out fetuses, babies and PvP enemies,
	/// and outside Dinner also members in critical condition or with a baby; the result is cached
	/// under "home_" plus the area.
	/// </summary>
	public List<HumanData> ScanFamilyHome(AreaName home)
	{
		string key = "home_" + home.ToString();
		List<HumanData> rets = GetCacheListActors(key);
		if(rets == null)
		{
			rets = new List<HumanData>();
			foreach(HumanData h in WorldData.Companys.DictHumans.Values)
			{
				if(h.IsLiving != true || h.IsFetus == true || h.IsBaby == true || h.IsEnemyPvP == true || !AreaNameExt.IsEqual(h.HomeArea,home))
				{
					continue;
				}

				if(EventID != ScheduleSystem.EventLabel.Dinner)
				{
					if(h.IsCriticalCondition == true || h.IsHaveBaby == true)
					{
						continue;
					}
				}

				rets.Add(h);
			}
			SetCacheListActors(key, rets);
		}
		return rets;
	}

	/// <summary>
	/// 家のメンバーを調査する
	/// </summary>
	/// <returns></returns>
	private List<HumanData> scanFamilyMember()
	{
		List<HumanData> rets = GetHomeMember();
		if(rets != null && 0 < rets.Count)
		{
			// 家長と伴侶を除いた家族を取得する
			List<HumanData> diffs = new List<HumanData>(rets);
			HumanData leader = HouseLeader.GetLeader(CurrentArea);
			if(leader != null)
			{
				diffs.RemoveAll(l => l.ManId == leader.ManId);

				HumanData spouse = leader.GetHusband;
				if(spouse != null)
				{
					diffs.RemoveAll(l => l.ManId == spouse.ManId);
				}
			}

			if(0 < diffs.Count)
			{
				return diffs;
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the cached HouseLeader first, otherwise the leader of the current area, which is then
	/// cached.
	/// </summary>
	public HumanData ScanHouseLeader
	{
		get
		{
			HumanData hum;
			AnimalData animal = GetCacheActors(EventActor.ActorsVal.HouseLeader.ToString());
			if(animal != null)
			{
				if((hum = animal.GetHuman) != null)
				{
					return hum;
				}
			}

			AreaName home = CurrentArea;
			// 家長は、そのエリアの長である
			HumanData leader = HouseLeader.GetLeader(home);
			if(leader != null)
			{
				// キャッシングの設定
				SetCacheActors(EventActor.ActorsVal.HouseLeader.ToString(), leader);
				return leader;
			}
			return null;
		}
	}

	/// <summary>
	/// The leader's spouse, only when alive; that spouse is cached under HouseHusband.
	/// </summary>
	public HumanData ScanHouseHusband
	{
		get
		{
			HumanData hum;
			AnimalData animal = GetCacheActors(EventActor.ActorsVal.HouseHusband.ToString());
			if(animal != null)
			{
				if((hum = animal.GetHuman) != null)
				{
					return hum;
				}
			}

			hum = ScanHouseLeader;
			if (hum != null)
			{
				// 同じ家に住んでいる、ヨメかダンナ
				HumanData spouse = hum.GetHusband;
				if (spouse != null)
				{
					if(spouse.IsLiving == true)
					{
						// メンバー確定
						SetCacheActors(EventActor.ActorsVal.HouseHusband.ToString(), spouse);
						return spouse;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Only true during a Dinner event.
	/// </summary>
	public bool IsTodayBirthday(HumanData hData)
	{
		if (hData != null)
		{
			if (hData.IsLiving == true && EventID == ScheduleSystem.EventLabel.Dinner &&
				hData.IsBirthday == true)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True during a Dinner event when this person is today's dead.
	/// </summary>
	private bool isTodayFunnel(HumanData hData)
	{
		if (hData != null)
		{
			if (EventID == ScheduleSystem.EventLabel.Dinner &&
				WorldData.SaveData.TodayDead != null && WorldData.SaveData.TodayDead.Data != null)
			{
				if (hData.ManId == WorldData.SaveData.TodayDead.Who)
				{
					return true;
				}
			}
		}
		return false;
	}
	private bool isTodayFunnel(List<HumanData> hList)
	{
		if (hList != null && 0 < hList.Count)
		{
			if (EventID == ScheduleSystem.EventLabel.Dinner &&
				WorldData.SaveData.TodayDead != null && WorldData.SaveData.TodayDead.Data != null)
			{
				if (0 <= hList.FindIndex(b => b.ManId == WorldData.SaveData.TodayDead.Who))
				{
					return true;
				}
			}
		}
		return false;
	}
	private bool isTodayMarriage()
	{
		HumanData hData = tmpTarget.GetHuman;
		if(hData != null && hData.IsLiving == true)
		{
			WeddingData.Info today = WorldData.WeddingSchedules.Today;
			if(today != null)
			{
				if(today.Male != null && today.Female != null)
				{
					if (today.Male.ManId == hData.ManId || today.Female.ManId == hData.ManId)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 家族の葬儀があるかどうか
	/// </summary>
	/// <returns></returns>
	public bool IsTodayFuneralFamily()
	{
		return isTodayFunnel(GetHomeMember());
	}


	/// <summary>
	/// 実行条件判定
	/// </summary>
	/// <param name="pc"></param>
	/// <param name="need"></param>
	/// <returns></returns>
	private bool testNeedOne(HumanData pc, needCond nc)
	{
		HumanData hData;
		switch(nc)
			{
			case needCond.Tarent:
			{
				// 出産で才能に目覚めた人なら
				ManID today = WorldData.SaveData.TodayBorn;
				if(today != null && today.Data != null)
				{
					List<HumanData> bbs = today.Data.GetTodayBabys(false);
					if(bbs != null && 0 < bbs.Count)
					{
						// Only the first of today's babies is checked for a talent.
						if(bbs[0].IsEnableTalent == true)
						{
							// 条件GET、実行継続
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
				break;
			}
			case needCond.LeftWin:
			case needCond.RightWin:
			{
				return testWinnerSide(nc);
			}
			case needCond.DDCupChampion:
			{
				hData = WorldData.Companys.DDCup.TournamentWinner;
				// A ManId of 0 counts as no champion.
				if (hData == null || hData.ManId == 0)
				{
					return false;
				}
				break;
			}
			case needCond.KnightChampion:
			{
				hData = WorldData.Companys.Knights.GetTournamentWinner(CompanyKnight.Category.Chivalric);
				if (hData == null || hData.ManId == 0)
				{
					return false;
				}
				break;
			}
			case needCond.LeagueChampion:
			{
				hData = WorldData.Companys.Strikers.LeagueWinner;
				if (hData == null || hData.ManId == 0)
				{
					return false;
				}
				break;
			}
			case needCond.ChooseChampion:
			{
				hData = WorldData.Companys.Knights.GetTournamentWinner(CompanyKnight.Category.Choose);
				if (hData == null || hData.ManId == 0)
				{
					return false;
				}
				break;
			}
			case needCond.enaWinM0:
			{
				return enaCheckIndexMale(0);
			}
			case needCond.enaWinM1:
			{
				return enaCheckIndexMale(1);
			}
			case needCond.enaWinM2:
			{
				return enaCheckIndexMale(2);
			}
			case needCond.enaWinM3:
			{
				return enaCheckIndexMale(3);
			}
			case needCond.enaWinF0:
			{
				return enaCheckIndexFemale(0);
			}
			case needCond.enaWinF1:
			{
				return enaCheckIndexFemale(1);
			}
			case needCond.enaWinF2:
			{
				return enaCheckIndexFemale(2);
			}
			case needCond.enaWinF3:
			{
				return enaCheckIndexFemale(3);
			}
			case needCond.enaSetPC:
			{
				return testPlayerEnaSet();
			}
			case needCond.enaNotPC:
			{
				return !testPlayerEnaSet();
			}
			case needCond.Family:
				{
					// Family needs a Dinner event with at least two loaded actors; Solo needs
					// exactly one.
					if (EventID != ScheduleSystem.EventLabel.Dinner || countActors() < 2)
					{
						return false;
					}
				}
				break;

			case needCond.Solo:
				{
					if (EventID != ScheduleSystem.EventLabel.Dinner || countActors() != 1)
					{
						return false;
					}
				}
				break;

			case needCond.HeadBD:
				{
					if (IsTodayBirthday(ScanHouseLeader) == false)
					{
						return false;
					}
				}
				break;
			case needCond.MateBD:
				{
					if (IsTodayBirthday(ScanHouseHusband) == false)
					{
						return false;
					}
				}
				break;
			case needCond.FamilyBD:
				{
					if (EventID == ScheduleSystem.EventLabel.Dinner)
					{
						var members = scanFamilyMember();
						if (members != null && 0 < members.Count)
						{
							if (0 <= members.FindIndex(b => b.IsBirthday == true))
							{
							}
							else
							{
								return false;
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				break;
			case needCond.HeadFuneral:
				{
					return isTodayFunnel(ScanHouseLeader);
				}
			case needCond.MateFuneral:
				{
					return isTodayFunnel(ScanHouseHusband);
				}
			case needCond.FamilyFuneral:
				{
					return isTodayFunnel(scanFamilyMember());
				}
			case needCond.SelfBD:
				{
					return IsTodayBirthday(tmpTarget.GetHuman);
				}
			case needCond.NotSelfBD:
				{
					return (IsTodayBirthday(tmpTarget.GetHuman) == false);
				}
			case needCond.Funeral:
				{
					return IsTodayFuneralFamily();
				}
			case needCond.NotFuneral:
				{
					return (IsTodayFuneralFamily() == false);
				}
			case needCond.SelfMarry:
				{
					return isTodayMarriage();
				}
			case needCond.NotMarry:
				{
					return (isTodayMarriage() == false);
				}
			case needCond.PcLeader:
				{
					// 条件は常に成立とする
					return true;
				}
			case needCond.PcNotLeader:
				{
					return (WorldData.Companys.Leaders.IsMember(pc) == false);
				}
			case needCond.NewLeaderK:
				{
					return testLeaderGroup(HumanData.Group.Knight);
				}
			case needCond.NewLeaderS:
				{
					return testLeaderGroup(HumanData.Group.Striker);
				}
			case needCond.NewLeaderM:
				{
					return testLeaderGroup(HumanData.Group.Gunner);
				}
			case needCond.NewLeaderF:
				{
					return testLeaderGroup(HumanData.Group.Farmer);
				}
			case needCond.Gikai03:
				{
					// Each council token pairs with a ValueDay: 03 with 2, 11 with 10, 19 with 18
					// and 27 with 26, the same days gikaiVote switches on.
					return testGikaiDay(2);
				}
			case needCond.PcGikai03:
				{
					// PcGikai requires the player to belong to the day's group and be a council
					// member; NotPcGikai requires another group and still requires membership.
					if (testGikaiDay(2) == true && WorldData.PlayerData.Company == HumanData.Group.Knight)
					{
						return WorldData.Companys.Leaders.IsMember(pc);
					}
					return false;
				}
			case needCond.NotPcGikai03:
				{
					if (testGikaiDay(2) == true && WorldData.PlayerData.Company != HumanData.Group.Knight)
					{
						return WorldData.Companys.Leaders.IsMember(pc);
					}
					return false;
				}
			case needCond.Gikai11:
				{
					return testGikaiDay(10);
				}
			case needCond.PcGikai11:
				{
					if (testGikaiDay(10) == true && WorldData.PlayerData.Company == HumanData.Group.Gunner)
					{
						return WorldData.Companys.Leaders.IsMember(pc);
					}
					return false;
				}
			case needCond.NotPcGikai11:
				{
					if (testGikaiDay(10) == true && WorldData.PlayerData.Company != HumanData.Group.Gunner)
					{
						return WorldData.Companys.Leaders.IsMember(pc);
					}
					return false;
				}
			case needCond.Gikai19:
				{
					return testGikaiDay(18);
				}
			case needCond.PcGikai19:
				{
					if (testGikaiDay(18) == true && WorldData.PlayerData.Company == HumanData.Group.Striker)
					{
						return WorldData.Companys.Leaders.IsMember(pc);
					}
					return false;
				}
			case needCond.NotPcGikai19:
				{
					if (testGikaiDay(18) == true && WorldData.PlayerData.Company != HumanData.Group.Striker)
					{
						return WorldData.Companys.Leaders.IsMember(pc);
					}
					return false;
				}
			case needCond.Gikai27:
				{
					return testGikaiDay(26);
				}
			case needCond.PcGikai27:
				{
					if (testGikaiDay(26) == true && WorldData.PlayerData.Company == HumanData.Group.Farmer)
					{
						return WorldData.Companys.Leaders.IsMember(pc);
					}
					return false;
				}
			case needCond.NotPcGikai27:
				{
					if (testGikaiDay(26) == true && WorldData.PlayerData.Company != HumanData.Group.Farmer)
					{
						return WorldData.Companys.Leaders.IsMember(pc);
					}
					return false;
				}
			case needCond.PcVote:
				{
					return WorldData.Companys.Leaders.IsMember(pc);
				}
			case needCond.NotPcVote:
				{
					return (WorldData.Companys.Leaders.IsMember(pc) == false);
				}
			case needCond.VotePcKing:
				{
					if(WorldData.SaveData.TestResolution() == ParliamentaryData.Resolution.KingResolution)
					{

					}
					else
					{
						return false;
					}
					return true;
				}
			case needCond.NextChief:
			{
				return isNextChief();
			}
			case needCond.NotNextChief:
			{
				return (isNextChief() == false);
			}
			case needCond.BeforeDDCupYear:
			{
				return (WorldData.SaveData.Today.IsDDCupBefore == true);
			}
			case needCond.NotBeforeDDCupYear:
			{
				return (WorldData.SaveData.Today.IsDDCupBefore == false);
			}
			case needCond.WePresident:
			{
				return isWePresident();
			}
			case needCond.NotWePresident:
			{
				return (isWePresident() == false);
			}
			case needCond.DDCupYear:
			{
				return (WorldData.SaveData.Today.IsDDCupYear == true);
			}
			case needCond.NotDDCupYear:
			{
				return (WorldData.SaveData.Today.IsDDCupYear == false);
			}
			case needCond.Male:
			{
				// Male and Female require an adult target, Boy and Girl a child.
				HumanData man = tmpTarget.GetHuman;
				return (man.IsAdult == true && man.IsMale == true);
			}
			case needCond.Female:
			{
				HumanData man = tmpTarget.GetHuman;
				return (man.IsAdult == true && man.IsFemale == true);
			}
			case needCond.Boy:
			{
				HumanData man = tmpTarget.GetHuman;
				return (man.IsChild == true && man.IsMale == true);
			}
			case needCond.Girl:
			{
				HumanData man = tmpTarget.GetHuman;
				return (man.IsChild == true && man.IsFemale == true);
			}
			case needCond.VoteGunnerPC:
			{
				// VoteGunnerPC passes when any current gunner member is the player;
				// NotVoteGunnerPC when none is.
				if (0 > WorldData.Companys.Gunners.CurrentMembers.FindIndex(g => g.IsPlayer == true))
				{
					return false;
				}
				break;
			}
			case needCond.NotVoteGunnerPC:
			{
				if (0 <= WorldData.Companys.Gunners.CurrentMembers.FindIndex(g => g.IsPlayer == true))
				{
					return false;
				}
				break;
			}
			case needCond.IsNextChief0:
			{
				return gunCheckNextChief(0);
			}
			case needCond.IsNextChief1:
			{
				return gunCheckNextChief(1);
			}
			case needCond.IsNextChief2:
			{
				return gunCheckNextChief(2);
			}
			case needCond.IsNextChief3:
			{
				return gunCheckNextChief(3);
			}
			case needCond.MaleLeadDate:
			{
				return isDateLeader(ProfileData.SexCode.Male);
			}
			case needCond.FemaleLeadDate:
			{
				return isDateLeader(ProfileData.SexCode.Female);
			}
			case needCond.ExistFarmMVP:
			{
				return isFarmMVP(true);
			}
			case needCond.LackFarmMVP:
			{
				return isFarmMVP(false);
			}
			case needCond.PCisCalled:
			{
				// A farmer player fails PCisCalled while the farmers' leader is the player.
				if(pc.IsFarmer == true && WorldData.Companys.Farmers.IsLeaderPC == true)
				{
					return false;
				}

				if(testPlayersEvent() ==eventPcFlag.called)
				{
					return true;
				}
				return false;
			}
			case needCond.PCisSpectator:
			{
				if(testPlayersEvent() ==eventPcFlag.spectator)
				{
					return true;
				}
				return false;
			}

			case needCond.DragonWin:
				{
					return (WorldData.Companys.DDCup.DragonLose ? false : true);
				}
			case needCond.DragonLose:
				{
					return WorldData.Companys.DDCup.DragonLose;
				}
			case needCond.Act00BD:
				{
					return testBirthdayActor("Actor00");
				}
			case needCond.Act01BD:
				{
					return testBirthdayActor("Actor01");
				}
			case needCond.Act02BD:
				{
					return testBirthdayActor("Actor02");
				}
			case needCond.Act03BD:
				{
					return testBirthdayActor("Actor03");
				}
			case needCond.Act04BD:
				{
					return testBirthdayActor("Actor04");
				}
			case needCond.Act05BD:
				{
					return testBirthdayActor("Actor05");
				}
			case needCond.Act06BD:
				{
					return testBirthdayActor("Actor06");
				}
			case needCond.Act07BD:
				{
					return testBirthdayActor("Actor07");
				}
			case needCond.Act08BD:
				{
					return testBirthdayActor("Actor08");
				}
			case needCond.Act09BD:
				{
					return testBirthdayActor("Actor09");
				}

			}

		return true;
	}



	/// <summary>
	/// True when that numbered actor is a living human whose birthday is today.
	/// </summary>
	private bool testBirthdayActor(string aKey)
		{
		var act = getActors(aKey);
		if(act != null)
		{
			if(act.IsHuman == true)
			{
				HumanData hData = act.GetHuman;
				if(hData != null)
				{
					if(hData.IsLiving == true && hData.IsBirthday == true)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Decided once per event: called if any loaded actor is a living human player, otherwise
	/// spectator.
	/// </summary>
	eventPcFlag testPlayersEvent()
	{

		if(cachePcFlag == eventPcFlag.unknown)
		{
			if(Actor3 != null)
			{
				foreach(EventActor ea in Actor3)
				{
					if(ea != null)
					{
						AnimalData a;
						if((a = ea.AnimalData) != null)
						{
							if(a.IsHuman == true && a.IsLiving == true && a.IsPlayer == true)
							{
								cachePcFlag = eventPcFlag.called;
								return cachePcFlag;
							}
						}
					}
				}
			}

			cachePcFlag = eventPcFlag.spectator;
		}

		return cachePcFlag;
	}

	/// <summary>
	/// With a living ShopMan the flag is returned as is, otherwise inverted, so true asks for an
	/// existing MVP and false for a missing one.
	/// </summary>
	private bool isFarmMVP(bool flag)
	{
		HumanData hData = WorldData.Companys.Farmers.ShopMan;
		if(hData != null)
		{
			if(hData.IsLiving == true)
			{
				return flag;
			}
		}
		return (!flag);
	}

	/// <summary>
	/// シーン実行条件
	/// </summary>
	/// <param name="pc"></param>
	/// <param name="json"></param>
	/// <returns></returns>
	private bool analyzeNeed(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Need) == true)
		{
			HumanData pc = WorldData.PlayerData;
			string need = json[Keys.Need];

			string[] needs = need.Split(',');
			foreach(string n in needs)
			{
				if(getActors(n) != null)
				{
					continue;
				}
				else if (n.Contains("Actor") == true)
				{
					// An Actor token that names no loaded actor fails the whole block.
					return false;
				}
				else if(n.Contains("Lack") == true && n.Length <= 6)
				{
					var actStr = n.Replace("Lack", "Actor");
					AnimalData aniData = getActors(actStr);
					if(aniData != null)
					{
						return false;
					}
					// 指定のActorがいないのでOK
				}
				else
				{
					needCond nc;

					try
					{
						nc = EnumUtility.Parse<needCond>(n);
					}
					catch
					{
						nc = needCond.Unknown;
					}
					
					if(testNeedOne(pc, nc) == false)
					{
						return false;
					}
				}
			}
		}
		return true;	// 条件未定義ならスルー
	}

	/// <summary>
	/// True when the next chief of the target's company is the current leader.
	/// </summary>
	private bool isWePresident()
	{
		HumanData target = tmpTarget.GetHuman;
		if(target != null)
		{
			HumanData next = WorldData.Companys.NextChief(target.Company);
			if(next != null)
			{
				HumanData leader = WorldData.Companys.Leaders.Leader;
				if(leader != null)
				{
					if(next.ManId == leader.ManId)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	private bool isNextChief()
	{
		HumanData target = tmpTarget.GetHuman;
		if(target != null)
		{
			HumanData next = WorldData.Companys.NextChief(target.Company);
			if(next != null && next.ManId == target.ManId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The date leader is HumanOwner2, as passed to Initialyze.
	/// </summary>
	private bool isDateLeader(ProfileData.SexCode sex)
	{
		if(HumanOwner2 != null)
		{
			if (HumanOwner2.Sex == sex)
			{
				return true;
			}
		}
		return false;
	}
	private bool testGikaiDay(int day)
	{
		return (WorldData.SaveData.Today.ValueDay == day);
	}

	private bool testLeaderGroup(HumanData.Group team)
	{
		HumanData newLeader = WorldData.Companys.Leaders.Leader;
		if(newLeader != null)
		{
			if(newLeader.Company == team)
			{
				return true;
			}
		}
		return false;
	}

	private bool testPlayerEnaSet()
	{
		return true;
	}
	/// <summary>
	/// True when the top male member is also the member at index n; enaCheckIndexFemale does the
	/// same for the female list.
	/// </summary>
	private bool enaCheckIndexMale(int n)
	{
		EnaConData.EnaInfo enaTop = WorldData.SaveData.TopEnaMemberMale;
		if(enaTop != null)
		{
			if(enaTop.Human != null)
			{
				HumanData enaOne = WorldData.SaveData.GetEnaMemberMale(n);
				if(enaOne != null)
				{
					if(enaOne.ManId == enaTop.Human.ManId)
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	private bool enaCheckIndexFemale(int n)
	{
		EnaConData.EnaInfo enaTop = WorldData.SaveData.TopEnaMemberFemale;
		if(enaTop != null)
		{
			if(enaTop.Human != null)
			{
				HumanData enaOne = WorldData.SaveData.GetEnaMemberFemale(n);
				if(enaOne != null)
				{
					if(enaOne.ManId == enaTop.Human.ManId)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True when the vote member at index n is the gunners' next chief.
	/// </summary>
	private bool gunCheckNextChief(int n)
	{
		HumanData hData = WorldData.Companys.Gunners.NextChief();
		if(hData != null)
		{
			HumanData member = WorldData.Companys.Gunners.GetVoteMember(n);
			if(member != null)
			{
				if(member.ManId == hData.ManId)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// In DragonBattle2 every executed block hides the dragon before anything else. End takes
	/// precedence over Panel, and Panel over Next; true makes executeScript stop the block.
	/// </summary>
	private bool analyzeEnd(Dictionary<Keys, string> json)
	{
		// ドラゴンバトル後はドラゴンを非表示にする
		if (EventID == ScheduleSystem.EventLabel.DragonBattle2)
		{
			DragonData dData = WorldData.SaveData.DragonData;
			if (dData != null)
			{
				dData.IsHide = true;
				if (dData.IsActive == true)
				{
					AreaController ACnt = AreaController.Instance;
					if (ACnt != null)
					{
						ACnt.EraseAnimalView(dData, false);
					}
				}
				dData.ViewObject = null;
			}
		}

		// イベントを強制的に終了
		if(json.ContainsKey(Keys.End) == true)
		{
			eventEnd(null, null);
			return true;
		}

		// パネル・次のイベントに処理を委ねる
		if(json.ContainsKey(Keys.Panel) == true)
		{
			eventEnd(json[Keys.Panel], null);
			return true;
		}
		if(json.ContainsKey(Keys.Next) == true)
		{
			eventEnd(null, json[Keys.Next]);
			return true;
		}
		return false;
	}


	/// <summary>
	/// カメラアングル（カメラがアクティブ切り替え）
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private bool analyzeCamera(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Camera) == true)
		{
			int i;
			
			i = int.Parse(json[Keys.Camera]);

			if(cameraType < 0)
			{
				cameraType = AreaData.GetEventCameraType(CurrentArea);
			}
			i += cameraType;

			if(i >= 0 && i < Cameras.Length)
			{
				// イベント側で定義されたカメラの変更する
				for (int j = 0; j < Cameras.Length; j++)
				{
					if( Cameras[j] != null)
					{
						if(j == i)
						{
							Cameras[j].enabled = true;
							// Only a real switch resets the look point to three units ahead of the
							// new camera and zeroes the velocities, so the new camera does not
							// swing toward the old look point.
							if(currentCamera != Cameras[j])
							{
						        ExEvent.CalcLookAtPosition(ref Cameras[j]);
								ExEvent.ResetCameraMoveVelocity();
							}
							currentCamera = Cameras[j];

							//シェイク中なら元のカメラ位置に戻しておく
							if(ExEvent.ShakingNow())
							{
								// CurrentCameraNo still names the outgoing camera here, so it is
								// unshaken before the new number is stored.
								ExEvent.NoneShakeCurrentCamera(ref Cameras[ExEvent.CurrentCameraNo]);
							}

							ExEvent.CurrentCameraNo = j;

							//マップアイテムのカメラ再登録
							foreach(var item in AreaController.Instance.GetFieldObjects(WorldData.Tag.MapItem))
							{
								LookAtCamera lc = item.GetComponent<LookAtCamera>();
								if(lc != null)
								{
									lc.SetTarget(currentCamera);
								}
							}

							// ドロップアイテムのカメラ再登録
							foreach(var drop in AreaController.Instance.DropItemsParent.GetComponentsInChildren<ZoneDropItem>())
							{
								if(drop != null)
								{
									drop.LookAtCamera(currentCamera);
								}
							}

							// テーブルのカメラ再登録
							foreach(var table in AreaController.Instance.GetFieldObjects(WorldData.Tag.Table))
							{
								ZoneTable zone = table.GetComponent<ZoneTable>();
								if(zone != null)
								{
									zone.LookAtCamera(currentCamera);
								}
							}
						}
						else
						{
							//カメラ移動中なら移動先に配置する
							if(ExEvent.cameraMoving.Count <= Cameras.Length)
							{
								// A camera switched away from in mid-glide is put straight on its
								// end position.
								if(ExEvent.cameraMoving[j] == true)
								{
									Cameras[j].transform.position = ExEvent.endCameraPosition[j];
									ExEvent.cameraMoving[j] = false;
								}
							}
							Cameras[j].enabled = false;
						}
					}
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 人間　会話
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private bool analyzeSpeak(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Speak) == true)
		{
			string talk = json[Keys.Speak];
			if(string.IsNullOrEmpty(talk))
				return false;

			if(EventID == ScheduleSystem.EventLabel.Dinner)
			{
				// ディナーイベントのみ、台詞に特殊な変換が行われます
				if(msgDinner == null)
				{
					msgDinner = new DinnerMessage(this);
				}

				if(msgDinner != null)
				{
					talk = msgDinner.Convert(tmpTarget.GetHuman, talk);
					if(string.IsNullOrEmpty(talk)) return false;
				}
			}

			talk = EventMessage.Convert(talk, tmpTarget, this);
			if(string.IsNullOrEmpty(talk))
				return false;

			string name = null;
			if(json.ContainsKey(Keys.Target) == true)
			{
				string face = json[Keys.Target];
				// No Target, or a Target of System, shows the line without a speaker name;
				// otherwise the target's long name is used, or the animal's name.
				if (face != Vals.System.ToString())
				{
					var man = tmpTarget.GetHuman;
					name = man != null ? man.AutoNameLong : tmpTarget.Name;
				}
			}
			setEventMessage(name, talk);
		}
		return true;
	}

	/// <summary>
	/// BGM処理
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private bool analyzeBGM(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.BGM) == true)
		{
			AreaData.EventBGM = json[Keys.BGM];
			return true;
		}
		return false;
	}

	/// <summary>
	/// SE処理
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private bool analyzeSE(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.SE) == true)
		{
			GameSystem.Instance.AudioManager.PlaySE(json[Keys.SE]);
			return true;
		}
		return false;
	}

	/// <summary>
	/// 無効にするシーンの登録
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private bool analyzeDisable(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Disable) == true)
		{
			addDisableScene(json[Keys.Disable]);
			return true;
		}
		return false;
	}

	/// <summary>
	/// アニメーションの開始
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private bool analyzePlay(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Play) == true)
		{
			playScene(json[Keys.Play]);
			return true;
		}
		return false;
	}

	/// <summary>
	/// エフェクト演出・描写情報
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private bool analyzeEffect(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Effect) == true)
		{
			string effect = json[Keys.Effect];

			EffectVal eVal = EnumUtility.Parse<EffectVal>(effect);
			switch(eVal)
			{
			case EffectVal.BlackIn:
				GameSystem.Instance.BegFadeIn(1f, GameSystem.FadeColor.FadeBlack);
				break;
			case EffectVal.BlackOut:
				GameSystem.Instance.BegFadeOut(1f, GameSystem.FadeColor.FadeBlack);
				break;
			case EffectVal.WhiteIn:
				GameSystem.Instance.BegFadeIn(1f, GameSystem.FadeColor.FadeWhite);
				break;
			case EffectVal.WhiteOut:
				GameSystem.Instance.BegFadeOut(1f, GameSystem.FadeColor.FadeWhite);
				break;
			case EffectVal.Thunder:
				GameSystem.Instance.BegFadeIn(0.1f, GameSystem.FadeColor.FadeWhite);
				break;
			case EffectVal.Confetti:
				startConfetti();
				break;
			
			// NGUI制御ブラックアウト
			case EffectVal.BlackInNGUI:
				eventPanel.RecoverFade(1.0f);
				break;
			case EffectVal.BlackOutNGUI:
				eventPanel.BlackOut();
				break;
			// NGUI制御ホワイトアウト
			case EffectVal.WhiteInNGUI:
				eventPanel.RecoverFade(1.0f);
				break;
			case EffectVal.WhiteOutNGUI:
				eventPanel.WhiteOut();
				break;

			// エモーション・エフェクト
			case EffectVal.Emotion_1:
			case EffectVal.Emotion_2:
			case EffectVal.Emotion_3:
			case EffectVal.Emotion_4:
			case EffectVal.Emotion_5:
			case EffectVal.Emotion_6:
			case EffectVal.Emotion_7:
			case EffectVal.Emotion_8:
			case EffectVal.Emotion_9:
			case EffectVal.Emotion_10:
			case EffectVal.Emotion_11:
			case EffectVal.Emotion_12:
			case EffectVal.Emotion_13:
				List<EventActor> acts = getTargetActor(json);
				if (acts != null && 0 < acts.Count)
				{
					foreach (EventActor act in acts)
					{
						act.AddEmotionEffect(effect, true);
					}
				}
				break;

			default:
				break;
			}

		}

		return false;
	}

	EventPanel	refEventPanel = null;


	/// <summary>
	/// EventPanelの特定情報を取得する処理はここにまとめる
	/// イベント読み込みの時系列により、EventPanelが未生成の可能性がある
	/// </summary>
	private EventPanel eventPanel
	{
		get
		{
			// EventPanel取得
			if(refEventPanel == null)
			{
				var amgr = AbstractRoot.Find();
				if(amgr != null)
				{
					var ogj = amgr.gameObject.transform.Find("EventPanel(Clone)");
					if(ogj != null)
					{
						refEventPanel = ogj.gameObject.GetComponent<EventPanel>();
					}
				}
			}
			return refEventPanel;
		}
	}

	private void setEventMessage(string title, string message)
	{
		if(eventPanel != null)
		{
			eventPanel.SetMessage(title, message);
		}
	}

	private void removeEventMessage()
	{
		if(eventPanel != null)
		{
			eventPanel.RemoveMessage();
		}
	}


	/// <summary>
	/// Parenting the effect to the event root destroys it together with the event.
	/// </summary>
	private void startConfetti()
	{
		var effect = Effect.Create("confetti", 14, null);
		if(effect != null)
		{
			effect.transform.parent = this.gameObject.transform;
		}
		else
		{
			// Not Found...
		}
	}

	/// <summary>
	/// 配列の中で、prefab情報をもつアクターを選別する
	/// </summary>
	private List<EventActor> allActors
	{
		get
		{
			List<EventActor> list = new List<EventActor>();
			if(Actor3 != null && 0 < Actor3.Length)
			{
				foreach(EventActor act in Actor3)
				{
					if(act != null && act.AnimalData != null)
					{
						list.Add(act);
					}
				}
			}
			return list;
		}
	}

	/// <summary>
	/// 表情演出
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private bool analyzeFace(Dictionary<Keys, string> json)
	{
		String face = getMotionName(json, false, true);
		int no = 0;
		if(!string.IsNullOrEmpty(face)) {
			try {
				no = int.Parse(face);
				if(no <= 0) {
					no = 0;
				}
			} catch {
				no = 0;
			}
		}
		if (no == 0 && json.ContainsKey(Keys.Face) == true)
		{
			face = json[Keys.Face];
			if(!string.IsNullOrEmpty(face)) {
				try {
					no = int.Parse(face);
				} catch {
					no = 0;
				}
			}
		}
		if(no != 0) {
			List<EventActor> acts = getTargetActor(json);
			if(acts != null && 0 < acts.Count) {
				foreach(EventActor act in acts) {
					AnimalData ani = act.AnimalData;
					// 動物の顔は画像が１つしかないので、人間のみ表情を変える
					if(ani != null && ani.IsHuman == true) {
						act.ChangeFaceparts(no);
					}
				}
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// Returns false only when a vote hands over to the vote panel through eventEnd; pause turns
	/// the block into a key wait. chainskip is handled by analyzeFunctionChainskip and has no case
	/// here.
	/// </summary>
	private bool analyzeFunction(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Function) == true)
		{
			funcCond fun = EnumUtility.Parse<funcCond>(json[Keys.Function]);
			switch(fun)
			{
			case funcCond.fishPrize:
				// 釣り大会で勝者決定、そして賞品入手
				WorldData.Companys.FishCompe.Prize();
				return true;
			case funcCond.kill:
				if(WorldData.SaveData.TomorrowDead != null)
				{
					return true;
				}
				break;
			case funcCond.inheritTemple:
				funcInheritTemple();
				break;
			case funcCond.coronation:
				WorldData.SaveData.KingData.CompleteCoronation();
				reloadActor01(true, false);
				break;
			case funcCond.inheritStriker:
				funcInheritStriker();
				break;
			case funcCond.enaCongraturations:
				WorldData.SaveData.EnaCongraturations();
				break;
			case funcCond.born:
				bornOut();
				break;
			case funcCond.silentBattle:
				WorldData.Companys.Matches.UpdateMatch(EventID, false);
				break;
			case funcCond.vote:
				return gikaiVote();
			case funcCond.pause:
				condition = waitCond.key;
				break;

			}
		}
		return true;
	}


	/**
	 * モーション
	 **/
	private static string keyMotionSitdownEat
	{
		get { return "sitdown_eat"; }
	}

	/// <summary>
	/// モーション名を取得する
	/// ・モーション名には暗黙の内に$置換が行われます
	/// </summary>
	/// <param name="json"></param>
	/// <param name="isMotion"></param>
	/// <returns></returns>
	private string getMotionName(Dictionary<Keys, string> json, bool isMotion, bool isFace)
	{
		if(json.ContainsKey(Keys.Motion) == true)
		{
			string motion = json[Keys.Motion];
			if(string.IsNullOrEmpty(motion) == false)
			{
				if(isFace && motion.IndexOf("$")<0)
				{
					return null;
				}

				HumanData pc = HumanOwner1;
				HumanData sv = HumanOwner2;
				AnimalData tg = tmpTarget;

				// 対象がイベント主の片方なら、相手側を対象人物とする
				if(pc != null && sv != null)
				{
					if(pc.AnimalId == tmpTarget.AnimalId)
					{
						tg = sv;
					}
					else if(sv.AnimalId == tmpTarget.AnimalId)
					{
						tg = pc;
					}
				}

				return ConvertMessage.Convert(motion, tmpTarget, tg, isMotion, isFace);
			}
		}
		return null;
	}

	/// <summary>
	/// Motion is "name[,begin[,engine]]". Example: "walking,true,false" sets begin and clears
	/// engine. With begin, PlayMotion receives the animal's WeaponLayer; without it, layer -1.
	/// </summary>
	private bool analyzeMotion(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Motion) == true)
		{
			string motion = getMotionName(json, true, false);
			bool begin = false;
			bool engine = true;
			if(!string.IsNullOrEmpty(motion))
			{
				string[] m = motion.Split(',');
				if(2 <= m.Length)
				{
					motion = m[0];
					if(m[1].CompareTo("true") == 0)
					{
						begin = true;
					}
					if (3 <= m.Length && m[2].CompareTo("false") == 0)
					{
						engine = false;
					}
				}
			}

			if(!string.IsNullOrEmpty(motion))
			{
				List<EventActor> acts = getTargetActor(json);
				if(acts != null && 0 < acts.Count)
				{
					foreach(EventActor act in acts)
					{
						AnimalData ani = act.AnimalData;
						if(ani != null)
						{
							if (begin == true)
							{
								// Locomotion names set the Animator flags and play "stand" or
								// "dodge" as the base motion; other names clear the flags for
								// humans, or walking and guard for dragons, and play the name
								// itself.
								switch (motion)
								{
									case "walking":
										act.SetAnimatorParam("walking", true);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", false);
										act.SetAnimatorParam("guard", false);
										act.SetAnimatorParam("swimming", false);
										act.PlayMotion("stand", ani.WeaponLayer, engine);
										break;
									case "running":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("running", true);
										act.SetAnimatorParam("battle", false);
										act.SetAnimatorParam("guard", false);
										act.SetAnimatorParam("swimming", false);
										act.PlayMotion("stand", ani.WeaponLayer, engine);
										break;
									case "swim":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("swimming", true);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", false);
										act.SetAnimatorParam("guard", false);
										act.PlayMotion("stand", ani.WeaponLayer, engine);
										break;
									case "swimming":
										act.SetAnimatorParam("walking", true);
										act.SetAnimatorParam("swimming", true);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", false);
										act.SetAnimatorParam("guard", false);
										act.PlayMotion("stand", ani.WeaponLayer, engine);
										break;
									case "battle":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", true);
										act.SetAnimatorParam("guard", false);
										act.SetAnimatorParam("swimming", false);
										act.PlayMotion("stand", ani.WeaponLayer, engine);
										break;
									case "guard":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", true);
										act.SetAnimatorParam("guard", true);
										act.SetAnimatorParam("swimming", false);
										act.PlayMotion("stand", ani.WeaponLayer, engine);
										break;
									case "dodge":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("guard", false);
										act.SetAnimatorParam("battle", true);
										act.SetAnimatorParam("swimming", false);
										act.PlayMotion("dodge", ani.WeaponLayer, engine);
										break;
									case "dodgeGuard":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", true);
										act.SetAnimatorParam("guard", true);
										act.SetAnimatorParam("swimming", false);
										act.PlayMotion("dodge", ani.WeaponLayer, engine);
										break;
									case "stand":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", false);
										act.SetAnimatorParam("guard", false);
										act.SetAnimatorParam("swimming", false);
										act.PlayMotion("stand", ani.WeaponLayer, engine);
										break;
									default:
										if (act.AnimalData.IsHuman)
										{
											act.SetAnimatorParam("walking", false);
											act.SetAnimatorParam("running", false);
											act.SetAnimatorParam("battle", false);
											act.SetAnimatorParam("guard", false);
											act.SetAnimatorParam("swimming", false);
										}
										else if (act.AnimalData.IsDragon)
										{
											act.SetAnimatorParam("walking", false);
											act.SetAnimatorParam("guard", false);
										}
										else
										{ }
										act.PlayMotion(motion, ani.WeaponLayer, engine);
										break;
								}
							}
							else
							{
									switch (motion)
									{
										case "walking":
										act.SetAnimatorParam("walking", true);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", false);
										act.SetAnimatorParam("guard", false);
										act.SetAnimatorParam("swimming", false);
										act.PlayMotion("stand", -1, engine);
											break;
										case "running":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("running", true);
										act.SetAnimatorParam("battle", false);
										act.SetAnimatorParam("guard", false);
										act.SetAnimatorParam("swimming", false);
										act.PlayMotion("stand", -1, engine);
											break;
										case "swim":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("swimming", true);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", false);
										act.SetAnimatorParam("guard", false);
										act.PlayMotion("stand", -1, engine);
											break;
										case "swimming":
										act.SetAnimatorParam("walking", true);
										act.SetAnimatorParam("swimming", true);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", false);
										act.SetAnimatorParam("guard", false);
										act.PlayMotion("stand", -1, engine);
											break;
										// Without begin, battle and guard only set Animator flags
										// and play no motion.
										case "battle":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", true);
										act.SetAnimatorParam("guard", false);
										act.SetAnimatorParam("swimming", false);
											break;
										case "guard":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", true);
										act.SetAnimatorParam("guard", true);
										act.SetAnimatorParam("swimming", false);
											break;
										case "dodge":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("guard", false);
										act.SetAnimatorParam("battle", true);
										act.SetAnimatorParam("swimming", false);
										act.PlayMotion("dodge", -1, engine);
											break;
										case "dodgeGuard":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", true);
										act.SetAnimatorParam("guard", true);
										act.SetAnimatorParam("swimming", false);
										act.PlayMotion("dodge", -1, engine);
											break;
										case "stand":
										act.SetAnimatorParam("walking", false);
										act.SetAnimatorParam("running", false);
										act.SetAnimatorParam("battle", false);
										act.SetAnimatorParam("guard", false);
										act.SetAnimatorParam("swimming", false);
										act.PlayMotion("stand", -1, engine);
											break;
										default:
											if (act.AnimalData.IsHuman)
											{
											act.SetAnimatorParam("walking", false);
											act.SetAnimatorParam("running", false);
											act.SetAnimatorParam("battle", false);
											act.SetAnimatorParam("guard", false);
											act.SetAnimatorParam("swimming", false);
											}
											else if (act.AnimalData.IsDragon)
											{
											act.SetAnimatorParam("walking", false);
											act.SetAnimatorParam("guard", false);
											}
											else
											{ }
										act.PlayMotion(motion, -1, engine);
											break;
									}
							}

							// sitdown_eat also makes the diner eat the item on its registered
							// table, if the table still holds one.
							if(motion == keyMotionSitdownEat && listFoodTables != null)
							{
								// 対象は座りながら食事をする
								HumanData man = ani.GetHuman;
								if(man != null)
								{
									if(listFoodTables.ContainsKey(man.ManId) == true)
									{
										ZoneTable table = listFoodTables[man.ManId];
										if(table != null && table.Info != null)
										{
											if(table.Info.Item.IsExist == true)
											{
												man.EatItem(table.Info.Item.Item);
											}
										}
									}
								}
							}

						}
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// 対象のアクターを取得する
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private List<EventActor> getTargetActor(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Target) == true)
		{
			string target = json[Keys.Target];
			if(target == Vals.System.ToString())
			{
		    }
		    else
		    {
				EventActor actRet = findViewActorObject(target);
				if (actRet != null)
				{
					List<EventActor> list = new List<EventActor>();
					list.Add(actRet);
					return list;
				}
			}
		}
		else
		{
			return allActors;
		}
		return null;
	}

	/// <summary>
	/// 手持ちアイテムの設定。部位はAnimalModel側で定義されています
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private bool analyzeHand(Dictionary<Keys, string> json)
	{
		AnimalModel.Region region = AnimalModel.Region.RightHand;
		List<EventActor> acts = null;
		GameObject ent = null;
		bool weapon = false;
		bool left = false;

		if (json.ContainsKey(Keys.RightHand))
		{
			region = AnimalModel.Region.RightHand;
			acts = getTargetActor(json);
			if (acts != null && 0 < acts.Count)
			{
				weapon = (json[Keys.RightHand] == "Rightweapon") ? true : false;
				if (!weapon)
				{
					ent = ResourceLoad.HandItem(json[Keys.RightHand]);
				}
			}
		}
		else if (json.ContainsKey(Keys.LeftHand))
		{
			region = AnimalModel.Region.LeftHand;
			acts = getTargetActor(json);
			if (acts != null && 0 < acts.Count)
			{
				left = (json[Keys.LeftHand] == "Leftweapon") ? true : false;
				if (!left)
				{
					ent = ResourceLoad.HandItem(json[Keys.LeftHand]);
				}
			}
		}
		else if (json.ContainsKey(Keys.FreeHand))
		{
			string purpose = json[Keys.FreeHand];
			if (!string.IsNullOrEmpty(purpose))
			{
				region = EnumUtility.Parse<AnimalModel.Region>(purpose);
				acts = getTargetActor(json);
			}
		}

		if (acts != null && 0 < acts.Count)
		{
			foreach (EventActor act in acts)
			{
				if (ent != null)
				{
					// 何かプレハブが設定されているなら、それを設定
					act.AddRegionModel(region, ent);
				}
				else if (weapon || left)
				{
					// Rightweapon / Leftweaponから呼ばれた場合は装備中の武器モデルを持たせる
					{
						AnimalData aniData = act.AnimalData;
						if (aniData != null)
						{
							WeaponData weaponData = aniData.Weapon;
							// A WeaponId of 0 means no weapon, so nothing is attached.
							if (weaponData.WeaponId != 0)
							{
								string model = null;
								if (left)
								{
									model = weaponData.EventLeftModelName;
								}
								else if (weapon)
								{
									model = weaponData.EventRightModelName;
								}

								if (!string.IsNullOrEmpty(model))
								{
									act.AddWeaponModel(region, model);
								}
							}
						}
					}
				}
				else
				{
					act.RemoveRegionModel(region);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Chooses an item, puts it on the table unless something is already there, and registers the
	/// table for the diner. Drink events on harvest day give drinks; otherwise table food from hand
	/// or bag is preferred, falling back to a default food.
	/// </summary>
	private void putFoodOnTable(HumanData man, ZoneTable zone)
	{
		if(man != null && zone != null)
		{
			ItemData data;
			if (EventID == ScheduleSystem.EventLabel.Drink || EventID == ScheduleSystem.EventLabel.Drink2 || EventID == ScheduleSystem.EventLabel.LoverDate03)
			{
				// 飲み会イベント専用の処理
				data = ItemData.None;

				if (WorldData.SaveData.Today.IsHarvestDay)
				{
					// エール・ブドウジュース等は、大宴会の場合と平時で配布アイテムが変わる

					if (WorldData.SaveData.IsWorkBudget)
					{
						if (man.IsAdult)
						{
							data = new ItemData(1902, 1);	// （大宴会イベント）エール
						}
						else if (man.IsChild)
						{
							data = new ItemData(1903, 1);	// （大宴会イベント）ブドウジュース
						}
					}
					else
					{
						if (man.IsAdult)
						{
							data = new ItemData(1900, 1);	// （平時イベント）エール
						}
						else if (man.IsChild)
						{
							data = new ItemData(1901, 1);	// （平時イベント）ブドウジュース
						}
					}

					// When no drink applies, data stays None and the default-food branch below
					// supplies food instead.
					if(data.IsExist)	// 登場対象になっている村人に飲み物を持たせる
					{
						man.AddItem(data);
					}
				}
			}
			else if (EventID == ScheduleSystem.EventLabel.PlayFriend)
			{
				data = ItemData.None;
			}
			else
			{
				// 人間の片手に食料を持っているとき、そのアイテムを優先する
				data = man.HandItem;
				if (data.IsExist && data.IsTableFood)
				{
					// 何もしない
				}
				else
				{
					// テーブルに乗せられるアイテムを条件に探索する
					data = man.FindBagItem(f => f.Count > 0 && f.IsTableFood);
				}

				if (data.IsExist)
				{	// 年齢に合わない食事なら、条件に沿ったものを探す
					if (man.IsAdult)
					{
						// Food unsuitable for the diner's age is replaced by a suitable bag item,
						// or by None, which leads to the default food below.
						if (!data.Item.TestFlag(MasterItem.Flags.Adult))
						{
							// 大人用のアイテムを探す
							data = man.FindBagItem(f => f.Count > 0 && f.IsTableFood &&
								f.Item.TestFlag(MasterItem.Flags.Adult));
						}
					}
					else
					{
						if (!data.Item.TestFlag(MasterItem.Flags.Child))
						{
							// 子供用のアイテムを探す
							data = man.FindBagItem(f => f.Count > 0 && f.IsTableFood &&
								f.Item.TestFlag(MasterItem.Flags.Child));
						}
					}
				}
			}

			// 食べ物を持っていなかったらあげる
			if (!data.IsExist)
			{
				if(EventID == ScheduleSystem.EventLabel.School)
				{
					// 学校イベントでは給食を用意する
					data = new ItemData(1710u, 1);
				}
				else
				{
					data = new ItemData(ItemLabel.DefaultFood[UnityEngine.Random.Range(0, ItemLabel.DefaultFood.Length)], 1);
				}
				man.AddItem(data);
			}

			if(data.IsExist == true)
			{
				// キャラクターの目の前にアイテムを置く
				if(WorldData.DropData.IsPutFood(zone.ItemPoint))
				{
					// 既に置かれているなら何もしない
				}
				else 
				{
					// 給食リストに登録（アイテム配置が成功のものだけ）
					if(EventID == ScheduleSystem.EventLabel.School)
					{
						WorldData.Companys.School.AppendLunchList(man.ManId, data.Id);
					}

					zone.Info = WorldData.DropData.Drop(man, zone.ItemPoint, data.Id, DropData.Kind.Food);
					man.RemoveHandItem(true);
				}

				if(listFoodTables == null)
				{
					listFoodTables = new Dictionary<uint, ZoneTable>();
				}

				// ヒトと料理をZone管理にする
				listFoodTables[man.ManId] = zone;

				// 食べ物ならテーブル上のカメラを登録する
				if(currentCamera != null)
				{
					zone.LookAtCamera(currentCamera);
				}
			}
		}
	}

	/// <summary>
	/// アイテムをテーブルZone上に配置する
	/// </summary>
	/// <param name="args"></param>
	/// <returns></returns>
	private bool analyzeZoneTable(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.ZoneTable) == true)
		{
			string zoneName = json[Keys.ZoneTable];
			if(string.IsNullOrEmpty(zoneName) == false)
			{
				// エリア内Mapデータを取得する
				GameObject area = GameObject.FindGameObjectWithTag(WorldData.Tag.Field.ToString());

				// テーブルを探す条件・値
				GameObject[] targetTables;
				targetTables = GameObject.FindGameObjectsWithTag(WorldData.Tag.Table.ToString());
				if(area != null && targetTables != null && targetTables.Length>0)
				{
					foreach(Transform st in area.transform)
					{
						if (st.gameObject.name == zoneName)
						{
							foreach(GameObject line in targetTables)
							{
								// ゾーンと同じ座標のテーブルを探す
								if(line.transform.position.x == st.position.x)
								{
									if(line.transform.position.y == st.position.y)
									{
										if(line.transform.position.z == st.position.z)
										{
											//物体のゾーンテーブルデータを取得し、設置試行
											putFoodOnTable(tmpTarget.GetHuman, line.GetComponent<ZoneTable>());
											return true;
										}
									}
								}
							}
							break;
						}
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Returns false only after eventEnd has opened the vote panel; NPC votes are cast here and the
	/// block continues.
	/// </summary>
	private bool gikaiVote()
	{
		HumanData player = WorldData.PlayerData;
		switch(EventID)
		{
		case ScheduleSystem.EventLabel.Assembly:
		{
				HumanData ginEntry;
				// Each council day selects the member for the group voting that day.
				switch(WorldData.SaveData.Today.ValueDay)
				{
				case 2:
					ginEntry = WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Knight);
					break;
				case 10:
					ginEntry = WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Gunner);
					break;
				case 18:
					ginEntry = WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Striker);
					break;
				case 26:
					ginEntry = WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Farmer);
					break;
				default:
					ginEntry = null;
					break;
				}

				if(ginEntry != null)
				{
					if(ginEntry.IsPlayer == true)
					{
						// プレイヤーなら投票パネルへ
						eventEnd("vote", null);
						return false;
					}
					else
					{
						WorldData.SaveData.SelectPolicy(ginEntry, false);
					}
				}
			}
			break;
		case ScheduleSystem.EventLabel.AssemblyPartB:
			{
				if (WorldData.Companys.Leaders.IsMember(player) == true)
				{
					eventEnd("vote", null);
					return false;
				}

				// NPC議員の投票を行う
				WorldData.SaveData.SetApprovalOrDisapprovalAutoNPC();
				ParliamentaryData.Resolution resol = WorldData.SaveData.TestResolution();
			}
			break;
		case ScheduleSystem.EventLabel.AssemblyPartC:
			// 王の決議がされている場合
			if(WorldData.SaveData.TestResolution() == ParliamentaryData.Resolution.KingResolution)
			{
				if (player.IsKing)
				{
					// PC「王」なら投票パネルへ
					eventEnd("vote", null);
					return false;
				}

				HumanData king = WorldData.SaveData.KingData.Data;
				if(king != null)
				{
					// 王の票を設定
					WorldData.SaveData.KingSelectPolicy(king);

					// 議論を確定する
					WorldData.SaveData.FinalizeDiscussion();
				}
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// 赤ん坊が産まれた後の処理
	/// </summary>
	private void bornOut()
	{
		// 既に処理が終わっている場合、何もしない
		if(flagAlreadyBorn == true)
		{
			return;
		}
		flagAlreadyBorn = true;

		ManID tday = WorldData.SaveData.TodayBorn;
		if(tday != null && tday.Data != null)
		{
			// 赤ちゃんの取得
			List<HumanData> get = tday.Data.GetTodayBabys(true);
			if(get != null)
			{
				foreach(HumanData baby in get)
				{
					// 赤ちゃんとして初期化する
					baby.ChangeToBaby();
				}
			}
		}
	}

	/// <summary>
	/// 住職交代処理
	/// </summary>
	private void funcInheritTemple()
	{
		var next = getActors("Actor00");
		var prev = getActors("Actor01");
		if(next != null && prev != null && next.AnimalId != prev.AnimalId)
		{
			WorldData.Companys.Temples.ChangeNextGeneration(next.GetHuman, prev.GetHuman);
			reloadActor01(true, true);
		}
	}

	/// <summary>
	/// Reloads the models of Actor00 and Actor01 as requested, skipping actors that are not loaded.
	/// </summary>
	private void reloadActor01(bool a0, bool a1)
	{
		EventActor act;
		if (a0 == true)
		{
			if ((act = findViewActorObject("Actor00")) != null)
			{
				act.ReloadModel();
			}
		}
		if (a1 == true)
		{
			if ((act = findViewActorObject("Actor01")) != null)
			{
				act.ReloadModel();
			}
		}
	}

	private void funcInheritStriker()
	{
		var next = getActors("Actor00");
		var prev = getActors("Actor01");
		if(next != null && prev != null && next.AnimalId != prev.AnimalId)
		{
			WorldData.Companys.Strikers.Inherit(next.GetHuman, prev.GetHuman);
			reloadActor01(true, true);
		}
	}

	/// <summary>
	/// 読み込んだスクリプトの処理開始
	/// </summary>
	/// <param name="json"></param>
	/// <returns>次のブロックまでの待機秒数</returns>
	private float	executeScript(Dictionary<Keys, string> json)
	{
		// 処理実行に必要なTargetを先に引き当てる
		string target = null;
		if(json.ContainsKey(Keys.Target) == true)
		{
			target = json[Keys.Target];
			if(target == Vals.System.ToString())
			{
				this.tmpTarget = WorldData.PlayerData;
			}
			else
			{
				this.tmpTarget = getActors(target);
			}
		}
		else
		{
			target = Vals.System.ToString();
			this.tmpTarget = WorldData.PlayerData;
		}

		if (GameSystem.Instance.IsDebugMode == true)
		{
			DebugErrorMes = string.Empty;
			DebugEventBlock = string.Empty;
			DebugEventBlock   +=    string.Format("Block：{0}\n", blockValue[nowBlockNo]);	// ブロック表示
			nowBlockNo++;

			foreach (var temp in json)
			{
				DebugEventBlock += string.Format("【{0}】：{1}\n", temp.Key, temp.Value);	// ブロック表示
			}
		}

		//取得した対象情報が存在して、条件がすべて合致した場合、すべての解析を行います
		if(this.tmpTarget != null && analyzeScene(json) && analyzeNeed(json))
		{
			// 条件によってイベントの強制終了・次の呼出処理
			if(analyzeEnd(json))
			{
				// 0.01 rather than 0 makes Update's loop stop after eventEnd.
				return 0.01f;
			}

			// アクター・カメラ移動系
			analyzeMode(json);
			// シーン再生
			analyzePlay(json);		 // 再生
			sceneStopCheck();
			analyzeFunctionChainskip(json);

			if (analyzeSpeak(json))	// 発言は通してほしい
			{
				// システム処理
				if(!analyzeFunction(json)) {
					return 0.01f;
				}

				// 識別・属性系
				analyzeCamera(json);	// カメラ
				analyzeBGM(json);		// BGM
				analyzeSE(json);		// SE
				analyzeDisable(json);	// 無効シーン登録
				analyzeEffect(json);	// 画面演出
				analyzeFace(json);		// 顔表情
				analyzeMotion(json);	// モーション
				analyzeHand(json);		// 手持ちアイテム
				analyzeZoneTable(json);	// テーブルにアイテムを配置する

				// ブロック継続時間を取得
				if(json.ContainsKey(Keys.Wait) == true)
				{
					float wait;
					string val = json[Keys.Wait];

					try
					{
						wait = float.Parse(val);

						// キー待ち中でなければ条件を解除する
						if(condition != waitCond.key)
						{
							// A numeric Wait cancels any pending wait condition except a key wait;
							// a key wait with 0 becomes 0.0001 so Update stops reading blocks and
							// waits for the tap.
							condition = waitCond.none;
						}
						// 0秒の時は最小の待機時間として処理させる
						else if(wait == 0)
						{
							wait = 0.0001f;
						}
					}
					catch
					{
						// A non-numeric Wait names a waitCond and gets a 180-second wait. Example:
						// "scene" waits for the clip in the block's Scene field, or the current
						// one.
						wait = 180f;
						condition = EnumUtility.Parse<waitCond>(val);
						if(condition == waitCond.scene)
						{
							if(json.ContainsKey(Keys.Scene) == true)
							{
								waitScene = json[Keys.Scene];
							}
							else
							{
								waitScene = currentScene;
							}
						}
						else if(condition == waitCond.fadein || condition == waitCond.fadeout)
						{
							// While an NGUI fade runs, fade waits switch to waiting for that fade.
							if(eventPanel != null && eventPanel.IsFadeNGUI == true)
							{
								condition = waitCond.fadeNGUI;
							}
						}
					}
					return wait;
				}
			}
		}
		return 0f;
	}

	/// <summary>
	/// シーン再生強制中止処理
	/// </summary>
	/// <param name="cancel"></param>
	private void addDisableScene(string cancel)
	{
		if(disableScenes == null)
		{
			disableScenes = new List<string>();
		}

		if(disableScenes.FindIndex(d => d == cancel) < 0)
		{
			disableScenes.Add(cancel);
			disableScenes.Sort((x, y) => string.Compare(x, y));
		}
	}

	/// <summary>
	/// 中止されているシーンか判定する
	/// </summary>
	/// <param name="scene"></param>
	/// <returns></returns>
	private bool testDisableScene(string scene)
	{
		if(disableScenes != null && disableScenes.FindIndex(d => d == scene) >= 0)
		{
			return true;
		}
		return false;
	}


	/// <summary>
	/// 文章送り用のタップ判定
	/// </summary>
	/// <returns></returns>
	private bool testTouch()
	{
		return eventPanel != null && eventPanel.IsTap;
	}


	/// <summary>
	/// アニメーションイベントをEventActorから受け取る
	/// </summary>
	/// <param name="event"></param>
	/// <param name="param"></param>
	/// <param name="state"></param>
	public void OnAnimationEvent(EventActor ea, EventAnimatorListener.EventAnimationType eType, string param, string curMotion)
	{
		if(ea != null && ea.AnimalData != null)
		{
			switch(eType)
			{
			case EventAnimatorListener.EventAnimationType.EndAction:
				if(curMotion == EventData.keyMotionSitdownEat)
				{
					bool ate = false;
					bool drink = false;
					switch(EventID)
					{
					case ScheduleSystem.EventLabel.School:
						ate = true;
						break;
					case ScheduleSystem.EventLabel.LoverDate03:
					case ScheduleSystem.EventLabel.Drink:
					case ScheduleSystem.EventLabel.Drink2:
						if(ea.AnimalData.IsHuman == true && ea.AnimalData.GetHuman.CurrentFortune == null && AreaData.CurrentAreaType == AreaData.AreaType.Pub && WorldData.SaveData.Today.IsHarvestDay == true)
						{
							drink = true;
						}
						break;
					}

					if(ate || drink)
					{
						if(ea.AnimalData.IsHuman == true && listFoodTables != null && listFoodTables.ContainsKey(ea.AnimalData.AnimalId) == true)
						{
							ZoneTable zone = listFoodTables[ea.AnimalData.AnimalId];
							if(zone != null && zone.Info != null)
							{
								if(ate)
								{
									WorldData.DropData.FoodEat(ea.AnimalData.GetHuman, zone.Info.Point);
									zone.Info = null;
								}
								else if(drink)
								{
									zone.StartFortune(ea.AnimalData.GetHuman, false);
								}
							}
						}
					}
				}
				break;
			case EventAnimatorListener.EventAnimationType.PlaySE:
				break;
			}
		}
	}

	/// <summary>
	/// アクター・カメラ移動系TransformMode切り替え
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private bool analyzeMode(Dictionary<Keys, string> json)
	{
		if (json.ContainsKey(Keys.Mode) == true)
		{
			string mode = json[Keys.Mode];
			string eFix = string.Empty;

			string[] m = mode.Split(',');
			if(2 <= m.Length) {
				eFix = m[1];
			}

			switch (m[0])
			{
				//アクター系の処理
				case "ActorOn":
					{
						// getGoalActor also stores a marker name in ExEvent as it resolves the
						// Goal actor.
						var temp = getGoalActor(json);
						if(temp != null && 0 < temp.Count) 
						{
							foreach(var t in temp)
							{
								t.gameObject.SetActive(true);
							}
						}
					}
					break;

				case "ActorOff":
					{
						var temp = getGoalActor(json);
						if(temp != null && 0 < temp.Count)
						{
							foreach(var t in temp)
							{
								t.gameObject.SetActive(false);
							}
						}
					}
					break;

				case "CameraCopy":
					{
						int No = 0;
						string NoStr = getGoalString(json);
						if(string.IsNullOrEmpty(NoStr) == false)
						{
							// Copies the main camera's pose and field of view into the expansion
							// camera or into the numbered event camera.
							if(NoStr == "ExCamera")
							{
								ExEvent.ExpansionCamera.transform.position = UnityEngine.Camera.main.transform.position;
								ExEvent.ExpansionCamera.transform.rotation = UnityEngine.Camera.main.transform.rotation;
								ExEvent.ExpansionCamera.transform.localScale = UnityEngine.Camera.main.transform.localScale;
								ExEvent.ExpansionCamera.fieldOfView = UnityEngine.Camera.main.fieldOfView;
							}
							else
							{

								bool success = int.TryParse(NoStr, out No);
								if(success == true && No < Cameras.Length)
								{
									Cameras[No].transform.position = UnityEngine.Camera.main.transform.position;
									Cameras[No].transform.rotation = UnityEngine.Camera.main.transform.rotation;
									Cameras[No].transform.localScale = UnityEngine.Camera.main.transform.localScale;
									Cameras[No].fieldOfView = UnityEngine.Camera.main.fieldOfView;
								}
							}
						}

					}
					break;

				case "CameraInit":
					{
						int No = 0;
						string NoStr = getGoalString(json);
						if(string.IsNullOrEmpty(NoStr) == false)
						{
							bool success = int.TryParse(NoStr, out No);
							// Restores a camera's pose and field of view from the copies made in
							// Awake.
							if(success == true && 0 <= No && No < Cameras.Length)
							{
								var temp = ExEvent.GetInitCameraTransform(No);
    							Cameras[No].transform.position = temp.position;
    							Cameras[No].transform.rotation = temp.rotation;
    							Cameras[No].transform.localScale = temp.localScale;
								Cameras[No].fieldOfView = ExEvent.GetInitCameraFov(No);
							}
						}
					}
					break;

				case "CameraMoveState":
					break;

				case "CameraVelocityReset":
					ExEvent.ResetCameraMoveVelocity();
					break;

				case "CameraMove":
					//カメラの位置を指定の座標へ移動させます
					Vector3 cameraEnd = getGoalPosition(json);
					// The Camera key gets the same area offset as in analyzeCamera. Without it,
					// the current camera is moved.
					int cameraNo	  = ExEvent.CurrentCameraNo;
					if(json.ContainsKey(Keys.Camera) == true)
					{
						if(cameraType < 0)
						{
							cameraType = AreaData.GetEventCameraType(CurrentArea);
						}
						cameraNo = int.Parse(json[Keys.Camera]) + cameraType;
					}
					
					// The move time comes from Time; 0 makes UpdateCameraPosition jump there.
					ExEvent.SetEndCameraPosiiton(cameraNo, cameraEnd);
					ExEvent.SetCameraMoveTime(getTimeVal(json));
					ExEvent.cameraMoving[cameraNo]     = true;

					if (getTimeVal(json) == 0)
					// 即時移動するなら、次のブロックも同じフレームで読む
					{
						ExEvent.ResetCameraMoveVelocity();
						// With an instant move, ForceReadSkip ends this frame's block loop so the
						// camera has jumped before the next block runs.
						ExEvent.ForceReadSkip = true;
					}
					break;

				case "CameraLookFreeze":
					ExEvent.IsAutoLookEnable = false;
					ExEvent.IsCameraLookKeepEnable = false;
					break;

				case "CameraLookAt":
					// "CameraLookAt,false" stores the coordinates without starting auto-look;
					// otherwise the look point smooths there and stops when reached.
					ExEvent.SetTargetPosition(getGoalPosition(json), (m.Length <= 1 || m[1] != "false") ? true : false);
					ExEvent.SetSmoothFollowTime(getTimeVal(json));
					ExEvent.IsCameraLookKeepEnable = false;
					break;

				case "CameraLookKeep":
					// With setFlag, getGoalPosition makes ExEvent track the actor or marker
					// itself, and IsCameraLookKeepEnable keeps following it.
					ExEvent.SetTargetFirstPosition(getGoalPosition(json, true), (m.Length <= 1 || m[1] != "false") ? true : false);
					ExEvent.SetSmoothFollowTime(getTimeVal(json));
					ExEvent.IsCameraLookKeepEnable = true;
					break;

				case "CameraShake":
					// Example: Goal "0.3,0.1" with Time "1" shakes with radius 0.3 for one second,
					// fading over the last 0.1.
					ExEvent.SetShakeState(getGoalValue(json, 1), getGoalValue(json, 2), getTimeVal(json));
					break;

				//ここからAnimal Control

				case "ActorMoveState":
					break;

				case "ActorMove":
					{
						var temp = getTargetActor(json);
						if(temp != null && 0 < temp.Count)
						{
							// The duration comes from Time, else a numeric Wait, else 0. Unless
							// the extra part is "fix", the actor also turns toward the destination
							// over one second.
							Vector3 p = getGoalPosition(json);
							float time = 0.0f;
							if(json.ContainsKey(Keys.Time) == true)
							{
								time = getTimeVal(json);
							}
							else if(json.ContainsKey(Keys.Wait) == true)
							{
							string str = json[Keys.Wait];
							if (str == Vals.System.ToString())
							{
							}
							else
							{ 
								bool success = float.TryParse(str, out time);
								if(success == false) {
									time = 0.0f;
								}
							}
							}
							else
							{
								time = 0.0f;
							}

							foreach(EventActor a in temp)
							{
								if (eFix != "fix")
								{
									a.IsLookingKeep = false;
									a.SetEndLookAtPosition(p);

									Vector3 targetDir = p - a.transform.position;
									targetDir.y = 0.0f;
									Quaternion lookRot = Quaternion.LookRotation(targetDir);

									a.SetBeginEndRotate(a.transform.rotation, lookRot);
									iTween.RotateTo(a.gameObject, iTween.Hash("rotation", lookRot.eulerAngles,
										"time", 1.0f));
								}

								a.SetEndMovePosition(p);
								iTween.MoveTo(a.gameObject, iTween.Hash("position", p, "easetype", "easeInOutSine", "time", time));
							}
						}
					}
					break;

				case "ActorLookAt":
					{
						// The duration comes from Time, else a numeric Wait, else 0.2 seconds; the
						// stored begin rotation is the previous end rotation.
						var temp = getTargetActor(json);
						if(temp != null && 0 < temp.Count)
						{
							Vector3 targetPosition = getGoalPosition(json);
							float time = 0.0f;
							if(json.ContainsKey(Keys.Time) == true)
							{
								time = getTimeVal(json);
							}
							else if(json.ContainsKey(Keys.Wait) == true)
							{
							string str = json[Keys.Wait];
							if (str == Vals.System.ToString())
							{
							}
							else { 
								bool success = float.TryParse(str, out time);
								if(success == false) {
									time = 0.0f;
								}
							}
							}
							else
							{
								time = 0.2f;
							}

							foreach(EventActor a in temp)
							{
								a.IsLookingKeep = false;
								a.SetEndLookAtPosition(targetPosition);

								Vector3 targetDir = targetPosition - a.transform.position;
								targetDir.y = 0.0f;
								Quaternion lookRot = Quaternion.LookRotation(targetDir);

								a.SetBeginEndRotate(a.GetEndRotate, lookRot);
								iTween.RotateTo(a.gameObject, iTween.Hash("rotation", lookRot.eulerAngles,
									"time", time));
							}
						}
					}
					break;

				case "ActorLookKeep":
					{
						var temp = getTargetActor(json);
						if(temp != null && 0 < temp.Count)
						{
							foreach(EventActor a in temp)
							{
								// getGoalLook sets the look target; rotateTime is the per-frame
								// Slerp fraction, 0.5 by default.
								getGoalLook(a, json);

								float time = 0.0f;
								if(json.ContainsKey(Keys.Time) == true)
								{
									time = getTimeVal(json);
								}
								else
								{
									time = 0.5f;
								}
								a.rotateTime = time;
							}
						}
					}
					break;

				case "ActorRotate":
					{
						var temp = getTargetActor(json);
						if(temp != null && 0 < temp.Count)
						{
							// Goal's first value is the turn in degrees. Example: Goal "90" with
							// Time "1" turns the actor 90 degrees over one second.
							float rotatePower = getGoalValue(json);
							float time = 0.0f;
							if(json.ContainsKey(Keys.Time) == true)
							{
								time = getTimeVal(json);
							}
							else
							{
								time = 0.5f;
							}

							foreach(EventActor a in temp)
							{
								var beginTransform = a.transform.rotation;
								// A rotation still in progress is finished first, then the end
								// rotation is computed by rotating and put back, leaving
								// CalcAllActorRotate to play it out.
								if(a.IsRotating == true)
								{
									a.transform.rotation = a.GetEndRotate;
								}

								a.maxRotateTime		= time;
								a.nowRotateTime		= 0.0f;
								a.IsRotating		= true;
								a.IsLookingKeep		= false;

								a.transform.Rotate(a.transform.up,
									rotatePower);

								a.SetBeginEndRotate(beginTransform,  a.transform.rotation);
								a.transform.rotation = beginTransform;
							}
						}
					}
					break;
				//ここからシーン制御

				case "SceneTimeStop":
					ExEvent.IsSceneTimeStopping = true;
					break;

				case "SceneTimeRestart":
					ExEvent.IsSceneTimeStopping = false;
					// Restarts the current clip at the Time value, or at 0.
					foreach(AnimationState state in animationData)
					{
						if(state.name.Equals(currentScene))
						{
							if(json.ContainsKey(Keys.Time) == true)
							{
								state.time = getTimeVal(json);
							}
							else
							{
								state.time = 0.0f;
							}
							break;
						}
					}
					break;

				case "SceneTimeIgnore":
					ExEvent.IsSceneTimeIgnore = true;
					break;

				case "SceneTimeConform":
					ExEvent.IsSceneTimeIgnore = false;
					break;

				case "SceneTimeSet":
					foreach(AnimationState state in animationData)
					{
						if(state.name.Equals(currentScene))
						{
							if(json.ContainsKey(Keys.Time) == true)
							{
								state.time = getTimeVal(json);
							}
							break;
						}
					}
					break;
					
				//ここから先はリソース読み込み系

				case "PreLoadSE":
					GameSystem.Instance.AudioManager.PreLoadSE(eFix);
					break;

				case "PreLoadEffect":
					if(eFix != null)
					{
						Effect.PreLoad(eFix, 14);
					}
					break;

				case "Effect":
					if(eFix != null)
					{
						var effect = Effect.Create(eFix, 14, null);
						if(effect != null)
						{
							effect.transform.parent = this.gameObject.transform;
							effect.transform.position = getGoalPosition(json);
							// Placed at the Goal position and destroyed after 10 seconds.
							Destroy(effect.gameObject, 10f);
						}
						else
						{
							// Not Found...
						}
					}
					break;

				case "FovInit":
					{
						// Resets a camera's field of view toward its starting value over Time.
						int No = 0;
						string NoStr = getGoalString(json);
						if(string.IsNullOrEmpty(NoStr) == false)
						{
							bool success = int.TryParse(NoStr, out No);
							if(success == true && 0 <= No && No < Cameras.Length)
							{
								ExEvent.ExFov[No].SetFov(ExEvent.GetInitCameraFov(No));
								ExEvent.ExFov[No].SetChangeTime(getTimeVal(json));
							}
						}
					}
					break;

				case "FovSet":
					{
						int No = 0;
						// Goal is "camera,fov", used as a direct Cameras index without the
						// cameraType offset. Example: "1,30" with Time "2" moves camera 1 toward
						// 30 with smoothing time 1.
						No = (int)getGoalValue(json);
						if(0 <= No && No < Cameras.Length)
						{
							ExEvent.ExFov[No].SetFov(getGoalValue(json, 2));
							ExEvent.ExFov[No].SetChangeTime(getTimeVal(json));
						}
					}
					break;

				case "MessageDelete":
					//メッセージを削除する
					removeEventMessage();
					break;

				default:
					break;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// チェインスキップ機能
	/// </summary>
	/// <param name="json"></param>
	private bool analyzeFunctionChainskip( Dictionary<Keys, string> json )
	{
		if ( json.ContainsKey( Keys.Function ) == true )
		{
			funcCond fun = EnumUtility.Parse<funcCond>( json[ Keys.Function ] );
			switch ( fun ) {
			// チェインスキップ挙動
			case funcCond.chainskip:
				ExEvent.ChainskipEnable = true;        // チェインスキップを許可する
				break;

			default:
				ExEvent.ChainskipEnable = false;       // チェインスキップを禁止する
				ExEvent.Chainskiping = false;          // スキップ中を解除する
				break;
			}

			return true;
		}
		return false;
	}

	/// <summary>
	/// シーンの進行状況に関する挙動
	/// </summary>
	private void sceneStopCheck()
	{
		// シーン再生中で、停止がON
		if (animationData.isPlaying && ExEvent.IsSceneTimeStopping)
		{
			foreach(AnimationState state in animationData)
			{
				if ( state.name.Equals(currentScene) )
				{
					pauseSceneTime = state.time;
					break;
				}
			}
			if ( !string.IsNullOrEmpty(currentScene) )
			{
				animationData.Stop( currentScene );		// 一時記憶停止
			}
		}
		// シーン再生中でない & 停止処理OFF
		else if (!animationData.isPlaying && !ExEvent.IsSceneTimeStopping)
		{
			foreach(AnimationState state in animationData)
			{
				if ( state.name.Equals(currentScene) )
				{
					state.speed = 1.0f;
					state.time = pauseSceneTime;
					break;
				}
			}
			if ( !string.IsNullOrEmpty(currentScene) )
			{
				animationData.Play( currentScene );
			}
		}
	}


	/// <summary>
	/// Without a matching Goal actor, all loaded actors are returned. A second Goal part is stored
	/// as the marker name, else "FaceTarget" for humans and "center" for other animals.
	/// </summary>
	private List<EventActor> getGoalActor(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Goal) == true)
		{
			string val = json[Keys.Goal];
			if(string.IsNullOrEmpty(val) == false)
			{
				EventActor actRet = findViewActorObject(val.Split(',')[0]);
				if (actRet != null)
				{
					List<EventActor> list = new List<EventActor>();
					list.Add(actRet);

					string[] m = val.Split(',');
					if(2 <= m.Length) {
						val = m[0];
                        ExEvent.SetMarker(m[1]);
					} else {
						AnimalData hData = actRet.AnimalData;
						if (hData.IsHuman == true)
						{
                            ExEvent.SetMarker("FaceTarget");
						}
						else
						{
							ExEvent.SetMarker("center");
						}
					}
					return list;
				}
			}
		}

		return allActors;
	}

	/// <summary>
	/// Goal resolves as an Actor with an optional marker, then a "Marker" child of the event, then
	/// x,y,z coordinates. Example: "1.5,,2" gives (1.5, 0, 2).
	/// </summary>
	private Vector3 getGoalLook(EventActor act, Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Goal) == true)
		{
			string goal = json[Keys.Goal];

			if(string.IsNullOrEmpty(goal) == false)
			{
				string[] g = goal.Split(',');

				string markerName = string.Empty;

				int temp = 5;
				if(g[0].Length >= temp && g[0].Substring(0, temp) == "Actor")
				{
					int num = int.Parse(g[0].Substring(temp));

					//Actor指定の時
					if (Actor3 != null && num >= 0 && num < Actor3.Length && Actor3[num].AnimalData != null)
					{
						if(2 <= g.Length) {
							markerName = g[1];
						} else {
							AnimalData ani = Actor3[num].AnimalData;
							if (ani.IsHuman)
							{
								markerName = "FaceTarget";
							}
							else
							{
								markerName = "center";
							}
						}

						Transform targetTransform = null;

						GameObject markerObj = ExEvent.FindDeep(Actor3[num], markerName);
						if(markerObj != null) {
							targetTransform = markerObj.transform;
						}

						if(targetTransform != null)
						{
							act.SetLookTarget(targetTransform.gameObject);
							act.IsLookingKeep = true;
							return targetTransform.position;
						}
						else
						{

							act.SetLookTarget(Actor3[num].gameObject);
							act.IsLookingKeep = true;
							return Actor3[num].transform.position;
						}
					}
				}

				//Marker指定の時
				temp = 6;
				if(g[0].Length >= temp && g[0].Substring(0, temp) == "Marker")
				{
					foreach(GameObject obj in ExEvent.eventObj)
					{
						if(obj != null)
						{
							if(obj.name == g[0].ToString())
							{
								act.SetLookTarget(obj);
								act.IsLookingKeep = true;
								return obj.transform.position;
							}
						}
					}
				}

				//ワールド座標指定（解析できない値は0）
				Vector3 vector = Vector3.zero;

				for(int i = 0; i < g.Length; ++i)
				{
					switch(i)
					{
					case 0:
						if(g[i] != string.Empty)
						{
							bool success = float.TryParse(g[i], out vector.x);
							if(success == false) {
								vector.x = 0;
							}
						}
						break;
					case 1:
						if(g[i] != string.Empty)
						{
							bool success = float.TryParse(g[i], out vector.y);
							if(success == false) {
								vector.y = 0;
							}
						}
						break;
					case 2:
						if(g[i] != string.Empty)
						{
							bool success = float.TryParse(g[i], out vector.z);
							if(success == false) {
								vector.z = 0;
							}
						}
						break;
					default:
						break;
					}
				}


				//位置データを見つけられなかったときはゼロ地点で代入される
				act.SetLookTarget(null);
				act.IsLookingKeep = true;
				return vector;
			}
		}

		act.SetLookTarget(null);
		act.IsLookingKeep = false;
		return Vector3.zero;
	}

	/// <summary>
	/// 行き先文字列を判定してワールド座標に変換する
	/// （setFlagの時はカメラ注視用の対象も設定する）
	/// </summary>
	/// <param name="json"></param>
	/// <param name="setFlag"></param>
	/// <returns></returns>
	private Vector3 getGoalPosition(Dictionary<Keys, string> json, bool setFlag = false)
	{
		if(json.ContainsKey(Keys.Goal) == true)
		{
			string goal = json[Keys.Goal];

			if(string.IsNullOrEmpty(goal) == false)
			{
				string[] g = goal.Split(',');

				string markerName = string.Empty;
				float addposY = 0.0f;
				int temp = 5;
				if(g[0].Length >= temp && g[0].Substring(0, temp) == "Actor")
				{
					int num = int.Parse(g[0].Substring(temp));

					//Actor指定の時
					if (Actor3 != null && num >= 0 && num < Actor3.Length && Actor3[num].AnimalData != null)
					{
						if(2 <= g.Length) {
							switch(g[1])
							{
								case "HeadEffect":
								markerName = "FaceTarget";
								addposY = 0.3f;
								break;
								case "":
								if(Actor3[num].AnimalData.IsHuman == true)
								{
									markerName = "FaceTarget";
								}
								else
								{
									markerName = "center";
								}
								break;
								default:
								markerName = g[1];
								break;
							}
						} else {
							AnimalData ani = Actor3[num].AnimalData;
							if(ani.IsHuman == true)
							{
								markerName = "FaceTarget";
							} else {
								markerName = "center";
							}
						}

						if(3 <= g.Length && addposY == 0.0f)
						{
							bool success = float.TryParse(g[2], out addposY);
							if(success == false)
							{
								addposY = 0;
							}
						}

						Transform targetTransform = null;

						GameObject markerObj = ExEvent.FindDeep(Actor3[num], markerName);
						if(markerObj != null) {
							targetTransform = markerObj.transform;
						}

						if(targetTransform != null)
						{
							// With setFlag, ExEvent follows the actor and marker each frame
							// instead of this fixed point.
							if(setFlag == true)
							{
								ExEvent.SetMarker(markerName);
								ExEvent.SetTargetActor(Actor3[num], true);
								ExEvent.TargetisActor(true);
								ExEvent.SetAdjastPositionY(addposY);
							}
							else
							{
							}

							Vector3 p = targetTransform.position;
							p.y += addposY;
							return p;
						}
						else
						{
							if(setFlag == true)
							{
								ExEvent.SetMarker(null);
								ExEvent.SetTargetActor(Actor3[num], true);
								ExEvent.TargetisActor(true);
								ExEvent.SetAdjastPositionY(addposY);
							}
							else
							{
							}

							Vector3 p = Actor3[num].transform.position;
							p.y += addposY;
							return p;
						}
					}
				}

				//Marker指定の時
				temp = 6;
				if(g[0].Length >= temp && g[0].Substring(0, temp) == "Marker")
				{
					foreach(GameObject obj in ExEvent.eventObj)
					{
						if(obj != null)
						{
							if(obj.name == g[0].ToString())
							{
								if(setFlag == true)
								{
									ExEvent.SetMarker(null);
									ExEvent.SetTargetMarker(obj, true);
									ExEvent.SetAdjastPositionY(0.0f);
								}
								return obj.transform.position;
							}
						}
					}
				}

				//ワールド座標指定（解析できない値は0）
				Vector3 vector = Vector3.zero;

				for(int i = 0; i < g.Length; ++i)
				{
					switch(i)
					{
					case 0:
						if(g[i] != string.Empty)
						{
							bool success = float.TryParse(g[i], out vector.x);
							if(success == false) {
								vector.x = 0;
							}
						}
						break;
					case 1:
						if(g[i] != string.Empty)
						{
							bool success = float.TryParse(g[i], out vector.y);
							if(success == false) {
								vector.y = 0;
							}
						}
						break;
					case 2:
						if(g[i] != string.Empty)
						{
							bool success = float.TryParse(g[i], out vector.z);
							if(success == false) {
								vector.z = 0;
							}
						}
						break;
					default:
						break;
					}
				}


				//位置データを見つけられなかったときはゼロ地点で代入される
				if(setFlag == true)
				{
					// For raw coordinates both target flags are cleared, so the value set through
					// SetTargetFirstPosition stays as the look target.
					ExEvent.SetTargetMarker(null, true);
				}
				return vector;
			}
		}

		return Vector3.zero;
	}

	/// <summary>
	/// 与えられた値を分析し、float値として返却する
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	private float getGoalValue(Dictionary<Keys, string> json, int no = 1)
	{
		if(json.ContainsKey(Keys.Goal) == true)
		{
			string goal = json[Keys.Goal];

			if(string.IsNullOrEmpty(goal) == false)
			{
				string[] g = goal.Split(',');

				//指定の配列が存在した場合
				if(g.Length >= no && no > 0)
				{
					float ret = 0.0f;
					bool success = float.TryParse(g[no - 1], out ret);
					if(success == false) {
						ret = 0.0f;
					}
					return ret;
				}

				//指定の値がなかった場合自動で0を返す
				else
				{
					return 0.0f;
				}
			}
		}

		return 0.0f;
	}

	//Goalの文字列をそのまま返す
	private string getGoalString(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Goal) == true)
		{
			string goal = json[Keys.Goal];

			if(string.IsNullOrEmpty(goal) == false)
			{
				return goal;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Missing or unparsable Time gives 0.
	/// </summary>
	private float getTimeVal(Dictionary<Keys, string> json)
	{
		if(json.ContainsKey(Keys.Time) == true)
		{
			string times = json[Keys.Time];

			if(string.IsNullOrEmpty(times) == false)
			{
				float t = 0.0f;
				bool success = float.TryParse(times, out t);
				if(success == false) {
					t = 0;
				}
				return t;
			}
		}
		return 0.0f;
	}

	/// <summary>
	/// Names that a non-numeric Wait value may use; Update checks the active one each frame.
	/// </summary>
	private enum waitCond
	{
		none,
		/// <summary>
		/// シーン完了を待つ
		/// </summary>
		scene,

		/// <summary>
		/// フェードアウトが終わるまで待つ
		/// </summary>
		fadeout,

		/// <summary>
		/// フェードインが終わるまで待つ
		/// </summary>
		fadein,
		
		/// <summary>
		/// NGUI黒幕系の完了を待つ
		/// </summary>
		fadeNGUI,

		/// <summary>
		/// プレイヤーのキー入力を待ち続ける
		/// </summary>
		key,

		chain,
	};

	/// <summary>
	/// Names accepted in a Function field; analyzeFunction and analyzeFunctionChainskip act on
	/// them.
	/// </summary>
	private enum funcCond
	{
		/// <summary>
		/// 釣大会の優勝賞品。
		/// </summary>
		fishPrize,

		kill,

		inheritTemple,

		coronation,

		inheritStriker,

		enaCongraturations,

		born,

		silentBattle,

		vote,

		pause,

		chainskip,	// チェインスキップ許可
		
	}

	/// <summary>
	/// Cached result of testPlayersEvent; unknown means not computed yet.
	/// </summary>
	private enum eventPcFlag
	{
		unknown,
		called,
		spectator
	}

	// 現在のエリア（キャッシュ）
	private AreaName curArea = AreaName.unknown;

	/// <summary>
	/// PCがイベントに呼ばれているかのキャッシュ
	/// </summary>
	private eventPcFlag	cachePcFlag = eventPcFlag.unknown;

	/// <summary>
	/// 現在のイベントカメラ
	/// </summary>
	private Camera currentCamera = null;
}
