/*
 * Holds one card table's client-side game state and the checks the client runs before it acts:
 * distance, attack range, slash counts and card pattern matching. GetDistance feeds InAttackRange.
 * CanSlash calls InAttackRange only after CheckSlashProhibit passes. Limitations are stored per
 * handling method as pattern strings ending in "$1" (this turn only) or "$0". IsCardLimited strips
 * that suffix and passes the pattern to MatchExp, which tries each "#" alternative through
 * MatchOne. The usage history is a per-name counter that AddHistory adds to, UsedTimes reads and
 * ClearHistory resets.
 */
using System.Collections.Generic;
using dreamland;

/// <summary>
/// 迷梦传说的一张牌桌：客户端记录的对局状态（玩家、选择、牌堆、出牌记录、卡牌限制）和出牌规则（距离、攻击范围、攻的次数、牌的匹配）
/// </summary>
public class CardKillTable
{
    /// <summary>
    /// 客户端状态，低8位为基本状态，响应类状态的基本状态都是Responding
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// NotActive has zero in its low byte, so masking it with ClientStatusBasicMask gives none
        /// of the basic statuses listed below.
        /// </summary>
        NotActive = 0x010000,
        Responding = 0x000001,
        Playing = 0x000002,
        Discarding = 0x000003,
        Exchanging = 0x000004,
        ExecDialog = 0x000005,
        AskForSkillInvoke = 0x000006,
        AskForAG = 0x000007,
        AskForPlayerChoose = 0x000008,
        AskForYiji = 0x000009,
        AskForShowOrPindian = 0x00000C,
        ChooseGenral = 0x000010,
        LuckCardWaitComplete = 0x000011,
        /// <summary>
        /// The Responding variants differ only above the low byte: for example 0x000101 &amp; 0xFF
        /// = 0x01, which is Responding.
        /// </summary>
        RespondingUse = 0x000101,
        RespondingForDiscard = 0x000201,
        RespondingNonTrigger = 0x000301,
        ClientStatusBasicMask = 0xFF
    }

    /// <summary>
    /// 服务器要求的出牌模式名 → 匹配牌的表达式（见MatchExp）
    /// </summary>
    public static readonly Dictionary<string, string> Patterns = new Dictionary<string, string>
    {
        { ".", ".|.|.|hand" },
        { ".S", ".|spade|.|hand" },
        { ".C", ".|club|.|hand" },
        { ".H", ".|heart|.|hand" },
        { ".D", ".|diamond|.|hand" },
        { ".black", ".|black|.|hand" },
        { ".red", ".|red|.|hand" },
        { "..", "." },
        { "..S", ".|spade" },
        { "..C", ".|club" },
        { "..H", ".|heart" },
        { "..D", ".|diamond" },
        { ".Basic", "BasicCard" },
        { ".Trick", "TrickCard" },
        { ".Equip", "EquipCard" },
        { ".Weapon", "Weapon" },
        { "slash", "slash" },   // 火攻、雷攻的牌类别中也有slash
        { "jink", "Jink" },
        { "peach", "Peach" },
        { "nullification", "Nullification" },
        { "peach+analeptic", "Peach,Analeptic" },
    };

    /// <summary>
    /// Our own player is kept apart from playerList; MatchOne's "hand" and "equipped" place checks
    /// look only at this object.
    /// </summary>
    public CardKillPlayer myInfo = new CardKillPlayer();
    public List<CardKillPlayer> playerList = new List<CardKillPlayer>();    // 除自己外的玩家
    public Status status = Status.NotActive;

    /// <summary>
    /// ClearAllSelect empties both selection lists together.
    /// </summary>
    public List<CardKillCard> selectedCardList = new List<CardKillCard>();
    public List<CardKillPlayer> selectedPlayerList = new List<CardKillPlayer>();
    public List<int> maskedPlayerList = new List<int>();                    // 屏蔽聊天的玩家

    public ViewAsSkill viewAsSkill;         // 正在使用的视为技
    public bool lockViewAsSkill;            // 服务器要求使用该技能时不可取消

    // 弃牌/交换
    public int discard_num;
    /// <summary>
    /// Used with discard_num and isDiscardActionRefusable to describe the current discard or
    /// exchange request.
    /// </summary>
    public int min_num;
    public bool isDiscardActionRefusable = true;
    public bool canDiscardEquip;
    public string cardDiscardPattern = ".";

    // 遗计、选择玩家等限定的可选项
    public int choicesCardCount;
    public List<int> choicesCardList = new List<int>();
    public List<CardKillPlayer> choicesPlayerList = new List<CardKillPlayer>();

    // 响应
    public string currentCardUsePattern = string.Empty;
    public string response_skill_setPattern = string.Empty;
    public CardKillCard.HandlingMethod response_skill_setRequest = CardKillCard.HandlingMethod.MethodResponse;

    // 牌堆
    public int drawPileCount;
    public int discardPileCount;
    public int shuffleTimes;
    /// <summary>
    /// GetDistance uses this as the size of the seat ring, so it must be kept up to date as players
    /// die.
    /// </summary>
    public int alive_count = 1;             // 存活人数，包括自己

    public CkCountdown curFocusCountdown;
    public List<int> curFocusPlayers;
    public List<int> availableCards = new List<int>();
    public Dictionary<int, CardKillCard> updatedCards = new Dictionary<int, CardKillCard>();    // 被技能改变了的牌

    private Dictionary<string, int> history = new Dictionary<string, int>();   // 本阶段使用过的牌/技能的次数
    /// <summary>
    /// Each key is a handling method. Each entry is a pattern with a "$1" or "$0" suffix, added by
    /// SetCardLimitation and read by IsCardLimited.
    /// </summary>
    private Dictionary<CardKillCard.HandlingMethod, List<string>> cardLimitation = new Dictionary<CardKillCard.HandlingMethod, List<string>>();

    /// <summary>
    /// 取消所有选择的牌和目标，服务器要求的技能保留
    /// </summary>
    public void ClearAllSelect()
    {
        selectedCardList.Clear();
        selectedPlayerList.Clear();
        if (viewAsSkill != null)
        {
            // The subcards are emptied even when the skill stays locked, so a server-required
            // skill starts again with no cards chosen.
            viewAsSkill.card.subcards.Clear();
            if (!lockViewAsSkill)
            {
                viewAsSkill = null;
            }
        }
    }

    /// <summary>
    /// 清除限定的可选牌和可选玩家
    /// </summary>
    public void ClearChoice()
    {
        choicesCardCount = 0;
        choicesCardList.Clear();
        choicesPlayerList.Clear();
    }

    #region 距离与攻击范围
    /// <summary>
    /// from到to的距离：按座位两个方向中较近的一个，进攻坐骑-1，防御坐骑+1，至少为1；技能设定的固定距离优先
    /// </summary>
    public int GetDistance(CardKillPlayer from, CardKillPlayer to)
    {
        // Being at distance 0 from oneself is also why InAttackRange tests from == to separately.
        if (from == to)
        {
            return 0;
        }
        List<int> fixedList;
        // When fixed distances exist, their minimum replaces the seat count and both horses and is
        // not raised to 1.
        if (from.fixed_distance.TryGetValue(to, out fixedList) && fixedList.Count > 0)
        {
            int min = int.MaxValue;
            foreach (int d in fixedList)
            {
                if (d < min)
                {
                    min = d;
                }
            }
            return min;
        }
        // Seats form a ring of alive_count places. For example, with 5 alive and seats 0 and 4,
        // right = 4 and left = 1, so the distance is 1.
        int right = System.Math.Abs(from.seat - to.seat);
        int left = alive_count - right;
        int distance = System.Math.Min(left, right);
        // The offensive horse sits in slot 12 - 10 = 2. A nonzero Equips_Nullified_to_Yourself
        // mark on its owner cancels the -1.
        if (from.equipentcardArray[(int)cardSubType.SUBTYPE_OFFENSIVE_HORSE - 10] != null && from.GetMark("Equips_Nullified_to_Yourself") == 0)
        {
            distance -= 1;
        }
        // The defensive horse in slot 3 adds 1 unless the target's equipment is nullified by that
        // same mark.
        if (to.equipentcardArray[(int)cardSubType.SUBTYPE_DEFENSIVE_HORSE - 10] != null && to.GetMark("Equips_Nullified_to_Yourself") == 0)
        {
            distance += 1;
        }
        // For example, an adjacent player (distance 1) reached with an offensive horse gives 0,
        // which is raised back to 1.
        if (distance < 1)
        {
            distance = 1;
        }
        return distance;
    }

    /// <summary>
    /// 攻击范围：无武器为1，有武器为武器的范围
    /// </summary>
    /// <param name="ignoreWeapon">武器将被弃置（作为技能的代价）时不计武器</param>
    private int GetAttackRange(CardKillPlayer player, bool ignoreWeapon)
    {
        int range = 1;
        CardKillCard weapon = player.weapon;
        // A weapon counts only if it is present, not nullified and has a type. Its range can only
        // raise the base of 1, never lower it.
        if (!ignoreWeapon && weapon != null && player.GetMark("Equips_Nullified_to_Yourself") == 0 && weapon.cardTypeBase != null)
        {
            if (weapon.cardTypeBase.atkRange > range)
            {
                range = weapon.cardTypeBase.atkRange;
            }
        }
        return range;
    }

    /// <summary>
    /// to是否在from的攻击范围内
    /// </summary>
    public bool InAttackRange(CardKillPlayer from, CardKillPlayer to, bool ignoreWeapon)
    {
        // Without this check, a player would count as in range of themselves, since distance 0 is
        // at most any range.
        if (from == to)
        {
            return false;
        }
        return GetDistance(from, to) <= GetAttackRange(from, ignoreWeapon);
    }

    /// <summary>
    /// 攻（杀）能否以to为目标（未被技能禁止）
    /// </summary>
    public bool CheckSlashProhibit(CardKillPlayer to)
    {
        // 空城：没有手牌时不能成为攻的目标
        if (to.HasSkill("kongcheng") && to.handcardCount == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// from能否对to使用攻：to存活、不被禁止且在from的攻击范围内
    /// </summary>
    public bool CanSlash(CardKillPlayer from, CardKillPlayer to)
    {
        // Dead or self targets are rejected before the skill and range checks.
        if (to == from || to.isDead())
        {
            return false;
        }
        if (!CheckSlashProhibit(to))
        {
            return false;
        }
        return InAttackRange(from, to, false);
    }
    #endregion

    #region 使用记录
    /// <summary>
    /// 本阶段使用攻（包括火攻、雷攻）的次数
    /// </summary>
    public int GetSlashCount()
    {
        // These three history keys must match the class names that AddHistory is called with, or
        // those plays are not counted.
        return UsedTimes("Slash") + UsedTimes("ThunderSlash") + UsedTimes("FireSlash");
    }

    /// <summary>
    /// 本阶段某类牌/技能牌使用的次数
    /// </summary>
    public int UsedTimes(string cardClass)
    {
        int times;
        // A missing key leaves times at its default of 0, so classes never used read as 0.
        history.TryGetValue(cardClass, out times);
        return times;
    }

    /// <summary>
    /// Adds to the existing count, starting from 0 for a new name. For example, "Slash" at 1 plus 1
    /// gives 2.
    /// </summary>
    public void AddHistory(string name, int times)
    {
        int old;
        history.TryGetValue(name, out old);
        history[name] = old + times;
    }

    /// <summary>
    /// 清除一项记录，name为空时清除全部
    /// </summary>
    public void ClearHistory(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            history.Clear();
        }
        else
        {
            history.Remove(name);
        }
    }
    #endregion

    #region 卡牌限制
    /// <summary>
    /// 限制以limit_list中的方法（use,response,discard...逗号分隔）使用匹配pattern的牌，single_turn为只限本回合
    /// </summary>
    public void SetCardLimitation(string limit_list, string pattern, bool single_turn)
    {
        // The suffix is added only if absent. For example, "Slash|.|.|hand" with single_turn true
        // becomes "Slash|.|.|hand$1".
        string _pattern = pattern;
        if (!_pattern.EndsWith("$1") && !_pattern.EndsWith("$0"))
        {
            _pattern += single_turn ? "$1" : "$0";
        }
        // Each method in the comma-separated list gets its own copy. A pattern added twice is
        // stored twice, because Add does not check for duplicates.
        foreach (string limit in limit_list.Split(','))
        {
            CardKillCard.HandlingMethod method = CardKillCard.GetCardHandlingMethod(limit);
            List<string> list;
            if (!cardLimitation.TryGetValue(method, out list))
            {
                list = new List<string>();
                cardLimitation[method] = list;
            }
            list.Add(_pattern);
        }
    }

    public void RemoveCardLimitation(string limit_list, string pattern)
    {
        string _pattern = pattern;
        if (!_pattern.EndsWith("$1") && !_pattern.EndsWith("$0"))
        {
            // An unsuffixed pattern is taken as "$0", so removing a single-turn limitation needs
            // the caller to pass "$1" explicitly.
            _pattern += "$0";
        }
        foreach (string limit in limit_list.Split(','))
        {
            List<string> list;
            if (cardLimitation.TryGetValue(CardKillCard.GetCardHandlingMethod(limit), out list))
            {
                // List.Remove drops only the first equal entry, so one call undoes one
                // SetCardLimitation.
                list.Remove(_pattern);
            }
        }
    }

    /// <summary>
    /// 清除卡牌限制，single_turn为只清除本回合的限制
    /// </summary>
    public void ClearCardLimitation(bool single_turn)
    {
        foreach (List<string> list in cardLimitation.Values)
        {
            // With single_turn false the predicate is always true and every list empties. With
            // true, only "$1" entries go.
            list.RemoveAll(x => !single_turn || x.EndsWith("$1"));
        }
    }

    /// <summary>
    /// 牌是否被限制以method使用；技能牌以自己的方法使用时检查其子牌
    /// </summary>
    public bool IsCardLimited(CardKillCard card, CardKillCard.HandlingMethod method, bool isHandcard)
    {
        // MethodNone is never limited, and neither is any method that has no stored list.
        if (method == CardKillCard.HandlingMethod.MethodNone)
        {
            return false;
        }
        List<string> list;
        if (!cardLimitation.TryGetValue(method, out list))
        {
            return false;
        }
        List<CardKillCard> toCheck = new List<CardKillCard>();
        // A skill card used by its own method is judged by its subcards. If it has no subcards,
        // nothing is checked and the result is false.
        if (card.GetTypeId() == CardKillCard.CardType.TypeSkill && method == card.handlingMethod)
        {
            toCheck.AddRange(card.subcards);
        }
        else
        {
            toCheck.Add(card);
        }
        foreach (CardKillCard c in toCheck)
        {
            foreach (string pattern in list)
            {
                // The "$0" or "$1" suffix is not part of the match expression and is cut off here.
                string _pattern = pattern.Split('$')[0];
                if (isHandcard)
                {
                    // For a card the caller already knows is in hand, "hand" becomes the wildcard,
                    // so MatchOne skips its own hand lookup.
                    _pattern = _pattern.Replace("hand", ".");
                }
                // One matching pattern on any checked card is enough to limit the whole card.
                if (MatchExp(c, _pattern))
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region 牌的匹配
    /// <summary>
    /// 牌是否匹配表达式：'#'分隔“或”，每项以'|'分为牌名、花色、点数、位置四部分，
    /// 各部分','分隔可选值，'.'表示任意，'^'表示否定，牌名中'+'表示同时满足，点数可用'~'表示范围
    /// </summary>
    public bool MatchExp(CardKillCard card, string exp)
    {
        // Alternatives split on "#" are tried left to right, and the first one that matches wins.
        foreach (string one in exp.Split('#'))
        {
            if (MatchOne(card, one))
            {
                return true;
            }
        }
        return false;
    }

    private bool MatchOne(CardKillCard card, string exp)
    {
        // The factors are name, suit, number and place. Missing trailing factors act as wildcards,
        // so "BasicCard" checks only the name.
        string[] factors = exp.Split('|');

        bool checkpoint = false;
        // Comma-separated names are OR'd, and "+" inside one name joins AND'd terms.
        foreach (string or_name in factors[0].Split(','))
        {
            checkpoint = false;
            foreach (string and_name in or_name.Split('+'))
            {
                string name = and_name;
                if (name == ".")
                {
                    checkpoint = true;
                }
                else
                {
                    bool positive = true;
                    if (name.StartsWith("^"))
                    {
                        positive = false;
                        name = name.Substring(1);
                    }
                    int id;
                    // A name term matches by kind, by "%" plus the object name, or by a numeric
                    // effective id.
                    if (card.IsKindOf(name) || ("%" + card.objectName == name)
                        || (int.TryParse(name, out id) && card.GetEffectiveId() == id))
                    {
                        // With "^", the result flips. For example, "^Jink" on a Peach: IsKindOf
                        // fails, so checkpoint becomes !false = true.
                        checkpoint = positive;
                    }
                    else
                    {
                        checkpoint = !positive;
                    }
                }
                // The first failing AND term ends that OR alternative, and the next one is tried.
                if (!checkpoint)
                {
                    break;
                }
            }
            if (checkpoint)
            {
                break;
            }
        }
        if (!checkpoint)
        {
            return false;
        }
        if (factors.Length < 2)
        {
            return true;
        }

        checkpoint = false;
        foreach (string suitStr in factors[1].Split(','))
        {
            string suit = suitStr;
            if (suit == ".")
            {
                checkpoint = true;
                break;
            }
            bool positive = true;
            if (suit.StartsWith("^"))
            {
                positive = false;
                suit = suit.Substring(1);
            }
            CardKillCard.Color color = card.GetColor();
            // "black" and "red" match by GetColor, not by suit name. Other values must equal
            // GetSuitString exactly.
            bool match = card.GetSuitString() == suit
                || (color == CardKillCard.Color.Black && suit == "black")
                || (color == CardKillCard.Color.Red && suit == "red");
            // A negated suit passes whenever the card does not match it.
            checkpoint = match ? positive : !positive;
            if (checkpoint)
            {
                break;
            }
        }
        if (!checkpoint)
        {
            return false;
        }
        if (factors.Length < 3)
        {
            return true;
        }

        checkpoint = false;
        int cdn = card.GetNumber();
        foreach (string number in factors[2].Split(','))
        {
            if (number == ".")
            {
                checkpoint = true;
                break;
            }
            int n;
            if (number.Contains("~"))
            {
                string[] num_params = number.Split('~');
                // Empty range ends default to 1 and 13. For example, "~5" means 1 to 5 and "10~"
                // means 10 to 13. A non-numeric end makes int.Parse throw.
                int from = num_params[0].Length == 0 ? 1 : int.Parse(num_params[0]);
                int to = num_params[1].Length == 0 ? 13 : int.Parse(num_params[1]);
                if (from <= cdn && cdn <= to)
                {
                    checkpoint = true;
                }
            }
            else if (int.TryParse(number, out n) && n == cdn)
            {
                checkpoint = true;
            }
            else if ((number == "A" && cdn == 1) || (number == "J" && cdn == 11) || (number == "Q" && cdn == 12) || (number == "K" && cdn == 13))
            {
                checkpoint = true;
            }
            if (checkpoint)
            {
                break;
            }
        }
        if (!checkpoint)
        {
            return false;
        }
        if (factors.Length < 4)
        {
            return true;
        }

        // Only "equipped" and "hand" are recognised; any other place name never matches.
        string place = factors[3];
        if (place == ".")
        {
            return true;
        }
        List<int> ids = new List<int>();
        // A virtual card is judged by where all of its subcards are. With no subcards, the loop
        // never runs and the result stays false.
        if (card.IsVirtualCard())
        {
            foreach (CardKillCard sub in card.subcards)
            {
                ids.Add(sub.id);
            }
        }
        else
        {
            ids.Add(card.GetEffectiveId());
        }
        checkpoint = false;
        foreach (int id in ids)
        {
            // Each id must be found in at least one listed place; the first id that fails ends the
            // check.
            checkpoint = false;
            foreach (string p in place.Split(','))
            {
                if (p == "equipped")
                {
                    // The search looks only at myInfo, so cards held by other players never
                    // satisfy a place.
                    checkpoint = System.Array.Exists(myInfo.equipentcardArray, x => x != null && x.id == id);
                }
                else if (p == "hand")
                {
                    checkpoint = myInfo.handcardList.Exists(x => x.id == id);
                }
                if (checkpoint)
                {
                    break;
                }
            }
            if (!checkpoint)
            {
                break;
            }
        }
        return checkpoint;
    }
    #endregion
}
