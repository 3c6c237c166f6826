/*
 * Declares the state shared by the parts of the partial RoleController class. The nested enums
 * cover movement mode, selection type and buff specials, next to tuning constants and per-role
 * lists and flags. Several fields use a sentinel for "none": an x of 0 for the final destination,
 * negativeInfinity for the hang-up point, and 99 or more for the next skill slot. The other parts
 * of the class read and change these fields directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色控制：各部分共用的状态
/// </summary>
public partial class RoleController : FightRole
{
    /// <summary>
    /// 移动状态（数值加一即发给服务器的移动类型：1陆地 2飞行 3水中）
    /// </summary>
    public enum MoveStateEnum
    {
        /// <summary>
        /// The server's move type is this value plus one, so Land sends 1, Fly 2 and Swim 3.
        /// </summary>
        Land = 0,               //陆地
        Fly = 1,                //飞行
        Swim = 2,               //游泳
        /// <summary>
        /// The old names share value 0 with Land, so a switch on this enum can't use them as
        /// separate case labels.
        /// </summary>
        None = Land,            //地面（旧名）
        Running = Land,         //地面行走（旧名）
        MOVE_STATE_STAND = Land,//地面站立（旧名）
    }

    /// <summary>
    /// R键选中目标的类型
    /// </summary>
    public enum SelectType
    {
        /// <summary>
        /// Null is the default value 0, meaning nothing is selected.
        /// </summary>
        Null,
        Player,
        Monster,
    }

    /// <summary>
    /// 状态的特殊类型（BuffBase.bySpecial）
    /// </summary>
    public enum EBufSpc
    {
        BufSpc_NotUseSkill = 4,     //冰冻
    }

    /// <summary>
    /// 帮派职位
    /// </summary>
    static class emUnionPos
    {
        /// <summary>副帮主</summary>
        public const enumPosType VicePresident = enumPosType.ePosTypePremier;
    }

    /// <summary>技能飞行物的速度</summary>
    const float FLY_SPEED = 30f;

    /// <summary>转向速度（度/秒）</summary>
    float turnSpeed = 720f;

    /// <summary>射线起点相对角色脚下的抬高</summary>
    Vector3 raySourceUp = Vector3.up;

    /// <summary>自动寻路的目的地</summary>
    Vector3 pathDesti;

    /// <summary>寻路最终目的地 x,y,z（x为0表示没有）</summary>
    float[] finalDest = new float[3];

    /// <summary>正在等待执行的转向</summary>
    List<IEnumerator> turnTask = new List<IEnumerator>();

    /// <summary>状态是否允许移动、转向</summary>
    bool moveEnableFromBuff = true;
    /// <summary>
    /// Both flags start true, so a role with no limiting buff can move and turn.
    /// </summary>
    bool turnEnableFromBuff = true;

    /// <summary>主角身上的状态</summary>
    List<ItemClientCmd.State> buffList = new List<ItemClientCmd.State>();

    /// <summary>当前目标身上的状态</summary>
    List<ItemClientCmd.State> targetBuffList = new List<ItemClientCmd.State>();

    /// <summary>所在的区域，按优先级排序</summary>
    internal List<Region> regionList = new List<Region>();

    /// <summary>所在的水域，最近进入的在前</summary>
    List<Collider> waterList = new List<Collider>();

    /// <summary>脚步声序号</summary>
    int stepId = 1;

    /// <summary>列表：大类（0导航任务 1周围 2聊天 3私聊）下各自的小类</summary>
    byte[] curListType = new byte[3];
    /// <summary>每个大类的最大小类</summary>
    byte[] largeTypeMax = new byte[] { 1, 4, 6 };
    /// <summary>回车选择列表项(大类 4 为不在列表中，回车由界面菜单处理，见 ResetListLargeType)</summary>
    public bool IsInList { get { return curListLargeType != 4; } }

    /// <summary>导航位、快捷消息的序号读法</summary>
    string[] navOrder = new string[] { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十", "十一", "十二", "十三", "十四", "十五", "十六", "十七", "十八", "十九", "二十" };
    /// <summary>
    /// Read with the same index as navOrder, so both arrays need matching entries; indexes past 19
    /// have no reading.
    /// </summary>
    string[] navOrderEN = new string[] { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen", "Twenty" };

    /// <summary>是否跟随队长</summary>
    public bool IsFollow;

    /// <summary>队伍目标</summary>
    public ushort TeamType = 1;

    /// <summary>挂机的中心点，negativeInfinity 表示未挂机</summary>
    Vector3 hangUpDest = Vector3.negativeInfinity;

    /// <summary>下一个要使用的技能位，大于等于99表示没有</summary>
    byte nextUseSkillIndex = 100;

    /// <summary>本次进入地图后攻击过自己的玩家</summary>
    List<uint> atkSelfPlayerList = new List<uint>();

    /// <summary>发送坐标用的命令</summary>
    UserMagicClientCmd.stUserMoveMoveClientCmd movecmd = new UserMagicClientCmd.stUserMoveMoveClientCmd();

    /// <summary>自动吃药：丹药、药丸</summary>
    List<ItemClientCmd.stClientObject> danList = new List<ItemClientCmd.stClientObject>();
    List<ItemClientCmd.stClientObject> wanList = new List<ItemClientCmd.stClientObject>();

    /// <summary>京城（地图10）的传送NPC</summary>
    uint[] teleportNpc = new uint[] { 1636u };

    float _moveSpeed;
    byte _moveDir = 255;
    bool movingEnd;
}
