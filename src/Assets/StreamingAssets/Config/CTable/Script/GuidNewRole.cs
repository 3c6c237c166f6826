/*
 * A first-login tutorial run as one long coroutine. It narrates an intro, then waits for Space to
 * begin or Escape to end the guide at once. It creates a temporary listener object that the player
 * walks around a 15-unit square with W, A, S and D, following a looping target sound and hearing
 * footsteps. After that come turning practice with E and Q and a walk to an instructor, where F is
 * pressed to talk. The player's listener is then restored and GuidTask gives the quest hint.
 * Outside code drives the later stages through SetState, and the last of them ends in OnGuidOver.
 */
using System.Collections;
using UnityEngine;

public class GuidNewRole : GuidBase
{
    void Start()
    {
        // IsGuiding is raised while narration plays and lowered while the player is expected to
        // act, a pattern every coroutine here follows.
        GlobalBehaviour.GetInstance.IsGuiding = true;
        isGuidNewRole = true;
        StartCoroutine(GuidMove());
    }
    /// <summary>
    /// Ends the guide: lowers the flag, clears the shared guidLayer slot and destroys this object,
    /// which also stops any coroutine still running on it.
    /// </summary>
    void OnGuidOver()
    {
        GlobalBehaviour.GetInstance.IsGuiding = false;
        GlobalBehaviour.GetInstance.guidLayer = null;
        Destroy(gameObject);
    }
    IEnumerator GuidMove()
    {
        AudioManager audioManager = AudioManager.GetInstance;

        // Yielding on StartCoroutine suspends GuidMove until PlayTts has finished, so each
        // narration completes before the next step.
        yield return StartCoroutine(PlayTts("这是您第一次登录游戏，现在将为您引导登录游戏后的基本操作，您可以按下空格键接受引导，或按下Esc键跳过引导，在引导过程中你可以按下F11键重复朗读引导语音", "This is your first time to log in to the game. Now you will guide the basic operation after you log in to the game. You can press the space bar to accept the boot, or press the Esc key to skip the boot. In the boot process, you can press the F11 key to repeat the boot speech."));
        // 按下空格键才开始
        while (true)
        {
            // Polled once per frame; Escape ends the guide before the temporary object exists, so
            // there is nothing else to clean up on that path.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                break;
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnGuidOver();
                yield break;
            }
            yield return null;
        }
        yield return StartCoroutine(PlayTts("您可以按下W、S、A、D键控制您的角色向前、后、左、右四个方向移动", "You can press the W, S, A and D keys to control your character moving forward, backward, left and right."));
        yield return StartCoroutine(PlayTts("现在请按住W键控制您的角色向前移动到发出声音的地方", "Now hold down the W key and control your character to move forward to the place where the sound is emitted."));

        //实例化引导的角色并播放声音
        GameObject inventRole = new GameObject("inventRole");
        // A new GameObject starts at the world origin with identity rotation, so forward is
        // (0,0,1) and right is (1,0,0) until it is turned; positional sounds are now heard from
        // here.
        inventRole.AddComponent<AudioListener>();
        // Kept across scene loads until it is destroyed explicitly at the end of GuidMove.
        DontDestroyOnLoad(inventRole);
        // The player's listener is switched off while the temporary one is active so that only one
        // AudioListener hears the scene.
        RoleController.GetInstance.GetComponent<AudioListener>().enabled = false;
        // First target: 15 units ahead, (0,0,15).
        Vector3 dest = inventRole.transform.forward * 15;
        audioManager.PlayAudio("Sound/Surround/c/crossing", AudioManager.AudioType.story, dest, 1, null, (effect) =>
        {
            // The target sound loops because the leg lasts as long as the player takes to hold the
            // key.
            effect.loop = true;
        });

