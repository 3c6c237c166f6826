/*
 * Manages pet characters on the client. A static registry, keyed by temp id, takes server updates
 * for owner data, moves and removal. Each instance handles its display name, its footstep, idle,
 * fight and injury sounds, and a spoken status line for text-to-speech. Pets and soul-type pets
 * are also kept in PlayerController's shared friendly or enemy lists, and the IsInField setter
 * places them by whether the owner is the local user or a friendly player. Footstep sounds are
 * limited by PlayerController.PlayerFootSoundCount: each pet adds at most one while its clip plays
 * and takes it back when the clip ends or the object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PetController : CharacterBase {
    public string petName;

    public string masterName;

    /// <summary>
    /// Compared with 0, together with masterId, to decide whether the pet belongs to the local
    /// user.
    /// </summary>
    public byte masterType;

    public uint masterId;

    /// <summary>
    /// Suffix of the next footstep clip name. Ground steps cycle it through 1 to 4 and dive steps
    /// through 1 to 2.
    /// </summary>
    int stepId = 1;

    /// <summary>
    /// Position where the last footstep sound was triggered. Distance from it decides when the next
    /// step plays.
    /// </summary>
    Vector3 lastPlayFootstepPos;

    /// <summary>
    /// True while this pet is counted in PlayerController.PlayerFootSoundCount, so it is counted at
    /// most once.
    /// </summary>
    bool isPlayingFootSound = false;

    AudioSource audiosource;

    //idle音效
    AudioSource idleaudiosource;
    AudioClip idleclip;

    AudioClip fightclip;
    AudioClip injureclip;

    /// <summary>
    /// When greater than 0, the display name comes from this NPC table entry instead of petName.
    /// </summary>
    internal uint idNpcCopyFrom;

    NpcBase npcBase;
    public MapDataClientCmd.petType petType;

    float lastPlayIdleTime;
    float lastPlayFightTime;
    /// <summary>
    /// Wait in seconds before the next idle sound. It starts at 0, so the first idle waits only for
    /// lastPlayIdleTime, which Start sets 3 to 15 seconds ahead.
    /// </summary>
    float random;

    /// <summary>
    /// Every live pet instance, keyed by the temp id the server uses in its commands.
    /// </summary>
    public static Dictionary<uint, PetController> petDict = new Dictionary<uint, PetController>();

    public PetController() : base(eCharacterType.Pet) {}

    /// <summary>
    /// Destroys every pet, drops it from the shared lists, and clears the dictionary only after the
    /// loop, so the dictionary is not changed while it is enumerated.
    /// </summary>
    public static void RemoveAllPet() {
        var enumerator = petDict.GetEnumerator();
        while (enumerator.MoveNext()) {
            var kv = enumerator.Current;
            Destroy(kv.Value.gameObject);
            RemovePetFromPlayerAndPetList(kv.Value);
        }
        petDict.Clear();
    }

    static bool InPlayerAndPetList(MapDataClientCmd.petType petType) {
        return MapDataClientCmd.petType.PET_TYPE_PET == petType || MapDataClientCmd.petType.PET_TYPE_SOUL == petType;
    }

    /// <summary>
    /// Hunting, pet and soul types only update a pet already in petDict and log a warning for an
    /// unknown id. Totem objects only copy master data onto an existing tutengDict entry and ignore
    /// unknown ids.
    /// </summary>
    public static void AddPet(MapDataClientCmd.stMapPetData pData) {
        if (pData.pet_type == (byte)MapDataClientCmd.petType.PET_TYPE_HUNTING
            || pData.pet_type == (byte)MapDataClientCmd.petType.PET_TYPE_PET
            || pData.pet_type == (byte)MapDataClientCmd.petType.PET_TYPE_SOUL)
        {
            if (petDict.ContainsKey(pData.tempID)) {
                PetController pet = petDict[pData.tempID];
                pet.masterType = pData.masterType;
                pet.masterId = pData.masterID;
                pet.masterName = pData.masterName;
                pet.petType = (MapDataClientCmd.petType)pData.pet_type;
                pet.petName = pData.name;
                pet.idNpcCopyFrom = pData.idNpcCopyFrom;
                // An empty server name falls back to the NPC table name for the pet's own dataId.
                if (string.IsNullOrEmpty(pet.petName)) {
                    pet.petName = CTableManagerSys.GetNpcBase(pet.dataId).strName;
                }
                pet.UpdateNameShow();
                // Hunting pets are renamed but never enter the shared player-and-pet lists.
                if (InPlayerAndPetList((MapDataClientCmd.petType)pData.pet_type)) {
                    AddPetToPlayerAndPetList(pet);
                }
            }
            else {
                Debug.LogWarning("petDict没有" + pData.tempID.ToString());
            }
        }
        else if (pData.pet_type == (byte)MapDataClientCmd.petType.PET_TYPE_TUTENG_OBJECT) {
            if (NpcController.tutengDict.ContainsKey(pData.tempID)) {
                NpcController.TutengObject tut = NpcController.tutengDict[pData.tempID];
                tut.masterId = pData.masterID;
                tut.masterType = pData.masterType;
            }
        }
    }

    public static void UpdateAllPetsName() {
        var enumerator = petDict.GetEnumerator();
        while (enumerator.MoveNext()) {
            var kv = enumerator.Current;
            kv.Value.UpdateNameShow();
        }
    }

    public static void MoveNpc(UserMagicClientCmd.stNpcMoveMoveClientCmd cmd) {
        if(petDict.ContainsKey(cmd.dwNpcTempID)) {
            // The speed byte is scaled by 0.1, so bySpeed 25 gives a speed of 2.5.
            petDict[cmd.dwNpcTempID].Move(new Vector3(cmd.x, cmd.y, cmd.z),cmd.bySpeed * 0.1f, cmd.byDirect);
        }
    }

    public bool isInFight{ get; set; }

    void Start () {
        // Two sources are added. Footsteps use audiosource, while idle, fight and injury sounds go
        // through AudioManager under this character's id.
        audiosource = gameObject.AddComponent<AudioSource>();

        //idle音效
        idleaudiosource = gameObject.AddComponent<AudioSource>();

        //使用3D音效
        if (GamePrefs.Is3DEffect.IsOn) {
            audiosource.outputAudioMixerGroup = AudioManager.GetInstance.audioGroupArray[7];
            audiosource.spatialize = true;

            idleaudiosource.spatialize = true;
        }
        else {
            audiosource.outputAudioMixerGroup = AudioManager.GetInstance.audioGroupArray[4];
        }

        // The idle source copies whichever mixer group the 3D-effect setting selected above.
        idleaudiosource.outputAudioMixerGroup = audiosource.outputAudioMixerGroup;

        //3D音频
        audiosource.spatialBlend = 1;
        //音源运动时，离听者越近听到的音频越比平时高
        audiosource.dopplerLevel = 0;
        //衰减
        audiosource.rolloffMode = AudioRolloffMode.Linear;
        //最大和最小听闻距离
        audiosource.minDistance = 1f;
        audiosource.maxDistance = 25;

        //3D音频
        idleaudiosource.spatialBlend = 1;
        //音源运动时，离听者越近听到的音频越比平时高
        idleaudiosource.dopplerLevel = 0;
        //衰减
        idleaudiosource.rolloffMode = AudioRolloffMode.Linear;
        //最大和最小听闻距离
        idleaudiosource.minDistance = 1f;
        idleaudiosource.maxDistance = 25;

        lastPlayFootstepPos = transform.position;

        npcBase = CTableManagerSys.GetNpcBase(dataId);

        // Each clip loads asynchronously and is stored when its callback runs. Until then the
        // matching Play method sees null and skips.
        if (npcBase.idlevoice > 0) {
            GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Voice/Monster/idle", npcBase.idlevoice.ToString(), (obj) => {
                //音效
                idleclip = obj as AudioClip;
                //播放近距离音效
                if (masterType == 0 && masterId == GlobalData.GetInstance.RoleInfo.dwUserTempID) {
                    AudioManager.GetInstance.PlayAudio(idleclip, AudioManager.AudioType.threeenvironment, transform, id);
                }
            });
        }

        //fightsound
        if (npcBase.fightvoice > 0) {
            GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Voice/Monster/Fight", npcBase.fightvoice.ToString(), (obj) => {
                //音效
                fightclip = obj as AudioClip;
            });
        }

        if (npcBase.injurevoice > 0) {
            GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Voice/Monster/injure", npcBase.injurevoice.ToString(), (obj) => {
                //音效
                injureclip = obj as AudioClip;
            });
        }

        // Pushes the first idle sound 3 to 15 seconds past start-up. Because random is 0 at this
        // point, this offset alone sets the first delay.
        lastPlayIdleTime = Time.time + UnityEngine.Random.Range(3f, 15f);
    }

    /// <summary>
    /// Builds the Unity object name, which ShowDetail and SpeakInfo read back. For example, a soul
    /// pet named "Wolf" attached to "Spirit" becomes "Spirit Wolf belong to M" in English or
    /// "WolfSpirit属于M" in Chinese when the show-owner setting is on.
    /// </summary>
    public void UpdateNameShow() {
        string name = petName;

        if (0 < idNpcCopyFrom) {
            name = CTableManagerSys.GetNpcBase(idNpcCopyFrom).strName;
        }

        // Soul pets add their own table name, read through dataId, to the name, in front for
        // English and after it otherwise.
        if(MapDataClientCmd.petType.PET_TYPE_SOUL == petType) {
            //依附
            var tempBase = CTableManagerSys.GetNpcBase(dataId);

            string attach = tempBase.strName;

            if (GlobalBehaviour.GetInstance.UseEnglish) {
                name = attach + " " + name;
            }
            else {
                name = name + attach;
            }
        }

        if(GamePrefs.IsShowPetOwner.IsOn) {
            if (GlobalBehaviour.GetInstance.UseEnglish) {
                this.name = name + " belong to " + masterName;
            }
            else {
                this.name = name + "属于" + masterName;
            }
        }
        else {
            // With the owner hidden, the object name is the raw petName, without the copy or soul
            // changes made above.
            this.name = petName;
        }
     
    }

    /// <summary>
    /// Only pet and soul types are tracked. Leaving the field removes the pet from whichever list
    /// holds it. Entering adds it only when it is in neither list, so repeated true values never
    /// add it twice.
    /// </summary>
    public override bool IsInField {
        get { return isInField;}
        set{
            isInField = value;
            //宠物加和将敌对的宠物从名单去掉
            if (InPlayerAndPetList(petType)) {
                if (PlayerController.showPlayerAndPetList.Contains(this)) {
                    if(!value) {
                        PlayerController.showPlayerAndPetList.Remove(this);
                    }
                }else if (PlayerController.enemyPlayerAndPetList.Contains(this)) {
                    if (!value) {
                        PlayerController.enemyPlayerAndPetList.Remove(this);
                    }
                }else if(value){
                    // Friend status is read only at insertion time, so a later change of owner
                    // friendship needs the pet removed and added again (see
                    // OnPlayerIsFriendChanged).
                    if (isFriend) {
                        PlayerController.showPlayerAndPetList.Add(this);
                    }
                    else {
                        // With the enemy-pet mask on, hostile pets entering the field are not
                        // listed at all.
                        if(!GamePrefs.IsMaskEnemyPet.IsOn) {
                            PlayerController.enemyPlayerAndPetList.Add(this);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs every frame: CheckDistance first, then footsteps, then the idle sound.
    /// </summary>
    void Update() {
        CheckDistance();
        PlayFootSteps();

        PlayIdle();
    }

    void PlayIdle() {
        if (!isInFight) {
            // With idle sounds masked, only the local user's pets keep their idle sounds.
            if (GamePrefs.IsMaskPetIdle.IsOn && masterId != GlobalData.GetInstance.RoleInfo.dwUserTempID) {
                return;
            }
            // Plays only when the clip has loaded, the wait has passed and nothing is playing
            // under this id. For example, played at t=100 with random 45, the next idle is allowed
            // after t=145.
            if (null != idleclip&& Time.time - lastPlayIdleTime > random && !AudioManager.GetInstance.HasPlayingAudio(id)) {
                AudioManager.GetInstance.StopAudio(id);
                AudioManager.GetInstance.PlayAudio(idleclip, AudioManager.AudioType.threeenvironment, transform, id);
                lastPlayIdleTime = Time.time;
                random = UnityEngine.Random.Range(30f, 60f);
            }
        }
    }

    public void PlayFight() {
        // Fight sounds are limited to one every 3 seconds and never cut into audio already playing
        // under this id.
        if (null != fightclip && Time.time - lastPlayFightTime > 3f && !AudioManager.GetInstance.HasPlayingAudio(id)) {
            AudioManager.GetInstance.PlayAudio(fightclip, AudioManager.AudioType.threeenvironment, transform, id,null,null,0,2);
            lastPlayFightTime = Time.time;
        }
    }

    public void PlayInjure() {
        // Shares lastPlayIdleTime with PlayIdle, so an injury sound also restarts the idle wait.
        if (null != injureclip && Time.time - lastPlayIdleTime > 3f && !AudioManager.GetInstance.HasPlayingAudio(id)) {
            AudioManager.GetInstance.PlayAudio(injureclip, AudioManager.AudioType.threeenvironment, transform, id, null, null, 0, 2);
            lastPlayIdleTime = Time.time;
        }
    }

    void OnDestroy() {
        //处理流程:第一判断是playerOrSomeOne就加，然后计算每个角色的脚步声 。第二个判断是否超限制，有就全关了。
        if (isPlayingFootSound) {
            // Returns this pet's share of the global footstep count if it is destroyed mid-clip.
            PlayerController.PlayerFootSoundCount--;
        }
    }

    void PlayFootSteps() {
        //处理流程:第一判断是playerOrSomeOne就加，然后计算每个角色的脚步声 。第二个判断是否超限制，有就全关了。
        if (isPlayingFootSound&&!audiosource.isPlaying) {
            isPlayingFootSound = false;
            PlayerController.PlayerFootSoundCount--;
        }
        // Pets owned by the local user skip the limit below and always play footsteps.
        if (masterType == 0 && masterId == GlobalData.GetInstance.RoleInfo.dwUserTempID) { //不处理，继续
        }
        else {
            // Once more than 30 footstep sounds are counted, other pets stop their current step
            // and play nothing this frame.
            if (PlayerController.PlayerFootSoundCount > 30) {
                if(audiosource.isPlaying) {
                    audiosource.Stop();
                }
                return;
            }
        }
        byte type = npcBase.byMoveType;
        // Night-move NPCs take their movement type from the local role's MoveState plus 1.
        if ((int)NpcType.night_move == npcBase.byMoveType) {
            type = (byte)((int)RoleController.GetInstance.MoveState + 1);
        }
        //type == 4昼夜变化,
        if (type == (int)NpcType.ground) {
            //如果角色移动了一定距离
            if (Vector3.ProjectOnPlane(transform.position - lastPlayFootstepPos, Vector3.up).magnitude > 1.8f) {
                lastPlayFootstepPos = transform.position;
                RaycastHit hit;
                //第1层
                if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 2f, 1)) {
                    // The clip name is the surface collider's tag plus stepId. A tag "T" with
                    // stepId 4 loads "T4" and wraps stepId back to 1.
                    GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/Monster", hit.collider.tag + stepId.ToString(),  (obj) => {
                        audiosource.Stop();
      
                        audiosource.clip = obj as AudioClip;
                        audiosource.Play();
                        // The counter is raised only on the first clip of a run, and stays raised
                        // while clips follow each other.
                        if (!isPlayingFootSound) {
                            isPlayingFootSound = true;
                            PlayerController.PlayerFootSoundCount++;
                        }
                        stepId++;
                        if (stepId>4) {
                            stepId = 1;
                        }
                    });
                }
            }
        } else if (type == (int)NpcType.sky) {
            // Flying pets need a voice entry; it names both the clip and the step spacing.
            if (npcBase.voices.Length == 0) {
                return;
            }
            // Step spacing is 4 units by default, 6 when voices[0] is "3" and 8 when it is "4".
            // Unlike ground steps, it is measured as full 3D distance.
            int speed = 4;
            if (npcBase.voices[0] == (3).ToString()) {
                speed = 6;
            } else if (npcBase.voices[0] == (4).ToString()) {
                speed = 8;
            }
            if (Vector3.Distance(transform.position, lastPlayFootstepPos) > speed) {
                lastPlayFootstepPos = transform.position;
                GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/FlyMove", npcBase.voices[0], (obj) => {
                    audiosource.Stop();
                    audiosource.clip = obj as AudioClip;
                    audiosource.Play();
                    if (!isPlayingFootSound) {
                        isPlayingFootSound = true;
                        PlayerController.PlayerFootSoundCount++;
                    }
                });
            }
        } else if (type == (int)NpcType.dive) {
            //如果角色移动了一定距离
            if (Vector3.Distance(transform.position,lastPlayFootstepPos) > 4) {
                lastPlayFootstepPos = transform.position;
                GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/Dive", stepId.ToString(), (obj) => {
                    audiosource.Stop();
                         
                    audiosource.clip = obj as AudioClip;
                    audiosource.Play();
                    if (!isPlayingFootSound) {
                        isPlayingFootSound = true;
                        PlayerController.PlayerFootSoundCount++;
                    }
                    stepId++;
                    if (stepId > 2) {
                        stepId = 1;
                    }
                });
            }
        }
    }

    /// <summary>
    /// Builds eight info slots in a fixed order and speaks them in the order
    /// GamePrefs.SpeakTargetSetting lists slot indexes. The English and Chinese branches differ
    /// only in wording, buff separators and which direction string is used.
    /// </summary>
    public override void SpeakInfo(int index, bool isEnemyPlayer = false,string ttarget = null, string buffs = null) {
        string tts = string.Empty;
        string ui = string.Empty;
        string head = string.Empty;
        string tail = string.Empty;

        string section = string.Empty;

        // Section is the 1-based position. A negative index leaves it empty, so that slot is
        // skipped in the output.
        if (index >= 0) {
            section = (index + 1).ToString();
        }

        string islv = name;

        string hps;

        string zhiye = string.Empty;
        string direction = string.Empty;

        string target;
        string dir = string.Empty;
        string cdir = string.Empty;
        string place = string.Empty;

        // GetTargetPos fills dir for Chinese and cdir for English output.
        RoleController.GetInstance.GetTargetPos(transform.position,ref dir, ref cdir);

        if (GlobalBehaviour.GetInstance.UseEnglish) {
            if (isEnemyPlayer) {
                head+="Enemy ";
            }
            hps = string.Format("HP {0}, Max HP {1}", hp, maxhp);
            target = cdir;

            if (null == buffs) {
                // Buffs are read from last to first. Missing table entries and buffs marked not to
                // be spoken are skipped. A non-null buffs argument replaces this list entirely.
                for (int i = BuffList.Count - 1; i >= 0; --i) {
                    var buffBase = CTableManagerSys.GetBuffBase(BuffList[i]);
                    if (null != buffBase && buffBase.bySpecial != (byte)BuffType.notSpeakBuffType) {
                        if (tail.Length > 0) {
                            tail += " ";
                        }
                        tail += buffBase.strName;
                    }
                }
            }
            else {
                tail = buffs;
            }

            if (null != ttarget) {
                // A null ttarget leaves the place slot empty, while an empty string is spoken as
                // "empty".
                place = "Target " + (ttarget == string.Empty ? "empty" : ttarget);
            }
        }
        else {
            if (isEnemyPlayer) {
                head += "敌";
            }
            hps = string.Format("生命{0}，上限{1}", hp, maxhp);
            target = dir;

            if (null == buffs) {
                for (int i = BuffList.Count - 1; i >= 0; --i) {
                    var buffBase = CTableManagerSys.GetBuffBase(BuffList[i]);
                    if (null != buffBase && buffBase.bySpecial != (byte)BuffType.notSpeakBuffType) {
                        tail += buffBase.strName;
                    }
                }
            }
            else {
                tail = buffs;
            }

            if (null != ttarget) {
                place = "目标" + (ttarget == string.Empty ? "空" : ttarget);
            }
        }

        // The zhiye and direction slots stay empty for pets, so configuring them adds nothing.
        string[] infos = new string[] { section, islv, hps, zhiye, direction,target,tail,place };

        var targetSettings = GamePrefs.SpeakTargetSetting;
        for (int i = 0; i < targetSettings.Count; ++i) {
            // A separator goes only between non-empty parts. With settings [0,1,2], index 0, name
            // N and hp 50 of 100, the UI line is "1, N, HP 50, Max HP 100".
            if (tts.Length > 0 && infos[(int)targetSettings[i]].Length > 0) {
                tts += "，";
                ui += ", ";
            }
            tts += infos[(int)targetSettings[i]];
            ui += infos[(int)targetSettings[i]];
        }

        tts = head + tts;
        ui = head + ui; ;
        GlobalBehaviour.GetInstance.PlayTts(tts,ui);

        // Auto-select runs only for enemy reports made without an explicit target argument.
        if(null==ttarget && isEnemyPlayer && GamePrefs.IsAutoSelectTarget.IsOn) {
            RoleController.GetInstance.SelectTarget(this, 1);
        }
    }

    internal override void ShowDetail() {
        GlobalBehaviour.GetInstance.PlayTts(this.name);
    }

    /// <summary>
    /// Reads are always computed from the owner, so a value written through the setter does not
    /// change what this getter returns.
    /// </summary>
    public override bool isFriend {
        get {
            return IsFriend(this);
        }
        set {
            base.isFriend = value;
        }
    }

    /// <summary>
    /// Friendly when the local user owns the pet, otherwise the owning player's friend status. An
    /// owner not in playerDict makes the pet hostile.
    /// </summary>
    static bool IsFriend(PetController pet) {
        if (pet.masterId == GlobalData.GetInstance.RoleInfo.dwUserTempID) {
            return true;
        }
        PlayerController master = null;
        if (!PlayerController.playerDict.TryGetValue(pet.masterId, out master)) {
            return false;
        }
        return master.isFriend;
    }

    internal static void RemovePetFromPlayerAndPetList(PetController pet) {
        PlayerController.showPlayerAndPetList.Remove(pet);
        PlayerController.enemyPlayerAndPetList.Remove(pet);
    }

    /// <summary>
    /// Hunting pets are rejected. Others rely on CheckDistance to update the field state, and
    /// through that the IsInField setter places them in a list.
    /// </summary>
    internal static void AddPetToPlayerAndPetList(PetController pet) {
        if (!InPlayerAndPetList(pet.petType)) {
            return;
        }
        pet.CheckDistance();
    }

    /// <summary>
    /// Masking removes every pet-type entry from the enemy list, walking backwards so RemoveAt does
    /// not shift unvisited indexes. Unmasking adds each hostile pet or soul not already listed.
    /// </summary>
    internal static void UpdateEnemyPetList(bool mask) {

        if (mask) {
            for (int i = PlayerController.enemyPlayerAndPetList.Count - 1; 0 <= i; --i) {
                if (PlayerController.enemyPlayerAndPetList[i].CharacterType == eCharacterType.Pet) {
                    PlayerController.enemyPlayerAndPetList.RemoveAt(i);
                }
            }
        }
        else {
            foreach(var kv in petDict) {
                if (!InPlayerAndPetList(kv.Value.petType)) {
                    continue;
                }
                if (IsFriend(kv.Value)) {
                    continue;
                }
                if (PlayerController.enemyPlayerAndPetList.Contains(kv.Value)) {
                    continue;
                }
                PlayerController.enemyPlayerAndPetList.Add(kv.Value);
            }
        }
    }

    /// <summary>
    /// Forcing IsInField to false removes each of the player's pets from its current list, so it
    /// can be placed again under the new friend status.
    /// </summary>
    internal static void OnPlayerIsFriendChanged(PlayerController player) {
        foreach (var kv in petDict) {
            if (kv.Value.masterId != player.id) {
                continue;
            }
            var pet = kv.Value;
            //重置位置
            pet.IsInField = false;
            AddPetToPlayerAndPetList(pet);
        }
    }

    internal static void RemovePet(uint npcid) {
        if (!petDict.ContainsKey(npcid)) {
            return;
        }
        var pet = petDict[npcid];

        RemovePetFromPlayerAndPetList(pet);

        // A dead pet plays its death voice only when the table has one. A living pet being removed
        // plays a fixed tip sound at its position.
        if (pet.IsDead) {
            ushort death = CTableManagerSys.GetNpcBase(pet.dataId).deathvoice;
            if (death > 0) {
                //删除，播放死亡声音
                AudioManager.GetInstance.StopAudio(pet.id);
                AudioManager.GetInstance.PlayAudio("Voice/Monster/Death/" + death.ToString(), AudioManager.AudioType.threeenvironment, pet.transform.position, pet.id);
            }
        }
        else {
            //删除，播放环境音效
            AudioManager.GetInstance.PlayAudio("Sound/Tips/DressEquip", AudioManager.AudioType.threeenvironment, pet.transform.position);
        }

        //消除目标
        if(null != RoleController.GetInstance) {
            RoleController.GetInstance.ClearSkillTarget(npcid);
        }

        // Destroy takes effect later in the frame, while the dictionary entry is removed at once.
        // OnDestroy later settles the footstep count.
        Destroy(pet.gameObject);
        petDict.Remove(npcid);
    }

    public override void SetHp(uint hp, int delhp) {
        base.SetHp(hp, delhp);

        // Reaching 0 hp removes the pet through RemovePet, using this character's id as the key.
        if (0 == hp) {
            PetController.RemovePet(id);
        }
    }

    internal override bool isPet() {
        return true;
    }
}
