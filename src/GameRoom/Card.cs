/*
 * Models the game's cards on the client. A CardKillCard base class holds suit, number, id,
 * subcards and handling method. Subclasses for basic, trick and delayed-trick cards override the
 * card type, when a card can be played and which targets it can take. Cards are built by
 * CreateCard, either from a table record id or from an object name. Parse turns card strings into
 * such objects: plain ids, "$" dummy cards, "@" skill cards and "name:skill[suit:number]=ids"
 * view-as cards. Virtual cards (negative id) take suit and number from their subcards, IsAvailable
 * and TargetFilter decide what may be picked, and Speak and GetLogName produce spoken and logged
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Base card, also returned as-is by CreateCard's default case; by default a card is virtual (id
/// -1), has NoSuit, takes one target and is handled by use.
/// </summary>
public class CardKillCard
{
    /// <summary>
    /// 卡片花色
    /// </summary>
    public enum Suit
    {
        /// <summary>
        /// 黑桃
        /// </summary>
        Spade,
        /// <summary>
        /// 梅花
        /// </summary>
        Club,
        /// <summary>
        /// 红心
        /// </summary>
        Heart,
        /// <summary>
        /// 方块
        /// </summary>
        Diamond,
        /// <summary>
        /// 无色黑
        /// </summary>
        NoSuitBlack,
        /// <summary>
        /// 无色红
        /// </summary>
        NoSuitRed,
        /// <summary>
        /// 无花色
        /// </summary>
        NoSuit,
        /// <summary>
        /// 还未决定
        /// </summary>
        SuitToBeDecided = -1
    }
    /// <summary>
    /// 牌的类型
    /// </summary>
    public enum CardType
    {
        TypeSkill, TypeBasic, TypeTrick, TypeEquip
    }
    /// <summary>
    /// 颜色
    /// </summary>
    public enum Color
    {
        Red, Black, Colorless
    }
    /// <summary>
    /// 牌使用方法
    /// </summary>
    public enum HandlingMethod : int
    {
        MethodNone, MethodUse, MethodResponse, MethodDiscard, MethodRecast, MethodPindian
    };
    //构造与初始化
    private static Dictionary<string, Suit> suit_map = new Dictionary<string, Suit>();
    public Suit suit = Suit.NoSuit;
    /// <summary>
    /// Cards a virtual card is made from. GetSuit, GetNumber and GetEffectiveId read them, and
    /// Parse fills them from '+'-separated ids.
    /// </summary>
    public List<CardKillCard> subcards = new List<CardKillCard>();
    /// <summary>
    /// Target bounds. The base TargetFilter accepts a candidate only while fewer than
    /// targetCountMax are chosen, so a maximum of 0 means no candidate ever passes there.
    /// </summary>
    public byte targetCountMin = 1;
    public byte targetCountMax = 1;
    //检验程序数据与服务器数据一致性
    public int id = -1;
    //是否视为技能牌
    public string skillName = string.Empty;
    //使用方法
    public HandlingMethod handlingMethod = HandlingMethod.MethodUse;
    public List<string> flags = new List<string>(); // for guhuo: mark the fake moves
    //标记
    public List<string> kindList = new List<string>();
    /// <summary>
    /// Raw rank; when it is 0, GetNumber falls back to the subcards of a virtual card.
    /// </summary>
    public byte number;
    public Dictionary<string, string> tag;
    public bool mute;
    public bool willThrow;
    public bool hasPreact;
    /// <summary>
    /// When set, a card whose normal handling is limited in the playing status can still be
    /// available, as long as recasting it is not limited.
    /// </summary>
    public bool canRecast;
    /// <summary>
    /// Table type record set by CreateCard(int). It supplies objectName when no override is set,
    /// and the name and description used by GetLogName, Speak and GetDes.
    /// </summary>
    public KillCardTypeBase cardTypeBase;
    /// <summary>
    /// Overrides cardTypeBase.objectName whenever it is non-null; subclass constructors and
    /// CreateCard set it for most named cards.
    /// </summary>
    private string objectName_;
    /// <summary>
    /// Holds the text that follows the id list of an "@" skill-card string, minus its leading
    /// colon.
    /// </summary>
    public string user_string;

    /// <summary>
    /// Shortcut to the room's own player, read by the Slash and FireAttack target rules.
    /// </summary>
    internal static CardKillPlayer Self
    {
        get { return CardKillRoom.Self; }
    }

    public string objectName
    {
        // The explicit name wins; otherwise the name comes from the table type record.
        get { if (objectName_ != null) return objectName_; return cardTypeBase.objectName; }
        set { objectName_ = value; }
    }

    /// <summary>
    /// 检查牌的目标选择是否合法
    /// </summary>
    /// <param name="tableInfo">桌子，现今桌子记录了选中的卡，技能，目标列表，是否在出牌阶段等...</param>
    /// <param name="targets">已选择目标</param>
    /// <param name="to_select">欲选择的候选人</param>
    /// <returns>是否合法</returns>
    public virtual bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // Shared rule that overrides reach when they call base. A candidate with HP -1 is refused.
        // With targetCountMax 1, a second candidate is refused once one target is in the list.
        return to_select.HP != -1 && targets.Count < targetCountMax;
    }

    /// <summary>
    /// Builds a real card from a table id. The card record gives the type id, the type record gives
    /// objectName, and objectName picks the subclass. Then id, suit (the record's color value cast
    /// to Suit), number and cardTypeBase are copied in; setting id makes the card non-virtual.
    /// </summary>
    public static CardKillCard CreateCard(int cardId)
    {
        var c = CTableManagerSys.GetInstance.GetRecord<KillCardBase>(cardId);
        KillCardTypeBase t = CTableManagerSys.GetInstance.GetRecord<KillCardTypeBase>(c.type);
        var card=CreateCard(t.objectName);
        card.id = cardId;
        card.suit = (Suit)c.color;
        card.number = c.number;
        card.cardTypeBase = t;
        return card;
    }

    /// <summary>
    /// Maps an object name to a card class. Weapon and armor names become generic Weapon or Armor
    /// objects whose objectName is the given name, and horse names become OffensiveHorse or
    /// DefensiveHorse. Skill-card names map to their own classes, and any unknown name yields a
    /// plain CardKillCard, so every case returns a new object.
    /// </summary>
    public static CardKillCard CreateCard(string effectiveId)
    {
        switch (effectiveId)
        {
            case "slash": return new Slash();
            case "fire_slash": return new FireSlash();
            case "thunder_slash": return new ThunderSlash();
            case "jink": return new Jink();
            case "peach": return new Peach();
            case "analeptic": return new Analeptic();
            case "ex_nihilo": return new ExNihilo();
            case "snatch": return new Snatch();
            case "dismantlement": return new Dismantlement();
            case "collateral": return new Collateral();
            case "duel": return new Duel();
            case "fire_attack": return new FireAttack();
            case "nullification": return new Nullification();
            case "savage_assault": return new SavageAssault();
            case "archery_attack": return new ArcheryAttack();
            case "amazing_grace": return new AmazingGrace();
            case "god_salvation": return new GodSalvation();
            case "iron_chain": return new IronChain();
            case "lightning": return new Lightning();
            case "indulgence": return new Indulgence();
            case "supply_shortage": return new SupplyShortage();

            case "crossbow": 
            case "double_sword":
            case "qinggang_sword": 
            case "ice_sword": 
            case "guding_blade": 
            case "blade": 
            case "spear": 
            case "axe": 
            case "halberd": 
            case "fan": 
            case "kylin_bow": 
                return new Weapon{objectName = effectiveId};

            case "eight_diagram": 
            case "renwang_shield": 
            case "vine": 
            case "silver_lion": 
                return new Armor{objectName = effectiveId};

            case "offensive_horse":
            case "dayuan": 
            case "zixing": 
            case "chitu": 
                return new OffensiveHorse();

            case "defensive_horse":
            case "jueying": 
            case "dilu":
            case "zhuahuangfeidian":  
            case "hualiu": 
                return new DefensiveHorse();


            case "ZhihengCard": return new ZhihengCard();
            case "NosTuxiCard": return new TuxiCard();
            case "LijianCard": return new LijianCard();
            case "QingnangCard": return new QingnangCard();
            case "NosKurouCard": return new KurouCard();
            case "GanluCard": return new GanluCard();
            case "QiangxiCard": return new QiangxiCard();
            case "NosFanjianCard": return new FanjianCard();
            case "JieyinCard": return new JieyinCard();
            case "NosRendeCard": return new RendeCard();
            case "XianzhenCard": return new XianzhenCard();
            case "QiaobianCard": return new QiaobianCard();
            case "TianxiangCard": return new TianxiangCard();
            case "ShensuCard": return new ShensuCard();
            case "LiuliCard": return new LiuliCard();
            case "$axe": return new AxeCard();
            case "FuluanCard": return new FuluanCard();

            default: return new CardKillCard();
        }
    }

    /// <summary>
    /// 解析牌，希望能够适应GlobalBehaviour.PlayerSelectCard返回的任意牌名字符串资料
    /// </summary>
    /// <param name="str">无色红桃:Card['heart:A']插入=0+1+2...中间牌id，可以没有，然后呢空格，最后=.</param>
    /// <returns></returns>
    public static CardKillCard Parse(string str)
    {
        // Null or empty input yields null before the suit table is touched.
        if (string.IsNullOrEmpty(str)) return null;
        // The first call fills the shared suit table; later calls reuse it.
        if (suit_map.Count == 0)
        {

            suit_map.Add("spade", Suit.Spade);
            suit_map.Add("club", Suit.Club);
            suit_map.Add("heart", Suit.Heart);
            suit_map.Add("diamond", Suit.Diamond);
            suit_map.Add("no_suit_red", Suit.NoSuitRed);
            suit_map.Add("no_suit_black", Suit.NoSuitBlack);
            suit_map.Add("no_suit", Suit.NoSuit);
        }
        // "@" strings describe a skill card: "@Name=ids" or "@Name[suit:number]=ids", each
        // optionally followed by ":text", which is kept in user_string.
        if (str.StartsWith("@"))
        {//@JianCaiCard[.:.]=._.42
            Regex regexNo=new Regex(@"@(\w+)=([^:]+)(:.+)?");
            Regex regexYes = new Regex(@"@(\w*)\[(\w+):(.+)\]=([^:]+)(:.+)?");
            var vars = new List<string>();
            string cardName = null;
            string suit = null;
            string number = null;
            string[] subids = null;
            string list;
            string cardsPre;
            // Groups are read by position. The first pattern gives name, id list and tail; the
            // second adds suit and number in front of the id list.
            var match = regexNo.Match(str);
            if (match != null && match.Groups.Count > 3)
            {
                cardName = match.Groups[1].ToString();
                list = match.Groups[2].ToString();
                cardsPre = match.Groups[3].ToString();
            }
            else
            {
                match = regexYes.Match(str);
                if (match != null && match.Groups.Count > 5)
                {
                    cardName = match.Groups[1].ToString();
                    suit = match.Groups[2].ToString();
                    number = match.Groups[3].ToString();
                    list = match.Groups[4].ToString();
                    cardsPre = match.Groups[5].ToString();
                }
                else
                {
                    return null;
                }
            }
            // "." stands for no subcards; otherwise ids are split on '+', so "12+34" gives two
            // subcards.
            if (list != ".") subids = list.Split('+');
            // If the name does not produce a SkillCard, the whole string is rejected with null.
            var skillCard = CreateCard(cardName) as SkillCard;
            if (skillCard == null) return null;
            if (subids != null)
                foreach (var itsubid in subids)
                {
                    // Blank pieces are skipped; int.Parse throws on a non-numeric piece rather
                    // than the method returning null.
                    if (!string.IsNullOrWhiteSpace(itsubid)) skillCard.subcards.Add(CreateCard(int.Parse(itsubid)));
                }
            var realSkillName = skillCard.GetSkillName();
            // Fallback when the card class supplies no skill name: "ZhihengCard" becomes "zhiheng"
            // and is stored as skillName.
            if (realSkillName == string.Empty)
            {
                realSkillName = cardName.Replace("Card", "").ToLowerInvariant();
                skillCard.skillName = realSkillName;
            }
            // The suit word is looked up only when one was captured; otherwise the card keeps the
            // suit it already has.
            if (!string.IsNullOrEmpty(suit)) suit_map.TryGetValue(suit, out skillCard.suit);

            if (!string.IsNullOrEmpty(number))
            {
                // Rank letters map to A=1, J=11, Q=12 and K=13. Other text goes through
                // byte.TryParse, so "7" gives 7 and unparsable text leaves 0, meaning no number.
                byte n = 0;
                if (number == "A")
                    n = 1;
                else if (number == "J")
                    n = 11;
                else if (number == "Q")
                    n = 12;
                else if (number == "K")
                    n = 13;
                else byte.TryParse(number, out n);
                skillCard.number = n;
            }
            if (!string.IsNullOrEmpty(cardsPre))
            {
                // Drops the leading ':' that the tail group captures, so ":abc" is stored as
                // "abc".
                cardsPre = cardsPre.Remove(0, 1);
                skillCard.user_string = cardsPre;
            }

            return skillCard;
        }
        // "$" strings list only subcard ids. For example "$12+34" gives a DummyCard holding two
        // real cards; every '$' is removed before splitting.
        if (str.StartsWith("$"))
        {
            var subids = str.Replace("$", "").Split('+');
            var skillCard = new DummyCard();
            foreach (var itsubid in subids)
            {
                if (!string.IsNullOrWhiteSpace(itsubid)) skillCard.subcards.Add(CreateCard(int.Parse(itsubid)));
            }
            return skillCard;
        }
        // View-as form "name:skill[suit:number]=ids", the same shape ToString writes for virtual
        // cards. For example "slash:x[heart:K]=12+34" gives a Slash with suit Heart, number 13,
        // skillName "x" and subcards 12 and 34.
        if (str.Contains("="))
        {
            var match = new Regex(@"(\w+):(\w*)\[(\w+):(.+)\]=(.+)").Match(str);
            if (match == null || match.Groups.Count < 6) return null;
            var cardName = match.Groups[1].ToString();
            var skill = match.Groups[2].ToString();
            var suit = match.Groups[3].ToString();
            var number = match.Groups[4].ToString();
            var list = match.Groups[5].ToString();
            string[] subids = null;
            if (list != ".") subids = list.Split('+');
            Suit realSuit = Suit.NoSuit;
            // Temporary DummyCard used only to work out a combined suit when the string says
            // "to_be_decided"; the subcards are created again for the returned card.
            var subcards = new DummyCard();
            if (subids != null)
                foreach (var itsubid in subids)
                {
                    if (!string.IsNullOrWhiteSpace(itsubid)) subcards.subcards.Add(CreateCard(int.Parse(itsubid)));
                }
            // GetSuit on the dummy: one subcard gives that subcard's suit, several of one colour
            // give NoSuitBlack or NoSuitRed, and mixed colours give NoSuit.
            if (suit == "to_be_decided") realSuit = subcards.GetSuit();
            else suit_map.TryGetValue(suit, out realSuit);
            subcards = null;
            byte number_;
            number_ = 0;
            if (number == "A") number_ = 1;
            else if (number == "J") number_ = 11;
            else if (number == "Q") number_ = 12;
            else if (number == "K") number_ = 13;
            else byte.TryParse(number, out number_);
            var realCard = CreateCard(cardName);
            if (realCard == null) return null;
            realCard.suit = realSuit;
            realCard.number = number_;
            if (subids != null)
                foreach (var itsubid in subids)
                {
                    if (!string.IsNullOrWhiteSpace(itsubid)) realCard.subcards.Add(CreateCard(int.Parse(itsubid)));
                }
            realCard.skillName = skill;

            return realCard;
        }
        else
        {
            // A plain number returns the table's recorded changed card under that id when there is
            // one; otherwise a fresh card is built from the table record. Any other text gives
            // null.
            int cid;
            if (int.TryParse(str, out cid))
            {
                if(CardKillRoom.tableInfo.updatedCards.ContainsKey(cid))
                return CardKillRoom.tableInfo.updatedCards[cid];
                return CreateCard(cid);
            }
            return null;
        }
    }

    /// <summary>
    /// The copy is built through CreateCard(objectName), so its class follows the current
    /// objectName. id, suit, number and skillName are copied, and subcards is the same list object,
    /// so adding to one list changes the other. Fields not listed here, such as cardTypeBase, are
    /// not copied.
    /// </summary>
    public CardKillCard Clone()
    {
        var card= CreateCard(objectName);
        card.id = id;
        card.suit = suit;
        card.number = number;
        card.skillName = skillName;
        card.subcards = subcards;
        return card;
    }
    
    ///判断名称
    public bool IsKindOf(string kind)
    {
        // objectName is compared with the lowercased argument, while kindList is checked with the
        // argument unchanged. So IsKindOf("Slash") matches a card named "slash", a FireSlash also
        // matches "slash" through its kindList, and every basic card matches "BasicCard".
        return objectName == kind.ToLowerInvariant() || kindList.Contains(kind);
    }
    /// <summary>
    /// 按类别
    /// </summary>
    /// <returns></returns>
    public virtual CardType GetTypeId()
    {
        // Base default. BasicCard and TrickCard override it, so plain cards and subclasses that do
        // not override report TypeEquip.
        return CardType.TypeEquip;
    }

    /// <summary>
    /// 判断是否为虚卡，感觉所有技能卡都是虚卡
    /// </summary>
    /// <returns></returns>
    public bool IsVirtualCard()
    {
        // A negative id, the default -1, marks a card that is not a single physical card.
        return id < 0;
    }
    /// <summary>
    /// 获取意识中的id
    /// </summary>
    /// <returns></returns>
    public int GetEffectiveId()
    {
        // A virtual card reports its first subcard's id, or -1 when it has no subcards; a real
        // card reports its own id.
        if (IsVirtualCard())
        {
            if (subcards.Count == 0) return -1;
            return subcards[0].id;
        }
        return id;
    }
    /// <summary>
    /// 获取技能名
    /// </summary>
    /// <param name="removePrefix"></param>
    /// <returns></returns>
    public string GetSkillName(bool removePrefix = true)
    {
        //remove prefix "_" notation
        if (skillName.StartsWith("_") & removePrefix)
            return skillName.Substring(1);
        else
            return skillName;
    }

    /// <summary>
    /// An explicit suit wins, with hongyan turning Spade into Heart. A virtual card without one
    /// derives its suit from its subcards: one subcard passes its suit through; several give
    /// NoSuitBlack when all are spade or club, NoSuitRed when none are, and NoSuit when they mix.
    /// For example spade+club gives NoSuitBlack and spade+heart gives NoSuit.
    /// </summary>
    public Suit GetSuit(bool hongyan = false)
    {
        if (suit != Suit.NoSuit && suit != Suit.SuitToBeDecided)
        {
            if (hongyan && suit == Suit.Spade)
                return Suit.Heart;
            return suit;
        }
        if (IsVirtualCard())
        {
            if (subcards == null || subcards.Count == 0)
                return Suit.NoSuit;
            if (subcards.Count == 1)
                return subcards[0].GetSuit(hongyan);
            // Colorless means no subcard has been seen yet. The first subcard's colour is adopted,
            // and any later differing colour ends the loop with NoSuit.
            Color color_ = Color.Colorless;
            foreach (CardKillCard card in subcards)
            {
                Suit s = card.GetSuit(hongyan);
                Color c = Color.Red;
                if (s == Suit.Spade || s == Suit.Club)
                    c = Color.Black;
                if (color_ == Color.Colorless)
                    color_ = c;
                else if (color_ != c)
                    return Suit.NoSuit;
            }
            if (color_ == Color.Black)
                return Suit.NoSuitBlack;
            return Suit.NoSuitRed;
        }
        // A real card whose suit is NoSuit or SuitToBeDecided returns that value unchanged.
        return suit;
    }
    /// <summary>
    /// 获取花色
    /// </summary>
    /// <param name="hongyan"></param>
    /// <returns></returns>
    public string GetSuitString(bool hongyan = false)
    {
        // Returns the same lowercase words that suit_map uses as keys; NoSuit and SuitToBeDecided
        // both give "no_suit".
        switch (GetSuit(hongyan))
        {
            case Suit.Spade:
                return "spade";
            case Suit.Heart:
                return "heart";
            case Suit.Club:
                return "club";
            case Suit.Diamond:
                return "diamond";
            case Suit.NoSuitBlack:
                return "no_suit_black";
            case Suit.NoSuitRed:
                return "no_suit_red";
            default:
                return "no_suit";
        }
    }
    /// <summary>
    /// 获取卡片点数，0为无点数，1为A，11为J，12为Q，13为K
    /// </summary>
    /// <returns></returns>
    public int GetNumber()
    {
        // An explicit number wins. Otherwise a virtual card sums its subcards' numbers, capped at
        // 13: 5 and 9 give 13, 3 and 4 give 7, and no subcards give 0.
        if (number > 0)
            return number;
        if (IsVirtualCard())
        {
            if (subcards == null || subcards.Count == 0)
                return 0;
            else
            {
                int number = 0;
                foreach (CardKillCard card in subcards)
                {
                    number += card.GetNumber();
                }
                if (number > 13) number = 13;
                return number;
            }
        }
        else
            return number;
    }
    /// <summary>
    /// 获取数字
    /// </summary>
    public string GetNumberString()
    {
        // A virtual card with zero or several subcards shows no rank, even when GetNumber returns
        // a sum.
        int num = GetNumber();
        if (IsVirtualCard())
        {
            if (subcards.Count == 0 || subcards.Count >= 2)
                num = 0;
        }
        // 10 is handled first because it needs two characters. In the lookup string, index 0 and
        // index 10 both hold '-', so 12 gives "Q" and 0 gives "-".
        if (num == 10)
            return "10";
        // Numbers of 14 and above trip the assert and give an empty string.
        if ("-A23456789-JQK".Length <= num)
        {
            UnityEngine.Debug.Assert(false, num + "=number,错误");
            return "";
        }
        return "-A23456789-JQK"[num].ToString();
    }

    /// <summary>
    /// Log label "name[suit rank]". The name comes from cardTypeBase, else from the type found by
    /// objectName. The suit word goes through CardKillRoom.Translate, and "-" is dropped so an
    /// unranked card shows only its suit.
    /// </summary>
    public string GetLogName()
    {
        string pre=null;
        if (cardTypeBase != null)
        {
            pre = cardTypeBase.name;
        }
        else
        {
            var c=CTableManagerSys.GetKillCardTypeByObjectName(objectName);
            if (c != null) pre = c.name;
        }
        string mapr;
        mapr = GetNumberString();
        if (mapr == "-")
            mapr = "";
        return string.Format("{0}[{1}{2}]", pre, CardKillRoom.Translate(GetSuitString()), mapr);
    }

    /// <summary>
    /// 给人看的名称，换行,基本不用
    /// </summary>
    /// <returns></returns>
    public virtual string ToString(bool hidden = false)
    {
        // A real card is written as its id. A virtual card is written as
        // objectName:skillName[suit:number]=ids, the shape that Parse's '=' branch reads back.
        if (!IsVirtualCard())
            return id.ToString();
        return string.Format("{0}:{1}[{2}:{3}]={4}", objectName, skillName, GetSuitString(), GetNumberString(), SubcardString());
    }
    protected string SubcardString()
    {
        // Gives "." for no subcards, else ids joined by '+', e.g. "12+34": the same list syntax
        // Parse splits.
        if (subcards.Count == 0) return ".";
        string str = string.Empty;
        foreach (CardKillCard sub in subcards)
        {
            if (str.Length > 0)
                str += "+";
            str += sub.id.ToString();
        }
        return str;
    }
    /// <summary>
    /// Builds a Chinese and an English sentence and passes both to the TTS player. Each holds the
    /// card name and the selection state: selected; otherwise selectable or not when selectable is
    /// true; otherwise nothing. Then follow the suit's colour name, the rank, an optional viewed-as
    /// name and the description.
    /// </summary>
    public void Speak(CardKillTable tableInfo, bool isEquipment,bool selectable)
    {
        string updatedName = null;
        CardKillCard updateCard = null;
        // When the table holds a changed card under this id with a different objectName, that
        // card's type name is announced as what this card counts as.
        if (tableInfo.updatedCards.TryGetValue(id, out updateCard) && updateCard.objectName != objectName)
            updatedName =  CTableManagerSys.GetKillCardTypeByObjectName(updateCard.objectName).name;
        GlobalBehaviour.GetInstance.PlayTts(
            string.Format("{0}{1}，{2}{3}{4}{5}",
                cardTypeBase.name, (tableInfo.selectedCardList.Contains(this)?"，已选择":(selectable?(IsAvailable(tableInfo, isEquipment)?"，可选择":"，不可选择"):null)),
                CardKillRoom.colorNames[(int)GetSuit()], GetNumberString(),
                (updatedName==null?null:("，视为"+updatedName)), GetDes()), 
            string.Format("{0}{1}, {2} {3}{4}{5}",
                cardTypeBase.name, (tableInfo.selectedCardList.Contains(this) ? ", selected" : (selectable ? (IsAvailable(tableInfo, isEquipment) ? ", selectable" : ", not selectable") : null)),
                CardKillRoom.colorEnNames[(int)GetSuit()], GetNumberString(),
                (updatedName == null ? null : (", viewed as " + updatedName)), GetDes()));
    }    

    public string GetDes()
    {
        // Returning null drops the description from the spoken text while the mask preference is
        // on; otherwise the separator matches the chosen language.
        if (GamePrefs.IsMaskCardDes.IsOn)
            return null;
        if (GlobalBehaviour.GetInstance.UseEnglish)
            return ", " + cardTypeBase.des;
        else
            return "，" + cardTypeBase.des;
    }

    /// <summary>
    /// Hearts, diamonds and NoSuitRed are red. Spades, clubs and NoSuitBlack are black. NoSuit and
    /// SuitToBeDecided are colourless.
    /// </summary>
    public Color GetColor(bool hongyan = false)
    {
        Suit s = GetSuit(hongyan);
        if (s == Suit.Heart || s == Suit.Diamond || s == Suit.NoSuitRed)
            return Color.Red;
        else if (s == Suit.Spade || s == Suit.Club || s == Suit.NoSuitBlack)
            return Color.Black;
        else
            return Color.Colorless;
    }
    /// <summary>
    /// Decides whether this card can be picked now, checking in order. An active view-as skill
    /// decides for real cards. Otherwise a non-empty choice list allows only listed ids, until
    /// choicesCardCount cards are selected. Otherwise the table status decides.
    /// </summary>
    public bool IsAvailable(CardKillTable tableInfo, bool isEquipment)
    {
        if (tableInfo.viewAsSkill != null && !IsVirtualCard())
        {
            return tableInfo.viewAsSkill.ViewFilter(tableInfo.selectedCardList,this,isEquipment);
        }
        else if (tableInfo.choicesCardList.Count > 0)
            return tableInfo.selectedCardList.Count < tableInfo.choicesCardCount && tableInfo.choicesCardList.Contains(id);
        switch (tableInfo.status)
        {
            case CardKillTable.Status.Responding:
            case CardKillTable.Status.RespondingUse:
                {
                    // In plain Responding, a card meant for use is checked as a response, so
                    // response limits apply; RespondingUse keeps the use method.
                    HandlingMethod method = handlingMethod;
                    if (tableInfo.status == CardKillTable.Status.Responding && handlingMethod == HandlingMethod.MethodUse)
                        method = HandlingMethod.MethodResponse;
                    if (tableInfo.IsCardLimited(this, method,!isEquipment))
                        return false;
                    return tableInfo.MatchExp(this, tableInfo.response_skill_setPattern);
                }
            case CardKillTable.Status.RespondingForDiscard:
                {
                    // Only real cards can be given for this discard, and they must be unlimited
                    // for discarding and match the pattern.
                    if (IsVirtualCard()) return false;
                    if (tableInfo.IsCardLimited(this, HandlingMethod.MethodDiscard, !isEquipment)) return false;
                    return tableInfo.MatchExp(this, tableInfo.response_skill_setPattern);
                }
            case CardKillTable.Status.Playing:
                {
                    // A card limited for its normal method stays available only if it can be
                    // recast and recasting is not limited, as with IronChain. Equipment is never
                    // played here, and the subclass's PlayingAvailable has the last word.
                    if (tableInfo.IsCardLimited(this, handlingMethod, false))
                    {
                        if(!canRecast || tableInfo.IsCardLimited(this,HandlingMethod.MethodRecast, !isEquipment ))
                            return false;
                    }
                    if (isEquipment)
                        return false;
                    return PlayingAvailable(tableInfo);
                }
            case CardKillTable.Status.Discarding:
            case CardKillTable.Status.Exchanging:
                {
                    if (IsVirtualCard()) return false;
                    // Selection stops once discard_num cards are chosen. Equipment counts only
                    // when the table allows it, and Exchanging skips the discard limit.
                    if (tableInfo.selectedCardList.Count >= tableInfo.discard_num) return false;
                    if (!tableInfo.canDiscardEquip && isEquipment) return false;
                    if (!tableInfo.MatchExp(this, tableInfo.cardDiscardPattern)) return false;
                    if (tableInfo.status != CardKillTable.Status.Exchanging && tableInfo.IsCardLimited(this, HandlingMethod.MethodDiscard, !isEquipment))
                        return false;
                    return true;
                }
            case CardKillTable.Status.AskForShowOrPindian:
                {
                    if (IsVirtualCard()) return false;
                    // Showing or pindian takes exactly one real hand card.
                    return (tableInfo.selectedCardList.Count == 0 && !isEquipment);
                }
            case CardKillTable.Status.AskForAG:
                {
                    if (IsVirtualCard()) return false;
                    return true;
                }
            case CardKillTable.Status.ExecDialog:
                {
                    if (IsVirtualCard()) return false;
                    return true;
                }
            default:
                // Unhandled statuses log a warning and refuse the card.
                Debug.LogWarning("没处理,"+tableInfo.status.ToString());
                return false;
        }
    }
    /// <summary>
    /// Hook for the playing status; the base allows every card, and subclasses narrow it.
    /// </summary>
    public virtual bool PlayingAvailable(CardKillTable tableInfo)
    {
        return true;
    }
    public static HandlingMethod GetCardHandlingMethod(string method_name)
    {
        // Any other name, including null, gives MethodNone.
        if (method_name == "use")
            return HandlingMethod.MethodUse;
        else if (method_name == "response")
            return HandlingMethod.MethodResponse;
        else if (method_name == "discard")
            return HandlingMethod.MethodDiscard;
        else if (method_name == "recast")
            return HandlingMethod.MethodRecast;
        else if (method_name == "pindian")
            return HandlingMethod.MethodPindian;
        else
            return HandlingMethod.MethodNone;
    }

    internal List<CardKillCard> getSubcards()
    {
    // Returns the card's own list, not a copy.
    return subcards;
}
}


/// <summary>
/// 卡片使用状态体,自动传客户端版
/// </summary>
public class CardUseStruct
{
    public enum CardUseReason
    {
        CARD_USE_REASON_UNKNOWN = 0,
        CARD_USE_REASON_PLAY = 1,
        CARD_USE_REASON_RESPONSE = 2,
        CARD_USE_REASON_RESPONSE_USE = 18
    };

    private CardKillCard card;
    private CardKillPlayer from;
    private CardKillPlayer to;
    private bool m_isOwnerUse;
    private bool m_addHistory;
    private bool m_isHandcard;
    private List<String> nullified_list;
    public CardUseStruct()
    {
    }
    public bool isValid(string pattern)
    {
        // Returns false for every pattern.
        return false;
    }
}
public class BasicCard : CardKillCard
{
    //构造与初始化
    public BasicCard()
    {
        // Basic cards tag kindList with "BasicCard", which IsKindOf checks, and report TypeBasic.
        kindList.Add("BasicCard");
    }
    //类型id
    public override CardType GetTypeId()
    {
        return CardType.TypeBasic;
    }
}


public class Slash : BasicCard
{
    public Slash()
    {
        //构造与初始化
        objectName = "slash";
    }
    //cardtype
    public override bool PlayingAvailable(CardKillTable tableInfo)
    {//挑选出原生杀的代码，如果别的skill牌可出杀，也不符合。basicCardpattern也包括它。
        // Unless the player has paoxiao, holds a crossbow weapon or carries the XianzhenSuccess
        // flag, the card is refused once tableInfo.GetSlashCount() reaches 1.
        if(!Self.HasSkill("paoxiao"))
            if(Self.weapon==null||Self.weapon.objectName!="crossbow")
        if(!Self.HasFlag("XianzhenSuccess"))
                if (tableInfo.GetSlashCount() >= 1) return false;
        return true;
    }
    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // The own player and dead players are never targets.
        if (to_select == Self || to_select.isDead() ) return false;

        // A second target is allowed only in two cases. With duanbing, exactly one target must be
        // chosen, and either that target or the candidate must be at distance 1. With a halberd
        // weapon, the player must hold exactly one hand card, which allows up to three targets.
        if (targets.Count > 0)
        {
            bool is_duanbing = Self.HasSkill("duanbing") && targets.Count == 1 && (tableInfo.GetDistance(Self, targets[0]) == 1 || tableInfo.GetDistance(Self, to_select) == 1);

            bool has_handberd = Self.equipentcardArray[(int)Equiptype.WEAPON] != null
                                        && Self.equipentcardArray[(int)Equiptype.WEAPON].objectName == "halberd"
                                        && targets.Count < 3 && Self.handcardCount == 1;

            if (!is_duanbing && !has_handberd) return false;
        }
        // Without paoxiao or a crossbow, a player flagged XianzhenSuccess who has already slashed
        // can target only players listed in extra_slash_specific_assignee, matched by id string.
        if(!Self.HasSkill("paoxiao"))
            if(Self.weapon==null||Self.weapon.objectName!="crossbow")
        if (Self.HasFlag("XianzhenSuccess") &&  tableInfo.GetSlashCount() >= 1)
        {
            if (!Self.extra_slash_specific_assignee.Contains(to_select.id.ToString()))
                return false;
        }
        // The final range and rule check is left to tableInfo.CanSlash, with the own player as the
        // source.
        return tableInfo.CanSlash(tableInfo.myInfo, to_select);
    }
}
public class NatureSlash : Slash
{
    public NatureSlash()
    {
        //构造与初始化
        kindList.Add("slash");
    }
}
public class FireSlash : NatureSlash
{
    //构造与初始化
    public FireSlash()
    {
        objectName = "fire_slash";
    }
}
public class ThunderSlash : NatureSlash
{
    //构造与初始化
    public ThunderSlash()
    {
        objectName = "thunder_slash";
    }
}
public class Jink : BasicCard
{
    //构造与初始化
    public Jink()
    {
        objectName = "jink";
        // No targets are picked, so the base TargetFilter refuses every candidate.
        // PlayingAvailable returns false, so the playing status never offers it, while the
        // response statuses match it through patterns.
        targetCountMin = 0;
        targetCountMax = 0;
        kindList.Add("defense_card");
    }
    //cardtype
    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        return false;
    }
}
public class Peach : BasicCard
{
    //构造与初始化
    public Peach()
    {
        objectName = "peach";
        targetCountMin = 0;
        targetCountMax = 0;
        kindList.Add("recover_card");
    }
    //cardtype
    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        // Playable only while hurt, e.g. at HP 2 of MaxHP 4, not at HP 4 of 4.
        return tableInfo.myInfo.HP < tableInfo.myInfo.MaxHP;
    }
}
public class Analeptic : BasicCard
{
    //构造与初始化
    public Analeptic()
    {
        objectName = "analeptic";
        targetCountMin = 0;
        targetCountMax = 0;
        kindList.Add("buff_card");
    }
    //cardtype
    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        // Playable only while tableInfo.UsedTimes("Analeptic") is below 1.
        return tableInfo.UsedTimes("Analeptic") < 1;
    }
}

public class TrickCard : CardKillCard
{
    //构造与初始化
    public TrickCard()
    {
        // Trick cards tag kindList with "TrickCard" and report TypeTrick.
        kindList.Add("TrickCard");
        handlingMethod = HandlingMethod.MethodUse;
    }
    //类型id
    public override CardType GetTypeId()
    {
        return CardType.TypeTrick;
    }
    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {//幽魔和黑锦囊互相不能锁定。
        // A candidate with weimu cannot be chosen for a black trick; the base count and HP check
        // then applies.
        if (to_select.HasSkill("weimu") && GetColor() == Color.Black)
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }
}

public class SingleTargetTrick : TrickCard
{
    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {//直接以目标对象来筛选可选目标和包含范围。祸乱可指定自己，其他没有。
        // The own player is excluded for every single-target trick except fire_attack.
        if (to_select == tableInfo.myInfo && objectName != "fire_attack") return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }
}

public class ExNihilo : SingleTargetTrick
{
    //构造与初始化
    public ExNihilo()
    {
        objectName = "ex_nihilo";
        targetCountMin = 0;
        targetCountMax = 0;
        kindList.Add("buff_card");
    }
}

public class Duel : SingleTargetTrick
{
    //构造与初始化
    public Duel()
    {
        objectName = "duel";
    }
    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {//空城
        // A kongcheng holder with an empty hand cannot be chosen.
        if (to_select.HasSkill("kongcheng") && to_select.handcardCount == 0) return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }
}
public class Snatch :SingleTargetTrick
{
    //构造与初始化
    public Snatch()
    {
        objectName = "snatch";
    }
    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {//距离和技能限定
        // The distance must be at most 1 unless the user has nosqicai, and nosqianxun holders are
        // excluded outright.
        if (!tableInfo.myInfo.HasSkill("nosqicai") && tableInfo.GetDistance(tableInfo.myInfo, to_select) > 1)
            return false;
        if (to_select.HasSkill("nosqianxun")) return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }
}
public class Dismantlement : SingleTargetTrick
{
    public Dismantlement()
    {
        objectName = "dismantlement";
    }
}
public class Collateral : SingleTargetTrick
{
    //构造与初始化
    public Collateral()
    {
        objectName = "collateral";
        targetCountMin = 2;
        targetCountMax = 2;
    }
    //目标选择
    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // Two-step choice. The first target must hold a weapon and pass the inherited checks. The
        // second must be alive and reachable by tableInfo.CanSlash from the first target. No third
        // target is accepted.
        if (targets.Count > 1) return false;
        if (targets.Count == 0)
        {
            if (to_select.weapon == null)
                return false;
            return base.TargetFilter(tableInfo, targets, to_select);
        }
        if (to_select.isDead())
            return false;
        return tableInfo.CanSlash(targets[0], to_select);
    }
}
public class Nullification :SingleTargetTrick
{
    //构造与初始化
    public Nullification()
    {
        objectName = "nullification";
        targetCountMin = 0;
        targetCountMax = 0;
    }
    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        // Never offered in the playing status. The response statuses do not call PlayingAvailable,
        // so it can still be picked there.
        return false;
    }
}
public class FireAttack :SingleTargetTrick
{
    //构造与初始化
    public FireAttack()
    {
        objectName = "fire_attack";
    }
    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {//主公除外不考虑，对自己判断，另外，祸乱可指定自己，然而自己没牌则不能选择了。
        // The target needs hand cards, and the own player, whom the parent rule lets through for
        // fire_attack, needs at least two.
        if (to_select.handcardCount == 0) return false;
        if (to_select == Self && to_select.handcardCount == 1) return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }
}

public class IronChain : TrickCard
{
    //构造与初始化
    public IronChain()
    {
        objectName = "iron_chain";
        // canRecast lets IsAvailable offer it in the playing status even when use is limited; a
        // minimum of 0 targets covers recasting with none.
        canRecast = true;
        targetCountMin = 0;//重铸完用这个
        targetCountMax = 2;
    }
}

public class AOE :TrickCard
{
    //构造与初始化
    public AOE()
    {
        // Area tricks pick no targets, so the base TargetFilter refuses every candidate.
        targetCountMin = 0;
        targetCountMax = 0;
    }
}

public class SavageAssault :AOE
{
    //构造与初始化
    public SavageAssault()
    {
        objectName = "savage_assault";
    }
}

public class ArcheryAttack : AOE
{
    //构造与初始化
    public ArcheryAttack()
    {
        objectName = "archery_attack";
    }
}

public class GlobalEffect : TrickCard
{
    //构造与初始化
    public GlobalEffect()
    {
        // Global tricks also pick no targets; targetCountMax 0 blocks every candidate in the base
        // TargetFilter.
        targetCountMin = 0;
        targetCountMax = 0;
    }
}

public class GodSalvation : GlobalEffect
{
    //构造与初始化
    public GodSalvation()
    {
        objectName = "god_salvation";
    }
}
public class AmazingGrace : GlobalEffect
{
    //构造与初始化
    public AmazingGrace()
    {
        objectName = "amazing_grace";
    }
}
public class DelayedTrick : TrickCard
{
    //构造与初始化
    public DelayedTrick()
    {
        kindList.Add("DelayedTrick");
    }
    //目标选择
    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // The own player is excluded, and so is any player whose judge area already holds a card
        // with this objectName. The table's changed version of a judge card is used when one is
        // recorded under its id.
        if (to_select == tableInfo.myInfo) return false;
        foreach (CardKillCard card in to_select.judgecardList)
        {
            if(tableInfo.updatedCards.ContainsKey(card.id))
            {
                if (tableInfo.updatedCards[card.id].objectName == objectName)
                    return false;
            }
            else if (card.objectName == objectName)
                return false;
        }
        return base.TargetFilter(tableInfo, targets, to_select);
    }
}

public class Indulgence : DelayedTrick
{
    //构造与初始化
    public Indulgence()
    {
        objectName = "indulgence";
    }
    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {//技能，不选择拥有的skill
        // Holders of nosqianxun or jgjiguan cannot be chosen.
        if (to_select.HasSkill("nosqianxun")) return false;
        if (to_select.HasSkill("jgjiguan")) return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }
}

public class SupplyShortage : DelayedTrick
{
    //构造与初始化
    public SupplyShortage()
    {
        objectName = "supply_shortage";
    }
    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {//5-2-1距离，技能情况8-3-1
        // Without nosqicai, the distance must be 1, or up to 2 with duanliang. For example
        // distance 2 passes only with duanliang, and distance 3 never does.
        if (!tableInfo.myInfo.HasSkill("nosqicai"))
        {
            int distance = tableInfo.GetDistance(tableInfo.myInfo, to_select);
            if ((!tableInfo.myInfo.HasSkill("duanliang") && distance > 1) || distance > 2)
                return false;
        }
        return base.TargetFilter(tableInfo, targets, to_select);
    }
}