        // Shared by all walking legs and the Q wait, so footstep and bump timing carries over from
        // one leg to the next.
        float lastPlayTime = 0;
        byte stepId = 1;
        // MoveTowards returns the target exactly once the remaining distance is within one step,
        // so this exact comparison does end the loop.
        while (inventRole.transform.position != dest)
        {
            if (KeyInput.GetKey(KeyCode.W))
            {
                // Moves at 4 units per second only while W is held; a 15-unit leg takes about 3.75
                // seconds of holding.
                inventRole.transform.position = Vector3.MoveTowards(inventRole.transform.position, dest, Time.deltaTime * 4);
                // One footstep every 0.33 seconds; stepId is read before its increment, so the
                // clips play Stone1 to Stone4 and wrap back to Stone1 when it reaches 5.
                if (Time.time - lastPlayTime > 0.33f)
                {
                    audioManager.PlayAudio("Sound/Footsteps/0/Stone" + stepId++);
                    if (stepId > 4)
                    {
                        stepId = 1;
                    }
                    lastPlayTime = Time.time;
                }
            }
            yield return null;
        }
        AudioManager.GetInstance.StopAudio(1);
        yield return StartCoroutine(PlayTts("现在请按住A键控制您的角色向左移动到发出声音的地方", "Now hold down the A key and control your character to move left to the place where the sound is emitted."));

        // Second target, 15 units to the left: (0,0,15) + (-15,0,0) = (-15,0,15).
        dest += inventRole.transform.right * -15;
        audioManager.PlayAudio("Sound/Surround/c/crossing", AudioManager.AudioType.story, dest, 1, null, (effect) =>
        {
            effect.loop = true;
        });

        while (inventRole.transform.position != dest)
        {
            if (KeyInput.GetKey(KeyCode.A))
            {
                inventRole.transform.position = Vector3.MoveTowards(inventRole.transform.position, dest, Time.deltaTime * 4);
                if (Time.time - lastPlayTime > 0.33f)
                {
                    audioManager.PlayAudio("Sound/Footsteps/0/Stone" + stepId++);
                    if (stepId > 4)
                    {
                        stepId = 1;
                    }
                    lastPlayTime = Time.time;
                }
            }
            yield return null;
        }
        AudioManager.GetInstance.StopAudio(1);
        yield return StartCoroutine(PlayTts("现在请按住S键控制您的角色向后移动到发出声音的地方", "Now hold down the S key and control your character to move backwards to the place where the sound is emitted."));

        // Third target, 15 units back: (-15,0,0).
        dest += inventRole.transform.forward * -15;
        audioManager.PlayAudio("Sound/Surround/c/crossing", AudioManager.AudioType.story, dest, 1, null, (effect) =>
        {
            effect.loop = true;
        });

        while (inventRole.transform.position != dest)
        {
            if (KeyInput.GetKey(KeyCode.S))
            {
                inventRole.transform.position = Vector3.MoveTowards(inventRole.transform.position, dest, Time.deltaTime * 4);
                if (Time.time - lastPlayTime > 0.33f)
                {
                    audioManager.PlayAudio("Sound/Footsteps/0/Stone" + stepId++);
                    if (stepId > 4)
                    {
                        stepId = 1;
                    }
                    lastPlayTime = Time.time;
                }
            }
            yield return null;
        }
        AudioManager.GetInstance.StopAudio(1);
        yield return StartCoroutine(PlayTts("现在请按住D键控制您的角色向右移动到发出声音的地方", "Now hold down the D key and control your character to move to the right where the sound is emitted."));

        // Fourth target: (-15,0,0) + (15,0,0) = (0,0,0), which closes the square at the start
        // point.
        dest += inventRole.transform.right * 15;
        audioManager.PlayAudio("Sound/Surround/c/crossing", AudioManager.AudioType.story, dest, 1, null, (effect) =>
        {
            effect.loop = true;
        });


        while (inventRole.transform.position != dest)
        {
            if (KeyInput.GetKey(KeyCode.D))
            {
                inventRole.transform.position = Vector3.MoveTowards(inventRole.transform.position, dest, Time.deltaTime * 4);
                if (Time.time - lastPlayTime > 0.33f)
                {
                    audioManager.PlayAudio("Sound/Footsteps/0/Stone" + stepId++);
                    if (stepId > 4)
                    {
                        stepId = 1;
                    }
                    lastPlayTime = Time.time;
                }
            }
            yield return null;
        }
        AudioManager.GetInstance.StopAudio(1);

