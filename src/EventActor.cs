/*
 * Binds one placeholder object inside an event scene to a world resident, chosen by role and
 * index, and then builds and drives that resident's model for the event. Start reads the
 * AnimalData property, which calls findActors. findActors uses reflection to call the scanAnimal
 * property that matches the Actors value, and AnimalData then filters the result by sex, age,
 * health and pregnancy rules. An accepted resident is stamped with the event, warped into the
 * area, optionally moved to a named marker, and given a model through ReloadModel, whose load
 * callback wires the Animator and the animation listener. Scan results that several actors of one
 * role share are kept in the parent EventData's string-keyed caches, so every actor of a role
 * indexes into the same ordered list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using EventLabel = ScheduleSystem.EventLabel;

/// <summary>
/// Must sit on a direct child of an object that carries EventData. eventData reads that component
/// from transform.parent, and every cache helper, the warp in Start and the animation-event
/// forwarding go through it.
/// </summary>
public class EventActor : MonoBehaviour
{
    /// <summary>
    /// Every member other than Empty needs a public property named scanAnimal followed by the
    /// member's name, because findActors builds that name at run time. Renaming either side alone
    /// makes the lookup fail. Unity stores serialized enum fields as integers, so inserting a
    /// member before existing ones changes the role of actors already saved in scenes.
    /// </summary>
    [Serializable]
    public enum ActorsVal
    {
        Empty, Player, Sinro, Sinpu, PapaSinro, MamaSinro, FriendSinro, PapaSinpu, MamaSinpu, FriendSinpu,
        LeftFighter, RightFighter, Winner, Fighters, Champion,
        King, Prince, Royal, MasterPriest, MasterMiko,
        President, MemberDiet, Knight, Striker, Gunner, Farmer,
        Teacher, Student, NewStudent, NewStudentParent, Graduate, GraduateParent,
        BirthdayChild, HouseLeader, Successor,
        Pregnant, NewBaby, Husband, Kitoku, Mosyu, DokyoIzoku, BekkyoIzoku, IzokuFriends,
        Miss, Mr, DateMale, DateFemale,
        Slave, SlaveCandidate, Master, MasterCandidate, DateLeader, DateChaser,
        BarMaster, JudgeA, JudgeB, JudgeC, Dragon,
        Familys, Guest, Misa, FishMan,
        DebugMaleNPC, DebugFemaleNPC, KingHusband,
        KingFamily, NextChiefKnight, NextChiefStriker, NextChiefGunner, NextChiefFarmer,
        ChiefCandidateGunner0, ChiefCandidateGunner1, ChiefCandidateGunner2, ChiefCandidateGunner3,
        TopMr, TopMiss, HouseHusband,
        PlayerPvP, EnemyPvP
    }
    /// <summary>
    /// Event this actor belongs to. The AnimalData filters, most scan properties and Start branch
    /// on it, and Start writes it into the resident's CurrentEvent.
    /// </summary>
    public EventLabel EventId;
    /// <summary>
    /// Role to cast, which picks the scan property findActors calls. Start resets it to Empty when
    /// the marker named by InitialPointMarker cannot be found.
    /// </summary>
    public ActorsVal Actors;
    /// <summary>
    /// Position in the role's shared list for list-based roles. Those scans return the element at
    /// this index, or null when the index is out of range. For Knight, Striker, Gunner and Farmer,
    /// 0 selects the company leader instead of a list entry.
    /// </summary>
    public int ActorIndex;
    /// <summary>
    /// Gate for AnimalData. It stays false until Start raises it, and it drops back to false
    /// whenever a filter rejects the resident or the actor is hidden. Once it is false, every
    /// AnimalData read returns null.
    /// </summary>
    private bool isEnable;
    /// <summary>
    /// EnableAdult and EnableChild exclude adults or children respectively. With both left true, a
    /// resident of any age passes.
    /// </summary>
    public bool EnableAdult = true;
    public bool EnableChild = true;
    public int PriorityConflict;

    /// <summary>
    /// Animator of the loaded model. modelLoaded sets it and ReloadModel clears it first;
    /// PlayMotion and SetAnimatorParam do nothing while it is null.
    /// </summary>
    private Animator refAnimator;
    /// <summary>
    /// Name of the last requested motion. It is kept even before any Animator exists, so
    /// OnAnimationEvent can always report it.
    /// </summary>
    private string curMotion;
    /// <summary>
    /// Stored by SetBeginEndRotate and only read back through GetBeginRotate and GetEndRotate.
    /// Interpolating between them is left to outside code.
    /// </summary>
    private Quaternion beginRotetionVal;
    private Quaternion endRotetionVal;
    private Vector3 endMovePosition = Vector3.zero;
    private Vector3 endLookAtPosition = Vector3.zero;
    /// <summary>
    /// Rotation timing for outside code that steps the turn. Nothing in this class reads or
    /// advances these values.
    /// </summary>
    public float nowRotateTime;
    public float maxRotateTime;
    public float rotateTime;
    /// <summary>
    /// Object whose position GetLookTargetPosition reports. While it is null, that call returns the
    /// origin and logs a warning.
    /// </summary>
    private GameObject lookTarget;
    /// <summary>
    /// Resident found by findActors. It is cached once non-null, so the scan runs once per actor,
    /// but AnimalData still re-runs its checks on every read. The region and weapon methods read
    /// this field directly and skip those checks.
    /// </summary>
    private AnimalData animalData;
    /// <summary>
    /// Required sex; Unknown accepts either sex. It also selects father or mother in scanParent,
    /// and the miko or priest side in the Slave and Master roles.
    /// </summary>
    public ProfileData.SexCode Sex;
    /// <summary>
    /// Name of a scene object whose transform Start copies. An empty name keeps the placed
    /// transform, and a name that finds nothing hides the actor.
    /// </summary>
    public string InitialPointMarker;
    /// <summary>
    /// EventData of the parent object, looked up on first use by eventData.
    /// </summary>
    private EventData gObjOwn;
    /// <summary>
    /// First and second owners read lazily from EventData. The date, candidate and Familys roles
    /// choose between them.
    /// </summary>
    private HumanData hOwner1;
    private HumanData hOwner2;
    /// <summary>
    /// Resident whose CurrentEvent Start set. OnDestroy uses it to undo that mark.
    /// </summary>
    private AnimalData clearMark;
    /// <summary>
    /// Model component on this object: a HumanModel for humans and stewards, an AnimalModel for
    /// other animals. ReloadModel sets it.
    /// </summary>
    private AnimalModel animalModel;
    /// <summary>
    /// Listener put on the loaded model the first time a model arrives. It is kept across reloads.
    /// </summary>
    private EventAnimatorListener evtAnimListen;

    /// <summary>
    /// Hides the actor and lowers isEnable, so later AnimalData reads return null and the region
    /// and model calls have no resident to act on.
    /// </summary>
    public void SetDisableAnimal( )
    {
        isEnable = false;
        gameObject.SetActive( false );
    }

    /// <summary>
    /// Starts an Animator state. A request is ignored only when layer 0 is already in that state
    /// and it was also the last requested name, so repeated calls don't restart a blend. With
    /// blendOn the switch cross-fades over 0.25 seconds of fixed time; without it the state starts
    /// at once. A layer of -1 lets Unity use the first state found with that name.
    /// </summary>
    public void PlayMotion( string motionName, int layer = -1, bool blendOn = true )
    {
        if ( refAnimator != null ) {
            if ( refAnimator.GetCurrentAnimatorStateInfo( 0 ).IsName( motionName ) &&
                curMotion == motionName ) {
                return;
            }
        }

        // Recorded before the Animator check, so the name is kept while the model is still
        // loading.
        curMotion = motionName;

        if ( refAnimator != null ) {
            if ( blendOn ) {
                refAnimator.CrossFadeInFixedTime( motionName, 0.25f, layer, Mathf.NegativeInfinity );
            } else {
                refAnimator.Play( motionName, layer );
            }
        }
    }

    /// <summary>
    /// Flags for outside movement code. The setters below raise IsMoveEnable and IsRotateEnable;
    /// lowering them, and setting IsRotating and IsLookingKeep, is left to callers.
    /// </summary>
    public bool IsMoveEnable { get; set; }
    public bool IsRotateEnable { get; set; }
    public bool IsRotating { get; set; }
    public bool IsLookingKeep { get; set; }

    /// <summary>
    /// Stores the move goal and arms IsMoveEnable. The object itself is not moved here.
    /// </summary>
    public void SetEndMovePosition( Vector3 pos )
    {
        endMovePosition = pos;
        IsMoveEnable = true;
    }

    public Vector3 GetEndMovePosition {
        get { return endMovePosition; }
    }
    /// <summary>
    /// Stores a point to face and arms IsRotateEnable. No rotation is applied here.
    /// </summary>
    public void SetEndLookAtPosition( Vector3 position )
    {
        endLookAtPosition = position;
        IsRotateEnable = true;
    }
    public Vector3 GetEndLookAtPosition {
        get { return endLookAtPosition; }
    }

    /// <summary>
    /// Stores both ends of a turn for outside code to interpolate between, and arms IsRotateEnable.
    /// </summary>
    public void SetBeginEndRotate( Quaternion begin, Quaternion end )
    {
        beginRotetionVal = begin;
        endRotetionVal = end;
        IsRotateEnable = true;
    }
    public Quaternion GetBeginRotate {
        get { return beginRotetionVal; }
    }
    public Quaternion GetEndRotate {
        get { return endRotetionVal; }
    }

    public void SetLookTarget( GameObject obj )
    {
        lookTarget = obj;
    }

    /// <summary>
    /// Position of the look target. With no target it logs a warning and returns the world origin,
    /// so a caller still gets a usable point.
    /// </summary>
    public Vector3 GetLookTargetPosition( )
    {
        if ( lookTarget != null ) {
            return lookTarget.transform.position;
        }

        Debug.LogWarning( string.Format( "{0} Not hold lookTarget! return safety zero.", gameObject.name ) );
        return Vector3.zero;
    }

    /// <summary>
    /// Sets an Animator bool, skipped while there is no Animator or its object is inactive in the
    /// hierarchy. val defaults to true.
    /// </summary>
    public void SetAnimatorParam( string str, bool val = true )
    {
        if ( refAnimator != null && refAnimator.gameObject.activeInHierarchy ) {
            refAnimator.SetBool( str, val );
        }
    }

    /// <summary>
    /// Resolves the resident and applies the casting rules on every read. The scan runs only while
    /// animalData is null, so a scan that found nobody is tried again on the next read, and a null
    /// result returns null without disabling the actor. Any failed rule lowers isEnable for good. A
    /// living human must match Sex and the age switches, and critical or pregnant residents are
    /// further limited by role and event. A living resident without HumanData passes only when Sex
    /// is Unknown.
    /// </summary>
    public AnimalData AnimalData {
        get {
            if ( !isEnable ) {
                return null;
            }
            if ( animalData == null ) {
                animalData = findActors( Actors );
            }
            if ( animalData != null ) {
                if ( animalData.IsLiving ) {
                    HumanData human = animalData.GetHuman;
                    if ( human != null ) {
                        // A Sex of Unknown accepts either sex. Any other value rejects a resident
                        // of the other sex.
                        if ( Sex != ProfileData.SexCode.Unknown && human.Sex != Sex ) {
                            isEnable = false;
                            return null;
                        }
                        // Age filters. A resident that is neither IsAdult nor IsChild passes both
                        // of them.
                        if ( EnableAdult == false && human.IsAdult == true ) {
                            isEnable = false;
                            return null;
                        }
                        if ( EnableChild == false && human.IsChild == true ) {
                            isEnable = false;
                            return null;
                        }
                        // Dinner skips the health and pregnancy checks entirely. So does the King
                        // role in any event that EventCheck.IsKingEvent accepts, matching
                        // scanAnimalKing, which leaves the king unreplaced there.
                        if ( EventId == EventLabel.Dinner ) {
                        } else if ( Actors == ActorsVal.King && EventCheck.IsKingEvent( EventId ) ) {
                        } else {
                            // A critically ill resident may only take the HouseLeader, Successor,
                            // Kitoku, Mosyu or PlayerPvP roles. Any other role disables the actor.
                            if ( human.IsCriticalCondition ) {
                                switch ( Actors ) {
                                    case ActorsVal.HouseLeader:
                                    case ActorsVal.Successor:
                                    case ActorsVal.Kitoku:
                                    case ActorsVal.Mosyu:
                                    case ActorsVal.PlayerPvP:
                                        break;

                                    default:
                                        isEnable = false;
                                        return null;
                                }
                            }
                            // A pregnant resident keeps the fight, office, gunner-candidate,
                            // house, Pregnant, Mosyu and PlayerPvP roles. Knight and Striker
                            // survive only in fight, New Year or year-end events. Every other role
                            // survives only in New Year or year-end events or in the event labels
                            // listed below. Example: a pregnant Student actor in Admission reaches
                            // the default branch, finds Admission in the inner list, and is kept.
                            if ( human.IsHaveBaby ) {
                                switch ( Actors ) {
                                    case ActorsVal.LeftFighter:
                                    case ActorsVal.RightFighter:
                                    case ActorsVal.Winner:
                                    case ActorsVal.Fighters:
                                    case ActorsVal.Champion:
                                    case ActorsVal.President:
                                    case ActorsVal.MemberDiet:
                                    case ActorsVal.ChiefCandidateGunner0:
                                    case ActorsVal.ChiefCandidateGunner1:
                                    case ActorsVal.ChiefCandidateGunner2:
                                    case ActorsVal.ChiefCandidateGunner3:
                                    case ActorsVal.PlayerPvP:
                                    case ActorsVal.HouseLeader:
                                    case ActorsVal.Successor:
                                    case ActorsVal.Pregnant:
                                    case ActorsVal.Mosyu:
                                        break;

                                    case ActorsVal.Knight:
                                    case ActorsVal.Striker:
                                        // Knight and Striker roles are kept in fight events before
                                        // the New Year and year-end test is even reached.
                                        if ( EventId.IsFightEvent() == true ) {
                                            break;
                                        }
                                        if ( EventId.IsNewYearEvent() == true || EventId.IsYearEndEvent() == true ) {
                                            break;
                                        }
                                        isEnable = false;
                                        return null;

                                    default:
                                        if ( EventId.IsNewYearEvent() == true || EventId.IsYearEndEvent() == true ) {
                                            break;
                                        }
                                        // This inner switch is reached only outside New Year and
                                        // year-end events. Any label not listed here disables the
                                        // actor.
                                        switch ( EventId ) {
                                            case EventLabel.FarmerWheatCropBeg:
                                            case EventLabel.FarmerWheatCropEnd:
                                            case EventLabel.FarmerFruitCropBeg:
                                            case EventLabel.FarmerFruitCropEnd:
                                            case EventLabel.FarmerWheatPlantBeg:
                                            case EventLabel.FarmerWheatPlantEnd:
                                            case EventLabel.President:
                                            case EventLabel.PresidentPartB:
                                            case EventLabel.Festival1:
                                            case EventLabel.Admission:
                                                break;

                                            default:
                                                isEnable = false;
                                                return null;
                                        }
                                        break;
                                }
                            }
                        }
                    } else {
                        // A living resident without HumanData fails any Sex requirement other than
                        // Unknown.
                        if ( Sex != ProfileData.SexCode.Unknown ) {
                            isEnable = false;
                            return null;
                        }
                    }
                } else {
                    // Residents that are no longer living are always rejected, whatever their
                    // role.
                    isEnable = false;
                    return null;
                }
            }

            return animalData;
        }
    }

    /// <summary>
    /// Area of the owning event. Start warps the resident there, BirthdayChild searches its
    /// household, and Guest checks the player's area against it.
    /// </summary>
    private AreaName currentArea {
        get { return eventData.CurrentArea; }
    }
    /// <summary>
    /// Parent's EventData, looked up once and then reused. Every cache helper depends on this
    /// lookup succeeding.
    /// </summary>
    private EventData eventData {
        get {
            if ( gObjOwn == null ) {
                gObjOwn = transform.parent.gameObject.GetComponent<EventData>();
            }
            return gObjOwn;
        }
    }
    /// <summary>
    /// Owners are cached only once non-null. While EventData reports null, each read asks again.
    /// </summary>
    private HumanData humanOwner1 {
        get {
            if ( hOwner1 == null ) {
                hOwner1 = eventData.HumanOwner1;
            }
            return hOwner1;
        }
    }
    private HumanData humanOwner2 {
        get {
            if ( hOwner2 == null ) {
                hOwner2 = eventData.HumanOwner2;
            }
            return hOwner2;
        }
    }
    /// <summary>
    /// Shared caches held on EventData and keyed by string. Role entries use the enum name as key.
    /// Bracketed keys such as (Dead) or (SlaveMiko), and the Guest keys, are not enum names, so
    /// they keep separate values apart from role entries. Actors under one EventData read each
    /// other's entries, which keeps list roles consistent across indices.
    /// </summary>
    private AnimalData getCacheActors( string key )
    {
        return eventData.GetCacheActors( key );
    }
    /// <summary>
    /// Cached entry for a role as HumanData. Yields null when nothing is cached or the entry has no
    /// HumanData, so the caller runs its search again.
    /// </summary>
    private HumanData getCacheHuman( ActorsVal act )
    {
        AnimalData data = eventData.GetCacheActors( act.ToString() );
        return data != null ? data.GetHuman : null;
    }
    /// <summary>
    /// Returns the stored value, so a scan can cache and assign in one expression.
    /// </summary>
    private AnimalData setCacheActors( string key, AnimalData man )
    {
        eventData.SetCacheActors( key, man );
        return man;
    }
    private void setCacheActors( ActorsVal act, AnimalData man )
    {
        eventData.SetCacheActors( act.ToString(), man );
    }
    private List<HumanData> getCacheListActors( string key )
    {
        return eventData.GetCacheListActors( key );
    }
    private List<HumanData> getCacheListActors( ActorsVal act )
    {
        return eventData.GetCacheListActors( act.ToString() );
    }
    private void setCacheListActors( string key, List<HumanData> list )
    {
        eventData.SetCacheListActors( key, list );
    }
    private void setCacheListActors( ActorsVal act, List<HumanData> list )
    {
        eventData.SetCacheListActors( act.ToString(), list );
    }

    /// <summary>
    /// Casts the actor once at scene start. isEnable must be raised before AnimalData is read,
    /// because the property returns null while it is false. Only humans, dragons and stewards are
    /// cast; any other resident, or none, hides this object. A cast resident is stamped with
    /// EventId, remembered for OnDestroy, and warped into the event area before its model is built.
    /// </summary>
    private void Start( )
    {
        isEnable = true;
        AnimalData actor = AnimalData;
        if ( actor != null && ( actor.IsHuman == true || actor.IsDragon == true || actor.IsSteward == true ) ) {
            actor.CurrentEvent = EventId;
            clearMark = actor;
            actor.EventWarp( currentArea );
            // In fight-closing events, the fighters, the champion and the judges are sent back to
            // the match position when the event ends.
            if ( actor.IsHuman == true ) {
                switch ( EventId ) {
                    case EventLabel.CloseKnight:
                    case EventLabel.KnightCup2:
                    case EventLabel.CloseChoose:
                    case EventLabel.ChooseCup2:
                    case EventLabel.CloseDDCup:
                    case EventLabel.DragonDropCup2:
                    case EventLabel.CloseStrikersLeague:
                    case EventLabel.StrikersLeague2:
                        switch ( Actors ) {
                            case ActorsVal.LeftFighter:
                            case ActorsVal.RightFighter:
                            case ActorsVal.Fighters:
                            case ActorsVal.Champion:
                            case ActorsVal.JudgeA:
                            case ActorsVal.JudgeB:
                            case ActorsVal.JudgeC:
                                actor.GetHuman.ChangePositionForEventEnd( WorldData.Tag.Match );
                                break;
                        }
                        break;
                }
            }
            // An empty marker name keeps the transform that was placed in the scene.
            if ( string.IsNullOrEmpty( InitialPointMarker ) == true ) {
            } else {
                // GameObject.Find only finds active objects. When the marker is absent, the actor
                // is switched off and its role cleared; clearMark is already set at this point, so
                // OnDestroy still removes the event stamp.
                GameObject marker = GameObject.Find( InitialPointMarker );
                if ( marker != null ) {
                    gameObject.transform.position = marker.transform.position;
                    gameObject.transform.rotation = marker.transform.rotation;
                    gameObject.transform.localRotation = marker.transform.localRotation;
                    gameObject.transform.localScale = marker.transform.localScale;
                } else {
                    Actors = ActorsVal.Empty;
                    animalData = null;
                    gameObject.SetActive( false );
                    isEnable = false;
                    return;
                }
            }

            gameObject.SetActive( true );

            isEnable = true;

            // The object's own skinned mesh and its pelvis child object are switched off before
            // the resident's model is built on this same object.
            SkinnedMeshRenderer mesh = gameObject.GetComponent<SkinnedMeshRenderer>();
            if ( mesh != null ) {
                mesh.enabled = false;
                Transform pelvis = UnityUtility.FindChild( mesh.gameObject.transform, "pelvis", false );
                if ( pelvis != null ) {
                    pelvis.gameObject.SetActive( false );
                }
            }

            ReloadModel();
        } else {
            gameObject.SetActive( false );
            isEnable = false;
        }
    }

    /// <summary>
    /// Rebuilds the visible model for the current resident. refAnimator is cleared first so
    /// modelLoaded takes the Animator from the new model; until the load callback runs, PlayMotion
    /// and SetAnimatorParam do nothing. An existing model component on this object is reused before
    /// a new one is added. When AnimalData is null, nothing is built and the old components stay in
    /// place.
    /// </summary>
    public void ReloadModel( )
    {
        refAnimator = null;

        AnimalData animal = AnimalData;
        if ( animal != null ) {
            GameObject model = gameObject;
            if ( animal.IsHuman ) {
                HumanData human = animal.GetHuman;
                animalModel = model.GetComponent<HumanModel>();
                if ( animalModel == null ) {
                    animalModel = model.AddComponent<HumanModel>();
                }

                // The player in ArenaBegin or ArenaEnd is dressed from the Wrap appearance,
                // costume, accessory and face types. Everyone else uses the normal appearance with
                // the event costume.
                bool isWrap = false;
                if ( human.IsPlayer ) {
                    switch ( EventId ) {
                        case EventLabel.ArenaBegin:
                        case EventLabel.ArenaEnd:
                            isWrap = true;
                            break;
                    }
                }
                if ( isWrap ) {
                    humanModel.CreateEventModel( model, human.WrapAppearance, human.WrapCostumeId, human.WrapAccessory, human.WrapFaceBaseType, human.WrapFacePartsType, modelLoaded );
                } else {
                    humanModel.CreateEventModel( model, human.Appearance, human.EventViewCostumeId, human.Accessory, human.GetFaceBaseType, human.GetFacePartsType, modelLoaded );
                }
            } else if ( animal.IsSteward ) {
                StewardData steward = animal.GetSteward;
                animalModel = model.GetComponent<HumanModel>();
                if ( animalModel == null ) {
                    animalModel = model.AddComponent<HumanModel>();
                }

                // Stewards use the same HumanModel path as humans, with no accessory and the
                // steward's own view costume.
                humanModel.CreateEventModel( model, steward.Appearance, steward.ViewCostumeId, null, steward.GetFaceBaseType, steward.GetFacePartsType, modelLoaded );
            } else {
                // Any other animal gets a plain AnimalModel, built from its model and texture
                // names.
                animalModel = model.GetComponent<AnimalModel>();
                if ( animalModel == null ) {
                    animalModel = model.AddComponent<AnimalModel>();
                }

                animalModel.CreateEventModel( model, animal.ModelName, animal.TextureName, modelLoaded );
            }
        }
    }

    /// <summary>
    /// Direct cast of animalModel. It is null while no model exists and throws InvalidCastException
    /// for a plain AnimalModel, so only the human and steward paths can use it.
    /// </summary>
    private HumanModel humanModel {
        get { return ( HumanModel )animalModel; }
    }

    /// <summary>
    /// False while no model component exists, so callers polling for load completion see false
    /// before ReloadModel has run.
    /// </summary>
    public bool IsLoadingModel {
        get { return animalModel != null ? animalModel.IsLoadingModel : false; }
    }

    /// <summary>
    /// Swaps face parts through TalkData using the Wrap appearance and Wrap face parts type. A face
    /// of 0 means no change and returns false. A non-zero face needs AnimalData to be non-null.
    /// </summary>
    public bool ChangeFaceparts( int face )
    {
        if ( face != 0 ) {
            HumanData human = AnimalData.GetHuman;
            if ( human != null ) {
                return TalkData.ChangeFaceParts( humanModel, human.WrapAppearance, human.WrapFacePartsType, face );
            }
        }
        return false;
    }

    /// <summary>
    /// Builds an effect name from an emotion: talk_ prefix for talk, area_ otherwise. Example:
    /// smile with isTalk true gives talk_smile, with false area_smile. A null emotion gives null.
    /// </summary>
    public string GetEmotionName( string emotionName, bool isTalk )
    {
        if ( emotionName != null ) {
            if ( isTalk ) {
                return string.Format( "talk_{0}", emotionName );
            }
            return string.Format( "area_{0}", emotionName );
        }

        return null;
    }

    /// <summary>
    /// Spawns an emotion effect above a human model. The name is lowercased and built with the
    /// talk_ prefix whatever isTalk is; isTalk only chooses the anchor, OverheadTarget for talk and
    /// TopTarget otherwise. Returns false when there is no HumanModel.
    /// </summary>
    public bool AddEmotionEffect( string effectName, bool isTalk )
    {
        string name = GetEmotionName( effectName.ToLower(), true );

        if ( humanModel != null ) {
            if ( isTalk ) {
                addEffect( humanModel.OverheadTarget, name );
            } else {
                addEffect( humanModel.TopTarget, name );
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Creates the named effect at the anchor, on the anchor object's layer.
    /// </summary>
    private void addEffect( Transform target, string name )
    {
        int layer = target.gameObject.layer;
        Effect.Create( name, layer, target );
    }

    /// <summary>
    /// Load callback passed to CreateEventModel. It takes the Animator from the loaded model unless
    /// one is already held, adds an EventAnimatorListener the first time, and creates the shadow
    /// named by the resident's data.
    /// </summary>
    private void modelLoaded( GameObject model )
    {
        if ( refAnimator == null ) {
            if ( gameObject != null ) {
                refAnimator = model.GetComponent<Animator>();
            }
        }

        if ( evtAnimListen == null ) {
            evtAnimListen = model.GetComponent<EventAnimatorListener>();
            if ( evtAnimListen == null ) {
                evtAnimListen = model.AddComponent<EventAnimatorListener>();
            }

        }
        animalModel.CreateShadow( animalData.ShadowName );
    }

    /// <summary>
    /// Clears the event stamp only while the resident still carries this EventId, so a stamp
    /// written later by a different event is left alone.
    /// </summary>
    private void OnDestroy()
    {
        if ( clearMark != null ) {
            if ( clearMark.CurrentEvent == EventId ) {
                clearMark.CurrentEvent = ScheduleSystem.EventLabel.Unknown;
            }
            clearMark = null;
        }
    }

#region AnimalPlayer
    /// <summary>
    /// Player role: the current player, whatever the event.
    /// </summary>
    public AnimalData scanAnimalPlayer {
        get {
            return WorldData.PlayerData;
        }
    }
#endregion

#region AnimalSinro AnimalSinpu
    /// <summary>
    /// Sinro role: filled only during MarriagePartA and MarriagePartB, from WorldData; every other
    /// event yields null.
    /// </summary>
    public AnimalData scanAnimalSinro {
        get {
            switch ( EventId ) {
                case EventLabel.MarriagePartA:
                case EventLabel.MarriagePartB:
                    return WorldData.ScanTodaySinro( );
            }
            return null;
        }
    }

    /// <summary>
    /// Sinpu role: the same event gate as Sinro, using WorldData's Sinpu lookup.
    /// </summary>
    public AnimalData scanAnimalSinpu {
        get {
            switch ( EventId ) {
                case EventLabel.MarriagePartA:
                case EventLabel.MarriagePartB:
                    return WorldData.ScanTodaySinpu( );
            }
            return null;
        }
    }

    /// <summary>
    /// Father of the Sinro, as live data. Null outside marriage events or when the profile has no
    /// father.
    /// </summary>
    public AnimalData scanAnimalPapaSinro {
        get {
            HumanData s = ( HumanData )scanAnimalSinro;
            if ( s != null ) {
                ProfileData p = s.Profile.Father;
                if ( p != null ) {
                    return p.LifeData;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Mother of the Sinro, under the same conditions as the father.
    /// </summary>
    public AnimalData scanAnimalMamaSinro {
        get {
            HumanData s = ( HumanData )scanAnimalSinro;
            if ( s != null ) {
                ProfileData p = s.Profile.Mother;
                if ( p != null ) {
                    return p.LifeData;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Friend at ActorIndex from WorldData's list for the Sinro. An out-of-range index gives null.
    /// The list is fetched on every read and not cached.
    /// </summary>
    public AnimalData scanAnimalFriendSinro {
        get {
            List<HumanData> m = WorldData.ScanFriendsTodaySinro( );
            if ( m != null && ActorIndex >= 0 && ActorIndex < m.Count ) {
                return m[ ActorIndex ];
            }
            return null;
        }
    }

    /// <summary>
    /// Parents and friends of the Sinpu, mirroring the Sinro lookups above.
    /// </summary>
    public AnimalData scanAnimalPapaSinpu {
        get {
            HumanData s = ( HumanData )scanAnimalSinpu;
            if ( s != null ) {
                ProfileData p = s.Profile.Father;
                if ( p != null ) {
                    return p.LifeData;
                }
            }
            return null;
        }
    }

    public AnimalData scanAnimalMamaSinpu {
        get {
            HumanData s = ( HumanData )scanAnimalSinpu;
            if ( s != null ) {
                ProfileData p = s.Profile.Mother;
                if ( p != null ) {
                    return p.LifeData;
                }
            }
            return null;
        }
    }

    public AnimalData scanAnimalFriendSinpu {
        get {
            List<HumanData> m = WorldData.ScanFriendsTodaySinpu( );
            if ( m != null && ActorIndex >= 0 && ActorIndex < m.Count ) {
                return m[ ActorIndex ];
            }
            return null;
        }
    }
#endregion

#region AnimalFighter
    /// <summary>
    /// Left side of today's bout. Knight and Choose events ask the knight company with the matching
    /// category, Strikers League events ask the strikers, and DDCup events ask the DDCup record.
    /// DragonBattle has only one fighter, the DDCup tournament winner, and puts it on this side.
    /// </summary>
    public AnimalData scanAnimalLeftFighter {
        get {
            switch ( EventId ) {
                case EventLabel.OpenKnight:
                case EventLabel.CloseKnight:
                case EventLabel.KnightCup1:
                case EventLabel.KnightCup2:
                    return WorldData.Companys.Knights.GetTodayLeftFighter( CompanyKnight.Category.Chivalric );
                case EventLabel.OpenChoose:
                case EventLabel.CloseChoose:
                case EventLabel.ChooseCup1:
                case EventLabel.ChooseCup2:
                    return WorldData.Companys.Knights.GetTodayLeftFighter( CompanyKnight.Category.Choose );
                case EventLabel.OpenStrikersLeague:
                case EventLabel.CloseStrikersLeague:
                case EventLabel.StrikersLeague1:
                case EventLabel.StrikersLeague2:
                    return WorldData.Companys.Strikers.TodayLeftFighter;
                case EventLabel.OpenDDCup:
                case EventLabel.CloseDDCup:
                case EventLabel.DragonDropCup1:
                case EventLabel.DragonDropCup2:
                    return WorldData.Companys.DDCup.TodayLeft;
                case EventLabel.DragonBattle1:
                case EventLabel.DragonBattle2:
                    return WorldData.Companys.DDCup.TournamentWinner;
            }
            return null;
        }
    }

    /// <summary>
    /// Right side of today's bout, with the same tournament mapping. DragonBattle has no right
    /// fighter.
    /// </summary>
    public AnimalData scanAnimalRightFighter {
        get {
            switch ( EventId ) {
                case EventLabel.OpenKnight:
                case EventLabel.CloseKnight:
                case EventLabel.KnightCup1:
                case EventLabel.KnightCup2:
                    return WorldData.Companys.Knights.GetTodayRightFighter( CompanyKnight.Category.Chivalric );
                case EventLabel.OpenChoose:
                case EventLabel.CloseChoose:
                case EventLabel.ChooseCup1:
                case EventLabel.ChooseCup2:
                    return WorldData.Companys.Knights.GetTodayRightFighter( CompanyKnight.Category.Choose );
                case EventLabel.OpenStrikersLeague:
                case EventLabel.CloseStrikersLeague:
                case EventLabel.StrikersLeague1:
                case EventLabel.StrikersLeague2:
                    return WorldData.Companys.Strikers.TodayRightFighter;
                case EventLabel.OpenDDCup:
                case EventLabel.CloseDDCup:
                case EventLabel.DragonDropCup1:
                case EventLabel.DragonDropCup2:
                    return WorldData.Companys.DDCup.TodayRight;
                case EventLabel.DragonBattle1:
                case EventLabel.DragonBattle2:
                    return null;
            }
            return null;
        }
    }

    /// <summary>
    /// Today's bout winner for each tournament. DragonBattle and events outside the tournaments
    /// give null.
    /// </summary>
    public AnimalData scanAnimalWinner {
        get {
            switch ( EventId ) {
                case EventLabel.OpenKnight:
                case EventLabel.CloseKnight:
                case EventLabel.KnightCup1:
                case EventLabel.KnightCup2:
                    return WorldData.Companys.Knights.GetTodayWinner( CompanyKnight.Category.Chivalric );
                case EventLabel.OpenChoose:
                case EventLabel.CloseChoose:
                case EventLabel.ChooseCup1:
                case EventLabel.ChooseCup2:
                    return WorldData.Companys.Knights.GetTodayWinner( CompanyKnight.Category.Choose );
                case EventLabel.OpenStrikersLeague:
                case EventLabel.CloseStrikersLeague:
                case EventLabel.StrikersLeague1:
                case EventLabel.StrikersLeague2:
                    return WorldData.Companys.Strikers.TodayWinner;
                case EventLabel.OpenDDCup:
                case EventLabel.CloseDDCup:
                case EventLabel.DragonDropCup1:
                case EventLabel.DragonDropCup2:
                    return WorldData.Companys.DDCup.TodayWinner;
                case EventLabel.DragonBattle1:
                case EventLabel.DragonBattle2:
                    return null;
            }
            return null;
        }
    }

    /// <summary>
    /// Full entry list of the current tournament. Null for DragonBattle and every other event,
    /// which leaves Fighters empty there.
    /// </summary>
    private List<HumanData> listFighters {
        get {
            switch ( EventId ) {
                case EventLabel.OpenKnight:
                case EventLabel.CloseKnight:
                case EventLabel.KnightCup1:
                case EventLabel.KnightCup2:
                    return WorldData.Companys.Knights.ChivalricFighters;
                case EventLabel.OpenChoose:
                case EventLabel.CloseChoose:
                case EventLabel.ChooseCup1:
                case EventLabel.ChooseCup2:
                    return WorldData.Companys.Knights.ChooseFighters;
                case EventLabel.OpenStrikersLeague:
                case EventLabel.CloseStrikersLeague:
                case EventLabel.StrikersLeague1:
                case EventLabel.StrikersLeague2:
                    return WorldData.Companys.Strikers.LeagueFighters;
                case EventLabel.OpenDDCup:
                case EventLabel.CloseDDCup:
                case EventLabel.DragonDropCup1:
                case EventLabel.DragonDropCup2:
                    return WorldData.Companys.DDCup.Fighters;
            }
            return null;
        }
    }

    /// <summary>
    /// In DragonBattle only index 0 is cast, as the DDCup tournament winner. Elsewhere the index
    /// selects from the tournament's entry list, and an out-of-range index gives null.
    /// </summary>
    public AnimalData scanAnimalFighters {
        get {
            switch ( EventId ) {
                case EventLabel.DragonBattle1:
                case EventLabel.DragonBattle2:
                    if ( ActorIndex == 0 ) {
                        return WorldData.Companys.DDCup.TournamentWinner;
                    }
                    break;

                default:
                    List<HumanData> m = listFighters;
                    if ( m != null && ActorIndex >= 0 && ActorIndex < m.Count ) {
                        return m[ ActorIndex ];
                    }
                    break;
            }

            return null;
        }
    }

    /// <summary>
    /// Overall tournament winner. DragonSlayer and DragonBattle reuse the DDCup winner.
    /// </summary>
    public AnimalData scanAnimalChampion {
        get {
            switch ( EventId ) {
                case EventLabel.OpenKnight:
                case EventLabel.CloseKnight:
                case EventLabel.KnightCup1:
                case EventLabel.KnightCup2:
                    return WorldData.Companys.Knights.GetTournamentWinner( CompanyKnight.Category.Chivalric );
                case EventLabel.OpenChoose:
                case EventLabel.CloseChoose:
                case EventLabel.ChooseCup1:
                case EventLabel.ChooseCup2:
                    return WorldData.Companys.Knights.GetTournamentWinner( CompanyKnight.Category.Choose );
                case EventLabel.OpenStrikersLeague:
                case EventLabel.CloseStrikersLeague:
                case EventLabel.StrikersLeague1:
                case EventLabel.StrikersLeague2:
                    return WorldData.Companys.Strikers.LeagueWinner;
                case EventLabel.OpenDDCup:
                case EventLabel.CloseDDCup:
                case EventLabel.DragonDropCup1:
                case EventLabel.DragonDropCup2:
                case EventLabel.DragonSlayer:
                case EventLabel.DragonBattle1:
                case EventLabel.DragonBattle2:
                    return WorldData.Companys.DDCup.TournamentWinner;
            }
            return null;
        }
    }
#endregion

#region KingPrice
    /// <summary>
    /// Reigning king's data. Outside king events, a king who is pregnant or critical is replaced by
    /// the husband when there is one. In king events the king is returned unchanged, and AnimalData
    /// skips its health checks for that case.
    /// </summary>
    public AnimalData scanAnimalKing {
        get {
            HumanData h = WorldData.SaveData.KingData.Data;
            if ( EventCheck.IsKingEvent(EventId) == true ) {
            } else if ( h != null ) {
                if ( h.IsHaveBaby == true || h.IsCriticalCondition == true ) {
                    if ( h.GetHusband != null ) {
                        h = h.GetHusband;
                    }
                }
            }

            return h;
        }
    }

    /// <summary>
    /// Prince from WorldData, cached under the role name after the first successful lookup.
    /// </summary>
    public AnimalData scanAnimalPrince {
        get {
            HumanData result = getCacheHuman( ActorsVal.Prince );
            if ( result == null ) {
                result = WorldData.GetPrince;
                if ( result != null ) {
                    setCacheActors( ActorsVal.Prince, result );
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Household list for a home area, as supplied by EventData.
    /// </summary>
    private List<HumanData> scanFamilyHome( AreaName home )
    {
        return eventData.ScanFamilyHome( home );
    }

    /// <summary>
    /// Royal list, built once and shared through the cache. It starts from the king's household
    /// with the king removed. A prince who is not a fetus or baby then adds, subject to the checks
    /// below, the prince at the front, the prince's husband and the prince's children. An empty
    /// result is not cached, so it is rebuilt on the next read.
    /// </summary>
    public AnimalData scanAnimalRoyal {
        get {
            HumanData king = WorldData.SaveData.KingData.Data;
            if ( king != null ) {
                List<HumanData> list = getCacheListActors( ActorsVal.Royal );
                if ( list == null ) {
                    list = scanFamilyHome( king.HomeArea );
                    if ( list != null && list.Count > 0 ) {
                        list.RemoveAll( ( r ) =>
                        {
                            return r.IsKing == true;
                        } );
                        list.Sort( ( x, y ) =>
                        {
                            // Descending order: y minus x puts the larger BirthDay.Value first.
                            // Example: values 300 and 120 sort as 300, 120.
                            return y.BirthDay.Value - x.BirthDay.Value;
                        } );
                    }

                    AnimalData prince = scanAnimalPrince;
                    if ( prince != null ) {
                        HumanData princeHuman = prince.GetHuman;
                        if ( princeHuman != null && princeHuman.IsFetus == false && princeHuman.IsBaby == false ) {
                            if ( list == null ) {
                                list = new List<HumanData>();
                            }
                            // The prince goes to the front only if living, not king, fit, not
                            // pregnant and housed apart from the king. A living, fit, non-pregnant
                            // husband is then appended at the end.
                            if ( princeHuman.IsLiving == true && princeHuman.IsKing == false &&
                                princeHuman.IsCriticalCondition == false && princeHuman.IsHaveBaby == false &&
                                AreaNameExt.IsEqual( princeHuman.HomeArea, king.HomeArea ) == false ) {
                                list.Insert( 0, princeHuman );
                                HumanData husband = princeHuman.GetHusband;
                                if ( husband != null && husband.IsLiving == true && husband.IsCriticalCondition == false && husband.IsHaveBaby == false ) {
                                    list.Add( husband );
                                }
                            }

                            // The prince's children housed apart from the king are appended even
                            // when the prince was not added. Fetuses, babies, critical and
                            // pregnant children are skipped.
                            List<uint> children = princeHuman.Profile.Children;
                            if ( children != null && children.Count > 0 ) {
                                foreach ( uint id in children ) {
                                    HumanData h = WorldData.FindLifeHuman( id );
                                    if ( h != null && h.IsLiving == true && h.IsFetus == false && h.IsBaby == false &&
                                        h.IsCriticalCondition == false && h.IsHaveBaby == false &&
                                        AreaNameExt.IsEqual( h.HomeArea, king.HomeArea ) == false ) {
                                        list.Add( h );
                                    }
                                }
                            }
                        }
                    }

                    if ( list != null && list.Count > 0 ) {
                        setCacheListActors( ActorsVal.Royal, list );
                    }
                }
                if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                    return list[ ActorIndex ];
                }
            }
            return null;
        }
    }
#endregion

#region AnimalMasterPriest
    /// <summary>
    /// Master priest for ceremonies. One resident is excluded: the Mosyu at a Funeral, or the
    /// husband of TodayBorn in Critical. The priest master is tried first, then the priest slave,
    /// each dropped when dead, critical, pregnant or the excluded resident. If both fail and there
    /// is an excluded resident, EventCheck.FindTemple5143 is asked with true and that resident's
    /// id. Only a found priest is cached.
    /// </summary>
    public AnimalData scanAnimalMasterPriest {
        get {
            HumanData data = getCacheHuman( ActorsVal.MasterPriest );
            if ( data == null ) {
                AnimalData mosyu = null;
                switch ( EventId ) {
                    case EventLabel.Funeral:
                        mosyu = scanAnimalMosyu;
                        break;
                    case EventLabel.Critical:
                        if ( WorldData.SaveData.TodayBorn != null ) {
                            HumanData b = WorldData.SaveData.TodayBorn.Data;
                            if ( b != null ) {
                                mosyu = b.GetHusband;
                            }
                        }
                        break;
                }

                HumanData pm = WorldData.Companys.Temples.GetPriestMaster;
                if ( pm != null ) {
                    if ( !pm.IsLiving || pm.IsCriticalCondition || pm.IsHaveBaby ||
                        ( mosyu != null && mosyu.AnimalId == pm.ManId ) ) {
                        pm = null;
                    }
                }
                if ( pm == null ) {
                    pm = WorldData.Companys.Temples.GetPriestSlave;
                    if ( pm != null ) {
                        if ( !pm.IsLiving || pm.IsCriticalCondition || pm.IsHaveBaby ||
                            ( mosyu != null && mosyu.AnimalId == pm.ManId ) ) {
                            pm = null;
                        }
                    }

                    // The final fallback runs only when an excluded resident exists. Otherwise a
                    // failed search returns null and is tried again on the next read.
                    if ( pm == null && mosyu != null ) {
                        pm = EventCheck.FindTemple5143( true, mosyu.AnimalId );
                    }
                }

                if ( pm != null ) {
                    setCacheActors( ActorsVal.MasterPriest, pm );
                    return pm;
                }
            }
            return data;
        }
    }
#endregion

#region AnimalMasterMiko
    /// <summary>
    /// Same search on the miko side, with false passed to FindTemple5143. In Critical the excluded
    /// resident is TodayBorn's own resident, not the husband.
    /// </summary>
    public AnimalData scanAnimalMasterMiko {
        get {
            HumanData data = getCacheHuman( ActorsVal.MasterMiko );
            if ( data == null ) {
                AnimalData mosyu = null;
                switch ( EventId ) {
                    case EventLabel.Funeral:
                        mosyu = scanAnimalMosyu;
                        break;
                    case EventLabel.Critical:
                        if ( WorldData.SaveData.TodayBorn != null ) {
                            mosyu = WorldData.SaveData.TodayBorn.Data;
                        }
                        break;
                }

                HumanData pm = WorldData.Companys.Temples.GetMikoMaster;
                if ( pm != null ) {
                    if ( !pm.IsLiving || pm.IsCriticalCondition || pm.IsHaveBaby ||
                        ( mosyu != null && mosyu.AnimalId == pm.ManId ) ) {
                        pm = null;
                    } else if ( EventId == EventLabel.BornPartB && WorldData.SaveData.TodayBorn != null ) {
                        HumanData b = WorldData.SaveData.TodayBorn.Data;
                        if ( b != null && b.ManId == pm.ManId ) {
                            pm = null;
                        }
                    }
                }
                if ( pm == null ) {
                    pm = WorldData.Companys.Temples.GetMikoSlave;
                    if ( pm != null ) {
                        if ( !pm.IsLiving || pm.IsCriticalCondition || pm.IsHaveBaby ||
                            ( mosyu != null && mosyu.AnimalId == pm.ManId ) ) {
                            pm = null;
                        }
                    }

                    if ( pm == null && mosyu != null ) {
                        pm = EventCheck.FindTemple5143( false, mosyu.AnimalId );
                    }
                }

                if ( pm != null ) {
                    setCacheActors( ActorsVal.MasterMiko, pm );
                    return pm;
                }
            }
            return data;
        }
    }
#endregion

#region AnimalPresident
    /// <summary>
    /// President. The leaders' Leader is used when not critical and not pregnant. Otherwise the
    /// first living, non-PvP resident whose job is Chairperson is used, in DictHumans order. Either
    /// hit is cached. When no chairperson is found, the Leader read first is returned uncached even
    /// if unfit, and AnimalData's rules then decide whether it is accepted.
    /// </summary>
    public AnimalData scanAnimalPresident {
        get {
            HumanData data = getCacheHuman( ActorsVal.President );
            if ( data == null ) {
                data = WorldData.Companys.Leaders.Leader;
                if ( data != null && data.IsCriticalCondition == false && data.IsHaveBaby == false ) {
                    setCacheActors( ActorsVal.President, data );
                    return data;
                }

                foreach ( HumanData h in WorldData.Companys.DictHumans.Values ) {
                    if ( h.IsLiving == true && h.IsEnemyPvP == false && h.CurrentJob == JobTitle.Index.Chairperson ) {
                        setCacheActors( ActorsVal.President, h );
                        return h;
                    }
                }
            }
            return data;
        }
    }
#endregion

#region AnimalMembers
    /// <summary>
    /// Diet members in a fixed order: index 0 knights, 1 strikers, 2 gunners, 3 farmers. The
    /// four-entry list is cached as built, holding whatever each company returns.
    /// </summary>
    public AnimalData scanAnimalMemberDiet {
        get {
            List<HumanData> list = getCacheListActors( ActorsVal.MemberDiet );
            if ( list == null ) {
                list = new List<HumanData>();
                list.Add( WorldData.Companys.Knights.DietMember );
                list.Add( WorldData.Companys.Strikers.DietMember );
                list.Add( WorldData.Companys.Gunners.DietMember );
                list.Add( WorldData.Companys.Farmers.DietMember );
                setCacheListActors( ActorsVal.MemberDiet, list );
            }
            if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                return list[ ActorIndex ];
            }
            return null;
        }
    }

    /// <summary>
    /// Index 0 asks the knight company for the event's leader on every read. Higher indices read
    /// the cached ListKnights, so element 0 of that list is never returned here.
    /// </summary>
    public AnimalData scanAnimalKnight {
        get {
            if ( ActorIndex == 0 ) {
                return WorldData.Companys.Knights.LifeLeader(EventId);
            } else {
                List<HumanData> list = getCacheListActors( ActorsVal.Knight );
                if ( list == null ) {
                    list = WorldData.Companys.Knights.ListKnights;
                    setCacheListActors( ActorsVal.Knight, list );
                }
                if ( list != null && ActorIndex < list.Count ) {
                    return list[ ActorIndex ];
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Like Knight, except the cached list first moves the strikers' NextChief to index 1 when it
    /// sits at index 1 or later. The actor with ActorIndex 1 therefore gets the next chief.
    /// </summary>
    public AnimalData scanAnimalStriker {
        get {
            if ( ActorIndex == 0 ) {
                return WorldData.Companys.Strikers.LifeLeader(EventId);
            } else {
                List<HumanData> list = getCacheListActors( ActorsVal.Striker );
                if ( list == null ) {
                    list = WorldData.Companys.Strikers.ListStrikers;

                    swapFarmer( list, WorldData.Companys.Strikers.NextChief(), 1, 1 );

                    setCacheListActors( ActorsVal.Striker, list );
                }
                if ( list != null && ActorIndex < list.Count ) {
                    return list[ ActorIndex ];
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Index 0 uses the gunners' EventLifeLeader. Other indices read CurrentMembers, which is
    /// cached without reordering.
    /// </summary>
    public AnimalData scanAnimalGunner {
        get {
            if ( ActorIndex == 0 ) {
                return WorldData.Companys.Gunners.EventLifeLeader(EventId);
            } else {
                List<HumanData> list = getCacheListActors( ActorsVal.Gunner );
                if ( list == null ) {
                    list = WorldData.Companys.Gunners.CurrentMembers;
                    setCacheListActors( ActorsVal.Gunner, list );
                }
                if ( list != null && ActorIndex < list.Count ) {
                    return list[ ActorIndex ];
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Moves the member with target's AnimalId to index, unless it is absent or already sits before
    /// startIndex. The target object itself is inserted, and an index past the shortened list
    /// appends instead. Example: [A, B, C, D] with target D, index 1, startIndex 1: D is found at
    /// 3, removed to leave [A, B, C], then inserted to give [A, D, B, C].
    /// </summary>
    private void swapFarmer( List<HumanData> list, HumanData target, int index, int startIndex = 0 )
    {
        if ( list != null && target != null && index >= 0 ) {
            HumanData t = list.Find( ( h ) =>
            {
                return h.AnimalId == target.AnimalId;
            } );
            if ( t == null ) {
                return;
            }
            int ti = list.IndexOf( t );
            if ( ti < startIndex ) {
                return;
            }
            list.RemoveAt( ti );
            if ( list.Count < index ) {
                list.Add( target );
            } else {
                list.Insert( index, target );
            }
        }
    }

    /// <summary>
    /// Index 0 is the farmers' event leader. Other indices read all members reordered by
    /// swapStudentPC.
    /// </summary>
    public AnimalData scanAnimalFarmer {
        get {
            if ( ActorIndex == 0 ) {
                return WorldData.Companys.Farmers.EventLifeLeader(EventId);
            } else {
                List<HumanData> list = getCacheListActors( ActorsVal.Farmer );
                if ( list == null ) {
                    list = swapStudentPC( WorldData.Companys.Farmers.AllMembers );

                    // In year-end events the ShopMan is then pulled to index 1 from index 1 or
                    // later, and the player to index 4 from index 2 or later. Both moves use
                    // swapFarmer, in that order.
                    if ( EventId.IsYearEndEvent() == true ) {
                        swapFarmer( list, WorldData.Companys.Farmers.ShopMan, 1, 1 );
                        swapFarmer( list, WorldData.PlayerData, 4, 2 );
                    }

                    setCacheListActors( ActorsVal.Farmer, list );
                }
                if ( list != null && ActorIndex < list.Count ) {
                    return list[ ActorIndex ];
                }

                return null;
            }
        }
    }
#endregion

#region AnimalSchool
    /// <summary>
    /// Today's teacher from the school company, cached once found.
    /// </summary>
    public AnimalData scanAnimalTeacher {
        get {
            HumanData data = getCacheHuman( ActorsVal.Teacher );
            if ( data == null ) {
                data = WorldData.Companys.School.GetTodayTeacher;
                if ( data != null ) {
                    setCacheActors( ActorsVal.Teacher, data );
                }
            }
            return data;
        }
    }

    /// <summary>
    /// Moves the entry at index to next, but only when index is 4 or more. An entry already in the
    /// first four slots, or a not-found index of -1, returns false with the list unchanged.
    /// </summary>
    private bool swapStudentIndex( List<HumanData> students, int index, int next )
    {
        const int MinimumLeaveMemberIndex = 4;
        if ( index >= MinimumLeaveMemberIndex ) {
            HumanData bakStudent = students[ index ];
            students.RemoveAt( index );
            students.Insert( next, bakStudent );
            return true;
        }
        return false;
    }

    /// <summary>
    /// Pulls the player, or failing that a relative, into the first four slots of a list with more
    /// than four entries, so actors with low ActorIndex values cast them. The player moves to slot
    /// 1. If the player is absent, the first housemate in the player's home area goes to slot 2. If
    /// there is no housemate and the player is an adult whose non-zero ParentsHomeId differs from
    /// their FamilyId, the first member of that parents' home goes to slot 3. Example: ten students
    /// with the player at 7 become player at 1, with old entries 1 to 6 shifted down. The list is
    /// changed in place.
    /// </summary>
    private List<HumanData> swapStudentPC( List<HumanData> students )
    {
        const int LeaveMemberCount = 4;

        if ( students != null && students.Count > LeaveMemberCount ) {
            int findIndex = students.FindIndex( ( s ) =>
            {
                return s.IsPlayer == true;
            } );
            // A player found in the first four slots makes the swap fail with findIndex at 0 or
            // more, so no relative search follows.
            if ( swapStudentIndex( students, findIndex, 1 ) == false ) {
                if ( findIndex < 0 ) {
                    HumanData pc = WorldData.PlayerData;
                    if ( pc != null ) {
                        findIndex = students.FindIndex( ( h ) =>
                        {
                            return AreaNameExt.IsEqual( h.HomeArea, pc.HomeArea );
                        } );
                        if ( swapStudentIndex( students, findIndex, 2 ) == false ) {
                            if ( findIndex < 0 ) {
                                if ( pc.IsAdult == true ) {
                                    uint parentsHomeId = pc.ParentsHomeId;
                                    if ( parentsHomeId != 0 && parentsHomeId != pc.FamilyId ) {
                                        findIndex = students.FindIndex( ( f ) =>
                                        {
                                            return f.FamilyId == parentsHomeId || f.ParentsHomeId == parentsHomeId;
                                        } );
                                        swapStudentIndex( students, findIndex, 3 );
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return students;
    }

    /// <summary>
    /// All students, reordered by swapStudentPC, cached and indexed.
    /// </summary>
    public AnimalData scanAnimalStudent {
        get {
            List<HumanData> list = getCacheListActors( ActorsVal.Student );
            if ( list == null ) {
                list = swapStudentPC( WorldData.Companys.School.AllStudents );
                setCacheListActors( ActorsVal.Student, list );
            }
            if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                return list[ ActorIndex ];
            }
            return null;
        }
    }

    /// <summary>
    /// Kindergarten list, reordered and cached the same way as Student.
    /// </summary>
    public AnimalData scanAnimalNewStudent {
        get {
            List<HumanData> list = getCacheListActors( ActorsVal.NewStudent );
            if ( list == null ) {
                list = swapStudentPC( WorldData.Companys.School.Kindergarten(  ) );
                setCacheListActors( ActorsVal.NewStudent, list );
            }
            if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                return list[ ActorIndex ];
            }
            return null;
        }
    }

    /// <summary>
    /// Parent of the same-index new student. When Sex is Unknown, a pregnant mother is allowed.
    /// </summary>
    public AnimalData scanAnimalNewStudentParent {
        get {
            return scanParent( ( HumanData )scanAnimalNewStudent, true );
        }
    }

    /// <summary>
    /// Third-year students, highest SchoolPointTotal first, then reordered by swapStudentPC. The
    /// sort runs on the list the school returns, not on a copy.
    /// </summary>
    public AnimalData scanAnimalGraduate {
        get {
            List<HumanData> list = getCacheListActors( ActorsVal.Graduate );
            if ( list == null ) {
                list = WorldData.Companys.School.Student3rd;
                list.Sort( ( x, y ) =>
                {
                    return y.SchoolPointTotal - x.SchoolPointTotal;
                } );
                list = swapStudentPC( list );
                setCacheListActors( ActorsVal.Graduate, list );
            }
            if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                return list[ ActorIndex ];
            }
            return null;
        }
    }

    /// <summary>
    /// With Sex Male or Female, the father's or mother's live data is returned without further
    /// checks. With Unknown, each living, non-critical parent is a candidate, the mother only if
    /// not pregnant unless allowHaveBaby is set, and one is picked at random with
    /// UnityUtility.RangeRandom. Nothing is cached, so two parent actors can pick the same parent;
    /// each actor keeps its pick once AnimalData stores it.
    /// </summary>
    private HumanData scanParent( HumanData child, bool allowHaveBaby = false )
    {
        if ( child != null ) {
            if ( Sex == ProfileData.SexCode.Male ) {
                return child.Profile.Father.LifeData;
            }
            if ( Sex == ProfileData.SexCode.Female ) {
                return child.Profile.Mother.LifeData;
            }
            if ( Sex == ProfileData.SexCode.Unknown ) {
                List<HumanData> list = new List<HumanData>();

                HumanData f = child.Profile.Father.LifeData;
                if ( f != null && f.IsLiving && f.IsCriticalCondition == false ) {
                    list.Add( f );
                }
                HumanData m = child.Profile.Mother.LifeData;
                if ( m != null && m.IsLiving && m.IsCriticalCondition == false ) {
                    if ( m.IsHaveBaby == false || allowHaveBaby == true ) {
                        list.Add( m );
                    }
                }

                if ( list.Count > 0 ) {
                    return list[ UnityUtility.RangeRandom( 0, list.Count ) ];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Parent of the same-index graduate. When Sex is Unknown, a pregnant mother is excluded.
    /// </summary>
    public AnimalData scanAnimalGraduateParent {
        get {
            return scanParent( ( HumanData )scanAnimalGraduate );
        }
    }
#endregion

#region AnimalBirthday
    /// <summary>
    /// First child in the household of the event's area that is flagged IsBirthday, cached once
    /// found.
    /// </summary>
    public AnimalData scanAnimalBirthdayChild {
        get {
            HumanData data = getCacheHuman( ActorsVal.BirthdayChild );
            if ( data == null ) {
                AreaName home = currentArea;
                List<HumanData> list = scanFamilyHome( home );

                foreach ( HumanData h in list ) {
                    if ( h.IsChild == true && h.IsBirthday == true ) {
                        setCacheActors( ActorsVal.BirthdayChild, h );
                        return h;
                    }
                }
            }
            return data;
        }
    }
#endregion

#region AnimalHome
    /// <summary>
    /// HouseHusband and HouseLeader come straight from EventData on every read, without the cache.
    /// </summary>
    public AnimalData scanAnimalHouseHusband {
        get {
            return eventData.ScanHouseHusband;
        }
    }

    public AnimalData scanAnimalHouseLeader {
        get {
            return eventData.ScanHouseLeader;
        }
    }

    /// <summary>
    /// First child of the house leader that WorldData.FindLifeHuman returns and that shares the
    /// leader's home area, in Profile.Children order. Cached once found.
    /// </summary>
    public AnimalData scanAnimalSuccessor {
        get {
            HumanData cache = getCacheHuman( ActorsVal.Successor );
            if ( cache == null ) {
                HumanData house = ( HumanData )scanAnimalHouseLeader;
                if ( house != null ) {
                    List<uint> children = house.Profile.Children;
                    if ( children != null ) {
                        foreach ( uint child in children ) {
                            HumanData soccesor = WorldData.FindLifeHuman( child );
                            if ( soccesor != null ) {
                                if ( house.HomeArea == soccesor.HomeArea ) {
                                    setCacheActors( ActorsVal.Successor, soccesor );
                                    return soccesor;
                                }
                            }
                        }
                    }
                }
            }
            return cache;
        }
    }
#endregion

#region AnimalMaternity
    /// <summary>
    /// TodayBorn's resident while still living, cached once found.
    /// </summary>
    public AnimalData scanAnimalPregnant {
        get {
            HumanData data = getCacheHuman( ActorsVal.Pregnant );
            if ( data == null && WorldData.SaveData.TodayBorn != null ) {
                HumanData born = WorldData.SaveData.TodayBorn.Data;
                if ( born != null && born.IsLiving == true ) {
                    setCacheActors( ActorsVal.Pregnant, born );
                    return born;
                }
            }
            return data;
        }
    }

    /// <summary>
    /// Babies of TodayBorn from GetTodayBabys. The twins flag is set only for the Born event. The
    /// list is cached and indexed.
    /// </summary>
    public AnimalData scanAnimalNewBaby {
        get {
            List<HumanData> list = getCacheListActors( ActorsVal.NewBaby.ToString() );
            if ( list == null && WorldData.SaveData.TodayBorn != null ) {
                HumanData d = WorldData.SaveData.TodayBorn.Data;
                if ( d != null ) {
                    bool isTwins = ( EventId == EventLabel.Born ) ? true : false;
                    List<HumanData> babys = d.GetTodayBabys( isTwins );
                    if ( babys != null ) {
                        setCacheListActors( ActorsVal.NewBaby, babys );
                        list = babys;
                    }
                }
            }
            if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                return list[ ActorIndex ];
            }
            return null;
        }
    }

    /// <summary>
    /// Husband of the Pregnant resident, or null when there is none.
    /// </summary>
    public AnimalData scanAnimalHusband {
        get {
            HumanData pregnant = ( HumanData )scanAnimalPregnant;
            if ( pregnant != null ) {
                return pregnant.GetHusband;
            }
            return null;
        }
    }
#endregion

#region AnimalFuneral
    /// <summary>
    /// TomorrowDead's resident, accepted only while living and critical. Cached once found.
    /// </summary>
    public AnimalData scanAnimalKitoku {
        get {
            HumanData data = getCacheHuman( ActorsVal.Kitoku );
            if ( data == null && WorldData.SaveData.TomorrowDead != null ) {
                HumanData dying = WorldData.SaveData.TomorrowDead.Data;
                if ( dying != null && dying.IsLiving == true && dying.IsCriticalCondition == true ) {
                    setCacheActors( ActorsVal.Kitoku, dying );
                    return dying;
                }
            }
            return data;
        }
    }

    /// <summary>
    /// Resident the funeral lists are built around. Funeral reads TodayDead under key (Dead), and
    /// Critical reads TomorrowDead under key (Kitoku). Every other event gives null, which leaves
    /// DokyoIzoku and BekkyoIzoku empty.
    /// </summary>
    private HumanData getTodayDead {
        get {
            string key;
            switch ( EventId ) {
                case EventLabel.Funeral:
                    key = "(Dead)";
                    break;
                case EventLabel.Critical:
                    key = "(Kitoku)";
                    break;
                default:
                    return null;
            }

            AnimalData data = getCacheActors( key );
            if ( data == null ) {
                switch ( EventId ) {
                    case EventLabel.Funeral:
                        if ( WorldData.SaveData.TodayDead != null ) {
                            HumanData h = WorldData.SaveData.TodayDead.Data;
                            if ( h != null ) {
                                data = setCacheActors( key, h );
                            }
                        }
                        break;
                    case EventLabel.Critical:
                        if ( WorldData.SaveData.TomorrowDead != null ) {
                            HumanData h = WorldData.SaveData.TomorrowDead.Data;
                            if ( h != null ) {
                                data = setCacheActors( key, h );
                            }
                        }
                        break;
                }
            }

            return ( HumanData )data;
        }
    }

    /// <summary>
    /// Resident WorldData.ScanMosyu picks for this event, cached once found.
    /// </summary>
    public AnimalData scanAnimalMosyu {
        get {
            HumanData data = getCacheHuman( ActorsVal.Mosyu );
            if ( data == null ) {
                HumanData pc = WorldData.ScanMosyu( EventId );
                if ( pc != null ) {
                    setCacheActors( ActorsVal.Mosyu, pc );
                    return pc;
                }
            }
            return data;
        }
    }

    /// <summary>
    /// Household of the dead resident, reordered by swapStudentPC and cached. Null while there is
    /// no dead resident.
    /// </summary>
    private List<HumanData> getListDokyoIzoku {
        get {
            List<HumanData> h = getCacheListActors( ActorsVal.DokyoIzoku );
            if ( h == null ) {
                HumanData dead = getTodayDead;
                if ( dead != null ) {
                    h = swapStudentPC( scanFamilyHome( dead.GetHuman.HomeArea ) );
                    setCacheListActors( ActorsVal.DokyoIzoku, h );
                }
            }
            return h;
        }
    }

    /// <summary>
    /// Indexed view of the DokyoIzoku list; an out-of-range index gives null.
    /// </summary>
    public AnimalData scanAnimalDokyoIzoku {
        get {
            List<HumanData> list = getListDokyoIzoku;
            if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                return list[ ActorIndex ];
            }
            return null;
        }
    }

    /// <summary>
    /// Relatives of the dead resident housed elsewhere: parents, brothers, and children together
    /// with each accepted child's husband and children. Every candidate except the added husband
    /// must be non-critical, housed apart from the dead, and not a fetus or baby. No duplicate
    /// check is made. The result is reordered by swapStudentPC and cached.
    /// </summary>
    private List<HumanData> getListBekkyoIzoku {
        get {
            List<HumanData> h = getCacheListActors( ActorsVal.BekkyoIzoku );
            if ( h == null ) {
                HumanData dead = getTodayDead;
                if ( dead != null ) {
                    h = new List<HumanData>();
                    HumanData gLife;
                    List<uint> list = dead.GetHuman.Profile.Parents;
                    if ( list != null ) {
                        foreach ( uint item in list ) {
                            gLife = WorldData.FindLifeHuman( item );
                            if ( gLife != null && gLife.IsCriticalCondition == false &&
                                gLife.HomeArea != dead.HomeArea && gLife.IsFetus == false && gLife.IsBaby == false ) {
                                h.Add( gLife );
                            }
                        }
                    }
                    list = dead.GetHuman.Profile.Brothers;
                    if ( list != null ) {
                        foreach ( uint item in list ) {
                            HumanData ggLife = WorldData.FindLifeHuman( item );

                            gLife = ggLife;
                            if ( gLife != null && gLife.IsCriticalCondition == false &&
                                gLife.HomeArea != dead.HomeArea && gLife.IsFetus == false && gLife.IsBaby == false ) {
                                h.Add( gLife );
                            }
                        }
                    }
                    list = dead.GetHuman.Profile.Children;
                    if ( list != null ) {
                        foreach ( uint item in list ) {
                            HumanData ggLife = WorldData.FindLifeHuman( item );

                            gLife = ggLife;
                            if ( gLife != null && gLife.IsCriticalCondition == false &&
                                gLife.HomeArea != dead.HomeArea && gLife.IsFetus == false && gLife.IsBaby == false ) {
                                h.Add( gLife );
                                // The accepted child's husband is appended without the health,
                                // home or age checks applied to the others.
                                if ( gLife.GetHusband != null ) {
                                    h.Add( gLife.GetHusband );
                                }

                                List<uint> child = gLife.Profile.Children;
                                if ( child != null ) {
                                    foreach ( uint itemChild in child ) {
                                        HumanData gggLife = WorldData.FindLifeHuman( itemChild );

                                        gLife = gggLife;
                                        if ( gLife != null && gLife.IsCriticalCondition == false &&
                                            gLife.HomeArea != dead.HomeArea && gLife.IsFetus == false && gLife.IsBaby == false ) {
                                            h.Add( gLife );
                                        }
                                    }
                                }
                            }
                        }
                    }
                    h = swapStudentPC( h );
                    setCacheListActors( ActorsVal.BekkyoIzoku.ToString( ), h );
                }
            }
            return h;
        }
    }

    public AnimalData scanAnimalBekkyoIzoku {
        get {
            List<HumanData> list = getListBekkyoIzoku;
            if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                return list[ ActorIndex ];
            }
            return null;
        }
    }

    /// <summary>
    /// Friends of today's dead who are IsOverFriend, living, human and not babies. Anyone already
    /// in the DokyoIzoku or BekkyoIzoku lists is skipped, and a repeated ManId is added only once.
    /// </summary>
    public AnimalData scanAnimalIzokuFriends {
        get {
            List<HumanData> list = getCacheListActors( ActorsVal.IzokuFriends.ToString( ) );
            if ( list == null && WorldData.SaveData.TodayDead != null && WorldData.SaveData.TodayDead.Data != null && WorldData.SaveData.TodayDead.Data.ListFriends != null ) {
                List<HumanData> d = getListDokyoIzoku;
                List<HumanData> b = getListBekkyoIzoku;

                list = new List<HumanData>();
                foreach ( FriendInfo fd in WorldData.SaveData.TodayDead.Data.ListFriends ) {
                    if ( fd.Data != null && fd.Data.IsHuman == true &&
                        fd.IsOverFriend == true && fd.Data.IsLiving == true && fd.Data.GetHuman.IsBaby == false ) {
                        if ( d != null && d.Count > 0 && d.FindIndex( ( f ) =>
                        {
                            return f.ManId == fd.Who;
                        } ) >= 0 ) {
                            continue;
                        }
                        if ( b != null && b.Count > 0 && b.FindIndex( ( f ) =>
                        {
                            return f.ManId == fd.Who;
                        } ) >= 0 ) {
                            continue;
                        }
                        if ( list.FindIndex( ( h ) =>
                            {
                                return h.ManId == fd.Data.GetHuman.ManId;
                            } ) < 0 ) {
                            list.Add( fd.Data.GetHuman );
                        }
                    }
                }
            }
            if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                return list[ ActorIndex ];
            }
            return null;
        }
    }
#endregion

#region AnimalENAMember
    /// <summary>
    /// Miss and Mr take the ENA member at ActorIndex from the save data.
    /// </summary>
    public AnimalData scanAnimalMiss {
        get {
            return WorldData.SaveData.GetEnaMemberFemale( ActorIndex );
        }
    }

    public AnimalData scanAnimalMr {
        get {
            return WorldData.SaveData.GetEnaMemberMale( ActorIndex );
        }
    }
#endregion

#region AnimalEnaconParty
    /// <summary>
    /// Whichever owner is male, checked in owner 1, owner 2 order. DateFemale below mirrors it for
    /// female owners.
    /// </summary>
    public AnimalData scanAnimalDateMale {
        get {
            if ( humanOwner1 != null && humanOwner1.IsMale == true ) {
                return humanOwner1;
            }
            if ( humanOwner2 != null && humanOwner2.IsMale == true ) {
                return humanOwner2;
            }
            return null;
        }
    }

    public AnimalData scanAnimalDateFemale {
        get {
            if ( humanOwner1 != null && humanOwner1.IsFemale == true ) {
                return humanOwner1;
            }
            if ( humanOwner2 != null && humanOwner2.IsFemale == true ) {
                return humanOwner2;
            }
            return null;
        }
    }
#endregion

#region AnimalEnaconTemple
    /// <summary>
    /// Sex picks the temple side. Female gives the miko slave under (SlaveMiko), Male gives the
    /// priest slave under (SlavePriest), and Unknown gives null.
    /// </summary>
    public AnimalData scanAnimalSlave {
        get {
            string key;
            AnimalData data = null;
            if ( Sex == ProfileData.SexCode.Female ) {
                key = "(SlaveMiko)";
                if ( ( data = getCacheActors( key ) ) == null ) {
                    data = setCacheActors( key, WorldData.Companys.Temples.GetMikoSlave );
                }
            } else if ( Sex == ProfileData.SexCode.Male ) {
                key = "(SlavePriest)";
                if ( ( data = getCacheActors( key ) ) == null ) {
                    data = setCacheActors( key, WorldData.Companys.Temples.GetPriestSlave );
                }
            }
            return data;
        }
    }

    /// <summary>
    /// SlaveCandidate and MasterCandidate both resolve to DateChaser, the first owner.
    /// </summary>
    public AnimalData scanAnimalSlaveCandidate {
        get {
            return scanAnimalDateChaser;
        }
    }

    /// <summary>
    /// Same scheme for the masters. Its (MasterPriest) key is separate from the MasterPriest role's
    /// entry, so this role does not apply that role's exclusions.
    /// </summary>
    public AnimalData scanAnimalMaster {
        get {
            string key;
            AnimalData data = null;
            if ( Sex == ProfileData.SexCode.Female ) {
                key = "(MasterMiko)";
                if ( ( data = getCacheActors( key ) ) == null ) {
                    data = setCacheActors( key, WorldData.Companys.Temples.GetMikoMaster );
                }
            } else if ( Sex == ProfileData.SexCode.Male ) {
                key = "(MasterPriest)";
                if ( ( data = getCacheActors( key ) ) == null ) {
                    data = setCacheActors( key, WorldData.Companys.Temples.GetPriestMaster );
                }
            }
            return data;
        }
    }

    public AnimalData scanAnimalMasterCandidate {
        get {
            return scanAnimalDateChaser;
        }
    }
#endregion

#region AnimalDateParty
    /// <summary>
    /// DateLeader is the second owner and DateChaser the first.
    /// </summary>
    public AnimalData scanAnimalDateLeader {
        get {
            if ( humanOwner2 != null ) {
                return humanOwner2;
            }
            return null;
        }
    }

    public AnimalData scanAnimalDateChaser {
        get {
            if ( humanOwner1 != null ) {
                return humanOwner1;
            }
            return null;
        }
    }
#endregion

#region AnimalBar
    /// <summary>
    /// Steward of the Tavern group, cached under the role name. Null when there is no such steward.
    /// </summary>
    public AnimalData scanAnimalBarMaster {
        get {
            AnimalData data = getCacheActors( ActorsVal.BarMaster.ToString() );
            if ( data == null ) {
                data = WorldData.FindSteward( StewardData.Group.Tavern );
                if ( data == null ) {
                    return null;
                }
                setCacheActors( ActorsVal.BarMaster, data );
            }
            return data;
        }
    }
#endregion

#region AnimalJudge
    /// <summary>
    /// Accepts a living adult of the temple, knight or striker company for whom
    /// Knights.IsChoiceEntry is false.
    /// </summary>
    private bool testJudge( HumanData judge )
    {
        if ( judge != null && judge.IsLiving && judge.IsAdult ) {
            switch ( judge.Company ) {
                case HumanData.Group.Temple:
                case HumanData.Group.Knight:
                case HumanData.Group.Striker:
                    if ( WorldData.Companys.Knights.IsChoiceEntry( judge ) == false ) {
                        return true;
                    }
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// Judges A to C each come from WorldData and are cached under their own role name once found.
    /// </summary>
    public AnimalData scanAnimalJudgeA {
        get {
            HumanData data = getCacheHuman( ActorsVal.JudgeA );
            if ( data == null ) {
                data = WorldData.GetJudgeA;
                if ( data != null ) {
                    setCacheActors( ActorsVal.JudgeA, data );
                }
            }
            return data;
        }
    }

    public AnimalData scanAnimalJudgeB {
        get {
            HumanData data = getCacheHuman( ActorsVal.JudgeB );
            if ( data == null ) {
                data = WorldData.GetJudgeB;
                if ( data != null ) {
                    setCacheActors( ActorsVal.JudgeB, data );
                }
            }
            return data;
        }
    }

    public AnimalData scanAnimalJudgeC {
        get {
            HumanData data = getCacheHuman( ActorsVal.JudgeC );
            if ( data == null ) {
                data = WorldData.GetJudgeC;
                if ( data != null ) {
                    setCacheActors( ActorsVal.JudgeC, data );
                }
            }
            return data;
        }
    }

    /// <summary>
    /// Saved dragon, unhidden and appended to the current area's animals on each read. Read through
    /// AnimalData, that happens once per actor after it is found.
    /// </summary>
    public AnimalData scanAnimalDragon {
        get {
            DragonData dragon = WorldData.SaveData.DragonData;
            if ( dragon != null ) {
                dragon.IsHide = false;
                WorldData.AppendCurrentAreaAnimals( dragon );
            }
            return dragon;
        }
    }
#endregion

#region AnimalFamilys Guest Misa FishMan
    /// <summary>
    /// Household of owner 1 without the house leader and house husband, sorted by ascending
    /// BirthDay.Value and cached when non-empty. Removals work on copies, so the list EventData
    /// returned is not trimmed. When nothing is removed, the sort runs on that list itself.
    /// </summary>
    public AnimalData scanAnimalFamilys {
        get {
            if ( humanOwner1 != null ) {
                List<HumanData> list;
                if ( ( list = getCacheListActors( ActorsVal.Familys.ToString() ) ) == null ) {
                    list = scanFamilyHome( humanOwner1.HomeArea );
                    if ( list != null ) {
                        AnimalData leader = scanAnimalHouseLeader;
                        if ( leader != null && list.FindIndex( ( HumanData l ) =>
                            {
                                return l.AnimalId == leader.AnimalId;
                            } ) >= 0 ) {
                            List<HumanData> demolition = new List<HumanData>( list );
                            demolition.RemoveAll( ( r ) =>
                            {
                                return r.AnimalId == leader.AnimalId;
                            } );
                            list = demolition;
                        }
                        AnimalData husband = scanAnimalHouseHusband;
                        if ( husband != null && list.FindIndex( ( h ) =>
                            {
                                return h.AnimalId == husband.AnimalId;
                            } ) >= 0 ) {
                            List<HumanData> demolition = new List<HumanData>( list );
                            demolition.RemoveAll( ( r ) =>
                            {
                                return r.AnimalId == husband.AnimalId;
                            } );
                            list = demolition;
                        }
                        if ( list.Count > 0 ) {
                            list.Sort( ( x, y ) =>
                            {
                                // Ascending order: x minus y puts the smaller BirthDay.Value
                                // first. Example: 120 sorts before 300.
                                return x.BirthDay.Value - y.BirthDay.Value;
                            } );
                            setCacheListActors( ActorsVal.Familys.ToString( ), list );
                        }
                    }
                }
                if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                    return list[ ActorIndex ];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Tops list up to at most 10 entries from add, dropping the surplus from the front of add so
    /// its last entries are kept. add itself is modified. Example: a list of 7 and an add of 5 give
    /// fillup 3; the first 2 of add are removed and the last 3 appended, giving 10. A list of 10 or
    /// more gets nothing.
    /// </summary>
    private List<HumanData> addGuest( List<HumanData> list, List<HumanData> add )
    {
        if ( list != null && add != null ) {
            int fillup = 10 - list.Count;
            if ( fillup > 0 ) {
                if ( fillup < add.Count ) {
                    int c = add.Count - fillup;
                    while ( c-- > 0 ) {
                        add.RemoveAt( 0 );
                    }
                }
                foreach ( HumanData h in add ) {
                    list.Add( h );
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Spectators, chosen by event family and cached under a key for each family, so every guest
    /// actor of that event indexes the same list.
    /// </summary>
    public AnimalData scanAnimalGuest {
        get {
            List<HumanData> list = null;
            switch ( EventId ) {
                // Contest guests start from single adults who are neither the player, a PvP enemy
                // nor an ENA member.
                case EventLabel.Contest:
                case EventLabel.ContestPartB:
                case EventLabel.ContestPartC:
                    if ( ( list = getCacheListActors( ActorsVal.Guest.ToString() ) ) == null ) {
                        list = new List<HumanData>();
                        foreach ( HumanData h in WorldData.Companys.DictHumans.Values ) {
                            if ( h.IsEnemyPvP == false && h.IsPlayer == false
                                && h.IsAdult == true && h.IsSingle == true
                                && WorldData.SaveData.IsEnaconMember( h ) == false ) {
                                list.Add( h );
                            }
                        }
                        if ( list != null ) {
                            // Below 12 guests, married adults and then students are offered.
                            // addGuest never grows the list past 10, so a list of 10 or 11 stays
                            // as it is.
                            if ( list.Count < 12 ) {
                                List<HumanData> listMarriaged = new List<HumanData>();
                                foreach ( HumanData h in WorldData.Companys.DictHumans.Values ) {
                                    if ( h.IsEnemyPvP == false && h.IsPlayer == false
                                        && h.IsAdult == true && h.IsMarriaged == true
                                        && WorldData.SaveData.IsEnaconMember( h ) == false ) {
                                        listMarriaged.Add( h );
                                    }
                                }
                                addGuest( list, listMarriaged );
                            }
                            if ( list.Count < 12 ) {
                                List<HumanData> listStudent = new List<HumanData>();
                                foreach ( HumanData h in WorldData.Companys.DictHumans.Values ) {
                                    if ( h.IsEnemyPvP == false && h.IsPlayer == false
                                        && h.IsStudent == true
                                        && WorldData.SaveData.IsEnaconMember( h ) == false ) {
                                        listStudent.Add( h );
                                    }
                                }
                                addGuest( list, listStudent );
                            }
                            {
                                // Sorting by (ManId + year + day) mod 16 gives a different order
                                // each day. Example on year 2, day 3: ManId 5 keys 10 and ManId 20
                                // keys 9, so ManId 20 comes first.
                                int year = WorldData.SaveData.Today.ValueYear;
                                int day = WorldData.SaveData.Today.ValueDay;
                                list.Sort( ( x, y ) =>
                                {
                                    return ( ( int )x.ManId + year + day ) % 16 - ( ( int )y.ManId + year + day ) % 16;
                                } );
                            }
                        }

                        {
                            // The player joins at the front when in the event's area and not an
                            // ENA member. At slot 0, the following swapStudentPC leaves the player
                            // in place.
                            HumanData pc = WorldData.PlayerData;
                            if ( pc.NowArea == currentArea && WorldData.SaveData.IsEnaconMember( pc ) == false ) {
                                if ( list == null ) {
                                    list = new List<HumanData>();
                                }
                                list.Insert( 0, pc );
                            }
                        }

                        if ( list != null && ActorIndex >= 0 ) {
                            list = swapStudentPC( list );
                            setCacheListActors( ActorsVal.Guest.ToString(), list );
                        }
                    }
                    break;
                case EventLabel.OpenDDCup:
                case EventLabel.CloseDDCup:
                case EventLabel.DragonDropCup1:
                case EventLabel.DragonDropCup2:
                case EventLabel.DragonSlayer:
                case EventLabel.DragonBattle1:
                case EventLabel.DragonBattle2:
                    // Each tournament family has its own cache key, filled by makeFightGuest only
                    // when it finds guests.
                    if ( ( list = getCacheListActors( "GuestDD" ) ) == null ) {
                        list = makeFightGuest("GuestDD");
                    }
                    break;
                case EventLabel.OpenKnight:
                case EventLabel.CloseKnight:
                case EventLabel.KnightCup1:
                case EventLabel.KnightCup2:
                    if ( ( list = getCacheListActors( "GuestKT" ) ) == null ) {
                        list = makeFightGuest("GuestKT");
                    }
                    break;
                case EventLabel.OpenChoose:
                case EventLabel.CloseChoose:
                case EventLabel.ChooseCup1:
                case EventLabel.ChooseCup2:
                    if ( ( list = getCacheListActors( "GuestCT" ) ) == null ) {
                        list = makeFightGuest("GuestCT");
                    }
                    break;
                case EventLabel.OpenStrikersLeague:
                case EventLabel.CloseStrikersLeague:
                case EventLabel.StrikersLeague1:
                case EventLabel.StrikersLeague2:
                    if ( ( list = getCacheListActors( "GuestSL" ) ) == null ) {
                        list = makeFightGuest("GuestSL");
                    }
                    break;
                // Festival1 guests are residents that pass TestGuest against the living, fit
                // entrants of the fishing ranking. With no such entrants, nothing is built or
                // cached.
                case EventLabel.Festival1:
                    if ( ( list = getCacheListActors( "GuestFF" ) ) == null ) {
                        List<FishingCompetition.FishInfo> fishmen = WorldData.Companys.FishCompe.FishRanking;
                        List<HumanData> gFish = new List<HumanData>();
                        if ( fishmen != null && fishmen.Count > 0 ) {
                            foreach ( FishingCompetition.FishInfo f in fishmen ) {
                                if ( f.Human != null && f.Human.IsLiving == true && f.Human.IsCriticalCondition == false ) {
                                    gFish.Add( f.Human );
                                }
                            }
                        }

                        if ( gFish.Count > 0 ) {
                            list = new List<HumanData>();
                            foreach ( HumanData h in WorldData.Companys.DictHumans.Values ) {
                                if ( h.TestGuest( gFish ) ) {
                                    list.Add( h );
                                }
                            }
                            if ( list == null ) {
                                list = new List<HumanData>();
                            } else if ( list.Count > 0 ) {
                                list = swapStudentPC( list );
                            }
                            setCacheListActors( "GuestFF", list );
                        }
                    }
                    break;
            }

            // Opening ceremonies drop every knight and the farmers' leader from the guest list.
            // ActorIndex is set to 0 around the scanAnimalFarmer call so that call returns the
            // leader, then restored. The removal edits the cached list itself; repeating it on
            // later reads changes nothing more.
            switch ( EventId ) {
                case EventLabel.OpenKnight:
                case EventLabel.OpenChoose:
                case EventLabel.OpenStrikersLeague:

                    if ( list != null ) {
                        int backup = ActorIndex;
                        ActorIndex = 0;
                        AnimalData farmerLeader = scanAnimalFarmer;
                        ActorIndex = backup;

                        uint fTop = farmerLeader != null ? farmerLeader.AnimalId : 0u;
                        list.RemoveAll( ( k ) =>
                        {
                            return k.IsKnight || k.ManId == fTop;
                        } );
                    }
                    break;
            }

            if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                return list[ ActorIndex ];
            }
            return null;
        }
    }

    /// <summary>
    /// Builds fight spectators from today's pairing. DDCup-family events are marked important, and
    /// every tournament passes the day value to its GetPairFighter. Candidates are the residents
    /// IsFightGuest accepts, given the pairing and a judge list of master priest, judges A to C and
    /// king, any of which may be null. Important lists go through shuffleList, others through
    /// swapStudentPC. A non-empty result is cached under key; otherwise null is returned and the
    /// build is tried again on the next read.
    /// </summary>
    private List<HumanData> makeFightGuest(string key)
    {
        bool isImportant = false;
        List<HumanData> pairFighter = null;
        int todayValue = WorldData.SaveData.Today.ValueDay;

        switch( EventId ) {
            case EventLabel.OpenDDCup:
            case EventLabel.CloseDDCup:
            case EventLabel.DragonDropCup1:
            case EventLabel.DragonDropCup2:
            case EventLabel.DragonSlayer:
            case EventLabel.DragonBattle1:
            case EventLabel.DragonBattle2:
                isImportant = true;
                pairFighter = WorldData.Companys.DDCup.GetPairFighter( todayValue );
                break;
            case EventLabel.OpenKnight:
            case EventLabel.CloseKnight:
            case EventLabel.KnightCup1:
            case EventLabel.KnightCup2:
                pairFighter = WorldData.Companys.Knights.GetPairFighter( CompanyKnight.Category.Chivalric, todayValue );
                break;
            case EventLabel.OpenChoose:
            case EventLabel.CloseChoose:
            case EventLabel.ChooseCup1:
            case EventLabel.ChooseCup2:
                pairFighter = WorldData.Companys.Knights.GetPairFighter( CompanyKnight.Category.Choose, todayValue );
                break;
            case EventLabel.OpenStrikersLeague:
            case EventLabel.CloseStrikersLeague:
            case EventLabel.StrikersLeague1:
            case EventLabel.StrikersLeague2:
                pairFighter = WorldData.Companys.Strikers.GetPairFighter( todayValue );
                break;
        }

        if ( pairFighter != null && pairFighter.Count > 0 ) {
            List<AnimalData> judges = new List<AnimalData>();
            // Reading these roles here also fills their own cache entries as a side effect.
            judges.Add( scanAnimalMasterPriest );
            judges.Add( scanAnimalJudgeA );
            judges.Add( scanAnimalJudgeB );
            judges.Add( scanAnimalJudgeC );
            judges.Add( scanAnimalKing );

            List<HumanData> list = new List<HumanData>();
            foreach ( HumanData h in WorldData.Companys.DictHumans.Values ) {
                if ( h.IsFightGuest( isImportant, pairFighter, judges ) ) {
                    list.Add( h );
                }
            }

            if ( isImportant ) {
                list = shuffleList( list, pairFighter );
            }

            if ( list != null && list.Count > 0 ) {
                if ( isImportant == false ) {
                    list = swapStudentPC( list );
                }
                setCacheListActors( key, list );
                return list;
            }
        }

        return null;
    }

    /// <summary>
    /// Reorders important fight guests when there are more than three. A day-seeded pass swaps
    /// pairs between the first tail slots and the rest, but only when the front entry is a fighter
    /// or gunner from a different company than the back entry. The result lists the player first,
    /// then residents tied to a fighter, then good or best friends of a fighter, then rank-0
    /// fighters and gunners, then everyone else in their current order.
    /// </summary>
    private List<HumanData> shuffleList( List<HumanData> list, List<HumanData> fighter )
    {
        if ( list != null && list.Count > 3 ) {
            int max = list.Count;
            // tail is half the count capped at 10, so index1 falls in [0, tail) and index2 in
            // [tail, max); max minus tail is at least 1. Example: 8 guests with todayValue 100
            // give half 4 and tail 4; for i equal to 0, index1 is 100 mod 4 = 0 and index2 is 110
            // mod 4 + 4 = 6.
            int half = max / 2;
            int tail = ( half > 10 ) ? 10 : half;

            // The seed folds the year into the day count through GameDate.LimitDay, so the swap
            // pattern also changes from year to year.
            int todayValue = WorldData.SaveData.Today.ValueYear * GameDate.LimitDay + WorldData.SaveData.Today.ValueDay;
            for ( int i = 0; i < half; ++i ) {
                int index1 = ( todayValue + i ) % tail;
                int index2 = ( todayValue + i + i + 10 ) % ( max - tail ) + tail;
                if ( index1 != index2 && index1 < max && index2 < max && index1 >= 0 && index2 >= 0 ) {
                    HumanData h1 = list[ index1 ];
                    HumanData h2 = list[ index2 ];
                    // A front entry that is neither fighter nor gunner is never swapped, and
                    // neither is a pair from the same company.
                    if ( h1.IsFighter ) {
                        if ( h1.Company == h2.Company ) continue;
                    } else if ( h1.IsGunner ) {
                        if ( h1.Company == h2.Company ) continue;
                    } else {
                        continue;
                    }

                    list[ index1 ] = h2;
                    list[ index2 ] = h1;
                }
            }

            List<HumanData> r = new List<HumanData>();
            int find = list.FindIndex( ( p ) =>
            {
                return p.IsPlayer == true;
            } );
            if ( find >= 0 ) {
                r.Add( list[ find ] );
                list.RemoveAt( find );
            }

            max = list.Count;
            // Each pass moves the first guest tied to any fighter by marriage, engagement, shared
            // home, love, parentage either way, or best friendship. The counter bounds the passes
            // by the remaining count, and the loop stops at the first pass without a match.
            for ( ; max > 0; --max ) {
                find = list.FindIndex( ( p ) =>
                {
                    return fighter.FindIndex( ( f ) =>
                    {
                        return f.IsHusband( p ) == true || f.IsFiance( p ) == true ||
                            AreaNameExt.IsEqual( f.HomeArea, p.HomeArea ) == true ||
                            f.IsLover( p ) == true || f.IsParent( p ) == true || p.IsParent( f ) == true || p.IsBestFriend( f ) == true;
                    } ) >= 0;
                } );
                if ( find >= 0 ) {
                    r.Add( list[ find ] );
                    list.RemoveAt( find );
                    continue;
                }
                break;
            }

            max = list.Count;
            // Second tier: guests who count a fighter as a good or best friend, moved one per pass
            // the same way.
            for ( ; max > 0; --max ) {
                find = list.FindIndex( ( p ) =>
                {
                    return fighter.FindIndex( ( f ) =>
                    {
                        return p.IsGoodFriend( f ) == true || p.IsBestFriend( f ) == true;
                    } ) >= 0;
                } );
                if ( find >= 0 ) {
                    r.Add( list[ find ] );
                    list.RemoveAt( find );
                    continue;
                }
                break;
            }

            max = list.Count;
            // Third tier: fighters and gunners of rank 0.
            for ( ; max > 0; --max ) {
                find = list.FindIndex( ( p ) =>
                {
                    return ( p.IsFighter || p.IsGunner ) && p.Rank == 0;
                } );
                if ( find >= 0 ) {
                    r.Add( list[ find ] );
                    list.RemoveAt( find );
                    continue;
                }
                break;
            }

            // Whatever is left keeps its shuffled order at the end.
            for ( max = 0; max < list.Count; ++max ) {
                r.Add( list[ max ] );
            }
            list.Clear();
            list = r;
        }

        return list;
    }

    public AnimalData scanAnimalMisa {
        get {
            return null;
        }
    }

    /// <summary>
    /// Fishing ranking entrants in ranking order, with no life or health filter here. AnimalData
    /// applies its rules afterwards.
    /// </summary>
    public AnimalData scanAnimalFishMan {
        get {
            List<HumanData> list = getCacheListActors( ActorsVal.FishMan );
            if ( list == null ) {
                List<FishingCompetition.FishInfo> fishmen = WorldData.Companys.FishCompe.FishRanking;
                if ( fishmen != null && fishmen.Count > 0 ) {
                    list = new List<HumanData>();
                    foreach ( FishingCompetition.FishInfo f in fishmen ) {
                        list.Add( f.Human );
                    }
                    setCacheListActors( ActorsVal.FishMan, list );
                }
            }
            if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                return list[ ActorIndex ];
            }
            return null;
        }
    }
#endregion

#region AnimalDebugNPC AnimalKingHusband AnimalKingFamily
    /// <summary>
    /// First living adult male who is not the player, in DictHumans enumeration order. Cached once
    /// found.
    /// </summary>
    public AnimalData scanAnimalDebugMaleNPC {
        get {
            AnimalData pc = getCacheActors( ActorsVal.DebugMaleNPC.ToString() );
            if ( pc == null ) {
                foreach ( HumanData h in WorldData.Companys.DictHumans.Values ) {
                    if ( h.IsLiving == true && h.IsAdult == true && h.IsMale == true && h.IsPlayer == false  ) {
                        pc = h;
                        break;
                    }
                }
                if ( pc != null ) {
                    setCacheActors( ActorsVal.DebugMaleNPC, pc );
                }
            }               
            return pc;
        }
    }

    /// <summary>
    /// Same search for a female resident.
    /// </summary>
    public AnimalData scanAnimalDebugFemaleNPC {
        get {
            AnimalData pc = getCacheActors( ActorsVal.DebugFemaleNPC.ToString() );
            if ( pc == null ) {
                foreach ( HumanData h in WorldData.Companys.DictHumans.Values ) {
                    if ( h.IsLiving == true && h.IsAdult == true && h.IsFemale == true && h.IsPlayer == false ) {
                        pc = h;
                        break;
                    }
                }
                if ( pc != null ) {
                    setCacheActors( ActorsVal.DebugFemaleNPC, pc );
                }
            }
            return pc;
        }
    }

    /// <summary>
    /// Husband of the reigning king, or null without a king.
    /// </summary>
    public AnimalData scanAnimalKingHusband {
        get {
            HumanData king = WorldData.SaveData.KingData.Data;
            if ( king != null ) {
                return king.GetHusband;
            }
            return null;
        }
    }

    /// <summary>
    /// King's parents, then brothers and children that are not fetuses, sorted by descending
    /// BirthDay.Value and cached when non-empty. Parents are added without the fetus check.
    /// </summary>
    public AnimalData scanAnimalKingFamily {
        get {
            List<HumanData> list = getCacheListActors( ActorsVal.KingFamily );
            if ( list == null ) {
                HumanData king = WorldData.SaveData.KingData.Data;
                if ( king != null ) {
                    list = new List<HumanData>();
                    HumanData elem;

                    List<uint> gList = king.Profile.Parents;
                    if ( gList != null && gList.Count > 0 ) {
                        foreach ( uint item in gList ) {
                            elem = WorldData.FindLifeHuman( item );
                            if ( elem != null ) {
                                list.Add( elem );
                            }
                        }
                    }
                    gList = king.Profile.Brothers;
                    if ( gList != null && gList.Count > 0 ) {
                        foreach ( uint item in gList ) {
                            HumanData ggLife = WorldData.FindLifeHuman( item );

                            elem = ggLife;
                            if ( elem != null && elem.IsFetus == false ) {
                                list.Add( elem );
                            }
                        }
                    }
                    gList = king.Profile.Children;
                    if ( gList != null && gList.Count > 0 ) {
                        foreach ( uint item in gList ) {
                            HumanData ggLife = WorldData.FindLifeHuman( item );

                            elem = ggLife;
                            if ( elem != null && elem.IsFetus == false ) {
                                list.Add( elem );
                            }
                        }
                    }
                    if ( list.Count > 0 ) {
                        list.Sort( ( x, y ) =>
                        {
                            return y.BirthDay.Value - x.BirthDay.Value;
                        } );
                        setCacheListActors( ActorsVal.KingFamily, list );
                    }
                }
            }
            if ( list != null && ActorIndex >= 0 && ActorIndex < list.Count ) {
                return list[ ActorIndex ];
            }
            return null;
        }
    }
#endregion

#region AnimalNextChief
    /// <summary>
    /// Next chief of each company from the company registry, read on every access without caching.
    /// </summary>
    public AnimalData scanAnimalNextChiefKnight {
        get { return WorldData.Companys.NextChief( HumanData.Group.Knight ); }
    }
    public AnimalData scanAnimalNextChiefStriker {
        get { return WorldData.Companys.NextChief( HumanData.Group.Striker ); }
    }
    public AnimalData scanAnimalNextChiefGunner {
        get { return WorldData.Companys.NextChief( HumanData.Group.Gunner ); }
    }
    public AnimalData scanAnimalNextChiefFarmer {
        get { return WorldData.Companys.NextChief( HumanData.Group.Farmer ); }
    }
#endregion

#region AnimalChiefCandidate
    /// <summary>
    /// Fixed vote-member slots 0 to 3 from the gunners. ActorIndex is not used.
    /// </summary>
    public AnimalData scanAnimalChiefCandidateGunner0 {
        get { return WorldData.Companys.Gunners.GetVoteMember( 0 ); }
    }
    public AnimalData scanAnimalChiefCandidateGunner1 {
        get { return WorldData.Companys.Gunners.GetVoteMember( 1 ); }
    }
    public AnimalData scanAnimalChiefCandidateGunner2 {
        get { return WorldData.Companys.Gunners.GetVoteMember( 2 ); }
    }
    public AnimalData scanAnimalChiefCandidateGunner3 {
        get { return WorldData.Companys.Gunners.GetVoteMember( 3 ); }
    }
#endregion

#region AnimalTopMemberENA
    /// <summary>
    /// At FarmerFestival, a top ENA member who is also the master priest or the king is refused.
    /// Other events, and a null member, pass. Reading those roles here also fills their caches.
    /// </summary>
    private bool isSafeEnaTop( HumanData top )
    {
        if ( top != null && EventId == EventLabel.FarmerFestival ) {
            AnimalData pm = scanAnimalMasterPriest;
            if ( pm != null && pm.AnimalId == top.ManId ) {
                return false;
            }
            AnimalData k = scanAnimalKing;
            if ( k != null && k.AnimalId == top.ManId ) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Top male and female ENA members, each passed through isSafeEnaTop.
    /// </summary>
    public AnimalData scanAnimalTopMr {
        get {
            EnaConData.EnaInfo mr = WorldData.SaveData.TopEnaMemberMale;
            if ( mr != null ) {
                HumanData human = mr.Human;
                if ( isSafeEnaTop( human ) ) {
                    return human;
                }
            }
            return null;
        }
    }

    public AnimalData scanAnimalTopMiss {
        get {
            EnaConData.EnaInfo miss = WorldData.SaveData.TopEnaMemberFemale;
            if ( miss != null ) {
                HumanData human = miss.Human;
                if ( isSafeEnaTop( human ) ) {
                    return human;
                }
            }
            return null;
        }
    }
#endregion

#region AnimalArenaPvP
    /// <summary>
    /// PvP player side: the current player.
    /// </summary>
    public AnimalData scanAnimalPlayerPvP {
        get {
            return WorldData.PlayerData;
        }
    }

    /// <summary>
    /// Opponent from the arena data of the area controller instance. Null when either the
    /// controller or its arena data is missing.
    /// </summary>
    public AnimalData scanAnimalEnemyPvP {
        get {
            AreaController areaCtl = AreaController.Instance;
            if ( areaCtl != null ) {
                UserArenaData aData = areaCtl.ArenaData;
                if ( aData != null ) {
                    return aData.EnemyHumanData();
                }
            }
            return null;
        }
    }
#endregion

    /// <summary>
    /// Calls the scanAnimal property named after act through reflection. Empty yields null without
    /// a lookup. Example: MasterMiko reads scanAnimalMasterMiko. Type.GetProperty with only a name
    /// finds public properties, so each scan must stay public; a missing one leaves pInfo null and
    /// GetValue throws.
    /// </summary>
    private AnimalData findActors( ActorsVal act )
    {
        if ( act != ActorsVal.Empty ) {
            Type t = this.GetType();
            PropertyInfo pInfo = t.GetProperty( "scanAnimal" + act.ToString() );
            AnimalData h = ( AnimalData )pInfo.GetValue( this, null );
            return h;
        }
        return null;
    }

    /// <summary>
    /// Attaches a region model to a human actor, clearing the resident's hand item first. It reads
    /// the animalData field directly, so it does nothing before a resident is resolved and does not
    /// see later AnimalData rejections.
    /// </summary>
    public void AddRegionModel( AnimalModel.Region region, GameObject model )
    {
        if ( animalData != null && animalData.IsHuman == true ) {
            animalData.GetHuman.RemoveHandItem( true );
            humanModel.AddRegionModel( region, model );
        }
    }

    /// <summary>
    /// Removes a region model from a human actor under the same conditions as AddRegionModel.
    /// </summary>
    public void RemoveRegionModel( AnimalModel.Region region )
    {
        if ( animalData != null && animalData.IsHuman == true ) {
            humanModel.RemoveRegionModel( region, true );
        }
    }

    /// <summary>
    /// Works for any resolved resident, human or not, through the base model component.
    /// </summary>
    public void AddWeaponModel( AnimalModel.Region region, string fname )
    {
        if ( animalData != null ) {
            animalModel.AddWeaponModel( region, fname );
        }
    }

    /// <summary>
    /// Passes an animation event to the owning EventData, together with this actor and the last
    /// requested motion name.
    /// </summary>
    public void OnAnimationEvent(EventAnimatorListener.EventAnimationType eType, string param)
    {
        if ( eventData != null ) {
            eventData.OnAnimationEvent( this, eType, param, curMotion );
        }
    }
}
