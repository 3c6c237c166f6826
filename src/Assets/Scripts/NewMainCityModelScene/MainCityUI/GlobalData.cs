/*
 * Keeps client-side player state in step with server messages and turns level-based feature
 * unlocks into spoken announcements. OnPowerVarChanged copies combat stats into RoleInfo, and
 * IsFuncOpen compares a feature's enum value with the current level. OnNewFuncTip gets localized
 * feature names from FuncStr, speaks them, and attaches HandleFuncGuid to the last name;
 * HandleFuncGuid then either spawns a persistent guide object or speaks a hint and stores it in
 * AudioManager.LastVoice. OnReName applies rename results to the local role, friend and guild
 * caches. The static helpers share dictRelationRemark, and GetRelationConfig inserts entries on
 * demand, so its callers get an object back for any id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using dreamland;

public partial class GlobalData
{
    /// <summary>
    /// 玩家信息
    /// </summary>
    /// <param name="cmd"></param>

    public void OnPowerVarChanged(MapDataClientCmd.stPowerChangeClientCmd cmd)
    {
        // Copies each listed stat from the server command onto RoleInfo. Any RoleInfo field not
        // assigned here keeps its earlier value, so a stat added to the command must also be added
        // to this list or it will never update.
        this.RoleInfo.maxhp = cmd.maxhp;
        this.RoleInfo.resumehp = cmd.resumehp;
        this.RoleInfo.pdamage = cmd.pdamage;
        this.RoleInfo.pdefence = cmd.pdefence;
        this.RoleInfo.mdefence = cmd.mdefence;
        this.RoleInfo.bang = cmd.bang;
        this.RoleInfo.bangdef = cmd.bangdef;
        this.RoleInfo.qipo = cmd.qipo;
        this.RoleInfo.npcdefence = cmd.npcdefence;
        this.RoleInfo.npcdamage = cmd.npcdamage;
        this.RoleInfo.atrating = cmd.atrating;
        this.RoleInfo.akdodge = cmd.akdodge;
        this.RoleInfo.ignorepdef = cmd.ignorepdef;
        this.RoleInfo.ignoremdef = cmd.ignoremdef;
        this.RoleInfo.dpdefvalue = cmd.dpdefvalue;
        this.RoleInfo.dmdefvalue = cmd.dmdefvalue;

        // Second group of attributes, handled the same way: plain overwrite with no validation or
        // delta.
        this.RoleInfo.jiPo = cmd.jiPo;
        this.RoleInfo.geDang = cmd.geDang;
        this.RoleInfo.jingShen = cmd.jingShen;
        this.RoleInfo.yiZhi = cmd.yiZhi;
        this.RoleInfo.xiXue = cmd.xiXue;
    }
    /// <summary>
    /// 功能是否开启
    /// </summary>
    /// <param name="eFunc"></param>
    /// <returns></returns>
    public bool IsFuncOpen(MapDataClientCmd.eFuncOpen eFunc)
    {
        // ePlatForm_Max is treated as a sentinel that counts as closed at every level, so it can
        // never pass the comparison below.
        if (eFunc == MapDataClientCmd.eFuncOpen.ePlatForm_Max)
        {
            return false;
        }

        // The enum's numeric value doubles as the unlock level. For example, a feature whose value
        // is 30 reports open at level 30 and above, and closed at level 29.
        return (ushort)eFunc <= RoleController.GetInstance.level;
    }
    public void OnNewFuncTip(ushort oldlevel)
    {
        // The parameter is the level being announced. After the decrement the test below only
        // passes for i equal to that level. For example, 20 becomes a range of 19 (exclusive) to
        // 20 (inclusive), so only i = 20 matches.
        ushort level = oldlevel;
        // This is ushort arithmetic. An argument of 0 wraps to 65535, so no i can satisfy the test
        // and nothing is announced.
        oldlevel -= 1;
        ushort new_level = level;

        // Only levels 0 to 150 are scanned, so an argument above 150 announces nothing.
        for (int i = 0; i < 151; i++)
        {
            // At most one i matches, because the range is exactly one level wide.
            if (oldlevel < i && new_level >= i)
            {
                string[] tips = FuncStr(i);
                // A level with no entry in FuncStr ends the whole method, since nothing else in
                // the loop could match anyway.
                if(tips == null)
                {
                    return;
                }
                // Copies the level into a local so the closure captures this fixed value rather
                // than the loop variable.
                int index = i + 0;
                for (int j = 0; j < tips.Length; j++)
                {
                    // Empty names are skipped. If the last entry were empty, the follow-up
                    // callback would never be attached for that level.
                    if (!string.IsNullOrEmpty(tips[j]))
                    {
                        string msg = string.Format("解锁新功能：{0}", tips[j]);
                        string msg1 = string.Format("New function named {0} is unlocked.", tips[j]);
                        // Only the last name gets the HandleFuncGuid callback; earlier names pass
                        // null. This way a level with several names, such as ePlatForm_3v3 with
                        // three, attaches its guide or hint once instead of once per name.
                        GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1, j == tips.Length - 1 ? () =>
                        {
                            HandleFuncGuid(index);
                        } : (Action)null);
                    }
                }
                // Returns right after the matching level has been handled, so the remaining loop
                // iterations are skipped.
                return;
            }
        }
    }
    public void HandleFuncGuid(int index)
    {
        // The index is the same number as the unlock level and is cast straight back to the enum.
        // Values with no case below fall through to default and do nothing. This includes several
        // that FuncStr does name, such as ePlatForm_pet or ePlatForm_jingMai.
        MapDataClientCmd.eFuncOpen eFunc = (MapDataClientCmd.eFuncOpen)index;

        switch (eFunc)
        {
            case MapDataClientCmd.eFuncOpen.ePlatForm_beibao:
                {
                    //GuidBag
                    GameObject gameObject = new GameObject("GuidBag");
                    // DontDestroyOnLoad keeps the guide object alive across scene loads, so the
                    // GuidBag component can keep running after a scene change. A new object is
                    // created on every call; nothing here checks for an existing one.
                    GameObject.DontDestroyOnLoad(gameObject);
                    gameObject.AddComponent<GuidBag>();
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_zhuangbei:
                {
                    //装备
                    GameObject gameObject = new GameObject("GuidEquip");
                    GameObject.DontDestroyOnLoad(gameObject);
                    gameObject.AddComponent<GuidEquip>();
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_jineng:
                {
                    //技能
                    GameObject gameObject = new GameObject("GuidSkill");
                    GameObject.DontDestroyOnLoad(gameObject);
                    gameObject.AddComponent<GuidSkill>();
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_chat:
                {
                    // The Chinese and English texts are passed together, and PlayMsgTts receives
                    // both. The branch below separately records the one that matches the current
                    // language setting.
                    string msg = "按下F1、F2、F3、F4、F5键可以分别在附近、队伍、帮派、世界、私聊频道输入文字消息，按住不放则是在对应频道录制语音消息，松开发送，录音期间按下Esc则取消发送，删除、行首、行尾、上翻页、下翻页这5个键配合查看聊天记录，删除键为切换公聊和私聊，行首、行尾键为切换公聊频道或私聊目标，上翻页、下翻页键切换聊天记录，选择聊天记录后回车键执行聊天记录内容，Ctrl+回车打开玩家详情";
                    string msg1 = "Press F1, F2, F3, F4 and F5 keys to input text messages in region, team, gang, world and private chat channels respectively. Press and hold to record voice messages in corresponding channels, release them to send, press Esc during recording, cancel sending them. Five keys, Delete, Home, End, PageUp and PageDown, are used to view chat records. Delete is to switch public chat and private chat. Home and End are to switch chat channels or chat targets. PageUp and PageDown are to switch chat records. After choosing chat records, pressing Enter key are used to execute chat records. Press Ctrl + Enter keys to open player details.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    // LastVoice is set to the text in the active language, so any later read of it
                    // gets the same hint that was just announced.
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_haoyou:
                {
                    string msg = "在好友界面可以添加其他玩家为好友";
                    string msg1 = "You can add other players as friends in the friends interface.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_team:
                {
                    string msg = "在队伍界面可以创建队伍、搜索队伍、查看队伍信息";
                    string msg1 = "You can create a team, search team, and view the team information in the teams interface.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_richeng:
                {
                    string msg = "你可以在日程界面查看每日可以完成的任务活动";
                    string msg1 = "You can view daily tasks and activities a the calendar interface.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_bangpai:
                {
                    string msg = "你可以在帮派界面创建或加入一个帮派";
                    string msg1 = "You can create or join a gang at the gang interface.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }

            case MapDataClientCmd.eFuncOpen.ePlatForm_shangcheng:
                {
                    string msg = "你可以在商城界面购买游戏道具或充值";
                    string msg1 = "You can buy game props or recharge at the shop interface.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }

            case MapDataClientCmd.eFuncOpen.ePlatForm_dailycopy:
                {
                    // Both NPC names are read from the NPC table at call time by row id and
                    // concatenated into the sentence. Renaming an NPC in the table changes the
                    // spoken hint without touching this code.
                    string accpepnpc = CTableManagerSys.GetNpcBase(609).strName;
                    string groupnpc = CTableManagerSys.GetNpcBase(617).strName;
                    string msg = "你可以在临安城" + accpepnpc + "处接取悬赏任务并在" + groupnpc + "处组队前往秘境探险";
                    string msg1 = "You can receive a task at " + accpepnpc + " in Lin'an City and form a team at " + groupnpc + " to explore the Secret Land.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_keju:
                {
                    string accpepnpc = CTableManagerSys.GetNpcBase(614).strName;
                    string msg = "你可以在临安城" + accpepnpc + "处参与每日科举答题活动";
                    string msg1 = "You can participate in the daily Imperial Examination Answering activitity at " + accpepnpc + " in Lin'an City.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_xiayi:
                {
                    // Same pattern as the other NPC hints: the name comes from the table and is
                    // placed into both language variants.
                    string accpepnpc = CTableManagerSys.GetNpcBase(608).strName;      
                    string msg = "你可以在临安城" + accpepnpc + "处完成每日侠义任务";
                    string msg1 = "You can get the daily Chivalrous task at " + accpepnpc + " in Lin'an City.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_shengchan:
                {
                     // Long descriptive hint with no NPC lookup; the text is fixed here.
                     string msg = "现在技能界面多了生产技能列表，生产技能分为锻造、裁炼、铸金、炼丹，学习锻造可以制作生产武器和法宝必须的锻造书，学习裁炼可以制作生产衣服、头饰、鞋必须的裁炼图，学习铸金可以制作生产项链、手镯、戒指必须的铸金卷，学习炼丹可以制作生产丹药必须的丹药引，请前往技能界面查看生产技能详情";
                      string msg1 = "Now there are more lists of production skills in the skill interface. Production skills are divided into forging, tailoring, casting and alchemy. Learning to forge can make the necessary forging books for weapons and magic weapons. Learning to tailor can make the necessary tailoring maps for clothes, headwear and shoes. Learning to cast gold can make necklaces, bracelets and rings. To learn that alchemy can produce the necessary medicinal herbs, please go to the Skills Interface to see the details of production skills.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_suoyaota:
                {
                    string accpepnpc = CTableManagerSys.GetNpcBase(615).strName;
                    string msg = "你可以在临安城" + accpepnpc + "处参与每日勇闯锁妖塔活动";
                    string msg1 = "You can participate in the daily Demon tower activitity at " + accpepnpc + " in Lin'an City.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_paihang:
                {
                    string msg = "你可以在排行榜界面查看玩家或帮派在某项数据方面的排行榜单";
                    string msg1 = "You can view players'or gangs' rankings in terms of certain data in the ranking interface.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }

            // This case speaks two separate hints in sequence.
            case MapDataClientCmd.eFuncOpen.ePlatForm_3v3:
                {
                    string accpepnpc = CTableManagerSys.GetNpcBase(610).strName;
                    string msg = "你可以在临安城" + accpepnpc + "处完成每日历练任务";
                    string msg1 = "You can get the daily Experience task at " + accpepnpc + " in Lin'an City.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    // msg and msg1 are overwritten here. LastVoice below therefore only holds the
                    // second hint, the battlefield one, not the first.
                    accpepnpc = CTableManagerSys.GetNpcBase(613).strName;
                    msg = "你可以在临安城" + accpepnpc + "处参与每日3人战场活动";
                    msg1 = "You can participate in the daily 3 battlefield activitity at " + accpepnpc + " in Lin'an City.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_5v5:
                {
                    // Uses the same NPC row as the second hint of ePlatForm_3v3, so both
                    // battlefield hints name the same NPC.
                    string accpepnpc = CTableManagerSys.GetNpcBase(613).strName;
                    string msg = "你可以在临安城" + accpepnpc + "处参与每日5人战场活动";
                    string msg1 = "You can participate in the daily 5 battlefield activitity at " + accpepnpc + " in Lin'an City.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
                case MapDataClientCmd.eFuncOpen.ePlatForm_fly:
                {
                    //飞行
                    GameObject gameObject = new GameObject("GuidFly");
                    // Same persistent-guide pattern as the bag, equipment and skill cases, here
                    // with a GuidFly component.
                    GameObject.DontDestroyOnLoad(gameObject);
                    gameObject.AddComponent<GuidFly>();
                    break;
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_zhanling:
                {
                    // Fixed descriptive hint; only the language choice varies.
                    string msg = "战灵类似于装备，拥有战斗属性并附带被动技能，你获得了一个战灵，可前往背包界面战灵分类下选择战灵进行穿戴，在战灵界面可查看已经穿戴的战灵";
                    string msg1 = "War Spirit is similar to equipment. It has combat attributes and passive skills. You get a war spirit, you can go to the bag interface and choose war spirit to wear under the war spirit category, you can see the warrior spirit already wearing in the War spirits interface.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
                 case MapDataClientCmd.eFuncOpen.ePlatForm_weekcopy:
                {
                    // Three hints are spoken in turn, reusing msg and msg1 each time. LastVoice
                    // ends up holding only the third, the acupoint text.
                    string accpepnpc = CTableManagerSys.GetNpcBase(611).strName;
                    string groupnpc = CTableManagerSys.GetNpcBase(1508).strName;
                    string msg = "你可以在临安城" + accpepnpc + "处接取昆仑试练任务并在" + groupnpc + "处组队前往秘境探险";
                    string msg1 = "You can receive a task at " + accpepnpc + " in Lin'an City and form a team at " + groupnpc + " to explore the Secret Land.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    // The NPC variable is reused for a second table lookup, which overwrites the
                    // earlier name before the second hint is built.
                    accpepnpc = CTableManagerSys.GetNpcBase(613).strName;
                    msg = "你可以在临安城"+ accpepnpc + "处参与生死境匹配活动";
                    msg1 = "You can participate in Alive-DeadLand at " +accpepnpc+ " in Lin'an City.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    msg = "你可以在穴位界面查看穴位，每个穴位增加人物不同的属性";
                    msg1 = "You can view the acupoints in the acupoint interface. Each acupoint adds different attribute to the character";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
                case MapDataClientCmd.eFuncOpen.ePlatForm_dragon:
                {
                    // Fixed hint with no table lookup.
                    string msg = "龙魂分为龙魂技能和图腾技能，各有六个，分别增加角色的不同战斗属性，其中高等级的图腾拥有特殊效果";
                    string msg1 = "Dragon Spirit is divided into Dragon Spirit Skill and Totem Skill, each of which has six different skils and increases combat attributes. Among them, advanced totems have special effects.";
                    GlobalBehaviour.GetInstance.PlayMsgTts(msg, msg1);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        AudioManager.GetInstance.LastVoice = msg1;
                    }
                    else
                    {
                        AudioManager.GetInstance.LastVoice = msg;
                    }
                    break;
                }
            default:
                break;
        }
    }
    /// <summary>
    /// Maps a feature enum value to its display names in the current language. It returns an array
    /// because one unlock level can introduce several features; for example, ePlatForm_weekcopy
    /// yields three names. It returns null for any value not listed, and OnNewFuncTip treats null
    /// as "nothing unlocked at this level".
    /// </summary>
    string[] FuncStr(int index)
    {
        // The language flag is read once per call, so every name in one returned array uses the
        // same language.
        bool english = GlobalBehaviour.GetInstance.UseEnglish;
        switch ((MapDataClientCmd.eFuncOpen)index)
        {
            case MapDataClientCmd.eFuncOpen.ePlatForm_beibao:
                {
                    //背包
                    return new string[] { english ? "bag" : "背包" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_zhuangbei:
                {
                    //"装备"
                    return new string[] { english ? "equipment" : "装备" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_jineng:
                {
                    //"技能"
                    return new string[] { english ? "skill" : "技能" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_chat:
                {
                    //"聊天"
                    return new string[] { english ? "chat" : "聊天" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_haoyou:
                {
                    //"好友"
                    return new string[] { english ? "friend" : "好友" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_team:
                {
                    //"队伍"
                    return new string[] { english ? "team" : "队伍" };
                }

            case MapDataClientCmd.eFuncOpen.ePlatForm_bangpai:
                {
                    //"帮派"
                    return new string[] { english ? "gang" : "帮派" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_richeng:
                {
                    //"日程"
                    return new string[] { english ? "schedule" : "日程" };
                }

            case MapDataClientCmd.eFuncOpen.ePlatForm_shangcheng:
                {
                    //shangcheng
                    return new string[] { english ? "shop" : "商城" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_dailycopy:
                {
                    //"悬赏任务"
                    return new string[] { english ? "Secret Exploration task" : "悬赏任务" };
                }

            case MapDataClientCmd.eFuncOpen.ePlatForm_keju:
                {
                    //"科举答题"
                    return new string[] { english ? "examination answering" : "科举答题" };
                }

            case MapDataClientCmd.eFuncOpen.ePlatForm_xiayi:
                {
                    //"侠义任务"
                    return new string[] { english ? "Chivalrous task" : "侠义任务" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_shengchan:
                {
                    //"生产技能"
                    return new string[] { english ? "production making" : "生产技能" };
                }

            case MapDataClientCmd.eFuncOpen.ePlatForm_suoyaota:
                {
                    //"锁妖塔"
                    return new string[] { english ? "demon pagoda" : "锁妖塔" };
                }

            case MapDataClientCmd.eFuncOpen.ePlatForm_paihang:
                {
                    //"排行榜"
                    return new string[] { english ? "rank lists" : "排行榜" };
                }

            // Three names for one unlock. This matches HandleFuncGuid, which also speaks two
            // separate hints for this feature.
            case MapDataClientCmd.eFuncOpen.ePlatForm_3v3:
                {
                    //"3v3"
                    return new string[] {
                        english ? "Battle Valley" : "决战之谷",
                        english ? "The end of martial" : "武者之巅",
                        english ? "Experience task" : "历练任务"};
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_5v5:
                {
                    //"5v5"
                    return new string[] {
                        english ? "The altar of strife" : "纷争圣坛",
                        english ? "The war fortress" : "战争要塞" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_fly:
                {
                    //"飞行"
                    return new string[] { english ? "flying" : "飞行" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_zhanling:
                {
                    //"战灵"
                    return new string[] { english ? "war spirit" : "战灵" };
                }
                case MapDataClientCmd.eFuncOpen.ePlatForm_weekcopy:
                {
                    // Three features share this unlock level. Their order matters because
                    // OnNewFuncTip attaches the follow-up hints only to the last name spoken.
                    return new string[]{ 
                        english? "weekly copy" : "昆仑试练任务",
                        english? "Alive-Dead Land" : "生死境",
                        english? "Acupoint" : "穴位",
                    };
                }
                case MapDataClientCmd.eFuncOpen.ePlatForm_dragon:
                {
                    //"龙魂"
                    return new string[] { english ? "dragon spirit" : "龙魂" };
                }
             // The values from here down have names but no case in HandleFuncGuid. They are
             // announced by name only, with no guide or hint afterwards.
             case MapDataClientCmd.eFuncOpen.ePlatForm_pet:
                {
                    //"宠物"
                    return new string[] { english ? "pet" : "宠物" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_jingMai:
                {
                    //"经脉"
                    return new string[] { english ? "Meridians" : "经脉" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_bagua:
                {
                    //"卦象"
                    return new string[] { english ? "Eight Divination" : "卦象" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_weishi:
                {
                    //"威势"
                    return new string[] { english ? "Sect Power" : "威势" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_shengxiao:
                {
                    //"生肖"
                    return new string[] { english ? "Chinese Zodiac" : "生肖" };
                }
            case MapDataClientCmd.eFuncOpen.ePlatForm_shenjing:
                {
                    //"神境"
                    return new string[] { english ? "Meditation State" : "神境" };
                }

            // Any value with no display name, including levels with no feature, returns null.
            default:
                return null;
        }
    }

    public void OnReName(MapDataClientCmd.stRoleRenameClientCmd cmd)
    {
        // Dispatches on the server's result code. A ret value not listed below is ignored with no
        // message.
        switch ((MapDataClientCmd.eRenameRet)cmd.ret)
        {
            case MapDataClientCmd.eRenameRet.eRenameRet_ok:
                {
                    // When action equals 1, the renamed user can be this player or someone else.
                    // Any other action value takes the else branch below and is treated as a
                    // rename of something owned by this player.
                    if (cmd.action == 1)
                    {
                        // The local player's own rename updates the name held by RoleController,
                        // then announces success and plays the item's use sound.
                        if (cmd.userId == this.RoleInfo.dwUserID)
                        {
                            RoleController.GetInstance.name = cmd.strUserName;
                            GlobalBehaviour.GetInstance.PlayMsgTts("使用成功", "Use success");
                            // Item row 7431 supplies the sound. A missing row or a sound id of 0
                            // just skips the audio; the success message has already been spoken.
                            ObjectBase objectBase = CTableManagerSys.GetObjectBase(7431);
                            if (objectBase != null)
                            {
                                if (objectBase.dwAtkSound > 0u)
                                {
                                    // The sound id becomes a resource path, so an id of 12 gives
                                    // "Sound/UseProp/12".
                                    string path = "Sound/UseProp/" + objectBase.dwAtkSound.ToString();
                                    AudioManager.GetInstance.PlayAudio(path, AudioManager.AudioType.twonormal);
                                }
                            }
                        }
                        else
                        {
                            // Another user's rename only patches local caches that already hold
                            // that user. Someone who is neither a friend nor in the player's guild
                            // is ignored.
                            if (mFriendRelation.ContainsKey(cmd.userId))
                            {
                                mFriendRelation[cmd.userId].name = cmd.strUserName;
                            }
                            // HaveMyUnion is checked before FindMember, so member lookup only runs
                            // when the player belongs to a guild.
                            if (HaveMyUnion())
                            {
                                var member = FindMember(cmd.userId);
                                if (member != null)
                                    member.memberName = cmd.strUserName;
                            }
                        }
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("使用成功", "Use success");
                        // Same announce-and-sound sequence, but with item row 7451 as the sound
                        // source.
                        ObjectBase objectBase = CTableManagerSys.GetObjectBase(7451u);
                        if (objectBase != null)
                        {
                            if (objectBase.dwAtkSound > 0u)
                            {
                                string path = "Sound/UseProp/" + objectBase.dwAtkSound.ToString();
                                AudioManager.GetInstance.PlayAudio(path, AudioManager.AudioType.twonormal);
                            }
                        }
                        // Action 3 also stores the new name in swornName. Other non-1 actions only
                        // get the announcement and sound.
                        if (cmd.action == 3)
                        {
                            swornName = cmd.strUserName;
                        }
                    }
                }
                break;
            // Each failure code speaks a common text looked up by id. No state is changed in these
            // cases.
            case MapDataClientCmd.eRenameRet.eRenameRet_exist:
                GlobalBehaviour.GetInstance.PlayMsgTts(CUtility.GetCommon(26100));
                break;
            case MapDataClientCmd.eRenameRet.eRenameRet_money:
                GlobalBehaviour.GetInstance.PlayMsgTts(CUtility.GetCommon(10040));
                break;
            case MapDataClientCmd.eRenameRet.eRenameRet_invalid:
                GlobalBehaviour.GetInstance.PlayMsgTts(CUtility.GetCommon(26101));
                break;
        }

    }

    /// <summary>
    /// Built lazily on first read and then cached. Later changes to the CardBase table do not
    /// resize it.
    /// </summary>
    public bool[] FriendSearch
    {
        get
        {
            if (this.friendSearch == null)
            {
                // The length is the CardBase row count halved with integer division, plus one. For
                // example, 10 rows give 6 slots and 7 rows give 4; an empty table gives a single
                // slot.
                int num = CTableManagerSys.GetInstance.GetTable<CardBase>().Count / 2;
                this.friendSearch = new bool[num + 1];
                // Slot 0 starts as true and every other slot starts as false.
                this.friendSearch[0] = true;
                for (int i = 1; i < this.friendSearch.Length; i++)
                {
                    this.friendSearch[i] = false;
                }
            }
            return this.friendSearch;
        }
    }

    /// <summary>
    /// Returns the friend remark in place of the name when one exists, and otherwise the name
    /// unchanged. A nonzero userID looks up by id. A userID of 0 falls back to matching by name,
    /// which returns the first friend with that name and a non-blank remark. This overload only
    /// reads dictRelationRemark with ContainsKey, so unlike the single-argument overload it never
    /// adds entries.
    /// </summary>
    internal static string GetRelationRemark(uint userID, string userName)
    {
        if (0 < userID)
        {
            // Non-friends always get their plain name, even if a remark entry is stored for them.
            if (!GlobalData.GetInstance.IsRelation(userID, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
            {
                return userName;
            }
            else if (GlobalData.dictRelationRemark.ContainsKey(userID) && !string.IsNullOrWhiteSpace(GlobalData.dictRelationRemark[userID].remark))
            {
                return GlobalData.dictRelationRemark[userID].remark;
            }
            else
            {
                return userName;
            }
        }
        else
        {
            // With no id, friendship is checked by name, and mFriendRelation must then be scanned
            // to find the id that keys the remark table.
            if (!GlobalData.GetInstance.IsRelation(userName, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
            {
                return userName;
            }
            else
            {
                foreach (var item in GlobalData.GetInstance.mFriendRelation)
                {
                    // The name must match exactly, and a blank or whitespace remark is skipped so
                    // the scan can continue to another friend with the same name.
                    if (item.Value.name == userName && GlobalData.dictRelationRemark.ContainsKey(item.Key) && !string.IsNullOrWhiteSpace(GlobalData.dictRelationRemark[item.Key].remark))
                    {
                        return GlobalData.dictRelationRemark[item.Key].remark;
                    }
                }
            }
        }
        return userName;
    }

    internal static string GetRelationRemark(uint idUser)
    {
        // This goes through GetRelationConfig, so asking about an unknown id adds an empty
        // RelationConfig to the shared table as a side effect.
        return GetRelationConfig(idUser).remark;
    }

    /// <summary>
    /// Returns the stored config for the id, inserting a newly constructed one first if the id is
    /// absent. Callers can therefore write to the result straight away, and the change persists in
    /// dictRelationRemark.
    /// </summary>
    internal static RelationConfig GetRelationConfig(uint idUser)
    {
        if (!GlobalData.dictRelationRemark.ContainsKey(idUser))
        {
            GlobalData.dictRelationRemark.Add(idUser, new RelationConfig());
        }
        return GlobalData.dictRelationRemark[idUser];
    }

    /// <summary>
    /// Creates the entry if needed and overwrites only the remark; specialAttention in an existing
    /// entry is left as it was.
    /// </summary>
    internal static void SetRelationRemark(uint idUser, string str)
    {
        RelationConfig relationRemark = GetRelationConfig(idUser);
        relationRemark.remark = str;
    }

    /// <summary>
    /// Replaces the whole remark table with the server's list rather than merging into it.
    /// </summary>
    internal static void recvRelationRemark(List<Relation> list)
    {
        // Clearing first drops ids that are no longer in the list, so stale remarks from an
        // earlier sync do not survive.
        GlobalData.dictRelationRemark.Clear();
        foreach (var item in list)
        {
            // If the list holds the same id twice, both items resolve to the same config and the
            // later item's values win.
            var config = GetRelationConfig((uint)item.id);
            config.remark = item.remark;
            // Any positive special_attention value becomes true, and 0 becomes false.
            config.specialAttention = 0 < item.special_attention;
        }
    }
}