        // The bump sound is placed one unit to the right, at (1,0,0), so it is heard from the side
        // the player is told to turn toward.
        audioManager.PlayAudio("Sound/Collide/Wood", AudioManager.AudioType.story, inventRole.transform.position + inventRole.transform.right);
        yield return new WaitForSeconds(1);
        yield return StartCoroutine(PlayTts("听到刚才砰的声音，表示您的角色撞到了障碍物，撞到不同的障碍物可能发出不同的声音，听刚才的声音应该是个木头类的东西，您可以向右转向查看您的右方有什么东西，按下Q键可使您的角色向左转向90度，按下E键则向右转向90度", "Hearing the bang just now means that your character bumps into obstacles and may make different sounds when bumping into different obstacles. Listening to the sound just now should be a wooden thing. You can turn right to see what's on your right. Pressing Q can make your character turn left to 90 degrees, and pressing E can turn right. To 90 degrees."));
        yield return StartCoroutine(PlayTts("现在请按下E键控制您的角色向右转向查看右方障碍物", "Now press the E key to control your character to turn right to see the right obstacle."));

        // Waits for E only; a 90-degree turn about y makes forward point along +x, facing the
        // stake.
        while (true)
        {
            if (KeyInput.GetKeyDown(KeyCode.E))
            {
                AudioManager.GetInstance.PlayAudio("Sound/Tips/turn");
                inventRole.transform.Rotate(0, 90, 0);
                break;
            }
            yield return null;
        }

        // This PlayTts is not yielded on, so the fixed two-second wait gives the announcement time
        // to play.
        GlobalBehaviour.GetInstance.PlayTts("木桩0米东", "Wood pile 0 meters east");
        yield return new WaitForSeconds(2);

        yield return StartCoroutine(PlayTts("原来是个木桩，现在您面朝木桩的方向，向前行走则会继续撞上木桩", "It is a wood pile. Now you are facing the direction of the stake. Walking forward, you will continue to hit the wood pile."));
        yield return StartCoroutine(PlayTts("现在请按下Q键控制您的角色向左转向90度以绕过木桩", "Now press the Q key to control your character to turn left 90 degrees to bypass the wood pile."));
        // While waiting for Q, holding W plays the wood bump at most once every 0.5 seconds,
        // because the character is facing the stake.
        while (true)
        {
            if (KeyInput.GetKeyDown(KeyCode.Q))
            {
                AudioManager.GetInstance.PlayAudio("Sound/Tips/turn");
                // Turning back by 90 degrees restores forward to (0,0,1).
                inventRole.transform.Rotate(0, -90, 0);
                break;
            }
            if (KeyInput.GetKey(KeyCode.W))
            {
                if (Time.time - lastPlayTime > 0.5f)
                {
                    audioManager.PlayAudio("Sound/Collide/Wood");
                    lastPlayTime = Time.time;
                }
            }
            yield return null;
        }

        GlobalBehaviour.GetInstance.PlayTts("新手指导员15米北", "Novice instructor 15 meters north");
        yield return new WaitForSeconds(2);
        yield return StartCoroutine(PlayTts("前面有个叫新手指导员的人，在游戏中，有很多这样的人，我们称之为npc", "There's a new finger instructor in front of us. In the game, there are many people like this. We call them npc."));
        yield return StartCoroutine(PlayTts("现在请按住W键控制您的角色向前移动至新手指导员处", "Now hold down the W key and control your character to move forward to the novice instructor."));

        // With the two turns cancelled, the instructor target is (0,0,0) + (0,0,15) = (0,0,15).
        dest += inventRole.transform.forward * 15;
        while (inventRole.transform.position != dest)
        {
            if (KeyInput.GetKey(KeyCode.W))
            {
                inventRole.transform.position = Vector3.MoveTowards(inventRole.transform.position, dest, Time.deltaTime * 4);
                if (Time.time - lastPlayTime > 0.33f)
                {
                    audioManager.PlayAudio("Sound/Footsteps/0/Stone" + stepId++);
                    if (stepId > 4)
                    {
                        stepId = 1;
                    }
                    lastPlayTime = Time.time;
                }
            }
            yield return null;
        }
        audioManager.PlayAudio("Sound/System/dialog");
        yield return new WaitForSeconds(1);

        yield return StartCoroutine(PlayTts("听到刚才的声音，表示您已走近npc身边，可以与之交谈", "Hearing the voice just now indicates that you have approached NPC and can talk to it"));
        yield return StartCoroutine(PlayTts("现在请按下F键，与新手指导员交谈", "Now please press the F key and talk to the novice instructor."));

        // The F press only ends the wait; no other action is taken on it.
        while (true)
        {
            if (KeyInput.GetKeyDown(KeyCode.F))
            {
                break;
            }
            yield return null;
        }
        audioManager.PlayAudio("Sound/System/show");
        yield return new WaitForSeconds(1);
        yield return StartCoroutine(PlayTts("恭喜您已经学会游戏的基础操作，现在您将返回真实的迷梦山河世界", "Congratulations on learning the basic operation of the game. Now you will return to the real dreamland world."));

