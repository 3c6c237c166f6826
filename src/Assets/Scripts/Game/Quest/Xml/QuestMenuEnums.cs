/// <summary>
/// 任务/NPC对话菜单项类型（quests.xml 里的菜单节点）
/// </summary>
public enum QMenuEnum
{
    eClientText = 0,        // 客户端文本
    eClientOptionText,      // 客户端选项文本
    eOpenWindow,            // 打开窗口
    ePlayAudio,             // 播放音频
    eClientqe,              // 客户端任务事件
    eServerqe,              // 服务器任务事件
    eStory,                 // 剧情
    eRelate,                // 关联菜单
    eQuitCopy,              // 退出副本
    eUnionBuild,            // 帮派建筑
    eMakeSelect,            // 选择框
    eTtsTip,                // 语音提示
    eNewCmd,                // 新指令
    eCopyDesc,              // 副本说明
    ePiPeiNum,              // 匹配人数
    eHome,                  // 家园
    eMenuMax,
}

/// <summary>
/// 菜单前置条件的检测类型（XML 中按名字解析，存为 byte）
/// </summary>
public enum QCheckType
{
    eLevel = 0,     // 检测等级
    XianBi,         // 检测仙币
    XianShi,        // 检测仙石
    eUserVar,       // 检测玩家（person）变量
    eHasQuest,      // 检测角色是否已领取任务
    eState,         // 检测角色是否接了指定任务
    eTeam,          // 检测玩家组队状态
    eItemNum,       // 检测玩家背包中物品数量
    eSexMale,       // 检测玩家性别为男性
    eUnionPos,      // 检测玩家是工会中的哪种职位
    eUnionLv,       // 检测玩家工会建筑的具体等级
    eUnionFund,     // 检测玩家工会资金是否做建设足够
    eVIP,           // 检测玩家是VIP几或者在双倍状态
    ePlatWin,       // 检测玩家进入的游戏平台
    eServerId,      // 检测玩家是哪一个服务器区
    eSpActive,      // 玩家是否参加某节日活动
    eArti,          // 神器相关
}

/// <summary>
/// 菜单前置条件的比较方式（XML 中按名字解析，存为 byte）
/// </summary>
public enum QCheckOp
{
    Great = 0,  // 大于
    Lower,      // 小于
    Equal,      // 等于
    NoEqual,    // 不等于
    Between,    // 区间
    True,       // 命题“真”（非0即是）
    False,      // 命题“假”（0）
    In,         // 字段有交集
}
