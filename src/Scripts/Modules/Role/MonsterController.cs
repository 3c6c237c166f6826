/*
 * Gives a monster character its sounds, its spoken description and its attack-target checks.
 * Assigning dataId loads the npcBase table row, and Start then reads that row to set up two
 * positional AudioSources and to load the idle, fight and injure voice clips. Each frame, Update
 * plays footsteps and idle voices. Voices go through AudioManager under this monster's id, so one
 * voice can stop or block another. IsInField and SetHp keep NpcController's shared monster lists
 * and the player's current target in step with this monster's state.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterController : CharacterBase
{
    /// <summary>
    /// Not read or written anywhere in this class.
    /// </summary>
    public uint defType { get; set; }
    public bool isInFight { get; set; }
    /// <summary>
    /// Where the last footstep sound played. PlayFootSteps measures movement from this point to
    /// decide when the next step sounds.
    /// </summary>
    Vector3 lastPlayFootstepPos;
    AudioSource audiosource;
    AudioSource idleaudiosource;
    AudioClip idleclip;
    AudioClip fightclip;
    AudioClip injureclip;
    /// <summary>
    /// Footstep clip number appended to the asset name. It cycles 1..4 for move type 1 and 1..2 for
    /// move type 3, and it only advances when a loaded clip starts playing.
    /// </summary>
    int stepId = 1;
    public NpcBase npcBase;

    public MonsterController() : base(eCharacterType.Monster)
    {
    }

    public override uint dataId
    {
        get
        {
            return base.dataId;
        }
        set
        {
            base.dataId = value;
            // Each assignment reloads the table row. Start and the play methods read npcBase
            // without a null check, so dataId must be set before Unity calls Start.
            npcBase = CTableManagerSys.GetNpcBase(dataId);
        }
    }

    void Start()
    {
        // This source plays footsteps only. Both sources use full 3D blend, no Doppler, and linear
        // rolloff from 1 to 25 units, so a monster further than 25 units away is silent.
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
        audiosource.spatialBlend = 1f;
        audiosource.dopplerLevel = 0;
        audiosource.rolloffMode = AudioRolloffMode.Linear;
        audiosource.minDistance = 1;
        audiosource.maxDistance = 25;

        idleaudiosource = gameObject.AddComponent<AudioSource>();
        lastPlayFootstepPos = transform.position;
        // The table type picks per-kind tweaks: a quieter footstep source for some types and a
        // reverb filter for others.
        if (npcBase.dwType == 1 || npcBase.dwType == 4)
        {
            audiosource.volume = 0.7f;
        }
        else if (npcBase.dwType == 3 || (npcBase.dwType >= 31 && npcBase.dwType <= 33))
        {
            gameObject.AddComponent<AudioReverbFilter>();
        }
        if (GamePrefs.Is3DEffect.IsOn)
        {
            idleaudiosource.outputAudioMixerGroup = AudioManager.GetInstance.audioGroupArray[7];
            idleaudiosource.spatialize = true;
        }
        else
        {
            idleaudiosource.outputAudioMixerGroup = AudioManager.GetInstance.audioGroupArray[4];
        }
        idleaudiosource.spatialBlend = 1;
        idleaudiosource.dopplerLevel = 0;
        idleaudiosource.rolloffMode = AudioRolloffMode.Linear;
        idleaudiosource.minDistance = 1;
        idleaudiosource.maxDistance = 25;
        // A voice id of 0 or less means the monster has no such voice. The matching clip then
        // stays null, and the play method that uses it does nothing.
        if (npcBase.idlevoice > 0)
        {
            GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Voice/Monster/idle", npcBase.idlevoice.ToString(), (obj) => { idleclip = obj as AudioClip; });
        }
        if (npcBase.fightvoice > 0)
        {
            GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Voice/Monster/Fight", npcBase.fightvoice.ToString(), (obj) => { fightclip = obj as AudioClip; });
        }
        if (npcBase.injurevoice > 0)
        {
            GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Voice/Monster/injure", npcBase.injurevoice.ToString(), (obj) => { injureclip = obj as AudioClip; });
        }

        // Because random starts at 0, the first idle voice plays once Time.time passes this value,
        // which is 0 to 15 seconds after Start. For example, Start at t=100 with a roll of 6 gives
        // a first idle voice just after t=106.
        lastPlayIdleTime = Time.time + Random.Range(0f, 15f);
    }

    public override void SetHp(uint hp, int delhp)
    {
        base.SetHp(hp, delhp);

        // On death, the player's current target is cleared if it pointed at this monster, and the
        // monster is then removed from NpcController. This runs after base.SetHp has applied the
        // new value.
        if (hp == 0)
        {
            if (RoleController.GetInstance.thisTargetId == id)
            {
                RoleController.GetInstance.thisTargetId = 0;
            }
            NpcController.RemoveMonster(id, true);
        }
    }

    /// <summary>
    /// Time of the last idle voice. PlayIdle waits until Time.time is more than random seconds past
    /// this value.
    /// </summary>
    float lastPlayIdleTime;
    float lastPlayFightTime;
    float random;
    public override bool IsInField
    {
        get
        {
            return isInField;
        }
        set
        {
            isInField = value;
            // The list changes only when this monster moves into or out of the field. A repeated
            // true does not add a second entry, and the new-monster tip sounds only when the
            // monster is first added.
            if(NpcController.showMonsterList.Contains(this))
            {
                if (!value)
                {
                    NpcController.showMonsterList.Remove(this);
                }                
            }
            else
            {
                if(value)
                {
                    NpcController.showMonsterList.Add(this);
                    if (GamePrefs.IsNewMonsterTips.IsOn)
                    {
                        // The tip uses a wider 10 to 40 unit range than the monster's own sources,
                        // so it can be heard from further away.
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/NewMonster"
                            , AudioManager.AudioType.twonormal, transform.position, 0, null, (audiosource) => { audiosource.minDistance = 10; audiosource.maxDistance = 40; });
                    }
                }
            }
        }
    }

    public void SetFightState(bool infight)
    {
        // Voices play only on a change of state, so calling this again with the same value is
        // silent. StopAudio(id) cuts any voice still playing for this monster so the enrage or
        // unenrage voice is not blocked.
        if (infight && !isInFight)
        {
            if (npcBase.enragevoice > 0)
            {
                AudioManager.GetInstance.StopAudio(id);
                AudioManager.GetInstance.PlayAudio("Voice/Monster/Enrage/" + npcBase.enragevoice.ToString(),
                    AudioManager.AudioType.threeenvironment, transform, id);
            }
        }
        else if (!infight && isInFight)
        {
            if (npcBase.unenragevoice > 0)
            {
                AudioManager.GetInstance.StopAudio(id);
                AudioManager.GetInstance.PlayAudio("Voice/Monster/UnEnrage/" + npcBase.unenragevoice.ToString(),
                    AudioManager.AudioType.threeenvironment, transform, id);
            }
        }
        isInFight = infight;
    }

    void Update()
    {
        CheckDistance();
        PlayFootSteps();
        PlayIdle();
    }

    private void PlayIdle()
    {
        // Idle voices are skipped in a fight, before the clip has loaded, and while any voice for
        // this id is playing. After each idle voice, the next wait is drawn anew from 15 to 45
        // seconds.
        if (!isInFight && idleclip != null && Time.time - lastPlayIdleTime > random && !AudioManager.GetInstance.HasPlayingAudio(id))
        {
            AudioManager.GetInstance.StopAudio(id);
            AudioManager.GetInstance.PlayAudio(idleclip, AudioManager.AudioType.threeenvironment, transform, id);
            lastPlayIdleTime = Time.time;
            random = Random.Range(15f, 45f);
        }
    }

    public void PlayFight()
    {
        // A fight voice plays at most once every 3 seconds, and never over another voice for this
        // monster.
        if (fightclip != null && Time.time - lastPlayFightTime > 3f && !AudioManager.GetInstance.HasPlayingAudio(id))
        {
            AudioManager.GetInstance.PlayAudio(fightclip, AudioManager.AudioType.threeenvironment, transform, id, null, null, 0, 10);
            lastPlayFightTime = Time.time;
        }
    }

    public void PlayInjure()
    {
        if (injureclip != null && Time.time - lastPlayIdleTime > 3f && !AudioManager.GetInstance.HasPlayingAudio(id))
        {
            AudioManager.GetInstance.PlayAudio(injureclip, AudioManager.AudioType.threeenvironment, transform, id, null, null, 0, 10);
            lastPlayIdleTime = Time.time;
        }
    }

    private void PlayFootSteps()
    {
        if (npcBase.byMoveType == 1)
        {
            // Only horizontal movement counts, so climbing or falling does not trigger steps. A
            // step sounds after every 1.8 units walked.
            if (Vector3.ProjectOnPlane(transform.position - lastPlayFootstepPos, Vector3.up).magnitude > 1.8f)
            {
                lastPlayFootstepPos = transform.position;
                RaycastHit hit;
                // The ray starts one unit above the monster's position and uses layer mask 1,
                // which is layer 0 only. The tag of the collider it hits chooses the surface
                // sound: a collider tagged Stone gives Stone1, then Stone2, Stone3, Stone4, and
                // back to Stone1.
                if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, float.PositiveInfinity, 1))
                {
                    GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/Monster", hit.collider.tag + stepId.ToString(), (obj) =>
                    {
                        audiosource.Stop();
                        audiosource.clip = obj as AudioClip;
                        audiosource.Play();
                        stepId++;
                        if (stepId > 4)
                        {
                            stepId = 1;
                        }
                    });
                }
            }
        }
        else if (npcBase.byMoveType == 2)
        {
            if (npcBase.voices.Length > 0)
            {
                // The first voices entry names the flying clip and also sets the spacing. A value
                // of "3" plays the clip every 6 units, "4" every 8 units, and any other value
                // every 4 units. This distance is measured in 3D, unlike the walking case.
                var dis = 4;
                if (npcBase.voices[0] == "3")
                {
                    dis = 6;
                }
                else if (npcBase.voices[0] == "4")
                {
                    dis = 8;
                }
                if (Vector3.Distance(transform.position, lastPlayFootstepPos) > dis)
                {
                    lastPlayFootstepPos = transform.position;
                    GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/FlyMove", npcBase.voices[0], (obj) =>
                    {
                        audiosource.Stop();
                        audiosource.clip = obj as AudioClip;
                        audiosource.Play();
                    });
                }
            }
        }
        else if (npcBase.byMoveType == 3)
        {
            // Move type 3 plays a clip every 4 units of 3D movement, alternating between clips 1
            // and 2.
            if (Vector3.Distance(transform.position, lastPlayFootstepPos) > 4f)
            {
                lastPlayFootstepPos = transform.position;
                GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/Dive", stepId.ToString(), (obj) =>
                {
                    audiosource.Stop();
                    audiosource.clip = obj as AudioClip;
                    audiosource.Play();
                    stepId++;
                    if (stepId > 2)
                    {
                        stepId = 1;
                    }
                });
            }
        }
    }

    public override void SpeakInfo(int index, bool isEnemyPlayer = false, string ttarget = null, string buffs = null)
    {
        string filterContent = string.Empty;
        string filterEngishContent = string.Empty;
        string indexStr = string.Empty, namestr = string.Empty, statusStr = string.Empty, levelstr = string.Empty, mapstr = string.Empty, posstr = string.Empty, buffstr = string.Empty, targetstr = string.Empty;
        string posChinese = string.Empty;
        string posEnglish = string.Empty;

        if (index >= 0)
        {
            // The spoken index is 1-based. A negative index leaves it out.
            indexStr = (index + 1).ToString();
        }
        namestr = name;
        RoleController.GetInstance.GetTargetPos(transform.position, ref posChinese, ref posEnglish);

        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            if (dataId >= 8051 && dataId <= 8055)
            {
                // Converts x into a small position number. For example, x = 37 gives (37 - 5) / 10
                // = 3.2, which the byte cast cuts to 3.
                namestr += ", Position " + ((byte)((transform.position.x - 5) / 10)).ToString();
            }
            statusStr = string.Format("HP {0}, Max HP {1}", hp, maxhp);
            levelstr += "Level " + level.ToString();
            posstr = posEnglish;

            if (buffs == null)
            {
                // Buffs are read from the end of BuffList backwards. Buffs whose table row is
                // missing, or whose bySpecial is 6, are not spoken. English names are separated by
                // spaces.
                for (int i = BuffList.Count - 1; i >= 0; i--)
                {
                    var buffbase = CTableManagerSys.GetBuffBase(BuffList[i]);
                    if (buffbase == null)
                    {
                        continue;
                    }
                    if (buffbase.bySpecial != 6)
                    {
                        if (buffstr.Length > 0)
                        {
                            buffstr += " ";
                        }
                        buffstr += buffbase.strName;
                    }
                }
            }
            else
            {
                buffstr = buffs;
            }
            if (ttarget != null)
            {
                // A null ttarget means no target field at all. An empty ttarget is spoken as
                // "empty".
                targetstr = "Target " + (ttarget == string.Empty ? "empty" : ttarget);
            }
        }
        else
        {
            if (dataId >= 8051 && dataId <= 8055)//特殊处理敌国马场
            {
                namestr += "，位置" + ((byte)((transform.position.x - 5) / 10)).ToString();
            }
            statusStr = string.Format("生命{0}，上限{1}", hp, maxhp);
            levelstr += level.ToString() + "级";
            posstr = posChinese;

            if (buffs == null)
            {
                for (int i = BuffList.Count - 1; i >= 0; i--)
                {
                    var buffbase = CTableManagerSys.GetBuffBase(BuffList[i]);
                    if (buffbase == null)
                    {
                        continue;
                    }
                    if (buffbase.bySpecial != 6)
                    {
                        // Here, unlike the English branch, buff names are joined with no
                        // separator.
                        buffstr += buffbase.strName;
                    }
                }
            }
            else
            {
                buffstr = buffs;
            }
            if (ttarget != null)
            {
                targetstr = "目标" + (ttarget == string.Empty ? "空" : ttarget);
            }
        }
        // The order of this array matters because GamePrefs.SpeakTargetSetting stores indexes into
        // it (0 is index, 7 is target). mapstr is never filled here, so it is always empty.
        string[] infoArray = new string[] { indexStr, namestr, statusStr, levelstr, mapstr, posstr, buffstr, targetstr };
        var setting = GamePrefs.SpeakTargetSetting;
        // The user's setting decides which fields are spoken and in what order. A separator goes
        // in only when something has already been written and the next field is not empty. Both
        // output strings get the same fields and differ only in their separators.
        for (int i = 0; i < setting.Count; i++)
        {
            if (filterContent.Length > 0 && infoArray[setting[i]].Length > 0)
            {
                filterContent += "，";
                filterEngishContent += ", ";
            }
            filterContent += infoArray[setting[i]];
            filterEngishContent += infoArray[setting[i]];
        }
        GlobalBehaviour.GetInstance.PlayTts(filterContent, filterEngishContent);

        // Auto-selection only happens when this monster is described on its own, not as someone
        // else's target.
        if (ttarget == null)
        {
            if (GamePrefs.IsAutoSelectTarget.IsOn)
            {
                RoleController.GetInstance.SelectTarget(this, 1);
            }
        }
    }

    public bool CanBeAttack(uint curId, uint monsterid, byte moveType)
    {
        // The checks run cheapest first and stop at the first failure. On map 55, a monster
        // outside the field can still be attacked.
        if (!IsInField && GlobalData.GetInstance.GetMapID != 55)
        {
            return false;
        }

        if (IsDead)
        {
            return false;
        }

        if (curId == id)
        {
            return false;
        }

        // A monsterid of 0 accepts any monster type. Any other value must equal this monster's
        // dataId.
        if (monsterid != 0 && monsterid != dataId)
        {
            return false;
        }

        // Unless the attack-type preference is on, the attacker's moveType must match this
        // monster's byMoveType. If npcBase is missing, this check is skipped.
        if (!GamePrefs.IsAtkType.IsOn && npcBase != null && npcBase.byMoveType != moveType)
        {
            return false;
        }
        return true;
    }
}
