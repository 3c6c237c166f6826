/*
 * Gives the player's character spoken and audio feedback while it moves. This covers stepped
 * turning, region announcements from trigger colliders, raycast descriptions of what lies ahead,
 * above or below, and collision, footstep and flight sounds, all driven from Update and
 * LateUpdate. Turns run as coroutines queued in turnTask, and each one removes itself from index 0
 * and starts the next. Region triggers keep regionList ordered so that its last entry is the
 * region spoken as curRegion. LateUpdate runs PlayCollide and then shifts the position history in
 * lastPos and lastlastPos, which PlayCollide and PlayFootSteps both measure movement against.
 */
using UnityEngine;
using GME;
using System.Collections;
using System.Collections.Generic;
using AOT;
using System;
using System.Runtime.InteropServices;
using static MapDataClientCmd;
using static PetClientCmd;

public partial class RoleController : FightRole
{
    /// <summary>
    /// Turns one step of turnAngle degrees while it sits at turnTask[0]. Every exit path removes
    /// index 0 and starts the next queued turn, so it must only run as the head of that queue. When
    /// a buff blocks turning, it speaks a notice at most once every 2 seconds and ends without
    /// rotating.
    /// </summary>
    private IEnumerator TurnIEnumerator(bool isLeft)
    {
        if (!turnEnableFromBuff)
        {
            if (Time.time - lastSpeakFobidMoveTime > 2)
            {
                GlobalBehaviour.GetInstance.PlayTts("眩晕或冰冻状态无法转向", "Unturnable in a dizzy, or frozen state", null);
                lastSpeakFobidMoveTime = Time.time;
            }
            turnTask.RemoveAt(0);
            if (turnTask.Count > 0)
            {
                StartCoroutine(turnTask[0]);
            }
            yield break;
        }
        StopAutomove(false);
        // Adding 360 before the modulo keeps the rounded value in 0..359: a yaw of 359.6 rounds to
        // 720 and becomes 0 rather than 360.
        int angle = Mathf.RoundToInt(transform.eulerAngles.y + 360) % 360;
        // turnAngle is the step size in degrees from the preference, and the snapping below uses
        // it as the grid the result must land on.
        byte turnAngle = GamePrefs.IsTurnAngle45.Value;
        int mod = angle % turnAngle;
        // A turn from an off-grid yaw snaps to the neighbouring grid line instead of adding a full
        // step. With a 45 step and yaw 100 (mod 10), left gives 55, which is off-grid, and adding
        // 35 makes 90; right gives 145, and subtracting 10 makes 135. A left turn from 0 gives
        // -45, which C# % treats as on-grid, and Quaternion.Euler wraps it to 315.
        if (isLeft)
        {
            angle -= turnAngle;
            if (angle % turnAngle != 0)
            {
                angle += turnAngle - mod;
                // For a 180 step, an off-grid start is also shifted 90 degrees after snapping: yaw
                // 100 turned right becomes 280, snaps to 180, then ends at 270.
                if (turnAngle == 180)
                {
                    angle -= 90;
                }
            }
        }
        else
        {
            angle += turnAngle;
            if (angle % turnAngle != 0)
            {
                angle -= mod;
                if (turnAngle == 180)
                {
                    angle += 90;
                }
            }
        }

        AudioManager.GetInstance.PlayAudio("Sound/Tips/turn", AudioManager.AudioType.twonormal);

        Vector3 euler = new Vector3(0, angle);
        Quaternion rotation = Quaternion.Euler(euler);
        // euler now holds the difference between target and current yaw. When its whole-degree
        // part is a multiple of 180, such as an exact half-turn, the yaw is first moved directly
        // by a share of that difference for one frame before RotateTowards takes over.
        euler -= transform.eulerAngles;
        if ((int)euler.y % 180 == 0)
        {
            transform.eulerAngles += euler * Time.deltaTime * turnSpeed / turnAngle;
            yield return null;
        }
        // RotateTowards turns at most deltaTime * turnSpeed degrees per frame, so the turn spans
        // several frames; Unity compares the Euler vectors approximately, which ends the loop once
        // the target is reached.
        while (transform.eulerAngles != rotation.eulerAngles)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, Time.deltaTime * turnSpeed);
            yield return null;
        }

        // With false, PlayForwardName speaks the new heading and what lies ahead without changing
        // the selected enemy or monster.
        PlayForwardName(false);
        SendMove(true);

        // Hands control to the next queued turn, if any, only after this one has finished
        // rotating.
        turnTask.RemoveAt(0);
        if (turnTask.Count > 0)
        {
            StartCoroutine(turnTask[0]);
        }
    }

    private void TurnLeft()
    {
        // Ignores the key while a turn is in progress, so this method and TurnRight keep at most
        // one entry in turnTask, and the Count == 1 check always starts it.
        if (turnTask.Count > 0)
            return;
        turnTask.Add(TurnIEnumerator(true));
        if (turnTask.Count == 1)
        {
            StartCoroutine(turnTask[0]);
        }

        // StartCoroutine runs the turn up to its first yield before returning, so a turn blocked
        // by a buff has already removed itself from turnTask by the time this runs.
        StopHangUp(true);
    }

    private void TurnRight()
    {
        // Same guard and queueing as TurnLeft, stepping the other way.
        if (turnTask.Count > 0)
            return;
        turnTask.Add(TurnIEnumerator(false));
        if (turnTask.Count == 1)
        {
            StartCoroutine(turnTask[0]);
        }

        StopHangUp(true);
    }

    void OnTriggerEnter(Collider collider)
    {
        // Layer 13 colliders are named regions. A name with three '_' parts carries a numeric
        // order in its middle part; any other name, or a middle part that does not parse, gives
        // order 0.
        if (collider.gameObject.layer == 13)
        {
            byte order = 0;
            var tmps = collider.name.Split('_');
            if (tmps.Length == 3)
            {
                byte.TryParse(tmps[1], out order);
            }
            Region regionItem = new Region();
            regionItem.name = collider.name;
            regionItem.order = order;
            bool inserted = false;
            // Inserts before the first entry with a lower order, keeping regionList in
            // non-increasing order with newer equal orders after older ones. Example: with orders
            // [2, 1], a new region of order 3 gives [3, 2, 1] and nothing is spoken, while a new
            // region of order 0 is appended as [2, 1, 0].
            for (int i = 0, imax = regionList.Count; i < imax; i++)
            {
                if (order > regionList[i].order)
                {
                    regionList.Insert(i, regionItem);
                    inserted = true;
                    break;
                }
            }
            // Only a region appended at the end becomes current, because the last entry is the one
            // spoken. The Chinese name is the first '_' part and the English name the last; a name
            // without '_' uses the whole string for both.
            if (!inserted)
            {
                regionList.Add(regionItem);
                string newRegion = null;
                if (GlobalBehaviour.GetInstance.UseEnglish)
                {
                    newRegion = tmps[tmps.Length - 1];
                }
                else
                {
                    newRegion = tmps[0];
                }
                // Speaks only when the name changes and never during guiding or loading;
                // ReadRegion 1 uses PlayTts, 2 uses PlayMsgTts, and any other value stays silent.
                if (!newRegion.Equals(curRegion))
                {
                    curRegion = newRegion;

                    if (!GlobalBehaviour.GetInstance.IsGuiding && !GlobalBehaviour.GetInstance.isLoading)
                    {
                        if (GamePrefs.ReadRegion.Value == 1)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(curRegion, null);
                        }
                        else if (GamePrefs.ReadRegion.Value == 2)
                        {
                            GlobalBehaviour.GetInstance.PlayMsgTts(curRegion, null, false);
                        }
                    }
                }
            }
            // These branches still belong to layer 13. Entering a GangWenYi region checks the
            // poison sound against the collider's position when wenYiRegion is set; on map 77 it
            // instead switches the music and stops the sound kept under id 99.
            if (wenYiRegion > 0 && collider.tag.Equals("GangWenYi"))
            {
                CheckWenYiReg(collider.transform.position, wenYiRegion);
            }
            else if (GlobalData.GetInstance.GetMapID == 77 && collider.tag.Equals("GangWenYi"))
            {
                AudioManager.GetInstance.PlayBgMusic("WangYueDao_taoshadao", true);
                if (AudioManager.GetInstance.HasPlayingAudio(99))
                {
                    AudioManager.GetInstance.StopAudio(99);
                }
            }
            else if(IceSkating.Skating)
            {
                // While skating, a collider whose parent is named Corner reports its sibling index
                // to the skating task. Each entry into the deceleration zone halves the skating
                // speed, so entering twice leaves a quarter.
                if (collider.transform.parent.name == "Corner")
                {
                    IceSkating.GetInstance.SendTask(collider.transform.GetSiblingIndex());
                }
                else if (collider.name == "减速带_Deceleration zone")
                {
                    IceSkating.GetInstance.moveSpeed *= 0.5f;
                }
            }
        }
        else if (collider.gameObject.layer == 12)
        {
            // Layer 12 colliders are music zones whose names are passed as the music to play.
            // Music does not change during a fight, but lastMusic is recorded either way.
            AudioManager mm = AudioManager.GetInstance;
            if (marryState > 0 && collider.name.Equals("linan"))
            {
                if (!isInFight)
                {
                    AudioManager.GetInstance.PlayBgMusic("marry1", true);
                }
            }
            else if (!isInFight)
            {
                mm.PlayBgMusic(collider.name, true);
            }
            lastMusic = collider.name;
        }
        else if (collider.gameObject.layer == 4)
        {
            // Layer 4 is water; curWater is the field that OnTriggerExit and the vertical
            // announcements in PlayCollide test for null.
            curWater = collider;
        }
        else if (collider.gameObject.layer == 14)
        {
            AudioManager.GetInstance.InRoom = true;
        }
        else if (collider.tag.Equals("Bedrock"))
        {
            // A Bedrock collider is only reached for colliders on none of the layers above; the
            // character then sends a teleport request from its current position.
            GlobalBehaviour.GetInstance.PlayMsgTts("系统检测到你掉入了混沌迷障，现将你随机传送回迷梦大陆", "The system detects that you have fallen into the Chaos Obstacle, and now randomly sends you back to the Land of Mighty Dreams.", null, false);
            QuestTeleport(this.transform.position);
        }
    }

    void QuestTeleport(Vector3 vec)
    {
        // While teleportCmd is set, further calls send nothing, so repeated Bedrock contacts
        // produce one request until the field is cleared.
        if (teleportCmd != null)
        {
            return;
        }
        teleportCmd = new stUserGoToPosClientCmd();
        teleportCmd.mapID = (ushort)GlobalData.GetInstance.GetMapID;
        teleportCmd.posX = vec.x;
        // The requested position is raised 0.3 above the given point.
        teleportCmd.posY = vec.y + 0.3f;
        teleportCmd.posZ = vec.z;
        NetClient.ClientSendCommand(teleportCmd, false);
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.layer == 13)
        {
            // Regions are matched by collider name; an exit for a name not in the list leaves
            // curRegion untouched.
            var region = regionList.Find(x => x.name.Equals(collider.name));
            if (region != null)
            {
                regionList.Remove(region);
                // The new last entry, the lowest-ordered region still occupied, becomes current.
                // If the list empties, curRegion keeps its old value, so walking straight back
                // into that same region is not spoken again.
                if (regionList.Count > 0)
                {
                    var tmps = regionList[regionList.Count - 1].name.Split('_');
                    string newRegion = null;
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        newRegion = tmps[tmps.Length - 1];
                    }
                    else
                    {
                        newRegion = tmps[0];
                    }
                    if (!newRegion.Equals(curRegion))
                    {
                        curRegion = newRegion;
                        if (GamePrefs.ReadRegion.Value == 1)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(curRegion, null);
                        }
                        else if (GamePrefs.ReadRegion.Value == 2)
                        {
                            GlobalBehaviour.GetInstance.PlayMsgTts(curRegion, null, false);
                        }
                    }
                }
            }

            // Leaving a GangWenYi region with wenYiRegion set stops the id-99 sound through region
            // 0. On map 77 it instead starts the music and the poison sound under id 99, which the
            // map-77 enter branch stops.
            if (wenYiRegion > 0 && collider.tag.Equals("GangWenYi"))
            {
                CheckWenYiReg(this.transform.position, 0);
            }else if (GlobalData.GetInstance.GetMapID == 77 && collider.tag.Equals("GangWenYi"))
            {
                AudioManager.GetInstance.PlayBgMusic("minhai_taoshadaow", true);
                AudioManager.GetInstance.PlayAudio("Sound/surround/p/PoisonArea", AudioManager.AudioType.threeenvironment, transform, 99, null, (AudioSource audio) =>
                 {
                     // Sets loop on the source handed to the callback so the poison sound repeats
                     // until it is stopped by id 99.
                     audio.loop = true;
                 });
            }
        }
        else if (collider.gameObject.layer == 4)
        {
            if (waterList.Contains(collider))
            {
                waterList.Remove(collider);
            }
            // curWater is not cleared in this method, so swimming only ends when it is already
            // null here. A horse change command then reports land, with the horse used before
            // entering water, or the default horse when that id is not positive.
            if (null == curWater)
            {
                swimType = SwimType.None;
                if (moveState == MoveStateEnum.Swim)
                {
                    NetClient.ClientSendCommand(new stHorseChangeClientCmd
                    {
                        areaType = (byte)stHorseChangeClientCmd.HorsoAreaType.HAT_LAND,
                        user = GlobalData.GetInstance.RoleInfo.dwUserTempID,
                        horseID = (ushort)(horseIdBeforeInWater > 0 ? horseIdBeforeInWater : GlobalData.GetInstance.DefaultHorseId)
                    }, false);
                    MoveState = MoveStateEnum.Land;
                }
            }
        }
        else if (collider.gameObject.layer == 14)
        {
            AudioManager.GetInstance.InRoom = false;
        }
    }

    /// <summary>
    /// Plays the poison sound under id 99 only when region is 1 to 4, nothing is already playing
    /// under that id, and the point lies within 30 units of that region's centre on both x and z.
    /// Region 0 stops the sound instead. Example: region 2 has centre (130, 230), so x 150, z 210
    /// plays it while x 170 does not. Any other region value leaves the centre at (0, 0).
    /// </summary>
    void CheckWenYiReg(Vector3 vec, byte region)
    {
        if(region == 0)
        {
            if (AudioManager.GetInstance.HasPlayingAudio(99))
            {
                AudioManager.GetInstance.StopAudio(99);
            }
            return;
        }
        if (AudioManager.GetInstance.HasPlayingAudio(99))
            return;
        Vector2 v2 = Vector2.zero;
        if (region == 1)
        {
            v2 = new Vector2(30, 130);
        }
        else if (region == 2)
        {
            v2 = new Vector2(130, 230);
        }
        else if (region == 3)
        {
            v2 = new Vector2(230, 130);
        }
        else if (region == 4)
        {
            v2 = new Vector2(130, 30);
        }
        if (Mathf.Abs(vec.x - v2.x) <= 30 && Mathf.Abs(vec.z - v2.y) <= 30)
        {
            AudioManager.GetInstance.PlayAudio("Sound/surround/p/PoisonArea", AudioManager.AudioType.threeenvironment, transform, 99);
        }
    }

    /// <summary>
    /// Casts two 40-unit rays forward from raySourceUp: one on layer mask 1793 for objects, one on
    /// layer 13 for regions. A region hit is used only when it is not the current region. When an
    /// object was also hit, the region is named only if it is nearer, and it is placed first.
    /// Example: region X_1_Y at 5.3 and object P_Q at 12.7 give " 5 meters Y,  12 meters Q" in
    /// English.
    /// </summary>
    private void PlayForwardName(bool isKeycode = true)
    {
        string region = null, region_e = null;
        RaycastHit hit1, hit2;
        if (Physics.Raycast(transform.position + raySourceUp, transform.forward, out hit1, 40f, 1793))
        {
            // '@' is removed from object names before splitting; the first part feeds the Chinese
            // text and the last part the English text.
            var name = hit1.collider.name.Replace("@", "").Split('_');
            region = string.Format("{1}米{0}", name[0], (int)hit1.distance);
            region_e = string.Format(" {1} meters {0}", name[name.Length - 1], (int)hit1.distance);
        }
        if (Physics.Raycast(transform.position + raySourceUp, transform.forward, out hit2, 40f, 1 << 13))
        {
            if (regionList.Count == 0 || !regionList[regionList.Count - 1].name.Equals(hit2.collider.name))
            {
                var name = hit2.collider.name.Split('_');
                if (region != null)
                {
                    if (hit1.distance > hit2.distance)
                    {
                        region = string.Format("{1}米{0}，{2}", name[0], (int)hit2.distance, region);
                        region_e = string.Format(" {1} meters {0}, {2}", name[name.Length - 1], (int)hit2.distance, region_e);
                    }
                }
                else
                {
                    region = string.Format("{1}米{0}", name[0], (int)hit2.distance);
                    region_e = string.Format(" {1} meters {0}", name[name.Length - 1], (int)hit2.distance);
                }
            }
        }
        //雷达定怪
        if (isKeycode)
        {
            // When a key triggered this, the object hit ahead becomes the selection: a
            // PlayerController counts only if it is in enemyPlayerList, while any
            // MonsterController is taken. hit1.collider is null when the first ray missed.
            if (hit1.collider != null)
            {
                if (hit1.collider.gameObject.GetComponent<PlayerController>() != null)
                {
                    if (PlayerController.enemyPlayerList.Contains(hit1.collider.gameObject.GetComponent<PlayerController>()))
                    {
                        curEnemyPlayer = hit1.collider.gameObject.GetComponent<PlayerController>();
                        selectType = SelectType.Player;
                    }
                }
                else if (hit1.collider.gameObject.GetComponent<MonsterController>() != null)
                {
                    curMonster = hit1.collider.gameObject.GetComponent<MonsterController>();
                    selectType = SelectType.Monster;
                }
            }
        }

        // With nothing hit, region is null and only the compass direction is spoken.
        GlobalBehaviour.GetInstance.PlayTts(GetDirectionTts(false) + region, GetDirectionTts(true) + region_e, null);
    }

    /// <summary>
    /// Speaks the nearest object within 40 units straight up or down, on the same layer mask as
    /// PlayForwardName; a miss speaks nothing.
    /// </summary>
    private void PlayUpDownName(bool up)
    {
        string region = null, regionE = null;
        RaycastHit hit1;
        Vector3 vec = Vector3.down;
        if (up)
        {
            vec = Vector3.up;
        }
        if (Physics.Raycast(transform.position + raySourceUp, vec, out hit1, 40f, 1793))
        {
            var name = hit1.collider.name.Replace("@", "").Split('_');
            region = string.Format("{0}{1}米", name[0], (int)hit1.distance);
            regionE = string.Format("{0} {1} meters", name[name.Length - 1], (int)hit1.distance);
            GlobalBehaviour.GetInstance.PlayTts(region, regionE, null);
        }
    }

    /// <summary>
    /// Compares the distance moved since lastPos with the expected speed to detect being blocked.
    /// It also raycasts along the movement direction to name or sound nearby obstacles, and
    /// announces height once vertical movement stops. Runs from LateUpdate before lastPos is
    /// updated.
    /// </summary>
    void PlayCollide()
    {
        // Distance from lastPos divided by deltaTime is this frame's actual speed; tSpeed is the
        // expected one, taken from the skating speed while skating.
        var curMoveSpeed = GetRectDistance(lastPos, transform.position) / Time.deltaTime;
        var tSpeed = IceSkating.Skating ? IceSkating.GetInstance.moveSpeed : moveSpeed;
        byte tVmove = vMove;
        //空白区域检测障碍
        if (isUnautoMoving)
        {
            Vector3 tmpDir = Vector3.zero;
            RaycastHit boxHit;
            // moveDir counts 45-degree steps clockwise from the character's forward: 0 forward, 2
            // right, 4 back, 6 left, with odd values the diagonals. 255 means no horizontal input
            // and sets the expected speed to 0.
            switch (moveDir)
            {
                case 0:
                    tmpDir = transform.forward;
                    break;
                case 1:
                    tmpDir = transform.forward + transform.right;
                    break;
                case 2:
                    tmpDir = transform.right;
                    break;
                case 3:
                    tmpDir = transform.right - transform.forward;
                    break;
                case 4:
                    tmpDir = -transform.forward;
                    break;
                case 5:
                    tmpDir = -transform.right - transform.forward;
                    break;
                case 6:
                    tmpDir = -transform.right;
                    break;
                case 7:
                    tmpDir = - transform.right + transform.forward;
                    break;
                case 255:
                    tmpDir = Vector3.zero;
                    tSpeed = 0;
                    break;
            }
            // Vertical input tilts the ray and raises the expected speed as if a vertical speed of
            // 3 were added: tSpeed 4 becomes sqrt(16 + 9) = 5.
            if (vMove == 1)
            {
                tmpDir += Vector3.up;
                tSpeed = (float)System.Math.Sqrt(tSpeed * tSpeed + 9);
            }
            else if (vMove == 2)
            {
                tmpDir += Vector3.down;
                tSpeed = (float)System.Math.Sqrt(tSpeed * tSpeed + 9);
            }
            // The ray looks 9 units ahead on layers 0 and 1, ignoring triggers. Within 3 units the
            // obstacle's tag is kept for the collision sound. Farther away, with pre-speak on, the
            // obstacle is named once, and named again only when it changes or after a frame with
            // no hit has reset near.
            string tag = null;
            //block
            if (Physics.Raycast(transform.position + raySourceUp, tmpDir, out boxHit, 9, 1 << 0 | 1 << 1) && !boxHit.collider.isTrigger)
            {
                if (boxHit.distance < 3)
                {
                    tag = boxHit.collider.tag;
                }
                else if (GamePrefs.IsPreSpeakOb.IsOn)
                {
                    if (!boxHit.collider.Equals(bar) || !near)
                    {
                        bar = boxHit.collider;
                        
                        var name = boxHit.collider.name.Replace("@", "").Split('_');
                        GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}{1}米", name[0], (int)boxHit.distance), string.Format("{0} {1} meters", name[name.Length-1], (int)boxHit.distance), null);
                    }
                }
                near = true;
            }
            else
            {
                near = false;
            }
            // A collision sound plays when actual speed falls short of expected by more than
            // sendInterval, at most once per (actual / expected + 0.2) seconds. Example: with
            // expected 5, a dead stop gives a 0.2 s gap and moving at 2.5 gives 0.7 s. With an
            // obstacle within 3 units and movement allowed, that tag's sound plays at the hit
            // point; otherwise only vertical input plays the Untagged sound.
            if (curMoveSpeed < (tSpeed - sendInterval) && Time.time - playCollideTime > (curMoveSpeed / tSpeed + 0.2f))
            {
                if (moveEnableFromBuff && tag != null)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Collide/" + tag, AudioManager.AudioType.threeenvironment, boxHit.point);
                    if (IceSkating.Skating)
                    {
                        // Skating speed drops to the measured speed on impact.
                        IceSkating.GetInstance.moveSpeed = curMoveSpeed;
                    }
                }
                else if (vMove != 0)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Collide/Untagged", AudioManager.AudioType.twoenvironment);
                }
                playCollideTime = Time.time;
            }
        }
        //垂直检测障碍
        tVmove = vMove;
        // vMove is consumed here each frame and its value passed on to vMoveLast. So the vertical
        // collision check runs while moving up or down, and the height is spoken on the first
        // frame after vertical input stops.
        if (vMove > 0)
        {
            RaycastHit upHit;
            if (vMove == 1)
            {
                // Checks layer 0 up to 2.1 units overhead; the downward check below starts 1 unit
                // up and reaches 0.1 below the position. Each sound repeats at most every 0.5
                // seconds.
                if (Physics.Raycast(transform.position, Vector3.up, out upHit, 2.1f, 1 << 0))
                {
                    if(Time.time - playCollideTime_v > 0.5f)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Collide/" + upHit.collider.tag, AudioManager.AudioType.threeenvironment, upHit.point);
                        playCollideTime_v = Time.time;
                    }
                }
            }
            else
            {
                if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out upHit, 1.1f, 1 << 0))
                {
                    if (Time.time - playCollideTime_v > 0.5f)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Collide/" + upHit.collider.tag, AudioManager.AudioType.threeenvironment, upHit.point);
                        playCollideTime_v = Time.time;
                    }
                }
            }
            vMove = 0;
        }
        else if (vMoveLast > 0)
        {
            if (vMoveLast == 1)
            {
                // In water, the up and down fields give the spoken distance to the surface or
                // bottom; out of water, a ray names the object above or below.
                if (null != curWater)
                {
                    GlobalBehaviour.GetInstance.PlayTts("水面" + ((int)up).ToString() + "米", ((int)up).ToString() + "meters", null);
                }
                else
                {
                    PlayUpDownName(true);
                }
            }
            else if (vMoveLast == 2)
            {
                if (null != curWater)
                {
                    GlobalBehaviour.GetInstance.PlayTts("水底" + ((int)down).ToString() + "米", ((int)down).ToString() + "meters", null);
                }
                else
                {
                    PlayUpDownName(false);
                }
            }
        }

        vMoveLast = tVmove;
    }

    /// <summary>
    /// roleAngle keeps the last sector computed by GetDirectionTts and indexes both name arrays,
    /// which list the same eight directions in the same order.
    /// </summary>
    private uint roleAngle = 4;//每45度1个数
    private string[] dirStrs = { "正北方", "西北方", "正西方", "西南方", "正南方", "东南方", "正东方", "东北方" };
    private string[] dirStrsEn = { "North", "Northwest", "West", "Southwest", "South", "Southeast", "East", "Northeast" };
    /// <summary>
    /// Maps yaw to one of eight 45-degree sectors centred on multiples of 45, with sector 0
    /// wrapping across 0. Example: yaw 100 falls in 67.5..112.5, which is sector 2, giving West;
    /// yaw 350 gives sector 0.
    /// </summary>
    private string GetDirectionTts(bool isEn)
    {
        float angle = transform.eulerAngles.y;
        if (angle < 22.5f || angle >= 337.5f)
            roleAngle = 0;
        else if (angle >= 22.5f && angle < 67.5f)
        {

            roleAngle = 1;
        }
        else if (angle >= 67.5f && angle < 112.5f)
        {

            roleAngle = 2;
        }
        else if (angle >= 112.5f && angle < 157.5f)
        {

            roleAngle = 3;
        }
        else if (angle >= 157.5f && angle < 202.5f)
        {
            roleAngle = 4;
        }
        else if (angle >= 202.5f && angle < 247.5f)
        {
            roleAngle = 5;
        }
        else if (angle >= 247.5f && angle < 292.5f)
        {
            roleAngle = 6;
        }
        else if (angle >= 292.5f && angle < 337.5f)
        {
            roleAngle = 7;
        }
        if (isEn)
        {
            return dirStrsEn[roleAngle];
        }
        else
        {
            return dirStrs[roleAngle];
        }
    }

    /// <summary>
    /// Plays movement sounds by state: footsteps on land with a mount id below 99, swim or dive
    /// strokes in water, and wing sounds when flying on a mount above 99. A step plays after moving
    /// a set distance since the last one, or on the first moved frame after standing still,
    /// detected by lastlastPos equal to lastPos.
    /// </summary>
    void PlayFootSteps()
    {
        if (IceSkating.Skating)
        {
            return;
        }
        // Land steps come every 1.8 units measured flat, and mount ids 91 and 92 use footstep set
        // 0. No step plays while buff state 426 is present, or when nothing within 2 units below
        // is on layer 0 or 4.
        if (moveState == MoveStateEnum.Land && horseId < 99)
        {
            if (Vector3.ProjectOnPlane(transform.position - lastPlayFootstepPos, Vector3.up).magnitude > 1.8f || (lastlastPos == lastPos && transform.position != lastPos))
            {
                lastPlayFootstepPos = transform.position;
                RaycastHit hit;
                ushort tmpId = horseId;
                if (tmpId == 91 || tmpId == 92)
                {
                    tmpId = 0;
                }
                if (!buffList.Exists(x=>x.state == 426) && Physics.Raycast(transform.position + transform.up, Vector3.down, out hit, 2, 1 << 0 | 1 << 4))
                {
                    // The clip is chosen by the ground's tag plus stepId. The callback cycles
                    // stepId through 1..4, restarting at 1 when more than 2 seconds have passed
                    // since the previous callback.
                    GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/" + tmpId.ToString(), hit.collider.tag + stepId, (UnityEngine.Object obj) =>
                    {
                        if (Time.time > nextPlayStep)
                        {
                            stepId = 1;
                        }
                        nextPlayStep = Time.time + 2;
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
        else if (moveState == MoveStateEnum.Swim)
        {
            // Swimming uses a 4-unit interval and cycles two clips, from the Dive set when diving
            // and the Swim set otherwise.
            if (GetRectDistance(transform.position, lastPlayFootstepPos) > 4f || (lastlastPos == lastPos && transform.position != lastPos))
            {

                lastPlayFootstepPos = transform.position;
                if (swimType == SwimType.Dive)
                {
                    GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/Dive", stepId.ToString(), (UnityEngine.Object obj) =>
                    {
                        if (Time.time > nextPlayStep)
                        {
                            stepId = 1;
                        }
                        nextPlayStep = Time.time + 2;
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
                else
                {
                    GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/Swim", stepId.ToString(), (UnityEngine.Object obj) =>
                    {
                        if (Time.time > nextPlayStep)
                        {
                            stepId = 1;
                        }
                        nextPlayStep = Time.time + 2;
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
        else if (moveState == MoveStateEnum.Fly && horseId > 99)
        {
            // Any change of position, or autoMoveByWaterOrFly being set, counts as active flight.
            bool isSameXZPos = transform.position == lastPos;
            if (!isSameXZPos || autoMoveByWaterOrFly != null)
            {
                // Mount 3591 alternates flyidleClip and flyidleClip2 every 0.3 seconds while
                // moving. A pending time more than 0.3 s ahead, such as the 1 s set while idle, is
                // cleared so alternation resumes at once. Other mounts loop flymoveClip.
                if (horseId == 3591)
                {
                    if (flyidleClip2 == null)
                    {
                        return;
                    }
                    if (nextPlayStep > (Time.time + 0.3f))
                    {
                        nextPlayStep = 0;
                    }
                    if (Time.time > nextPlayStep)
                    {
                        if (audiosource.clip == flyidleClip)
                        {
                            audiosource.clip = flyidleClip2;
                        }
                        else if (audiosource.clip == flyidleClip2)
                        {
                            audiosource.clip = flyidleClip;
                        }
                        else
                        {
                            audiosource.Stop();
                            audiosource.loop = false;
                            audiosource.clip = flyidleClip;
                        }
                        audiosource.Play();
                        nextPlayStep = Time.time + 0.3f;
                    }
                }
                else
                {
                    if (flymoveClip != null)
                    {
                        if (audiosource.clip != flymoveClip)
                        {
                            audiosource.Stop();
                            audiosource.clip = flymoveClip;
                            audiosource.loop = true;
                            audiosource.Play();
                        }
                    }
                }
            }
            else//isSameXZPos;
            {
                if (flyidleClip != null)
                {
                    if (horseId == 3591)
                    {
                        if (flyidleClip2 == null)
                        {
                            return;
                        }
                        if (Time.time > nextPlayStep)
                        {
                            if (audiosource.clip == flyidleClip)
                            {
                                audiosource.clip = flyidleClip2;
                            }
                            else if (audiosource.clip == flyidleClip2)
                            {
                                audiosource.clip = flyidleClip;
                            }
                            else
                            {
                                audiosource.Stop();
                                audiosource.loop = false;
                                audiosource.clip = flyidleClip;
                            }
                            audiosource.Play();
                            nextPlayStep = Time.time + 1;
                        }
                    }
                    else
                    {
                        // Other mounts at rest first switch to a non-looping flyidleClip without
                        // playing it, then play it once every 10 seconds. With IsMaskHorseIdle on,
                        // the timer still advances but nothing plays.
                        if (audiosource.clip != flyidleClip)
                        {
                            audiosource.Stop();
                            audiosource.clip = flyidleClip;
                            audiosource.loop = false;
                            return;
                        }

                        if (Time.time > nextPlayStep)
                        {
                            if (!GamePrefs.IsMaskHorseIdle.IsOn)
                            {
                                audiosource.Play();
                            }
                            nextPlayStep = Time.time + 10;
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Toggling the agent also moves the CharacterController centre to 0.7 when enabled and 1 when
    /// disabled; setting the current value does nothing.
    /// </summary>
    private bool AgentEnable
    {
        get
        {
            return agent.enabled;
        }
        set
        {
            if (agent.enabled != value)
            {
                agent.enabled = value;
                cc.center = new Vector3(0, value ? 0.7f : 1, 0);
            }
        }
    }

    /// <summary>
    /// A missing native entry point for the poll is logged instead of propagating, so the rest of
    /// Update still runs.
    /// </summary>
    void Update()
    {
        try
        {
            QAVNative.QAVSDK_Poll();
        }
        catch (EntryPointNotFoundException e)
        {
            Debug.LogException(e);
        }

        // While the hint is shown or CheckMapRegion returns true, everything else in Update is
        // skipped, including voice keys and sounds.
        if (IsDisHint() || GlobalBehaviour.GetInstance.CheckMapRegion(transform.position.x, transform.position.z))
        {
            return;
        }
        if (!GlobalBehaviour.GetInstance.IsGuiding)
        {
            //drop horse
            if (!AgentEnable)
            {
                // Without the agent, an ungrounded land character gets SimpleMove with zero
                // velocity so gravity pulls it down. The drop sound plays once per fall, on the
                // first airborne frame, and only if no layer-0 ground lies within 2 units below.
                if (moveState == MoveStateEnum.Land && !cc.isGrounded)
                {
                    cc.SimpleMove(Vector3.zero);
                    if (lastIsGround)
                    {
                        RaycastHit hit;
                        if (!Physics.Raycast(transform.position, -Vector3.up, out hit, 2, 1 << 0))
                        {
                            AudioManager.GetInstance.PlayAudio("Sound/Tips/drop", AudioManager.AudioType.twonormal);
                        }
                        lastIsGround = false;
                    }
                }
                else
                {
                    lastIsGround = true;
                }
            }

            // Character control needs a living character and an active UI of order 0 or the main
            // UI; otherwise isUnautoMoving is cleared. The keyboard events below do not require hp
            // > 0.
            if (!GlobalBehaviour.GetInstance.isquiting && hp > 0 && UIBase.activeUI != null && (UIBase.activeUI.order == 0 || UIBase.activeUI.order == (byte)UIOrder.MainUI))
            {
                RoleControl();
                PlayHorseIdle();
            }
            else if (isUnautoMoving)
            {
                isUnautoMoving = false;
            }

            if (!GlobalBehaviour.GetInstance.isquiting && UIBase.activeUI != null && (UIBase.activeUI.order == 0 || UIBase.activeUI.order == (byte)UIOrder.MainUI))
            {
                KeyBoardEvent();
            }
        }
        
        // Voice-record keys F1 to F5 are handled even while guiding: ending a hold calls
        // StopRecordVoice, cancelling one calls CancelRecordVoice.
        if (KeyInput.GetKeyHoldEnd(KeyCode.F1)
            || KeyInput.GetKeyHoldEnd(KeyCode.F2)
            || KeyInput.GetKeyHoldEnd(KeyCode.F3)
            || KeyInput.GetKeyHoldEnd(KeyCode.F4)
            || KeyInput.GetKeyHoldEnd(KeyCode.F5))
        {
            StopRecordVoice();
        }
        else if (KeyInput.GetKeyHoldCancel(KeyCode.F1)
           || KeyInput.GetKeyHoldCancel(KeyCode.F2)
           || KeyInput.GetKeyHoldCancel(KeyCode.F3)
           || KeyInput.GetKeyHoldCancel(KeyCode.F4)
           || KeyInput.GetKeyHoldCancel(KeyCode.F5))
        {
            CancelRecordVoice();
        }
        // These run in this order on every frame that gets past the hint and map-region check.
        PlayTargetSound();
        CheckHp();
        SendMove(false);
        DoMoveEndAction();
        PlayFootSteps();
        UpdateDeepWaterSound();
        UpdateBuff();
        if (IceSkating.Skating)
        {
            IceSkating.GetInstance.Update(cc, transform);
        }
    }

    /// <summary>
    /// Returns true while the hint is shown, which halts Update. During that time, a joystick
    /// button that is not an arrow key or mouse button jumps the current MakeSure menu, if one is
    /// open.
    /// </summary>
    bool IsDisHint()
    {
        if (CNetSys.GetInstance.GetHint)
        {
            if (JoystickInput.anyJoyDown && !Input.GetKeyDown(KeyCode.UpArrow) 
                && !Input.GetKeyDown(KeyCode.RightArrow)
                && !Input.GetKeyDown(KeyCode.LeftArrow)
                && !Input.GetKeyDown(KeyCode.DownArrow)
                && !Input.GetMouseButtonDown(0)
                && !Input.GetMouseButtonDown(1))
            {
                MakeSure makeSure = GlobalBehaviour.GetInstance.GetUILayer<MakeSure>();
                if (makeSure != null)
                {
                    makeSure.JumpCurMenu();
                }
            }
            return true;
        }
        return false;
    }

    public void OnDisHint()
    {
        thisSkillTarget = null;
        StopAutomove(false);
        // IsLastHangUp is read before StopHangUp and written back after it, so stopping here
        // leaves that flag as it was.
        bool islashUp = GlobalBehaviour.GetInstance.IsLastHangUp;
        StopHangUp(true);
        GlobalBehaviour.GetInstance.IsLastHangUp = islashUp;
    }

    /// <summary>
    /// Reading this property has a side effect: when any UI has a positive npcId, it also stops
    /// auto-move.
    /// </summary>
    bool IsSpeaking
    {
        get
        {
            List<UIBase> uilist = UIBase.GetUIList();
            bool hasNpcTalk = false;
            for (int i = 0; i < uilist.Count; i++)
            {
                if (uilist[i].npcId > 0)
                {
                    hasNpcTalk = true;
                    StopAutomove(false);
                    break;
                }
            }
            return hasNpcTalk;
        }
    }

    void LateUpdate()
    {
        // Collision checks need a living character and no hint, but the position history always
        // shifts. It shifts after PlayCollide so that PlayCollide measures this frame's move from
        // lastPos; lastlastPos equal to lastPos then marks a frame without movement for
        // PlayFootSteps.
        if (!CNetSys.GetInstance.GetHint && hp > 0)
        {
            PlayCollide();
        }
        lastlastPos = lastPos;
        lastPos = transform.position;
    }
}