        // The temporary listener is removed and the player's listener re-enabled before the guide
        // moves on; this object stays alive so that SetState can start later stages.
        Destroy(inventRole);
        RoleController.GetInstance.GetComponent<AudioListener>().enabled = true;
        StartCoroutine(GuidTask());
    }
    /// <summary>
    /// Entry point for outside code: 1 stops the periodic narration, 2 starts the monster-targeting
    /// stage, 3 starts the return-to-NPC stage; any other value does nothing.
    /// </summary>
    public void SetState(byte state)
    {
        if (state == 1)
        {
            StopPlayTtsPeriod();
        }
        else if (state == 2)
        {
            StartCoroutine(WaitForMoveToMonster());
        }
        else if (state == 3)
        {
            StartCoroutine(WaitTraceNpc());
        }
    }
    /// <summary>
    /// Ends with the flag lowered but does not call OnGuidOver, so the guide waits for SetState to
    /// continue.
    /// </summary>
    IEnumerator GuidTask()
    {
        yield return StartCoroutine(PlayTts("来到迷梦大陆，我们可以先进行主线任务，可在任务列表中找到已接主线任务", "Coming to the dream land, we can do the main task first, and we can find the received main task in the task list."));
        yield return StartCoroutine(PlayTts("请按下T或Y键切换任务列表，找到主线任务，按回车键追踪任务", "Please press T or Y to switch the task list, find the main task, and press Enter to track the task."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
    }
    IEnumerator WaitForMoveToMonster()
    {
        yield return StartCoroutine(PlayTts("请按下T或Y键切换任务列表，找到主线任务，按回车键追踪任务", "Please press T or Y to switch the task list, find the main task, and press Enter to track the task."));
        while (true)
        {
            Vector3 v = RoleController.GetInstance.transform.position;
            // Checked each frame against an open 6-by-6 box centred on (1910, 2090) on the x/z
            // plane; height is ignored.
            if (v.x > 1907 && v.x < 1913 && v.z > 2087 && v.z < 2093)
            {
                break;
            }
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("现在我们来学习一下如何操作攻击目标", "Now let's learn how to operate an attack target."));
        yield return StartCoroutine(PlayTts("请按下Tab或Shift加Tab键在周围怪物列表里切换，找到醉汉后，按回车键选定目标", "Please press Tab or Shift and Tab to switch in the list of surrounding monsters. After you find the drunk, press Enter to select the target."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            // The as cast yields null when the current target is not a MonsterController, so the
            // loop keeps waiting until the player selects a monster whose dataId matches.
            MonsterController mc = RoleController.GetInstance.thisSkillTarget as MonsterController;
            if (mc != null && mc.dataId == 2615)
            {
                break;
            }
            yield return null;
        }
        yield return StartCoroutine(PlayTts("列表中切换目标后长按回车可跟随目标，选中目标后按下J键可使用普攻攻击目标，目标超出攻击范围时会自动面朝目标并追踪目标至攻击范围内，然后进行攻击", "After switching the target in the list, long press Enter to follow the target. After selecting the target, press J key to use the general attack target. When the target exceeds the attack range, it will automatically face the target and track the target to the attack range, and then attack."));
    }
    IEnumerator WaitTraceNpc()
    {
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("你教训了全部醉汉，可以去交任务了", "You've taught all the drunks a lesson. You can turn in the task."));
        yield return StartCoroutine(PlayTts("按下C或V键切换周围npc列表，找到年轻商人，按回车键追踪", "Press C or V to switch around the NPC list, find young businessmen, press Enter to track."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            Vector3 v = RoleController.GetInstance.transform.position;
            // Open 6-by-6 box centred on (1899+3, 2077+3) = (1902, 2080); reaching it ends the
            // tutorial.
            if (v.x > 1899 && v.x < 1905 && v.z > 2077 && v.z < 2083)
            {
                break;
            }
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("引导教学完毕，请自行对游戏进行操作", "After the instruction is completed, please operate the game by yourself."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        StopPlayTtsPeriod();
        // OnGuidOver destroys this object, so this is the last step of the whole guide.
        OnGuidOver();
    }
}
