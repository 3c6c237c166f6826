/*
 * Builds the main lobby of a table card game as nested, spoken, two-language menus, and sends
 * commands to the server when entries are chosen. Init asks the server for unlocked heroes and
 * then builds every menu: quick join, room creation, room list, hero viewing, hero recruiting,
 * card and rule listings, key help and purchases. Server replies come back through OnGetRoomList,
 * OnGetUnlockedHeroList and OnUnlockHero. These fill or update joinGameMenu, viewHeroMenu and
 * unlockedHeroList, so Init must have run before any of them is called. Mode indexes into the two
 * name arrays are shared by the quick-join bitmask, the create-room request and the room list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using System;

public class CardKillMain : UIBase {

  /// <summary>
  /// The index is the mode number. It gives the bit position in the quick-join mask, the low 16
  /// bits of the create request, and the room.mode lookup in OnGetRoomList. For indexes 0 to 6, the
  /// player count is the index plus 2.
  /// </summary>
  public static string[] gameModeNames = {
    "2人场(1叛)", "3人场(1叛1内)", "4人场(2叛1内)", "5人场(1士2叛1内)", "6人场(1士3叛1内)", "7人场(2士3叛1内)", "8人场(2士4叛1内)",
    "倩影摄魂(1v3)"
  };

  /// <summary>
  /// Must keep the same length and order as gameModeNames, because both arrays are read with the
  /// same index.
  /// </summary>
  public static string[] gameModeEnNames = {
    "2 players game (1 rebel)", "3 players game (1 rebel 1 traitor)", "4 players game (2 rebel 1 traitor)", "5 players game (1 loyaler 2 rebel 1 traitor)", "6 players game (1 loyaler 3 rebel 1 traitor)", "7 players game (2 loyaler 3 rebel 1 traitor)", "8 players game (2 loyaler 4 rebel 1 traitor)",
    "Soul challenge (1 v 3)"
  };

  /// <summary>
  /// Emptied and refilled with one entry per room each time OnGetRoomList runs.
  /// </summary>
  Menu joinGameMenu;
  /// <summary>
  /// Its menuList stays null until OnGetUnlockedHeroList adds entries. The click handler uses that
  /// null check to decide between sending a request and just jumping.
  /// </summary>
  Menu viewHeroMenu;
  /// <summary>
  /// Null until the server's hero reply arrives. OnUnlockHero checks for that before appending, and
  /// the hero entries read this field each time they are focused.
  /// </summary>
  List<ushort> unlockedHeroList;
  /// <summary>
  /// Written only by the password prompt in JoinRoomReq. ushort.TryParse sets it to 0 when the text
  /// does not parse.
  /// </summary>
  public static ushort password;

    /// <summary>
    /// 记录一位用户，今天5人局的游戏开始次数
    /// </summary>
    internal static int today_more_then_5_players_game_start_count = 0;

    /// <summary>
    /// 记录一位用户，今天5人局的游戏胜利次数
    /// </summary>
    internal static int today_more_then_5_players_game_win_count = 0;

    /// <summary>
    /// Only sets the inherited order field; all menus are built later in Init.
    /// </summary>
    public CardKillMain() {
    order = 1;
  }

  /// <summary>
  /// Creates the root entries in display order and finishes with FocusCurMenu. Most handlers only
  /// validate input and send a command; the results arrive through the callbacks further down.
  /// </summary>
  protected override void Init() {
    NetClient.ClientSendCommand(new CardKillClientCmd.stOp { type = 2 }); //主动获取解锁的英雄
    {
      var quickJoinMenu = CreateMenu("快速加入", "Quickly join");
      var checkMenu = CreateMenu("确定加入", "Confirm to join", quickJoinMenu);
      // Bit i set means mode i is preselected. For example, a stored 5 (binary 101) turns on the
      // 2-player and 4-player toggles.
      var originalValue = GamePrefs.LegendQuickJoin;
      // The confirm entry is created before the toggles, so the click handler below reads toggle i
      // at menuList[i + 1].
      for (byte i = 0; i < gameModeNames.Length; i++) //选择模式菜单
        CreateMenuToggle(gameModeNames[i], gameModeEnNames[i], null, quickJoinMenu, onvaluechange: null, defaultOn: (originalValue & (1 << i)) != 0);
      // Rebuilds the mask from the toggle states, saves it and sends it with op type 3. For
      // example, toggles 3 and 5 on give 8 | 32 = 40.
      checkMenu.onclick = () => {
        int value = 0;
        for (byte i = 0; i < gameModeNames.Length; i++)
          if ((quickJoinMenu.menuList[i + 1] as MenuToggle).isOn) {
            value |= (1 << i);
          }
        GamePrefs.LegendQuickJoin = value;
        NetClient.ClientSendCommand(new CardKillClientCmd.stOp { type = 3, uint32_0 = (uint)value });
      };
    }
    Menu openMenu = CreateMenu("创建游戏", "Create game");
    {
      // Shared by the selector's onfocus and every mode entry's onclick, so the last pick survives
      // until it is sent. It starts at 0, the first mode.
      byte mode = 0;
      Menu selectModeMenu = CreateMenu(null, null, openMenu);
      // The mode entries are its children in index order, so menuList[mode] is the entry for the
      // chosen mode.
      selectModeMenu.onfocus = () => {
        GlobalBehaviour.GetInstance.PlayTts("当前为" + selectModeMenu.menuList[mode].name + "，点击切换", "Mode: " + selectModeMenu.menuList[mode].name + ", click to switch");

      };
      for (byte i = 0; i < gameModeNames.Length; i++) {//选择模式菜单
        // The for-loop variable is one variable shared by all closures and ends at 8. Without this
        // per-iteration copy, every entry would set mode to 8.
        byte idx = i;
        CreateMenu(gameModeNames[i], gameModeEnNames[idx], selectModeMenu).onclick = () => {
          mode = idx;
          // Returning focus to the selector fires its onfocus, which speaks the newly chosen mode.
          JumpMenu(selectModeMenu, isFocus: true);
        };
      }

      // The field accepts at most 2 characters and is prefilled with the stored timeout.
      var input = CreateMenuInputField("操作超时（10到60秒）", "Operation time out (10 to 60 seconds)", openMenu, 2, InputField.ContentType.IntegerNumber, GamePrefs.LegendTimeout.Value.ToString());
      var pwd = CreateMenuInputField("房间密码（1到4位数字，可为空）", "Room password (1 to 4 digits)", openMenu, 4, InputField.ContentType.IntegerNumber, defaultText: GamePrefs.LegendPassword);
      CreateMenuButton("确认创建", "OK to create game", openMenu, () => {//确认创建
        uint value;
        // A failed parse leaves value at 0, so empty or non-numeric text is rejected by the same
        // 10 to 60 range check.
        uint.TryParse(input.text, out value);
        if (value < 10 || value > 60) {//超时参数
          GlobalBehaviour.GetInstance.PlayTts("请输入合理的操作超时秒数", "Please enter a reasonable number of operation timeout seconds");
          return;
        }
        // This local hides the static field. An empty field keeps 0xffff, while a non-empty text
        // that fails to parse leaves 0.
        ushort password = 0xffff; //密码
        if (!string.IsNullOrEmpty(pwd.text)) {
          ushort.TryParse(pwd.text, out password);
        }
        // Preferences are saved only after the timeout has passed validation.
        GamePrefs.LegendTimeout.Value = (byte)value;
        GamePrefs.LegendPassword = pwd.text;
        //消息格式(高16位为密码，低16位为房间模式) timeout(秒)
        NetClient.ClientSendCommand(new CardKillClientCmd.stOp { type = 1, uint32_0 = (uint)(mode | (password << 16)), uint32_1 = value });
      });
    }
    joinGameMenu = CreateMenu("加入游戏", "Join game");
    // Every click asks for a fresh list; the reply rebuilds this menu in OnGetRoomList.
    joinGameMenu.onclick = () => {
      NetClient.ClientSendCommand(new CardKillClientCmd.stRoomList { });
    };
    viewHeroMenu = CreateMenu("查看英雄", "View heroes");
    // The first click sends the request and the reply builds the children. Later clicks find
    // menuList set and jump straight to the header entry.
    viewHeroMenu.onclick = () => {
      if (viewHeroMenu.menuList == null) {
        NetClient.ClientSendCommand(new CardKillClientCmd.stHeroList { });
      } else
        JumpMenu(viewHeroMenu.menuList[0], isFocus: true);
    };
    // Offers two ways to pay, each behind a confirmation. Both send the same recruit command, and
    // dwTili selects the payment: 1 for the item, 2 for the currency. The costs of 35 items or 350
    // currency appear both in the text and in the local checks.
    CreateMenu("招募英雄", "Unlock hero").onclick = () => {
      const int TEMP_ITEM_ID = 6171;//"招募令"
      const uint LEGEND_ITEM_ID = 6170;//"英雄帖"
      string tempItemName = CTableManagerSys.GetObjectBase(TEMP_ITEM_ID).strName,
        itemName = CTableManagerSys.GetObjectBase(LEGEND_ITEM_ID).strName;
      // This count is read once, when the dialog opens. The confirm check below compares against
      // this snapshot, not a fresh count.
      var itemTotalNum = GlobalData.GetInstance.GetItemNum(LEGEND_ITEM_ID); //英雄帖数量
      MakeSelect menu = CreateMakeSelect($"招募英雄将从除初始10个免费英雄外的其他所有英雄中随机招募1个，如招募到已经招募过的英雄，则获得{35}个{tempItemName}。" +
        $"每次招募需要{35}个{itemName}或{350}仙石，你拥有{itemTotalNum}个{itemName}和{GlobalData.GetInstance.XianShi}仙石，请选择招募方式",
        $"Unlocking hero will randomly unlock 1 hero from all heroes except the initial 10 free heroes. If you recruit a hero who has unlocked, you will get {35} {tempItemName}. " +
        $"{35} {itemName} or {350} Diamonds are required for each recruitment. You have {itemTotalNum} {itemName} and {GlobalData.GetInstance.XianShi} Diamonds. Please choose a way to unlock hero.", 1, false, false);
      menu.AddOption(itemName + "招募", itemName + " to unlock", () => {

        CreateMakeSure("你确定要使用35个" + itemName + "招募一次吗", "Are you sure to use 35 " + itemName + " to unlock a hero", () => {
          // When SetCancelSafe returns true, the action stops before any balance check or send.
          if (GlobalData.GetInstance.SetCancelSafe()) return;
          if (itemTotalNum < 35) {
            GlobalBehaviour.GetInstance.PlayTts(itemName + "不足", "Insufficient " + itemName);
            return;
          }
          NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd { type = MapDataClientCmd.stSetTiliDataClientCmd.SetType.RECRUIT_HERO, dwTili = 1 });

        });
      });
      menu.AddOption("仙石招募", "Diamonds to unlock", () => {

        CreateMakeSure("你确定要使用350仙石招募一次吗", "Are you sure to use 350 Diamonds to unlock a hero", () => {
          if (GlobalData.GetInstance.SetCancelSafe()) return;
          if (GlobalData.GetInstance.XianShi < 350) {
            GlobalBehaviour.GetInstance.PlayTts("仙石不足", "Insufficient Diamonds");
            return;
          }
          NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd { type = MapDataClientCmd.stSetTiliDataClientCmd.SetType.RECRUIT_HERO, dwTili = 2 });

        });
      });
    };

    {
      Menu viewCardMenu = CreateMenu("查看卡牌", "View cards");
      // Each card type gets one entry of name, category text and description. A null category from
      // GetCardTypeStr is printed as empty text by string.Format.
      var cardTypes = CTableManagerSys.GetInstance.GetTable<KillCardTypeBase>().mItemList;
      for (int i = 0; i < cardTypes.Count; i++) {
        var cardType = cardTypes[(int)i];
        CreateMenu(string.Format("{0}，{1}，{2}", cardType.name, GetCardTypeStr(cardType), cardType.des), string.Format("{0}, {1}, {2}", cardType.name, GetCardTypeStr(cardType), cardType.des), viewCardMenu);
      }
    }

    // The rule and help entries below have no click handlers; they exist only to be read out.
    Menu viewRuleMenu = CreateMenu("查看玩法", "View rules");
    CreateMenu("迷梦传说是一个桌面卡牌游戏，每局游戏可以由2到8人进行，可自由创建或加入游戏房间。",
      "Dreamland legend is a desktop card game. Each game can be played by 2 to 8 players. You can freely create or join a game room.", viewRuleMenu);
    CreateMenu("游戏开始后会为所有玩家分配身份，身份有盟主、死士、叛徒、内奸，其中盟主的身份是所有人都知道的，其余身份则只有自己知道。",
      "After the start of the game, all players will be assigned identities, including leader, loyaler, rebel and traitor. Among them, the identity of leader is known to all, and the rest is known only to themselves.", viewRuleMenu);
    CreateMenu("盟主和死士杀死所有其他身份的玩家可获得胜利，叛徒需要杀死盟主获得胜利，内奸则需要杀死除盟主外的所有玩家，最后再杀死盟主获得胜利。",
      "The leader and the loyaler kill all players with other identities to win. The rebel needs to kill the leader to win. The traitor needs to kill all players except the leader, and finally kill the leader to win.",
      viewRuleMenu);
    CreateMenu("身份分配完成后盟主先选择英雄，其他玩家获知盟主选择的英雄后（2人局除外）再选择自己的英雄。每个玩家初始有两个候选英雄，每招募15个英雄（不含初始免费的10个英雄），可额外增加一个候选英雄。",
      null, viewRuleMenu);
    CreateMenu("所有玩家选择完英雄后游戏正式开始，所有玩家从牌堆中各摸4张手牌，由盟主的回合开始，逆时针依次行动。",
      "After all players choose heroes, the game officially begins. All players draw 4 cards from the draw cards pile, start from the turn of the leader, and act counterclockwise in turn.",
      viewRuleMenu);
    CreateMenu("每个玩家的回合分为准备阶段、判定阶段、摸牌阶段、出牌阶段、弃牌阶段、结束阶段。",
      "Each player's turn is divided into preparation phase, judging phase, drawing phase, playing phase, discarding phase and end phase.",
      viewRuleMenu);
    CreateMenu("准备阶段：即将开始玩家的回合。", "Preparation phase: The player's turn is about to begin.", viewRuleMenu);
    CreateMenu("判定阶段：如玩家的判定区有延时类法术牌，在此时进行判定，展示牌堆顶的一张牌作为判定牌，根据判定牌决定延时法术牌是否生效。",
      "Judging phase: If there are delay magic cards in the player's judgment area, make a judgment at this time, show a card on the top of the draing cards pile as the judgment card, " +
      "and determine whether the delay magic card takes effect according to the judgment card.", viewRuleMenu);
    CreateMenu("摸牌阶段：玩家从牌堆顶摸两张牌放手里。", "Drawing phase: The player draws two cards from the top of the drawing cards pile and put them in its hands.", viewRuleMenu);
    CreateMenu("出牌阶段：玩家可在此时主动使用自己手里的卡牌，或发动某些技能。", "Playing phase: At this phase, the player can actively use its cards or launch some skills.", viewRuleMenu);
    CreateMenu("弃牌阶段：玩家出完牌后主动结束出牌阶段进入弃牌阶段，此时如手牌数量超过自己的生命值，则需要选择丢弃超过的部分。",
      "Discarding phase: After the player finishes playing cards, he actively ends the playing phase and enters the discarding phase. At this phase, " +
      "if the number of cards in its hands exceeds its HP value, he needs to choose some hand cards to discard.", viewRuleMenu);
    CreateMenu("结束阶段：玩家的回合结束，即将轮到下一个玩家的回合。", "End phase: The player's turn is over, and it's about to turn to the next player's turn.", viewRuleMenu);
    CreateMenu("每个玩家都有自己的卡牌区域。拿在手里的称为手牌区，只有自己能看到。", "Each player has its own card area. What you hold in your hand is called the hand cards area, which only you can see.", viewRuleMenu);
    CreateMenu("使用装备牌可以将装备牌放在自己的装备区，所有玩家都能看到，放在装备区的装备牌才能发动装备的效果。装备区分为武器、防具、进攻坐骑、防御坐骑，每个装备部位只能装备一张装备牌。",
      "Using the equipment card, you can put the equipment card in your own equipment area, which can be seen by all players. " +
      "The equipment card placed in the equipment area can start the effect of equipment. Equipment is divided into weapon, armor, offensive mount and defensive mount. " +
      "Each equipment part can only be equipped with one equipment card.", viewRuleMenu);
    CreateMenu("对一个目标使用延时类法术牌可以将法术牌放在目标的判定区，所有玩家都能看到。轮到目标下一次的判定阶段时进行判定生效。",
      "Using a delay magic card on a target can put the magic card in the judgment area of the target, which can be seen by all players. " +
      "The magic card need to be judged whether taking effect when it is the target's next judging phase.", viewRuleMenu);
    CreateMenu("每个玩家选择英雄后都拥有对应的生命值，5人或以上对局中盟主额外获得1点生命。生命为0后即进入濒死状态，所有玩家都可对濒死玩家施救，如都没有施救，则玩家阵亡。",
      "Each player has the corresponding HP value after selecting a hero. The leader in the game with 5 or more players will gain 1 additional HP. " +
      "When the HP is 0, it will enter the near death state. All players can rescue the near death player. If there is no rescue, the player will die in the game.", viewRuleMenu);
    CreateMenu("对玩家使用攻类卡牌，如目标没有使用闪，则对其造成伤害，使其生命降低，通常一次出牌阶段只能出一张攻类卡牌。还可以通过其他卡牌或技能来对玩家造成伤害。",
      "Use Attack cards on players. If the target does not use Jink, it will cause damage and reduce his HP. Usually, only one Attack card can be played at a playing phase. You can also deal damage to players through other cards or skills.", viewRuleMenu);
    CreateMenu("玩家阵亡后会公布身份，任何玩家击杀叛徒会摸3张牌，盟主击杀死士则会丢弃所有牌。", "Players will announce their identity after being killed in the game. Any player will draw 3 cards when it killed rebel. Leader player will discard all cards when it killed loyaler.", viewRuleMenu);
    CreateMenu("更多规则可查看卡牌描述与英雄技能描述。", "For more rules, you can view the card description and hero skill description.", viewRuleMenu);
    CreateMenu("每日首次参与4人或以上的对局，奖励3个转运卡和50战场荣誉。每日首次获得4人或以上对局的胜利，奖励1个英雄帖和50战场荣誉。",
      "Three Lucky card and 50 Battle honor will be rewarded for participating in the game with 4 or more players for the first time every day. One Hero post and 50 Battle honor will be rewarded for winning the game with 4 or more players for the first time every day."
      , viewRuleMenu);
    {
      // Has no parent argument, so this submenu sits at the root beside the rules menu, not inside
      // it.
      Menu viewSoulMenu = CreateMenu("倩影摄魂", "Soul challenge");
      CreateMenu("倩影摄魂是一种特殊的1v3模式。游戏座位顺序为：聂小倩之魂、先锋、副将、大将。",
        "\"Soul challenge\" is a special 1v3 mode. The order of seats in the game is: Soul of Nie Xiaoqian, pioneer, deputy general and general.", viewSoulMenu);
      CreateMenu("游戏开始阶段为所有玩家发放初始手牌，数量分别为：先锋3张、副将4张、大将5张、聂小倩之魂8张。",
        "At the beginning of the game, all players will be issued with the initial hand cards, the number of which is: 3 for pioneer, 4 for deputy general, 5 for general and 8 for soul of Nie Xiaoqian.", viewSoulMenu);
      CreateMenu("游戏开始后第一阶段，按先锋、聂小倩之魂、副将、聂小倩之魂、大将、聂小倩之魂的顺序依次行动。",
        "In the first stage after the game starts, act in the order of pioneer, soul of Nie Xiaoqian, deputy general, soul of Nie Xiaoqian, senior general and soul of Nie Xiaoqian.", viewSoulMenu);
      CreateMenu("当聂小倩之魂生命为4点或更低时，聂小倩之魂进入魔化状态，战斗进入第二阶段。聂小倩之魂保留他当前拥有的牌，弃置判定区里的牌，移除锁心状态，生命回复至4点。当前玩家的回合即时终止（所有结算都终止），聂小倩之魂回合开始。此阶段，按聂小倩之魂、先锋、副将、大将的顺序依次行动。",
        "When the HP of Soul of Nie Xiaoqian is 4 points or less,  Soul of Nie Xiaoqian enters a Demonized state and the battle enters the second stage. " +
        "Soul of Nie Xiaoqian retains the cards she currently owns, discards the cards in the judgment area, removes the chained state, and restores HP to 4 points. " +
        "The current player's turn ends immediately (all settlement ends), and the turn of Soul of Nie Xiaoqian begins. At this stage, the order of Soul of Nie Xiaoqian, pioneer, deputy general and senior general will be followed.", viewSoulMenu);
      CreateMenu("联盟队伍任意成员阵亡，则该角色进入等待复活状态。",
        "If any member of the alliance team is killed, the character enters a state of waiting for resurrection.", viewSoulMenu);
      CreateMenu("聂小倩之魂行动后轮到先锋角色行动，则所有等待复活状态的角色减少一回合。若先锋正在等待复活，则由顺时针最靠近先锋的角色进行回合。等待复活阶段共6回合，每减少1回合时，等待复活角色回复一点生命，若生命回满则摸一张牌。",
        "After Nie Xiaoqian's soul action, it is the pioneer character's turn to act. All characters waiting for resurrection will be reduced by one round. If the pioneer is waiting for resurrection, the character closest to the pioneer clockwise will turn. " +
        "There are 6 rounds in the waiting for resurrection stage. When each round is reduced, the character waiting for resurrection recovers 1 HP. If the HP is full, draw a card.", viewSoulMenu);
      CreateMenu("等待复活6回合后，生命上限为4的角色生命回满、手牌两张，生命上限为3的角色生命回满、手牌三张，该角色重新进入游戏（复活回合不能行动，仅回到游戏中）。",
        "After waiting for 6 rounds of resurrection, the character with a HP limit of 4 has full HP and two cards in his hand, and the character with a HP limit of 3 has full HP and three cards in his hand. The character enters the game again (he cannot act in the resurrection round, but only returns to the game).", viewSoulMenu);
      CreateMenu("有联盟队伍成员阵亡时，其他联盟队伍成员可选择是否从牌堆摸一张牌。按照当前行动顺序依次询问。",
        "When a member of the alliance team dies in battle, other alliance team members can choose whether to draw a card. Ask in turn according to the current order of action.", viewSoulMenu);
      CreateMenu("所有武器牌都可以放弃装备并更换一张牌。",
        "All weapon cards can be discarded and replaced with another card.", viewSoulMenu);
      CreateMenu("联盟队伍全体被击杀，则聂小倩之魂胜利；聂小倩之魂被击杀，则联盟队伍胜利；牌堆第三次洗牌时游戏结束，双方和局。",
        "If all the alliance team members are killed, Soul of Nie Xiaoqian wins; If Soul of Nie Xiaoqian is killed, the alliance team wins; The game ends when the deck is shuffled for the third time, and both sides draw.", viewSoulMenu);
    }

    Menu viewOperationMenu = CreateMenu("查看操作", "View operations");
    CreateMenu("左右光标：切换自己的手牌", "Left and Right Arrow: Switch in my hand cards", viewOperationMenu);
    CreateMenu("上光标：选择当前手牌", "Up Arrow: Select current hand card", viewOperationMenu);
    CreateMenu("下光标：取消所有选择", "Down Arrow: Cancel all selected", viewOperationMenu);
    CreateMenu("Tab和Shift+Tab：切换自己的技能", "Tab and Shift + Tab: Switch in my skills", viewOperationMenu);
    CreateMenu("反撇号：选择当前技能", "BackQuote: Select current skill", viewOperationMenu);
    CreateMenu("数字1到4：查看自己的装备", "Number 1 to 4: View my equipments", viewOperationMenu);
    CreateMenu("Shift+数字1到4：选择自己的装备", "Shift + Number 1 to 4: Select my equipment", viewOperationMenu);
    CreateMenu("回车键：确定，查看聊天记录时翻译聊天消息", "Enter: Determine, Translate chat messages when viewing chat record", viewOperationMenu);
    CreateMenu("退格键：放弃", "Backspace: Give up", viewOperationMenu);
    CreateMenu("空格键：朗读当前提示", "Space: Speak current tips", viewOperationMenu);
    CreateMenu("S键：朗读牌堆信息", "S: Speak cards pile info", viewOperationMenu);
    CreateMenu("X、C、D、E、W、Q、A、Z键：查看玩家信息", "X/C/D/E/W/Q/A/Z: View the player's info", viewOperationMenu);
    CreateMenu("Shift+X、C、D、E、W、Q、A、Z键：选择玩家", "Shift + X/C/D/E/W/Q/A/Z: Select the player", viewOperationMenu);
    CreateMenu("Alt+X、C、D、E、W、Q、A、Z键：打开玩家详情", "Alt + X/C/D/E/W/Q/A/Z: Open the player's detailed info", viewOperationMenu);
    CreateMenu("T键：添加一个机器人", "T: Add a robot", viewOperationMenu);
    CreateMenu("F1：发送房间聊天消息", "F1: Send room chat message", viewOperationMenu);
    CreateMenu("行首行尾键：查看房间聊天记录", "Home and End: View room chat messages", viewOperationMenu);
    CreateMenu("上下翻页键：查看日志记录", "PageUp and PageDown: View game logs", viewOperationMenu);
    CreateMenu("Ctrl+退格键：暂时关闭房间界面", "Ctrl + Backspace: Temporarily close the room interface", viewOperationMenu);
    CreateMenu("Shift+退格键：离开或暂时离开房间", "Shift + Backspace: Leave or Leave temporarily from the room", viewOperationMenu);
    // A null parent places these buttons at the root, after all the submenus.
    CreateMenuButton("充值仙石", "Recharge diamonds", null, () => {
      GlobalBehaviour.GetInstance.LoadUI<RechargeLayer>();
    });
    CreateMenuButton("购买转运卡", "Buy Lucky card", null, () => {
      if (GlobalData.GetInstance.SetCancelSafe())
        return;
      string[] hint={"请输入购买数量", "取消购买", "Please enter the number of purchases", "Cancel the purchase"};
      // The input is limited to 4 characters, and the entered text goes to OnBuyClick.
      GlobalBehaviour.GetInstance.ShowInput(hint, OnBuyClick, 4, "", InputField.ContentType.Standard);
    });
    // Buys exactly one of item 6172 for a fixed 100 of currency kind 3. The balance is checked
    // locally first, and the buy command uses the same fields as OnBuyClick.
    CreateMenuButton("购买英雄令", "Buy Hero token", null, () => {
      const int LEGEND_ITEM_ID = 6172;//"英雄帖"
      ObjectBase item = CTableManagerSys.GetObjectBase(LEGEND_ITEM_ID);
      // Argument {2} is an empty string, so the text reads count, name, price and then
      // description.
      string buyHint = string.Format("购买{0}个{1}{2}需要花费{3}{4}，{5}，是否继续", 1,item.strName,"",100 ,CUtility.GetStrMoney(3),item.strDesc );
      string buyHintEn = string.Format("Do you want to spend {0} {1} perchasing {2} {3}{4}. {5}",
        100, CUtility.GetStrMoney(3), 1, item.strName, "", item.strDesc );
      MakeSelect buymenu = UIBase.CreateMakeSelect(buyHint,buyHintEn,1,false, false);
      buymenu.IsAutoSpeak = false;
      buymenu.AddOption("确定", "Yes, Go ahead",()=>{
        if (GlobalData.GetInstance.SetCancelSafe()) return;
        // The balance is read when the player confirms, not when the dialog opens.
        if (GlobalData.GetInstance.XianShi < 100) {
          string hint = CUtility.GetStrMoney(3) + CUtility.GetCommon(26432);
          GlobalBehaviour.GetInstance.PlayTts(hint, hint);
          return;
        }

        var dmsg = new ItemClientCmd.stBuyObjectNpcTradeUserCmd();
        dmsg.dwObjectID = LEGEND_ITEM_ID;
        dmsg.dwNum = 1;
        dmsg.itemLevel = 3; ;
        dmsg.shop = 1;
        dmsg.toUser = 0;
        NetClient.ClientSendCommand(dmsg);
        });
    });
    FocusCurMenu();
  }

  /// <summary>
  /// Parses the entered count, checks that it is between 1 and 9999, and prices item 6171 at 10
  /// each. For example, 25 costs 250. The confirm option then checks the balance and sends the buy
  /// command with dwNum set to the count.
  /// </summary>
  private void OnBuyClick(string text) {
    uint buyNum = 0;
    if (!uint.TryParse(text, out buyNum)) {
      GlobalBehaviour.GetInstance.PlayTts("请输入正确的数量信息", "Please enter the correct quantity information.");
      return;
    }
    // Rejects 0. Together with the 4-character input limit, this keeps 10 * buyNum at or below
    // 99990, well within uint range.
    if (buyNum < 1 || buyNum > 9999) {
      GlobalBehaviour.GetInstance.PlayTts("购买数量必须在1-9999之间", "Buying quantity must be between 1 and 9999");
      return;
    }
    const int TEMP_ITEM_ID = 6171;//"招募令"
    ObjectBase tempItem = CTableManagerSys.GetObjectBase(TEMP_ITEM_ID);
    // If the item is not in the table, nothing is shown or spoken.
    if(tempItem!=null) {
      string buyHint = string.Format("购买{0}个{1}{2}需要花费{3}{4}，{5}，是否继续", buyNum, tempItem.strName, "", 10* buyNum, CUtility.GetStrMoney(3), tempItem.strDesc);
      string buyHintEn = string.Format("Do you want to spend {0} {1} perchasing {2} {3}{4}. {5}",
        10* buyNum, CUtility.GetStrMoney(3), buyNum , tempItem.strName, "", tempItem.strDesc);
      MakeSelect buymenu = UIBase.CreateMakeSelect(buyHint,buyHintEn, 1, false, false);
      buymenu.IsAutoSpeak = false;
      buymenu.AddOption("确定", "Yes, Go ahead", () => {
        // Compares against the balance at the moment of confirmation.
        if (GlobalData.GetInstance.XianShi < 10* buyNum) {
          string hint = CUtility.GetStrMoney(3) + CUtility.GetCommon(26432);
          GlobalBehaviour.GetInstance.PlayTts(hint, hint);
          return;
        }
        var dmsg = new ItemClientCmd.stBuyObjectNpcTradeUserCmd();
        dmsg.dwObjectID = TEMP_ITEM_ID;
        dmsg.dwNum = buyNum;
        dmsg.itemLevel = 3; ;
        dmsg.shop = 1;
        dmsg.toUser = 0;
        NetClient.ClientSendCommand(dmsg);
      });
    }
  }
  /// <summary>
  /// Called with the server's room list. It discards the old entries first, so an empty reply
  /// leaves the menu empty after the spoken notice.
  /// </summary>
  public void OnGetRoomList(List<CardKillRoomInfo> roomList) { //房间列表
    DelAllMenu(joinGameMenu);
    if (roomList.Count == 0) {
      GlobalBehaviour.GetInstance.PlayTts("没有房间", "No room");
      return;
    }
    //满人的房间在底部
    roomList = roomList.OrderBy(x => x.mode + 2 - x.playerCount == 0).ThenByDescending(x => x.mode).ToList();
    foreach (var room in roomList)//遍历按钮
      CreateMenu(string.Format("房主{0}，{1}，{2}人，操作时间{3}秒{4}", room.masterName,
        gameModeNames[room.mode], room.playerCount, room.operationTimeoutSeconds, room.pwd ? "，加密房" : null),
        string.Format("Room master {0}, {1}, now {2} players, operation time: {3} seconds", room.masterName,
        gameModeEnNames[room.mode], room.playerCount, room.operationTimeoutSeconds,
        room.pwd ? ", encrypted" : null), joinGameMenu).onclick = () => {
          // Since C# 5 each foreach iteration has its own room variable, so every entry joins its
          // own room.
          JoinRoomReq(room.masterId, room.pwd);
        };
    // Safe to index [0] here, because the empty case returned earlier.
    JumpMenu(joinGameMenu.menuList[0], isFocus: true);
  }

  /// <summary>
  /// Static, so it can be called without this menu. With a password it asks for up to 4 digits,
  /// parses them into the static field and sends op type 0 with the host id and password. If the
  /// text does not parse, nothing is sent. Without a password, uint32_1 keeps its default.
  /// </summary>
  public static void JoinRoomReq(uint masterId, bool pwd) { //加入房间
    if (pwd) {
      string[] hint = { "请输入密码", "取消", "Please input password", "Canceled" };
      GlobalBehaviour.GetInstance.ShowInput(hint, text => {
            if (ushort.TryParse(text, out password)) {
              NetClient.ClientSendCommand(new CardKillClientCmd.stOp { type = 0, uint32_0 = masterId, uint32_1 = password });
            }
          }, 4, string.Empty, InputField.ContentType.IntegerNumber);
      return;
    }
    NetClient.ClientSendCommand(new CardKillClientCmd.stOp { type = 0, uint32_0 = masterId });
  }
  /// <summary>
  /// Sorts every hero in the table: time-limited unlocks first, then permanent unlocks, then by
  /// xianMoney ascending (false sorts before true). It adds one header entry and one entry per hero
  /// except ids 62 and 63. Each hero's spoken text is built when its entry is focused.
  /// </summary>
  public void OnGetUnlockedHeroList(List<ushort> unlockedList, List<ushort> unlockedTempList, int expirationTime) {
    unlockedHeroList = unlockedList;
    List<KillHeroBase> heroList = new List<KillHeroBase>();
    heroList.AddRange(CTableManagerSys.GetInstance.GetTable<KillHeroBase>().mItemList);
    heroList = heroList.OrderBy(x => !unlockedTempList.Contains(x.id)).ThenBy(x => !unlockedHeroList.Contains(x.id)).ThenBy(x => x.xianMoney).ToList();
    CreateMenu(null, null, viewHeroMenu).onfocus = () =>
      GlobalBehaviour.GetInstance.PlayTts($"共{heroList.Count - 2}个英雄，已招募{unlockedHeroList.Count + 10}个",
          $"There are {heroList.Count - 2} heroes in total, and {unlockedHeroList.Count + 10} heroes have been unlocked");
    for (int i = 0; i < heroList.Count; i++) {
      KillHeroBase hero = heroList[i];
      if (hero.id == 62 || hero.id == 63)
        continue;
      CreateMenu(null, null, viewHeroMenu).onfocus = () => {
        string des = string.Empty;
        string enDes = string.Empty;
        // Joins the skills with a separator placed before every skill except the first. Two skills
        // come out as "A：x；B：y".
        for (int j = 0; j < hero.skills.Length; j++) {
          if (j > 0) {
            des += "；";
            enDes += "; ";
          }
          KillSkillBase skill = CTableManagerSys.GetInstance.GetRecord<KillSkillBase>(hero.skills[j]);
          des = des + skill.name + "：" + skill.des;
          enDes = enDes + skill.name + ": " + skill.des;
        }
        // The remaining seconds of the time-limited unlock. Zero or less makes a hero that is only
        // in the temporary list read as not recruited.
        var time = (int)(expirationTime - (long)CGameTime.Instance.GetTimestamp());
        // Status priority: permanently unlocked or free (xianMoney 0) first, then a time-limited
        // unlock with time left, else not recruited.
        GlobalBehaviour.GetInstance.PlayTts($"{hero.name}，{(hero.gender == 1 ? "男" : "女")}，生命{hero.hp}，{((unlockedHeroList.Contains(hero.id) || hero.xianMoney == 0) ? "已招募" : (unlockedTempList.Contains(hero.id) && time > 0 ? "已限时招募，剩余" + CGameTime.Instance.GetTimeRemain((uint)time) : "未招募"))}，{des}",
          $"{hero.name}, {(hero.gender == 1 ? "Male" : "Female")}, HP {hero.hp}, {((unlockedHeroList.Contains(hero.id) || hero.xianMoney == 0) ? "Unlocked" : (unlockedTempList.Contains(hero.id) && time > 0 ? "Time limited unlocking, remain " + CGameTime.Instance.GetTimeRemain((uint)time) : "Not unlocked"))}, {enDes}");
      };
    }
    // Focuses the header entry, so the totals are spoken first.
    JumpMenu(viewHeroMenu.menuList[0], isFocus: true);
  }

  /// <summary>
  /// Appending to the shared list makes hero entries built earlier read as unlocked on their next
  /// focus, because their closures read the field. If the id is not in the table, the error is
  /// logged and no speech or sound plays.
  /// </summary>
  public void OnUnlockHero(ushort heroId) {
    if (unlockedHeroList != null)
      unlockedHeroList.Add(heroId);
    KillHeroBase table = CTableManagerSys.GetInstance.GetTable<KillHeroBase>().FindRecord(heroId);
    if (table == null) {
      Debug.LogError("找不到英雄" + heroId);
      return;
    }
    GlobalBehaviour.GetInstance.PlayTts(table.name + "已被招募", table.name + " has been unlocked");
    AudioManager.GetInstance.PlayAudio("Sound/Tips/TransRole", AudioManager.AudioType.twonormal);
  }

  /// <summary>
  /// Maps type 1 to basic, type 2 to magic, and type 3 to one of four equipment kinds by subType 10
  /// to 13. Any other pair returns null. For example, type 3 with subType 11 gives "Armor card" in
  /// English mode. The language is fixed by UseEnglish at the time of the call.
  /// </summary>
  string GetCardTypeStr(KillCardTypeBase cardType) {
    if (GlobalBehaviour.GetInstance.UseEnglish) {
      switch (cardType.type) {
        case 1:
          return "Basic card";
        case 2:
          return "Magic card";
        case 3:
          switch (cardType.subType) {
            case 10:
              return "Weapon card";
            case 11:
              return "Armor card";
            case 12:
              return "Attack mount";
            case 13:
              return "Defence mount";
          }
          break;
      }
      return null;
    }

    switch (cardType.type) {
      case 1:
        return "基本牌";
      case 2:
        return "法术牌";
      case 3:
        switch (cardType.subType) {
          case 10:
            return "武器牌";
          case 11:
            return "防具牌";
          case 12:
            return "进攻坐骑牌";
          case 13:
            return "防御坐骑牌";
        }
        break;
    }
    return null;
  }
}
