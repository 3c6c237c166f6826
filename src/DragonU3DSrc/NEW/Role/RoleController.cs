/*
 * Builds and drives the single player-controlled role. CreateRole makes the role's GameObject
 * once, with a CharacterController, NavMeshAgent, AudioSource and AudioListener; later calls only
 * refresh hp. UpdateRole applies each server snapshot to that instance: name, camp, title, mount,
 * hp, facing and position, plus death, hang-up and teleport follow-ups. Identity and vital stats
 * are read from and written to GlobalData's RoleInfo rather than held on the component. SetHorse,
 * MoveState and the swim and water members keep the mount id, movement mode, water list and
 * looping audio consistent with each other. The coroutines ForceLineMove and AutoFollow move the
 * role over time and clear their Coroutine handles when they finish.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public partial class RoleController : FightRole
{
    /// <summary>
    /// The one live role. It is set only by CreateRole and cleared by Destroy, so GetInstance is
    /// null before creation and after teardown.
    /// </summary>
    static RoleController instance;
    public static RoleController GetInstance { get { return instance; } }

    #region IsJoyStickMove
    public bool IsAutoTeam = false;
    public byte mLastDiff = 0;

    byte wenYiRegion;

    bool forbidAtkForHorse;

    AudioClip flyidleClip;
    AudioClip flyidleClip2;
    AudioClip flymoveClip;

    ushort horseIdBeforeInWater;
    const float vSpeed = 3f;
    /// <summary>
    /// Copied from each server snapshot in UpdateRole.
    /// </summary>
    public ushort goodness;
    public ushort dwBodyID;
    [HideInInspector]
    public string curRegion;

    /// <summary>
    /// The first call removes any existing MainLayer, reloads it and builds the role object, which
    /// starts disabled with its agent off until SetEnable(true). Any later call keeps the same
    /// object and only passes hp to SetHp.
    /// </summary>
    public static void CreateRole(uint hp)
    {
        if (instance == null)
        {
            if (GlobalBehaviour.GetInstance.GetUILayer<MainLayer>() != null) GlobalBehaviour.GetInstance.DelUILayer(0);
            GlobalBehaviour.GetInstance.LoadUI<MainLayer>();
            GameObject roleObj = new GameObject();
            roleObj.tag = "Player";
            roleObj.layer = 2;
            instance = roleObj.AddComponent<RoleController>();
            instance.enabled = false;
            instance.isFriend = true;
            CharacterController cc = roleObj.AddComponent<CharacterController>();
            instance.cc = cc;
            cc.slopeLimit = 60f;
            cc.stepOffset = 0.45f;
            NavMeshAgent agent = roleObj.AddComponent<NavMeshAgent>();
            instance.agent = agent;
            agent.updateRotation = true;
            instance.AgentEnable = false;

            // With auto-look off, the agent gets an angular speed of 0, so path following does not
            // turn the role.
            if (GamePrefs.IsAutoLook.IsOn)
            {
                agent.angularSpeed = instance.turnSpeed;
            }
            else
            {
                agent.angularSpeed = 0f;
            }

            agent.acceleration = 100f;
            agent.stoppingDistance = 2f;
            agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            instance.gameObject.AddComponent<AudioListener>();
            // The role object survives scene loads, so it is only removed through Destroy.
            GameObject.DontDestroyOnLoad(roleObj);
            GlobalData.GetInstance.CheckLoadSavedChatData();
        }
        else
        {
            instance.SetHp(hp, (int)hp);
        }
    }

    /// <summary>
    /// Reads GetInstance without a null check, so CreateRole must already have run.
    /// </summary>
    public static void UpdateRole(MapDataClientCmd.stMapUserMobileDataPos pData)
    {
        RoleController role = GetInstance;

        if (role.name != pData.username)
        {
            role.name = pData.username;
            GlobalBehaviour.GetInstance.SetWindowText(role.name);
        }
        role.campId = pData.campID;
        role.dwBodyID = pData.dwBodyID;
        GlobalData.GetInstance.RoleInfo.dwBodyID = pData.dwBodyID;
        role.goodness = pData.goodness;
        // Keeps only the upper 16 bits of wdTitleID. For example, 0x00050003 gives titleId 5.
        role.titleId = (ushort)(pData.wdTitleID >> 16);
        role.titleArg = pData.titleArg;

        // The speed arrives scaled by ten, so 65 becomes 6.5.
        role.SetHorse(pData.horseId, pData.areaType, pData.movespeed / 10f);
        role.zhuansheng = pData.zhuansheng;
        role.SetHp(pData.hp);
        // ushort.MaxValue means the snapshot carries no facing, so the current rotation is kept.
        if (pData.byDir != ushort.MaxValue)
        {
            role.transform.eulerAngles = new Vector3(role.transform.eulerAngles.x, (float)pData.byDir, role.transform.eulerAngles.z);
        }

        // A pending teleport command marks this snapshot as the teleport result. It is cleared
        // here, so only one snapshot is treated that way.
        bool isTeleport = role.teleportCmd != null;
        role.teleportCmd = null;
        // Position and the follow-up checks are skipped only while guiding is active and the role
        // is enabled.
        if (!GlobalBehaviour.GetInstance.IsGuiding || !GetInstance.enabled)
        {
            if (role.NextIsLinearMove)
            {
                role.SetRolePosForced(pData.x, pData.y, pData.z);
            }
            else
            {
                role.SetRolePos(pData.x, pData.y, pData.z);
            }

            // When state flag 0 is set, the role is handled as dead, and the hang-up and teleport
            // branches are not taken.
            if (MapDataClientCmd.isset_state(pData.state, 0))
            {
                Debug.Log("UpdateRole state 0");
                role.HandleDeath();
            }
            else if (GetInstance.hangUpTask != null)
            {
                if (isTeleport)
                {
                    GetInstance.StopAutomove();
                }
                else
                {
                    // Without an explicit teleport, a jump larger than HangUpRange from the
                    // hang-up anchor is treated as one.
                    isTeleport = Vector3.Distance(role.transform.position, GetInstance.hangUpDest) > GamePrefs.HangUpRange.Value;
                }
                if (GetInstance.CanHangUp(GlobalData.GetInstance) && isTeleport)
                {
                    // Moves the hang-up anchor to the new position, so hang-up continues around
                    // the place the role landed.
                    GetInstance.hangUpDest = role.transform.position;
                }
            }
            else if (isTeleport && role.teleAction != null)
            {
                role.teleAction();
            }
        }
    }
    
    /// <summary>
    /// Does nothing if the state is unchanged. Enabling restores hang-up only if the last hang-up
    /// belonged to this user id; otherwise the remembered state is reset. Disabling stops any
    /// auto-move.
    /// </summary>
    public void SetEnable(bool isAble)
    {
        if (instance.enabled == isAble)
        {
            return;
        }
        instance.enabled = isAble;
        if (isAble)
        {
            if (GlobalData.GetInstance.IsInPVP(true))
            {
                selEnemyPlayer = true;
            }
            GlobalBehaviour gb = GlobalBehaviour.GetInstance;
            if (gb.LastHangUpId == GlobalData.GetInstance.RoleInfo.dwUserID)
            {
                if (gb.IsLastHangUp)
                {
                    instance.StartHangUp();
                }
            }
            else
            {
                //刚登陆，是默认关闭的
                gb.LastHangUpId = 0;
                gb.IsLastHangUp = false;
            }
        }
        else
        {
            instance.StopAutomove();
        }
    }

    /// <summary>
    /// op selects the setting: 3 is auto team join, 4 is team goal, 5 is follow, 6 stores a voice
    /// id. For ops 3 and 4, a value of ushort.MaxValue reports failure.
    /// </summary>
    public void SetTeam(byte op, ushort value)
    {
        if (op == 3)
        {
            if (value == ushort.MaxValue)
            {
                GlobalBehaviour.GetInstance.PlayTts("设置自动入队失败", "Failure to set up team to be Automatically joining");
                return;
            }
            IsAutoTeam = value == 1;
            Debug.Log("自动入队" + IsAutoTeam);
        }
        else if (op == 4)
        {
            if (value == ushort.MaxValue)
            {
                GlobalBehaviour.GetInstance.PlayTts("设置队伍目标失败", "Failure to set team goals");
                // A failed goal change puts TeamType back to 1 before returning.
                TeamType = 1;
                return;
            }
            TeamType = value;
            CTableManagerSys.GetTeamType(TeamType);
            if (GlobalBehaviour.GetInstance.GetUILayer<TeamLayer>() != null)
            {
                GlobalBehaviour.GetInstance.PlayTts("设置队伍目标成功", "Successfully set team goals");
            }
        }
        else if (op == 5)
        {
            IsFollow = value == 1;
            // The follow on or off announcement is spoken only when this client has a pending
            // follow request, the list index is 0 and the role is enabled. The request is then
            // cleared, so the announcement happens once per request.
            if (setFollowCmd != null && curTeamMemberListIndex == 0 && instance.enabled)
            {
                if (IsFollow)
                {
                    GlobalBehaviour.GetInstance.PlayTts("开启跟随队长", "Turn on the Captain Following Function ");
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("关闭跟随队长", "Turn off the Captain Following Function ");
                }
                setFollowCmd = null;
            }
        }
        else if(op == 6)
        {
            GlobalData.GetInstance.teamvoiceId = value;
        }
    }

    /// <summary>
    /// Write-only. Storing a new value immediately rechecks the current position against that
    /// region.
    /// </summary>
    public byte WenYiRegion
    {
        set
        {
            wenYiRegion = value;
            CheckWenYiReg(this.transform.position, wenYiRegion);
        }
    }

    public ushort horseId
    {
        get;
        set;
    }

    float lastPlayHorseIdleTime;
    float random;
    int _moveRand;
    /// <summary>
    /// The value is kept with a fresh random offset added on each write. Reading removes the offset
    /// and compares the result with agent.speed; a difference above 0.01 calls ForceQuit. Speed
    /// changes must therefore go through MoveSpeed, which sets both.
    /// </summary>
    float moveSpeed
    {
        get
        {
            if (System.Math.Abs(_moveSpeed - _moveRand - agent.speed) > 0.01f)
            {
                GlobalBehaviour.GetInstance.ForceQuit();
            }
            return _moveSpeed - _moveRand;
        }
        set
        {
            _moveRand = UnityEngine.Random.Range(-10000, 10000);
            _moveSpeed = value + _moveRand;
        }
    }

    /// <summary>
    /// MoveState is assigned before anything else, and its setter may itself send a horse change
    /// and switch to Land.
    /// </summary>
    public void SetHorse(ushort horseId, byte type, float movespeed)
    {
        MoveState = (RoleController.MoveStateEnum)type;
        MoveSpeed = movespeed;

        forbidAtkForHorse = false;
        // The attack restriction is recomputed on every call, even when the id is unchanged, but
        // only for ids 1 to 98.
        if (horseId > 0 && horseId < 99)
        {
            forbidAtkForHorse = CTableManagerSys.GetHorse(horseId).ForbidAtk();
        }

        if (horseId == this.horseId)
        {
            return;
        }

        // Area type 2 replaces any given id with 99.
        if (type == 2) horseId = 99;

        if (horseId == 0 || horseId == 99)
        {
            // Going from a real mount to 0 or 99 stops audio channel 98, plays the leave sound and
            // drops the looping clips.
            if (this.horseId != 0 && this.horseId != 99)
            {
                AudioManager.GetInstance.StopAudio(98);
                AudioManager.GetInstance.PlayAudio("Sound/Horse/leave", AudioManager.AudioType.twonormal);
                flyidleClip = null;
                flymoveClip = null;
                audiosource.loop = false;
            }
        }
        else
        {
            if (GlobalData.GetInstance.GetMapID != 0)
            {
                AudioManager.GetInstance.PlayAudio("Sound/Horse/Create/" + horseId, AudioManager.AudioType.twonormal);
            }

            // Ids above 99 load their idle and move clips asynchronously, so the clip fields stay
            // null until the loads finish.
            if (horseId > 99)
            {
                nextPlayStep = 0;
                if (horseId == 3591)
                {
                    GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/Flyidle", "wing1", (UnityEngine.Object obj) =>
                    {
                        flyidleClip = (AudioClip)obj;
                    });
                    GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/Flyidle", "wing2", (UnityEngine.Object obj) =>
                    {
                        flyidleClip2 = (AudioClip)obj;
                    });
                    flymoveClip = null;
                }
                else
                {
                    // Clips are shared per group of ten ids, named by the group's first id plus
                    // one. For example, 3572 gives 357*10+1 = 3571.
                    GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/Flyidle", (horseId / 10 * 10 + 1).ToString(), (UnityEngine.Object obj) =>
                    {
                        flyidleClip = (AudioClip)obj;
                    });
                    GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/FlyMove", (horseId / 10 * 10 + 1).ToString(), (UnityEngine.Object obj) =>
                    {
                        flymoveClip = (AudioClip)obj;
                    });
                    if (GamePrefs.IsMaskHorseIdle.IsOn)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Footsteps/Flyidle/" + (horseId / 10 * 10 + 1).ToString(), AudioManager.AudioType.twonormal);
                    }
                }
            }
            else
            {
                flyidleClip = null;
                flymoveClip = null;
                flyidleClip2 = null;
                audiosource.loop = false;
            }
        }

        this.horseId = horseId;
    }

    void PlayHorseIdle()
    {
        if (horseId > 0 && horseId < 99)
        {
            // Ids 91 and 92 repeat their idle sound every 5 seconds, even while moving.
            if (horseId == 91 || horseId == 92)
            {
                if (Time.time - lastPlayHorseIdleTime > 5f)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Horse/Stay/" + horseId, AudioManager.AudioType.twonormal);
                    lastPlayHorseIdleTime = Time.time;
                }
            }
            else
            {
                // Moving resets the timer, so the idle sound only plays after a full quiet
                // interval standing still.
                if (isAutoMoving || isUnautoMoving)
                {
                    lastPlayHorseIdleTime = Time.time;
                    return;
                }

                if (Time.time - lastPlayHorseIdleTime > random)
                {
                    if (!GamePrefs.IsMaskHorseIdle.IsOn)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Horse/Stay/" + horseId, AudioManager.AudioType.twonormal, null, 98);
                    }
                    lastPlayHorseIdleTime = Time.time;
                    // The int overload of Range is used, so the next interval is 20 to 39 whole
                    // seconds.
                    random = UnityEngine.Random.Range(20, 40);
                }
            }
        }
    }

    /// <summary>
    /// Turns off the role's AudioListener and turns AudioManager's listener back on, reversing what
    /// OnEnable did. It then clears the instance, so the next CreateRole builds a new object.
    /// </summary>
    public static void Destroy()
    {
        if (instance != null)
        {
            instance.CancelRecordVoice();
            instance.OnDisHint();
            instance.GetComponent<AudioListener>().enabled = false;
            GameObject.Destroy(instance.gameObject);
            AudioManager.GetInstance.EnableAudioListener(true);
            instance = null;
            GlobalBehaviour.GetInstance.SetWindowText(null);
        }
    }

    public static void ClearSys()
    {
        if (instance != null)
        {
            instance.regionList.Clear();
            instance.ClearBuff();
            instance.targetBuffList.Clear();
            // Passing zeros also sets MoveState to Land and the speed to 0 through SetHorse.
            instance.SetHorse(0, 0, 0);
            instance.isInFight = false;
            instance.marryState = 0;
        }
    }

    /// <summary>
    /// 清除自身Buff
    /// </summary>
    void ClearBuff()
    {
        // Each buff removes at most one child, the first one named "buff" plus its state number.
        // The list is then emptied even for buffs that had no matching child.
        for (var i = 0; i < buffList.Count; i++)
        {
            for (var j = 0; j < transform.childCount; j++)
            {
                string currentItem = "buff" + buffList[i].state.ToString();
                if (transform.GetChild(j).name.Equals(currentItem))
                {
                    Destroy(transform.GetChild(j).gameObject);
                    break;
                }
            }
        }
        buffList.Clear();
    }

    Collider bar;
    bool near;

    public float MoveSpeedShow
    {
        get { return moveSpeed; }
    }

    /// <summary>
    /// The getter is the measured horizontal speed since lastPos: movement on x and z divided by
    /// the frame time, capped at agent.speed. The setter writes both moveSpeed and agent.speed so
    /// that moveSpeed's check keeps matching.
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            Vector3 moveVec = this.transform.position - lastPos;
            moveVec.Set(moveVec.x, 0, moveVec.z);
            float v = moveVec.magnitude / Time.deltaTime;
            if (v > agent.speed)
            {
                return agent.speed;
            }
            return v;
        }
        set
        {
            moveSpeed = value;
            agent.speed = value;
        }
    }

    float playCollideTime;
    float playCollideTime_v;

    /// <summary>
    /// These overrides keep no local state. They read and write RoleInfo in GlobalData, so other
    /// code using RoleInfo sees the same values.
    /// </summary>
    public override uint id
    {
        get
        {
            return GlobalData.GetInstance.RoleInfo.dwUserTempID;
        }
        set
        {
            GlobalData.GetInstance.RoleInfo.dwUserTempID = value;
        }
    }

    public override uint hp
    {
        get
        {
            return GlobalData.GetInstance.RoleInfo.hp;
        }
        set
        {
            GlobalData.GetInstance.RoleInfo.hp = value;
        }
    }

    public override uint maxhp
    {
        get
        {
            return GlobalData.GetInstance.RoleInfo.maxhp;
        }
        set
        {
            GlobalData.GetInstance.RoleInfo.maxhp = value;
        }
    }

    public override ushort level
    {
        get
        {
            // After any zhuansheng, a stored level under 140 is reported as 140. For example, a
            // stored 95 reads as 140; a stored 150 reads as 150.
            if (zhuansheng > 0 && GlobalData.GetInstance.RoleInfo.level < 140)
            {
                return 140;
            }
            else
            {
                return GlobalData.GetInstance.RoleInfo.level;
            }
        }
        set
        {
            GlobalData.GetInstance.RoleInfo.level = value;
        }
    }

    public override byte campId
    {
        get
        {
            return (byte)GlobalData.GetInstance.RoleInfo.campID;
        }
        set
        {
            GlobalData.GetInstance.RoleInfo.campID = value;
        }
    }

    /// <summary>
    /// Returns Vector3.negativeInfinity when no role exists, so callers can tell that case apart
    /// from a real position.
    /// </summary>
    public static Vector3 GetPos
    {
        get
        {
            if (GetInstance == null)
            {
                return Vector3.negativeInfinity;
            }
            else
            {
                return GetInstance.transform.position;
            }
        }
    }

    /// <summary>
    /// An axis whose half-length is 0 or less is not checked. For example, with x=10 and xl=5, a
    /// role at x=14 passes and one at x=16 fails.
    /// </summary>
    public bool IsInArea(float x, float y, float z, float xl, float yl, float zl)
    {
        if (instance != null)
        {
            bool res = true;
            if (xl > 0 && Mathf.Abs(transform.position.x - x) > xl)
            {
                res = false;
            }
            else if (yl > 0 && Mathf.Abs(transform.position.y - y) > yl)
            {
                res = false;
            }
            else if (zl > 0 && Mathf.Abs(transform.position.z - z) > zl)
            {
                res = false;
            }
            return res;
        }
        return false;
    }

    public ushort titleId
    {
        get;
        set;
    }

    public string titleArg
    {
        get;
        set;
    }

    /// <summary>
    /// Keeps isKeyCodeR true for 0.3 seconds, then clears it and resets the selection type to Null.
    /// </summary>
    System.Collections.IEnumerator KeyCodeR()
    {
        //松开按键规定时间内有效
        //有效时间内，选中角色
        isKeyCodeR = true;
        yield return new WaitForSeconds(0.3f);
        isKeyCodeR = false;
        selectType = SelectType.Null;
    }

    /// <summary>
    /// Clearing the flag also resets _moveDir to 255.
    /// </summary>
    bool isUnautoMoving
    {
        get
        {
            return unautoMoving;
        }
        set
        {
            unautoMoving = value;
            if (!value)
            {
                _moveDir = 255;
            }
        }
    }

    void Awake()
    {
        // The AudioSource is added in Awake because Start and SetHorse use it.
        audiosource = gameObject.AddComponent<AudioSource>();

        InitializeGVoice();
    }


    void Start()
    {
        lastPos = this.transform.position;
        lastlastPos = transform.position;
        lastSendPos = this.transform.position;
        checkSendPos = this.transform.position;

        // Eight compass labels, clockwise from north in 45-degree steps, with matching English
        // entries at the same indexes.
        dirStrs = new string[] { "北", "东北", "东", "东南", "南", "西南", "西", "西北" };
        dirStrsEn = new string[] { "North", "Northeast", "East", "Southeast", "South", "Southwest", "West", "Northwest" };

        audiosource.outputAudioMixerGroup = AudioManager.GetInstance.audioGroupArray[1];

        lastPlayFootstepPos = transform.position;
        lastPlayHorseIdleTime = Time.time;
        random = UnityEngine.Random.Range(20, 40);

        AdviseLayer.getNewCountState = AdviseLayer.eGetNewCount.Now;
        AdviseLayer.countNewReply = 0;
        StartCoroutine(AdviseLayer.GetGuestBookCountIEnumerator());

        // The deep-water loop is started once, parented to the role and kept at volume 0.
        AudioManager.GetInstance.PlayAudio("Sound/Footsteps/Dive/deepwater", AudioManager.AudioType.twonormal, null, 0, null, (AudioSource audiosource) =>
        {
            deepwaterAudio = audiosource;
            deepwaterAudio.loop = true;
            deepwaterAudio.transform.SetParent(this.transform);
            deepwaterAudio.volume = 0f;
        });

    }

    void OnEnable()
    {
        // Only one listener should be active, so AudioManager's is turned off while the role is
        // enabled.
        AudioManager.GetInstance.EnableAudioListener(false);
    }

    void OnDisable()
    {
        // Stops the coroutine at index 0 and then empties the whole list.
        if (turnTask.Count > 0)
        {
            StopCoroutine(turnTask[0]);
        }
        turnTask.Clear();
    }

    bool lastIsGround;
    Vector3 lastlastPos;
    Vector3 lastPos;

    CharacterController cc;
    NavMeshAgent agent;

    bool unautoMoving;
    bool isAutoMoving;
    Vector3 lastPlayFootstepPos;
    AudioSource audiosource;
    bool lastIsSelectTarget;
    bool isKeyCodeR;
    /// <summary>
    /// A 2D value holding x and z: SetRolePos compares its y against the z coordinate.
    /// </summary>
    Vector2 checkSendPos;

    /// <summary>
    /// The most recently entered water is at index 0. Assigning a collider moves it to the front
    /// without duplicating it, and assigning null empties the whole list.
    /// </summary>
    Collider curWater
    {
        get
        {
            if (waterList.Count == 0)
            {
                return null;
            }
            else
            {
                return waterList[0];
            }
        }
        set
        {
            if (value == null)
            {
                waterList.Clear();
            }
            else
            {
                if (waterList.Contains(value))
                {
                    waterList.Remove(value);
                }
                waterList.Insert(0, value);
            }
        }
    }

    SwimType swimtype;
    SwimType swimType
    {
        get
        {
            return swimtype;
        }
        // Entering Dive starts the water sound coroutine, and leaving Dive stops it. The early
        // return on an equal value keeps that coroutine from being started twice.
        set
        {
            if (swimtype == value) return;
            if (value == SwimType.Dive)
            {
                AudioManager.GetInstance.UnderWater = true;
                AudioManager.GetInstance.PlayAudio("Sound/Footsteps/Dive/inwater", AudioManager.AudioType.twonormal);
                playWaterSoundTask = StartCoroutine(PlayWaterSound());
            }
            else
            {
                AudioManager.GetInstance.UnderWater = false;
                if (swimtype == SwimType.Dive)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Footsteps/Dive/outwater", AudioManager.AudioType.twonormal);
                    StopCoroutine(playWaterSoundTask);
                }
            }
            swimtype = value;
        }
    }

    MoveStateEnum moveState;

    public MoveStateEnum MoveState
    {
        get { return moveState; }
        set
        {
            // A Swim request with no water present asks the server for the horse used before
            // entering the water, or the default horse. The setter then calls itself with Land
            // instead.
            if (value == MoveStateEnum.Swim && curWater == null)
            {
                NetClient.ClientSendCommand(new PetClientCmd.stHorseChangeClientCmd()
                {
                    areaType = 0,
                    user = GlobalData.GetInstance.RoleInfo.dwUserTempID,
                    horseID = (ushort)(horseIdBeforeInWater > 0 ? horseIdBeforeInWater : GlobalData.GetInstance.DefaultHorseId)

                });

                swimType = SwimType.None;
                MoveState = MoveStateEnum.Land;
                return;
            }
            else if (value == 0 && curWater != null)
            {
                return;
            }
            if (moveState != value)
            {
                if ((value == MoveStateEnum.Swim && !isForceNav) || value == MoveStateEnum.Fly)
                {
                    AgentEnable = false;
                }
                // A nonzero pathDesti.x marks an active path. If the agent is now off, the water
                // or fly move coroutine is stopped and auto-move ends.
                if (pathDesti.x != 0)
                {
                    if (!AgentEnable && moveCallBack != null)
                    {
                        if (autoMoveByWaterOrFly != null)
                        {
                            StopCoroutine(autoMoveByWaterOrFly);
                            autoMoveByWaterOrFly = null;
                        }
                        isForceNav = value == MoveStateEnum.Land;
                        isAutoMoving = false;
                    }
                }
                moveState = value;

                if (value == MoveStateEnum.Fly)
                {
                    if (swimType == SwimType.Swim && curWater != null)
                    {
                        // Lifts the role onto the water surface: centre y plus half the y scale
                        // plus 0.3. For example, water at y=5 with scale 2 gives 6.3.
                        transform.position = new Vector3(transform.position.x, curWater.transform.position.y + curWater.transform.localScale.y * 0.5f + 0.3f, transform.position.z);
                        curWater = null;
                    }
                    swimType = SwimType.None;

                    //如果飞了，原路返回
                    if (finalDest[0] != 0 && pathDesti.x != 0)
                    {
                        // Restores the stored final destination as the current path target.
                        pathDesti.x = finalDest[0];
                        pathDesti.y = finalDest[1];
                        pathDesti.z = finalDest[2];
                    }
                }
                if (value == 0)
                {
                    // Calls SimpleMove with no motion so gravity pulls an airborne role down when
                    // it returns to state 0.
                    if (!cc.isGrounded)
                    {
                        cc.SimpleMove(Vector3.zero);
                    }
                    swimType = SwimType.None;
                }
            }
        }
    }
    #endregion

    #region IsRoleState

    float playFireWorkTime;
    bool isForceNav;

    byte pathFindType;
    System.Action moveCallBack;

    float lastRoleAngle;
    float speakAutoMoveTime;

    System.Action teleAction;

    Coroutine autoMoveByWaterOrFly;
    float unNavableTipsTime;

    int curTaskIdx;
    GlobalData.stTaskData curTask;

    float lastSpeakFobidMoveTime;

    #endregion

    #region joysticsMove
    byte vMove;
    byte vMoveLast;
    bool joysticsLooking;
    #endregion

    #region touchMove
    byte flyMove;
    #endregion

    #region keyboardMove

    bool isFirstHandMove;

    private float lastCtrlAltTime;

    #endregion

    #region AutoMove

    Coroutine forceMoveTask;
    bool isLineMoving;
    Coroutine followPlayerTask;
    Coroutine accessTargetTask;
    Coroutine playWaterSoundTask;

    byte waterCount;

    #endregion

    //传送使用
    MapDataClientCmd.stUserGoToPosClientCmd teleportCmd;

    AudioSource deepwaterAudio;

    float nextPlayStep;
    float up;
    float down;
    int curListIndex;
    bool isUpDown;

    bool selEnemyPlayer;

    bool isPrivateChat;

    byte curListLargeType;
    /// <summary>
    /// -1 means nothing is selected in that list. curNavIdx uses 255 the same way.
    /// </summary>
    int curTeamMemberListIndex = -1;
    int curMonsterListIndex = -1;
    MonsterController curMonster;
    int curNpcListIndex = -1;
    NpcController curNpc;
    uint curNpcId;

    int curPlayerListIndex = -1;
    int curEnemyPlayerListIndex = -1;
    CharacterBase curEnemyPlayer;
    byte curNavIdx = 255;
    int curChatIndex = -1;
    GlobalData.ChatDataBuff curChat = new GlobalData.ChatDataBuff(default(ChatClientCmd.stChatUserInfo));
    public GlobalData.NameInfo curName;
    int curPrivateChatIndex = -1;
    float lastQuicSendTime;
    ChatClientCmd.stReqSetTeamInfoClientCmd setFollowCmd;

    public Coroutine hangUpTask;

    internal const int MOBA_SKILL_INDEX_3 = 9;

    string lastMusic;
    bool isInFight;
    float lastSetInFightTime;
    Coroutine delaySetNotInFight;

    bool isHandDeath = false;

    byte marryState;

    public byte thisTargetType;
    public uint thisTargetId;

    public float lostTimer = 0.0f;
    public FightRole thisSkillTarget;
    public string ttargetName;

    float lastCancelSelctTime;

    byte bySeq;

    Coroutine autoUseSkillTask;
    float useNormalAtkTime;
    byte normalAtkState;

    bool isUseSkill;
    bool isStopSkillUsing;
    Coroutine turnToTargetTask;

    float lastPlayMyPainTime;
    byte bySeqNpc;

    byte zhenwuStateRemain;

    float lastPlayHeartbeatTime;
    float lastUseDrugTime;

    float lastSendTime;
    float lastTeleport;
    Vector3 lastSendPos;
    /// <summary>
    /// Minimum x or z change in SetRolePos before a server position is applied. The Moba value is
    /// declared beside it.
    /// </summary>
    const float sendInterval = 0.1f;
    const float sendIntervalInMoba = 0.05f;

    Coroutine autoHorseCoroutine;

    float lastSwitchFlyTime;

    public bool isRecording;
    float startRecordTime;
    byte recordSeq;

    /// <summary>
    /// Clears the pending sent-position queue. The server position is applied only if x or z
    /// differs from checkSendPos by more than 0.1, or y differs from lastSendPos.y by more than
    /// 0.3. For example, with (10, 20) stored, a new x of 10.05 and z of 20.2 applies. Passing
    /// force zeroes checkSendPos first.
    /// </summary>
    public void SetRolePos(float x, float y, float z, bool force = false)
    {
        if (transform.position.x == x && transform.position.y == y && transform.position.z == z)
        {
            return;
        }
        SendPos.Clear();
        float sendInv = sendInterval;
        if (force)
        {
            checkSendPos = Vector3.zero;
        }
        if (Mathf.Abs(checkSendPos.x - x) > sendInv || Mathf.Abs(checkSendPos.y - z) > sendInv || Mathf.Abs(lastSendPos.y - y) > 0.3f)
        {
            bool agentFlag = AgentEnable;
            // The agent is turned off around the direct transform write and then restored to its
            // previous state.
            AgentEnable = false;
            this.transform.position = new Vector3(x, y, z);
            AgentEnable = agentFlag;
        }
    }

    /// <summary>
    /// Each reply dequeues the oldest sent position. A stop (speed 0) at a different x or z drops
    /// the queue and moves the role to the server position.
    /// </summary>
    public void MoveRole(float x, float y, float z, byte bySpeed)
    {
        if (SendPos.Count > 0)
        {
            checkSendPos = SendPos.Dequeue();
            if (bySpeed == 0)
            {
                if (checkSendPos.x != x || checkSendPos.y != z)
                {
                    SendPos.Clear();
                    SetRolePos(x, y, z);
                }
            }
        }
        if (bySpeed != 0)
        {
            // The speed arrives scaled by ten; a new value updates both speeds, so 65 becomes 6.5.
            if (!(moveSpeed * 10f).Equals(bySpeed))
            {
                MoveSpeed = bySpeed / 10f;
            }
        }
    }

    /// <summary>
    /// Stops any earlier forced move before starting a new one. The agent's previous state is
    /// passed along so the coroutine can restore it.
    /// </summary>
    public void SetRolePosForced(float x, float y, float z)
    {
        NextIsLinearMove = false;
        bool flag = AgentEnable;
        AgentEnable = false;
        if (forceMoveTask != null) StopCoroutine(forceMoveTask);
        forceMoveTask = StartCoroutine(ForceLineMove(new Vector3(x, y, z), flag));
    }

    /// <summary>
    /// Moves at 20 units per second for at most one second. A target 30 units away therefore ends
    /// about 20 units along, and the agent is then restored.
    /// </summary>
    IEnumerator ForceLineMove(Vector3 target, bool agentEnable)
    {
        isLineMoving = true;
        float t = Time.time;
        while (null != this.transform && this.transform.position != target && Time.time - t < 1f)
        {
            this.transform.position = Vector3.MoveTowards(this.transform.position, target, Time.deltaTime * 20);
            yield return null;
        }
        AgentEnable = agentEnable;
        isLineMoving = false;
        forceMoveTask = null;
    }

    /// <summary>
    /// Re-paths toward the player at most once per second, and only while no auto-move is running
    /// and no water or fly move is active. The loop ends on death, a lost player or manual
    /// movement, and then stops auto-move.
    /// </summary>
    IEnumerator AutoFollow(Transform player)
    {
        if (IceSkating.Skating || TongXinLu.IsInMapTongXinLu())
        {
            yield break;
        }
        float time = 0;
        while (hp > 0 && player != null && !isUnautoMoving)
        {
            if (!isAutoMoving || pathDesti.x == 0)
            {
                if (time < 0 && autoMoveByWaterOrFly == null)
                {
                    pathFindType = 2;
                    AutoMove(player.position, () =>
                    {
                        StopAutomove();
                    }, 2);
                    time = 1f;
                }
            }
            yield return null;
            time -= Time.deltaTime;
        }
        StopAutomove();
        followPlayerTask = null;
    }

    IEnumerator AutoFollow(GlobalData.TeamMember player)
    {
        if (IceSkating.Skating || TongXinLu.IsInMapTongXinLu())
        {
            yield break;
        }
        float time = 0;
        // The team-member version also stops when the member's position is no longer valid or it
        // has no transform, and passes 1 instead of 2 as AutoMove's last argument.
        while (hp > 0 && player != null && !isUnautoMoving && player.IsVecLegal && null != player.transform)
        {
            if (!isAutoMoving || pathDesti.x == 0)
            {
                if (time < 0 && autoMoveByWaterOrFly == null)
                {
                    pathFindType = 2;

                    AutoMove(player.transform.position, () =>
                    {
                        StopAutomove();
                    }, 1);

                    time = 1f;
                }
            }
            yield return null;
            time -= Time.deltaTime;
        }
        StopAutomove();
        followPlayerTask = null;
    }

    /// <summary>
    /// Replaces any running follow, so only one follow coroutine exists at a time.
    /// </summary>
    public void FollowTarget(Transform player)
    {
        if (followPlayerTask != null) StopCoroutine(followPlayerTask);
        followPlayerTask = StartCoroutine(AutoFollow(player));
    }

    public void FollowTarget(GlobalData.TeamMember player)
    {
        if (followPlayerTask != null) StopCoroutine(followPlayerTask);
        followPlayerTask = StartCoroutine(AutoFollow(player));
    }

    uint lastAtkSelfId;
    byte lastAtkSelfType;

    float lastPlayTargetSoundTime;

    byte calAckCnt;

    RoleController.SelectType selectType;
}
