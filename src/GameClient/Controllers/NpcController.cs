/*
 * Builds, updates and removes the client-side objects for npc records sent by the server, and
 * tracks them in static dictionaries keyed by each record's map position id. AddNpc looks up each
 * record's NpcBase table row and sorts it into an NpcController, a PetController, a TutengObject
 * or a MonsterController: it creates a GameObject the first time it sees an id and refreshes that
 * object afterwards. RemoveNpc, RemoveMonster and RemoveAllNpc undo this and play death sounds.
 * Every frame, each NpcController instance plays footsteps while it walks and idle voice lines on
 * a timer, and it plays a spoken tip when IsInField first turns true. SpeakInfo builds a
 * text-to-speech description in the order set by GamePrefs.SpeakTargetSetting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoTable;

public class NpcController : CharacterBase
{
    /// <summary>
    /// The new modifier hides the same-named static members of CharacterBase, so code that reaches
    /// these collections through CharacterBase sees different objects. All three dictionaries are
    /// keyed by dwMapNpcDataPosition, not by the table data id.
    /// </summary>
    public static new Dictionary<uint, NpcController> npcDict = new Dictionary<uint, NpcController>();
    public static new Dictionary<uint, MonsterController> monsterDict = new Dictionary<uint, MonsterController>();
    /// <summary>
    /// TutengObject is a plain class, not a component, so its GameObject is reached and destroyed
    /// only through its stored transform.
    /// </summary>
    public static Dictionary<uint, TutengObject> tutengDict = new Dictionary<uint, TutengObject>();

    /// <summary>
    /// Holds the npcs whose IsInField is currently true. The IsInField setter keeps this list in
    /// step and adds each npc at most once.
    /// </summary>
    public static new List<NpcController> showNpcList = new List<NpcController>();
    public static new List<MonsterController> showMonsterList = new List<MonsterController>();
    /// <summary>
    /// Clears the visibility lists first, then destroys every tracked object and empties the
    /// dictionaries. Unity's Destroy takes effect at the end of the frame, so the dictionaries can
    /// be cleared at once without breaking the loops.
    /// </summary>
    public static void RemoveAllNpc()
    {
        showNpcList.Clear();
        showMonsterList.Clear();
        foreach(var np in npcDict)
        {
            GameObject.Destroy(np.Value.gameObject);
        }
        foreach (var np in monsterDict)
        {
            GameObject.Destroy(np.Value.gameObject);
        }
        foreach (var np in tutengDict)
        {
            // A TutengObject has no gameObject of its own, so the object is reached through the
            // stored transform.
            GameObject.Destroy(np.Value.transform.gameObject);
        }
        npcDict.Clear();
        monsterDict.Clear();
        tutengDict.Clear();
    }

    /// <summary>
    /// Walks the monsters in dictionary order and skips null entries. It stops at the first monster
    /// for which exec returns false and returns that monster. It returns null when the dictionary
    /// is empty or exec returns true for every entry.
    /// </summary>
    public static MonsterController ExecAllMonster(ExecFunc<MonsterController> exec)
    {
        foreach(var m in monsterDict)
        {
            if(m.Value != null)
            {
                if(!exec(m.Value))
                {
                    return m.Value;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same contract as ExecAllMonster, applied to npcDict.
    /// </summary>
    public static NpcController ExecAllNpc(ExecFunc<NpcController> exec)
    {
        foreach (var m in npcDict)
        {
            if (m.Value != null)
            {
                if (!exec(m.Value))
                {
                    return m.Value;
                }
            }
        }
        return null;
    }

    [HideInInspector]
    public bool isRoleIn;

    [SerializeField]
    private Action onClick;

    /// <summary>
    /// Invoked from OnTriggerEnter when the player arrives. onExit is invoked both on trigger exit
    /// and from OnDeath.
    /// </summary>
    [SerializeField]
    private Action onEnter;

    [SerializeField]
    private Action onExit;

    /// <summary>
    /// 最后一次走路播放脚步声的位置
    /// </summary>
    private Vector3 lastPlayFootstepPos;

    /// <summary>
    /// 脚步声放音器
    /// </summary>
    private AudioSource audiosource;

    /// <summary>
    /// 待机脚步声
    /// </summary>
    public AudioClip idleClip;

    /// <summary>
    /// 最后一次播放待机声音的时间
    /// </summary>
    private float lastPlayIdleTime;

    /// <summary>
    /// 随机产生一个时间
    /// </summary>
    private float random;

    [HideInInspector]
    public bool isNav = true;

    /// <summary>
    /// 脚步声编号
    /// </summary>
    private int stepId = 1;

    public NpcController() : base(CharacterBase.eCharacterType.Npc)
    {
    }

    /// <summary>
    /// 加载Idle声音片段
    /// </summary>
    internal void LoadIdleClip()
    {
        // Loads the clip asynchronously. Until the callback runs, idleClip stays null and
        // PlayIdleVoice does nothing.
        NpcBase npcBase = CTableManagerSys.GetNpcBase(dataId);
        Debug.Assert(npcBase != null);
        if (npcBase == null)
        {
            return;
        }
        if (npcBase.idlevoice == 0)
        {
            return;
        }
        // The folder comes from the first two digits of idlevoice and the asset from the full
        // number. For example, idlevoice 12345 loads asset "12345" from
        // "Audios/Voice/Npc/Idle/12". A one-digit idlevoice would make Substring(0, 2) throw an
        // ArgumentOutOfRangeException.
        GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Voice/Npc/Idle/" + npcBase.idlevoice.ToString().Substring(0, 2).ToLowerInvariant(), npcBase.idlevoice.ToString(), (obj) =>
        {
            idleClip = (AudioClip)obj;
        });
    }

    /// <summary>
    /// Creates or refreshes the client object for one server record. The branch is chosen by
    /// NpcBase.dwType and the data id. The born flag only controls whether the creation voice plays
    /// for new pets, TutengObjects and monsters.
    /// </summary>
    public static new void AddNpc(string strCaller, MapDataClientCmd.stMapNpcDataPos pData, bool born = false)
    {
        // A record that arrives with no hp is treated as a removal of whatever object already
        // holds that position id.
        if(pData.hp <= 0)
        {
            RemoveNpc(pData.dwMapNpcDataPosition);
            Debug.LogWarningFormat("创建的npc生命为0，id: {0}  tempid: {1}", pData.dwNpcDataID, pData.dwMapNpcDataPosition);
            return;
        }
        NpcBase npcBase = CTableManagerSys.GetNpcBase(pData.dwNpcDataID);
        if(npcBase == null)
        {
            UnityEngine.Debug.LogWarning("创建npc在导表中不存在" + pData.dwNpcDataID);
            return;
        }
        // The camp check binds only to the data-id clause. Types 7 and 38 take this branch
        // whatever their camp, while ids 8100–8213, 5034 and 5035 take it only when their campID
        // matches the player's.
        if ((npcBase.dwType == 7/*交互npc*/ || npcBase.dwType == 38/*副本npc*/
            || ((8100 <= pData.dwNpcDataID && pData.dwNpcDataID <= 8213) || pData.dwNpcDataID == 5034 || pData.dwNpcDataID == 5035)
            && pData.campID == GlobalData.GetInstance.RoleInfo.campID))
        {
            if (!npcDict.ContainsKey(pData.dwMapNpcDataPosition))
            {
                GameObject go = new GameObject(npcBase.strName);
                // The object survives scene loads, so it lives until RemoveNpc, RemoveMonster or
                // RemoveAllNpc destroys it.
                GameObject.DontDestroyOnLoad(go);
                go.layer = 9;
                go.transform.SetPositionAndRotation(new Vector3(pData.x, pData.y, pData.z), Quaternion.Euler(0, pData.byDir, 0));
                // Id 521 gets no trigger box, so OnTriggerEnter and OnTriggerExit never fire for
                // it.
                if (npcBase.dwID != 521)
                {                    
                    if (npcBase.dwType == 7 || npcBase.dwType == 38)
                    {
                        // This 5×5×5 trigger is what raises OnTriggerEnter and OnTriggerExit when
                        // the player walks up.
                        BoxCollider bc = go.AddComponent<BoxCollider>();
                        bc.isTrigger = true;
                        bc.center = Vector3.zero;
                        bc.size = new Vector3(5, 5, 5);
                    }
                }
                NpcController nc = go.AddComponent<NpcController>();
                nc.id = pData.dwMapNpcDataPosition;
                nc.dataId = pData.dwNpcDataID;
                nc.hp = pData.hp;
                nc.maxhp = pData.maxhp;
                nc.defType = pData.defType;
                nc.quest = pData.quest;
                // Registration happens before CheckDistance and the switch below, so the npc is
                // already reachable through npcDict when those run.
                npcDict[pData.dwMapNpcDataPosition] = nc;
                //播放NpcIdle
                if (npcBase.dwType == 7 && npcBase.idlevoice > 0)
                {
                    nc.LoadIdleClip();
                }
                //红玛莉亚测试代码--红色十字架boss
                if (nc.dataId > 8001 && nc.dataId <= 8005 && nc.hp <= nc.maxhp * 3 / 10
                    && !AudioManager.GetInstance.HasPlayingAudio(8001))
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Npc/Stay/8001",
                        AudioManager.AudioType.threeenvironment, nc.transform, 8001, null, (obj) =>
                        {
                            obj.loop = true;
                        });
                }
                nc.CheckDistance();
                switch (npcBase.dwID)
                {
                    // Attaches four child NpcControllers behind the parent at local z -1, -2, -3
                    // and -4. They are not put in npcDict and get no id from the record, but
                    // setting IsInField adds each one to showNpcList. RemoveMonster takes them out
                    // of that list again when the parent is removed.
                    case 521:
                        int times = 0;
                        uint[] rareNpcIds = {524, 525, 526, 525};
                        for(int i = 0; i < rareNpcIds.Length; ++i){
                            times++;
                            var npc = new GameObject(CTableManagerSys.GetNpcBase(rareNpcIds[i]).strName);
                            npc.transform.SetParent(go.transform);
                            npc.transform.localPosition = new Vector3(0,0,times * -1);
                            npc.layer = 9;
                            NpcController rnc = npc.AddComponent<NpcController>();
                            rnc.dataId = rareNpcIds[i];
                            rnc.defType = pData.defType;
                            rnc.IsInField = true;
                        }
                        break;
                    case 491: //左
                    case 492: //右
                    case 2593://战前准备
                        // The looping clips below use audio id 0, so nothing here can stop them by
                        // npc id.
                        AudioManager.GetInstance.PlayAudio("Sound/Npc/Stay/491",
                            AudioManager.AudioType.threeenvironment, nc.transform, 0, null, (obj) =>
                            {
                                obj.loop = true;
                            });
                        break;
                    case 493: //界主儿童
                    case 2592://战前准备
                        AudioManager.GetInstance.PlayAudio("Sound/Npc/Stay/492",
                            AudioManager.AudioType.threeenvironment, nc.transform, 0, null, (obj) =>
                            {
                                obj.loop = true;
                            });
                        break;
                    case 494:
                    case 495:
                    case 496:
                    case 497:
                    case 498: //界主成人
                        AudioManager.GetInstance.PlayAudio("Sound/Npc/Stay/494",
                            AudioManager.AudioType.threeenvironment, nc.transform, 0, null, (obj) =>
                            {
                                obj.loop = true;
                            });
                        break;
                    case 547: //星邪不是刀客
                    case 2590:
                    case 2591:
                    case 9138:
                        AudioManager.GetInstance.PlayAudio("Sound/Npc/Stay/547",
                            AudioManager.AudioType.threeenvironment, nc.transform, 0, null, (obj) =>
                            {
                                obj.loop = true;
                            });
                        break;
                    default:
                        break;
                }

                
            }
            else
            {
                // An existing npc keeps its quest value, because only the fields below are
                // refreshed, and it is marked in field again.
                NpcController nc = npcDict[pData.dwMapNpcDataPosition];
                nc.dataId = pData.dwNpcDataID;
                nc.hp = pData.hp;
                nc.maxhp = pData.maxhp;
                nc.defType = pData.defType;
                nc.SetPos(new Vector3(pData.x, pData.y, pData.z));
                nc.IsInField = true;
            }
        }
        else if (npcBase.dwType == 5)//宠物
        {
            // Pets are stored in PetController.petDict, not in this class's dictionaries. They
            // still share the position id key space, which RemoveNpc and MoveNpc rely on.
            if (!PetController.petDict.ContainsKey(pData.dwMapNpcDataPosition))
            {
                GameObject go = new GameObject(npcBase.strName);
                GameObject.DontDestroyOnLoad(go);
                go.layer = 9;
                go.transform.SetPositionAndRotation(new Vector3(pData.x, pData.y, pData.z), Quaternion.Euler(0, pData.byDir, 0));
                BoxCollider bc = go.AddComponent<BoxCollider>();
                bc.isTrigger = true;
                bc.center = Vector3.zero;
                bc.size = new Vector3(5, 5, 5);
                PetController nc = go.AddComponent<PetController>();
                nc.id = pData.dwMapNpcDataPosition;
                nc.dataId = pData.dwNpcDataID;
                nc.hp = pData.hp;
                nc.maxhp = pData.maxhp;
                PetController.petDict[pData.dwMapNpcDataPosition] = nc;
                //播放npc出生声音
                if (born && npcBase.createvoice > 0)
                {
                    AudioManager.GetInstance.PlayAudio("Voice/Monster/Create/" + npcBase.createvoice, AudioManager.AudioType.threeenvironment, go.transform);
                }
            }
            else
            {
                PetController nc = PetController.petDict[pData.dwMapNpcDataPosition];
                nc.dataId = pData.dwNpcDataID;
                nc.SetPos(new Vector3(pData.x, pData.y, pData.z));
                if (RoleController.GetInstance != null)
                {
                    // Called after the pet's data and position are refreshed, so the re-selection
                    // can use the new values.
                    RoleController.GetInstance.ReselectTarget(1, nc);
                } 
            }
        }
        else if(npcBase.dwType == 10 || npcBase.dwType == 23)//图腾
        {
            if (!tutengDict.ContainsKey(pData.dwMapNpcDataPosition))
            {
                // The object is named by the numeric table id rather than by strName.
                GameObject go = new GameObject(npcBase.dwID.ToString());
                GameObject.DontDestroyOnLoad(go);
                //npc坐标为脚下坐标位置，因此不需要加上npc脚底到模型中心的高度
                go.transform.SetPositionAndRotation(new Vector3(pData.x, pData.y, pData.z), Quaternion.Euler(0, pData.byDir, 0));
                TutengObject tutengObj = new TutengObject();
                tutengObj.dataId = pData.dwNpcDataID;
                tutengObj.transform = go.transform;
                tutengDict[pData.dwMapNpcDataPosition] = tutengObj;
                
                // This is the only place speakDataAsPet is set. It is true only for data id 7201.
                tutengObj.speakDataAsPet = (pData.dwNpcDataID == 7201 /*龙语*/);
                //播放npc出生声音
                if (born && npcBase.createvoice > 0)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Npc/Create/" + npcBase.createvoice, AudioManager.AudioType.threeenvironment, go.transform);
                }
                if (npcBase.idlevoice > 0)
                {
                    // The idle loop is played with audio id 0.
                    AudioManager.GetInstance.PlayAudio("Sound/Npc/Stay/" + npcBase.idlevoice, AudioManager.AudioType.threeenvironment, go.transform,
                        0, null, (obj) =>
                        {
                            obj.loop = true;
                        });
                }
            }
            else
            { 
                // Only the position is refreshed for an existing TutengObject.
                tutengDict[pData.dwMapNpcDataPosition].transform.position = new Vector3(pData.x, pData.y, pData.z);
            }
        }
        else
        {
            // A record with state bit 0 set is ignored entirely, whether or not the monster
            // already exists.
            if(MapDataClientCmd.isset_state(pData.byState, 0))
            {
                return;
            }
            if (!monsterDict.ContainsKey(pData.dwMapNpcDataPosition))//怪物
            {
                GameObject go = new GameObject(npcBase.strName);
                GameObject.DontDestroyOnLoad(go);
                // Monsters use layer 10 and npcs and pets use layer 9, so raycasts and layer masks
                // can tell them apart.
                go.layer = 10;
                go.transform.SetPositionAndRotation(new Vector3(pData.x, pData.y, pData.z), Quaternion.Euler(0, pData.byDir, 0));
                CapsuleCollider cc = go.AddComponent<CapsuleCollider>();
                cc.isTrigger = true;
                // With center one unit up and height 2, the capsule spans from the feet at the
                // record's position to two units above.
                cc.center = Vector3.up;
                cc.height = 2;
                MonsterController nc = go.AddComponent<MonsterController>();
                nc.id = pData.dwMapNpcDataPosition;
                nc.dataId = pData.dwNpcDataID;
                nc.hp = pData.hp;
                nc.maxhp = pData.maxhp;
                nc.level = pData.level;
                nc.defType = pData.defType;
                // Only a battleState of exactly 1 counts as in fight.
                nc.isInFight = pData.battleState == 1;
                monsterDict[pData.dwMapNpcDataPosition] = nc;

                //播放npc出生声音
                if (born && npcBase.createvoice > 0)
                {
                    AudioManager.GetInstance.PlayAudio("Voice/Monster/Create/" + npcBase.createvoice, AudioManager.AudioType.threeenvironment, go.transform);
                }
                nc.CheckDistance();
                // The player controller may not exist yet, for example while the map is first
                // being filled, so re-selection is skipped then.
                if(RoleController.GetInstance != null)
                {
                    RoleController.GetInstance.ReselectTarget(1, nc);
                }
            }
            else
            {
                MonsterController nc = monsterDict[pData.dwMapNpcDataPosition];
                // SetPos is called before the data fields change, while the monster still holds
                // its old dataId, hp and level.
                nc.SetPos(new Vector3(pData.x, pData.y, pData.z));
                nc.dataId = pData.dwNpcDataID;
                nc.hp = pData.hp;
                nc.maxhp = pData.maxhp;
                nc.level = pData.level;
                nc.defType = pData.defType;
                nc.isInFight = pData.battleState == 1;
                nc.CheckDistance();
            }
        }
    }

    public uint defType
    {
        get;set;
    }

    public class TutengObject
    {
        public uint dataId;
        public byte masterType;
        public uint masterId;
        public Transform transform;
        public bool speakDataAsPet;
    }


    public string masterName
    {
        get; set;
    }

    public ushort quest
    {
        get;
        set;
    }

    /// <summary>
    /// Dispatches by which collection holds the id, checked in order: pets, then TutengObjects,
    /// then RemoveMonster. Monsters removed this way play no monster death sounds, because isAudio
    /// is false. An npc found by RemoveMonster still plays its table deathvoice.
    /// </summary>
    public static void RemoveNpc(uint npcid)
    {
        if (PetController.petDict.ContainsKey(npcid))
        {
            PetController.RemovePet(npcid);
        }
        else if (tutengDict.ContainsKey(npcid))
        {
            TutengObject tutengObject = tutengDict[npcid];
            // The death sound is played at the stored position before the object is destroyed,
            // because the transform is gone once Destroy takes effect.
            NpcBase npcBase = CTableManagerSys.GetNpcBase(tutengObject.dataId);
            ushort deathvoice = npcBase.deathvoice;
            if (deathvoice > 0)
            {
                AudioManager.GetInstance.StopAudio(tutengObject.dataId);
                AudioManager.GetInstance.PlayAudio("Sound/Npc/Death/" + deathvoice, AudioManager.AudioType.threeenvironment, tutengObject.transform.position);
            }

            GameObject.Destroy(tutengDict[npcid].transform.gameObject);
            tutengDict.Remove(npcid);
        }
        else
        {
            RemoveMonster(npcid, false);
        }
    }

    /// <summary>
    /// Handles monsters first and, when the id is not a monster, npcs. An id that is in neither
    /// collection does nothing.
    /// </summary>
    public static void RemoveMonster(uint npcId, bool isAudio = true)
    {
        if (monsterDict.ContainsKey(npcId))
        {
            if (showMonsterList.Contains(monsterDict[npcId]))
            {
                showMonsterList.Remove(monsterDict[npcId]);
            }
            MonsterController monsterController = monsterDict[npcId];
            // When isAudio is true, the monster's own death voice plays only if its table sets
            // one, and the generic clip "Voice/Monster/Death/1" plays as well. StopAudio with the
            // monster id cuts off any sound started under that id first.
            if(isAudio){
            if(monsterController.npcBase.deathvoice > 0){
                AudioManager.GetInstance.StopAudio(monsterController.id);
                AudioManager.GetInstance.PlayAudio("Voice/Monster/Death/" + monsterController.npcBase.deathvoice, AudioManager.AudioType.threeenvironment, monsterController.transform.position, monsterController.id);
            }
            AudioManager.GetInstance.PlayAudio("Voice/Monster/Death/" + 1, AudioManager.AudioType.threeenvironment, monsterController.transform.position, 0);
            }
            if(RoleController.GetInstance != null)
            {
                // This clears the player's skill target before the object is destroyed, so the
                // player is not left targeting a destroyed monster.
                RoleController.GetInstance.ClearSkillTarget(monsterController.id);
            }
            GameObject.Destroy(monsterController.gameObject);
            monsterDict.Remove(npcId);
        }
        else if (npcDict.ContainsKey(npcId))
        {
            NpcController nc = npcDict[npcId];
            if (showNpcList.Contains(nc))
            {
                // The four children that AddNpc attaches to id 521 are in showNpcList but not in
                // npcDict. They are found by data id and removed here along with the parent.
                if (nc.dataId == 521)
                {
                    uint[] rareNpcIds = { 524, 525, 526, 525 };
                    for (int i = 0; i < rareNpcIds.Length; ++i)
                    {
                        List<NpcController> rnf = showNpcList.FindAll((npcs) => npcs.dataId == rareNpcIds[i]);
                        foreach (var r in rnf)
                        {
                            if (rnf != null)
                            {
                                GameObject.Destroy(r.gameObject);
                            }
                            showNpcList.Remove(r);
                        }
                    }
                }
                showNpcList.Remove(nc);          
            }
            // Unlike the monster branch, this death voice plays regardless of isAudio.
            ushort deathvoice = CTableManagerSys.GetNpcBase(nc.dataId).deathvoice;
            if (deathvoice > 0)
            {
                AudioManager.GetInstance.PlayAudio("Voice/Monster/Death/" + deathvoice, AudioManager.AudioType.threeenvironment, nc.transform.position);
            }
            GameObject.Destroy(nc.gameObject);
            npcDict.Remove(npcId);
        }
    }

    /// <summary>
    /// Looks the id up in monsters first, then npcs, then pets, and moves the first match. The byte
    /// speed is scaled by a tenth, so bySpeed 25 gives 2.5. An id found in none of them is ignored.
    /// </summary>
    public static void MoveNpc(UserMagicClientCmd.stNpcMoveMoveClientCmd cmd)
    {
        if (monsterDict.ContainsKey(cmd.dwNpcTempID))
        {
            monsterDict[cmd.dwNpcTempID].Move(new Vector3(cmd.x, cmd.y, cmd.z), cmd.bySpeed * 0.1f, cmd.byDirect);
        }
        else if (npcDict.ContainsKey(cmd.dwNpcTempID))
        {
            npcDict[cmd.dwNpcTempID].Move(new Vector3(cmd.x, cmd.y, cmd.z), cmd.bySpeed * 0.1f, cmd.byDirect);
        } 
        else if (PetController.petDict.ContainsKey(cmd.dwNpcTempID))
        {
            PetController.petDict[cmd.dwNpcTempID].Move(new Vector3(cmd.x, cmd.y, cmd.z), cmd.bySpeed * 0.1f, cmd.byDirect);
        }
    }

    private void Start()
    {
        // This source is used only for footsteps. Idle lines and tips go through AudioManager.
        audiosource = gameObject.AddComponent<AudioSource>();
        if (GamePrefs.Is3DEffect.IsOn)
        {
            audiosource.outputAudioMixerGroup = AudioManager.GetInstance.audioGroupArray[7];
            audiosource.spatialize = true;
        }
        else
        {
            audiosource.outputAudioMixerGroup = AudioManager.GetInstance.audioGroupArray[4];
        }
        // A fully 3D sound with linear rolloff fades from full volume at 1 unit to silence at 25
        // units. A Doppler level of 0 keeps moving npcs from bending the pitch.
        audiosource.spatialBlend = 1;
        audiosource.dopplerLevel = 0;
        audiosource.rolloffMode = AudioRolloffMode.Linear;
        audiosource.minDistance = 1;
        audiosource.maxDistance = 25;

        // Starting from the spawn position means no footstep plays until the npc has moved more
        // than 2 units.
        lastPlayFootstepPos = transform.position;
    }

    /// <summary>
    /// Setting the value keeps showNpcList in step. A false value removes the npc. A true value
    /// adds it only if it is not already listed, so the tip sound plays on the transition into the
    /// field and not on every repeated set.
    /// </summary>
    public override bool IsInField
    {
        get => isInField;
        set
        {
            isInField = value;
            if (showNpcList.Contains(this))
            {
                if (!value)
                {
                    showNpcList.Remove(this);
                }
            }
            else
            {
                if (value)
                {
                    showNpcList.Add(this);
                    //特殊npc进入视野 小东西，女王之关
                    if ((484 <= dataId && dataId <= 499) || (dataId == 2592 || dataId == 2593))
                    {
                        //小东西，女王之关入视野语音提示
                        if (GamePrefs.IsNewSpecialNpcTips.IsOn)
                        {
                            //小东西出现，多留下一会
                            AudioManager.GetInstance.PlayAudio("Sound/Tips/TransRole", AudioManager.AudioType.twonormal, transform.position, 0, null, audiosource =>
                            {
                                // The lambda's audiosource parameter is the source AudioManager
                                // plays the tip on, not this npc's footstep source. Widening its
                                // range to 10–40 lets the tip carry farther than footsteps.
                                audiosource.minDistance = 10;
                                audiosource.maxDistance = 40;
                            });
                        }
                    }
                    else if (GamePrefs.IsNewNpcTips.IsOn)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/NewNpc", AudioManager.AudioType.twonormal, transform.position, 0, null, audiosource =>
                        {
                            audiosource.minDistance = 10;
                            audiosource.maxDistance = 40;
                        });
                    }                    
                }
            }
        }
    }
    
    void OnTriggerEnter(Collider collider)
    {
        // This needs RoleController.GetInstance to exist. Any other collider entering the trigger
        // is ignored.
        if (collider.gameObject.Equals(RoleController.GetInstance.gameObject))
        {
            isRoleIn = true;
            if (onEnter != null)
            {
                onEnter();
            }

            // This sound plays on every entry by the player, whether or not onEnter is set.
            AudioManager.GetInstance.PlayAudio("Sound/System/dialog", AudioManager.AudioType.twonormal);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.Equals(RoleController.GetInstance.gameObject))
        {
            isRoleIn = false;
            if (onExit != null)
            {
                onExit();
            }
            // Closes the UI layer registered under this npc's data id when the player walks away.
            GlobalBehaviour.GetInstance.DelUILayer(dataId);
        }
    }

    /// <summary>
    /// Runs every frame for every NpcController, including the children that AddNpc attaches to id
    /// 521.
    /// </summary>
    void Update()
    {
        CheckDistance();
        PlayFootSteps();
        PlayIdleVoice();
    }

    bool IsQiMiaoJie()
    {
        // Covers data ids 761 to 764 inclusive.
        return 761 <= dataId && dataId <= 764;
    }

    private void PlayIdleVoice()
    {
        //如果当前时间与最后一次播放时间之差大于随机数，则播放一次idle声音。
        if (idleClip != null && Time.time - lastPlayIdleTime > random )
        {
            //只有没有处于打开界面状态，才播放npc语音
            if (UIBase.activeUI != null && UIBase.activeUI.order == 0) {
                // The clip plays only when some UI is active and its order is 0. If no UI is
                // active, the line is skipped.
                AudioManager.GetInstance.PlayAudio(idleClip, AudioManager.AudioType.threeenvironment, transform, id);
            }

            //记录最后一次播放时间
            lastPlayIdleTime = Time.time;
            if (IsQiMiaoJie() || 2295 == dataId || 592 == dataId || 597 == dataId)
            {
                // These ids repeat every 3 seconds. Ids 558 and 559 use the integer overload,
                // which gives 15 to 24 seconds. All others get a float between 30 and 90 seconds.
                random = 3;
            }
            else if (558 == dataId || 559 == dataId)
            {
                random = UnityEngine.Random.Range(15, 25);
            }
            else
            {
                random = UnityEngine.Random.Range(30f, 90f);
            }
        }
    }

    private void PlayFootSteps()
    {
        // This looks up the table row on every frame and needs it to exist for this dataId.
        NpcBase npcBase = CTableManagerSys.GetNpcBase(dataId);
        //只有行走Npc会播放行走脚步声
        if (1 != npcBase.byMoveType)
        {
            return;            
        }

        //移动后的位置与最后一次播放的位置的距离大于2米，则生成射线向下检测
        //游走种类Npc会播放脚步声
        if (Vector3.Distance(transform.position, lastPlayFootstepPos) > 2)
        {
            // The position is recorded before the raycast, so a miss still resets the 2-unit
            // distance.
            lastPlayFootstepPos = transform.position;

            //生成射线向下检测
            if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out var hit, float.PositiveInfinity, 1))
            {
                // The clip name is the tag plus stepId, so a collider tagged X gives X1, X2, X3
                // and X4, then X1 again. stepId advances only when the load callback runs.
                GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/0", hit.collider.tag + stepId, (obj) =>
                {
                    audiosource.Stop();
                    audiosource.clip = obj as AudioClip;
                    audiosource.Play();
                    stepId++;
                    if(stepId > 4)
                    {
                        stepId = 1;
                    }
                });
            }
        }
    }
        /// <summary>
        /// 死亡
        /// </summary>
        protected override void OnDeath()
    {
        // A dying npc behaves as if the player left its trigger, so any onExit handler runs.
        isRoleIn = false;
        if (onExit != null)
        {
            onExit();
        }
        // For data id 600, the exam layer is closed only if it belongs to this npc's id, and the
        // player is told another player answered first. Other npcs close the UI layer keyed by
        // their data id.
        if (dataId == 600)
        {
            var examLayer = GlobalBehaviour.GetInstance.GetUILayer<ExamLayer>();
            if (examLayer != null && examLayer.npcTemp == id)
            {
                examLayer.DestroySelf();
                GlobalBehaviour.GetInstance.PlayTts("其他玩家已抢答该题，请稍后再答", "Other players have already answered the question. Please answer later");
            }
        }
        else
        {
            GlobalBehaviour.GetInstance.DelUILayer(dataId);
        }
    }

    /// <summary>
    /// Builds one spoken line from eight pieces, picked and ordered by
    /// GamePrefs.SpeakTargetSetting. A non-null buffs replaces the computed buff list. A non-null
    /// ttarget adds a target piece, and an empty ttarget is announced as empty.
    /// </summary>
    public override void SpeakInfo(int index, bool isEnemyPlayer = false, string ttarget = null, string buffs = null)
    {
        string chinese = string.Empty;
        string english = string.Empty;
        //这两个npc是怪物，需要说明是叠层了多少层
        if (dataId == 558)
        {
            // For data id 558, the spoken value is hp minus one. For example, hp 5 is announced as
            // 4.
            chinese = "，堆砌进度" + (hp-1);
            english = ", Build value " + (hp - 1);
        }
        else if (2270<= dataId && dataId <= 2288)
        {
            // The packed value holds three bytes: scrubType in the low byte, swillType in the
            // next, and pigType above them. In each byte, the high nibble is the preparation state
            // and the low nibble is the id passed to GetCookName. For example, cook 0x3221 gives
            // scrubType 0x21, which is state 2 ("Cleaned") with id 1, and swillType 0x32, which is
            // state 3 ("Shredded") with id 2. An id missing from cookNpcList counts as 0 and adds
            // nothing.
            var cook = GlobalData.GetInstance.cookNpcList.ContainsKey(id) ? GlobalData.GetInstance.cookNpcList[id] : 0;
            uint scrubType = cook & 0xFF;//0x1  1 在  2清洗 3切块
            uint swillType = (cook >> 8) & 0xFF;
            uint pigType = (cook >> 16) & 0xFF;
            if (scrubType > 0)
            {
                byte cookType = (byte)(scrubType >> 4);
                byte cookid = (byte)(scrubType & 0xF);
                if (cookType == 2)
                {
                    chinese += "，清洗过的";
                    english += ", Cleaned ";
                }
                else if (cookType == 3)
                {
                    chinese += "，切过的";
                    english += ", Shredded "; 
                }
                string str = GlobalData.GetInstance.GetCookName(cookid);
                chinese += str;
                english += str;
            }
            if (swillType > 0)
            {
                byte cookType = (byte)(swillType >> 4);
                byte cookid = (byte)(swillType & 0xF);
                if (cookType == 2)
                {
                    chinese += "，清洗过的";
                    english += ", Cleaned ";
                }
                else if (cookType == 3)
                {
                    chinese += "，切过的";
                    english += ", Shredded ";
                }
                string str = GlobalData.GetInstance.GetCookName(cookid);
                chinese += str;
                english += str;
            }
            if (pigType > 0)
            {
                byte cookType = (byte)(pigType >> 4);
                byte cookid = (byte)(pigType & 0xF);
                if (cookType == 2)
                {
                    chinese += "，清洗过的";
                    english += ", Cleaned ";
                }
                else if (cookType == 3)
                {
                    chinese += "，切过的";
                    english += ", Shredded ";
                }
                string str = GlobalData.GetInstance.GetCookName(cookid);
                chinese += str;
                english += str;
            }
        }
        string indexText = string.Empty;
        if (index >= 0)
        {
            // The index is spoken as one-based, so 0 becomes "1". A negative index leaves this
            // piece empty.
            indexText = (index + 1).ToString();
        }
        string nameText = this.name;
        string hpText = string.Empty;
        // extraText1 and extraText2 are never filled here, so setting entries 3 and 4 add nothing.
        string extraText1 = string.Empty;
        string extraText2 = string.Empty;
        string chinesePos = string.Empty;
        string englishPos = string.Empty;
        string posText = string.Empty;
        string buffText = string.Empty;
        string targetText = string.Empty;
        RoleController.GetInstance.GetTargetPos(this.transform.position, ref chinesePos, ref englishPos);
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            nameText += english;
            //小东西和女王之锚不关注方向和状态，只用来分析状态量
            if ((8001 <= dataId && dataId <= 8005) || GlobalData.GetInstance.GetMapID == 70)
            {
                hpText = string.Format("HP {0}, Max HP {1}", hp, maxhp);
            }
            posText = englishPos;
            if (buffs == null)
            {
                // Reads BuffList from the end, so buffs are announced in reverse list order. Buffs
                // with bySpecial 6 and ids with no table row are skipped. The English text
                // separates names with spaces, while the Chinese branch below joins them directly.
                for (int count = BuffList.Count - 1; count >= 0; count--)
                {
                    var buffBase = CTableManagerSys.GetBuffBase(BuffList[count]);
                    if (buffBase != null)
                    {
                        //隐藏buff不播报
                        if (buffBase.bySpecial != 6)
                        {
                            if (buffText.Length > 0)
                            {
                                buffText += " ";
                            }
                            buffText += buffBase.strName;
                        }
                    }
                }
            }
            else
            {
                buffText = buffs;
            }

            if (ttarget != null)
            {
                targetText = "Target " + (ttarget == string.Empty ? "empty" : ttarget);
            }
        }
        else
        {
            nameText += chinese;
            //小东西和女王之锚不关注方向和状态，只用来分析状态量
            if ((8001 <= dataId && dataId <= 8005) || GlobalData.GetInstance.GetMapID == 70)
            {
                hpText = string.Format("生命{0}，上限{1}", hp, maxhp);
            }       
            posText = chinesePos;
            if (buffs == null)
            {
                for (int count = BuffList.Count - 1; count >= 0; count--)
                {
                    var buffBase = CTableManagerSys.GetBuffBase(BuffList[count]);
                    if (buffBase != null)
                    {
                        //隐藏buff不播报
                        if (buffBase.bySpecial != 6)
                        {
                            buffText += buffBase.strName;
                        }
                    }
                }
            }
            else
            {
                buffText = buffs;
            }

            if (ttarget != null)
            {
                targetText = "目标" + (ttarget == string.Empty ? "空" : ttarget);
            }
        }
        // Each setting entry is an index into this array, from 0 to 7. A larger value would throw
        // an IndexOutOfRangeException.
        string[] toSpeak = { indexText, nameText, hpText, extraText1, extraText2, posText, buffText, targetText };
        List<byte> setting = GamePrefs.SpeakTargetSetting;
        string tempVtext = string.Empty;
        string tempTtext = string.Empty;
        for (int k1 = 0; k1 < setting.Count; k1++)
        {
            // A separator is added only between two non-empty pieces, so empty pieces never leave
            // doubled commas. For example, entries {1, 0, 5} with an empty index give the name, a
            // comma, then the position.
            if (tempVtext.Length > 0 && toSpeak[setting[k1]].Length > 0)
            {
                tempVtext += "，";
                tempTtext += ", ";
            }
            tempVtext += toSpeak[setting[k1]];
            tempTtext += toSpeak[setting[k1]];
        }

        // Both strings are passed to PlayTts, the Chinese-separated one first and the
        // English-separated one second.
        GlobalBehaviour.GetInstance.PlayTts(tempVtext, tempTtext);
    }
}
