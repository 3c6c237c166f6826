/*
 * Builds the player's card-game skills and reads them aloud through text-to-speech. CreateSkill
 * looks up a KillSkillBase by name and picks a subclass from its objectName. It then attaches that
 * base and lets the subclass finish its setup. Plain skills only announce themselves, and
 * FrequencySkill adds an auto-use toggle. ViewAsSkill turns selected cards into a virtual card:
 * ViewFilter decides pick by pick which cards are allowed, and cardCountMin and cardCountMax bound
 * how many. Several subclasses read the live table through CardKillRoom.tableInfo and Self, so
 * their answers change with table status, the current use pattern and player marks.
 */
using UnityEngine;
public class CardKillSkill
{
    /// <summary>
    /// The looked-up definition, which supplies name, des, objectName and frequency. CreateSkill
    /// assigns it after construction, so it is still null inside subclass constructors.
    /// </summary>
    public KillSkillBase skillBase;
    /// <summary>
    /// Read fresh on every access, so it always follows whatever table CardKillRoom.tableInfo holds
    /// at that moment.
    /// </summary>
    internal static CardKillPlayer Self => CardKillRoom.tableInfo.myInfo;

    /// <summary>
    /// Returns null and logs an error when no definition matches skill_name, so callers must check.
    /// Otherwise the switch chooses the subclass from the definition's objectName rather than from
    /// the argument.
    /// </summary>
    public static CardKillSkill CreateSkill(string skill_name)
    {
        var killSkillBase = CTableManagerSys.GetKillSkillByObjectName(skill_name);
        if (killSkillBase == null)
        {
            Debug.LogError("失败,CreateSkill:" + skill_name);
            return null;
        }
        CardKillSkill ans;
        switch (killSkillBase.objectName)
        {
            case "wusheng": ans = new ViewAsSkillWusheng(); break;
            case "huoji": ans = new ViewAsSkillHuoji(); break;
            case "kanpo": ans = new ViewAsSkillKanPo(); break;
            case "duanliang": ans = new ViewAsSkillDuanliang(); break;
            case "jiuchi": ans = new ViewAsSkillJiuchi(); break;
            case "jijiu": ans = new ViewAsSkillJijiu(); break;
            case "nosguose": ans = new ViewAsSkillGuose(); break;
            case "nosguose_xu": ans = new ViewAsSkillGuoseXu(); break;
            case "lianhuan": ans = new ViewAsSkillLianhuan(); break;
            case "luanji": ans = new ViewAsSkillLuanji(); break;
            case "qingguo": ans = new ViewAsSkillQingguo(); break;
            case "qixi": ans = new ViewAsSkillQixi(); break;
            case "zhiheng": ans = new ViewAsSkillZhengheng(); break;
            case "nostuxi": ans = new ViewAsSkillTuxi(); break;
            case "lijian": ans = new ViewAsSkillLijian(); break;
            case "qingnang": ans = new ViewAsSkillQingnang(); break;
            case "noskurou": ans = new ViewAsSkillKurou(); break;
            case "ganlu": ans = new ViewAsSkillGanlu(); break;
            case "qiangxi": ans = new ViewAsSkillQiangxi(); break;
            case "nosfanjian": ans = new ViewAsSkillFanjian(); break;
            case "jieyin": ans = new ViewAsSkillJieyin(); break;
            case "nosrende": ans = new ViewAsSkillRende(); break;
            case "xianzhen": ans = new ViewAsSkillXianzhen(); break;
            case "qiaobian": ans = new ViewAsSkillQiaobian(); break;
            case "longdan": ans = new ViewAsSkillLongdan(); break;
            case "axe": ans = new AxeViewAsSkill(); break;
            case "shuangxiong": ans = new ViewAsSkillShuangXiong(); break;
            case "tianxiang": ans = new ViewAsSkillTianXiang(); break;
            case "shensu": ans = new ViewAsSkillShensu(); break;
            case "liuli": ans = new ViewAsSkillLiuli(); break;
            case "liuli_xu":
                ans = new ViewAsSkillLiuliXu();
                break;
            case "spear":
                ans = new ViewAsSkillSpear();
                break;
            case "fuluan":
                ans = new ViewAsSkillFuluan();
                break;
            // Any objectName not listed becomes a FrequencySkill when frequency equals 1 and a
            // plain CardKillSkill otherwise. Neither overrides Available, so such skills can be
            // announced but never report themselves usable.
            default:
                if (killSkillBase.frequency == 1)
                    ans = new FrequencySkill();
                else
                    ans = new CardKillSkill();
                break;
        }
        // skillBase must be assigned before onSetSkillBase runs, because the overrides read
        // skillBase.objectName to tag their virtual card. Constructors run too early to do this.
        ans.skillBase = killSkillBase;
        ans.onSetSkillBase();
        return ans;
    }
    /// <summary>
    /// Hook run once by CreateSkill after skillBase is set. View-as subclasses use it to copy the
    /// skill name onto their virtual card.
    /// </summary>
    protected virtual void onSetSkillBase() { }
    /// <summary>
    /// Speaks the name followed by the description, passing a Chinese and an English form of the
    /// same sentence.
    /// </summary>
    public virtual void Speak(CardKillTable tableInfo, CardKillPlayer player)
    {
        GlobalBehaviour.GetInstance.PlayTts(
            skillBase.name + "，" + skillBase.des,
            skillBase.name + ", " + skillBase.des,
            null);
    }
    /// <summary>
    /// Does nothing for plain skills. Subclasses override it to toggle auto use or to select the
    /// skill.
    /// </summary>
    public virtual void SwitchSelect(CardKillTable tableInfo) { }

    /// <summary>
    /// Builds a "~"-prefixed translation key from objectName and appends the index when one is
    /// given. With objectName "wusheng", index 2 gives "~wusheng2", while null or -1 gives
    /// "~wusheng".
    /// </summary>
    internal string GetNotice(int? index)
    {
        if (index == -1 || !index.HasValue)
            return CardKillRoom.Translate("~" + skillBase.objectName);

        return CardKillRoom.Translate("~" + skillBase.objectName + index.ToString());
    }

    /// <summary>
    /// Plain skills are never usable on demand; ViewAsSkill overrides this.
    /// </summary>
    public virtual bool Available() => false;
}
/// <summary>
/// Skill with an on/off switch for automatic use that starts switched on.
/// </summary>
public class FrequencySkill : CardKillSkill
{
    public bool autoUse = true;

    public override void Speak(CardKillTable tableInfo, CardKillPlayer player)
    {
        // Inserts the auto-use phrase only while autoUse is true; concatenating null adds nothing.
        GlobalBehaviour.GetInstance.PlayTts(
            skillBase.name + "，" + (autoUse ? "自动使用，" : null) + skillBase.des,
            skillBase.name + ", " + (autoUse ? "auto use, " : null) + skillBase.des,
            null);
    }
    /// <summary>
    /// Each call flips autoUse and announces the new state.
    /// </summary>
    public override void SwitchSelect(CardKillTable tableInfo)
    {
        autoUse = !autoUse;
        GlobalBehaviour.GetInstance.PlayTts(
            autoUse ? "自动使用" : "取消自动使用",
            autoUse ? "Auto use" : "Not auto use",
            null);
    }
}
/// <summary>
/// Skill that turns the selected cards into the virtual card held in card. Subclasses set the card
/// and the count bounds in their constructors and narrow ViewFilter.
/// </summary>
public class ViewAsSkill : CardKillSkill
{
    /// <summary>
    /// Backing field for card. Overrides such as ViewAsSkillLongdan keep a second card beside it.
    /// </summary>
    protected CardKillCard _card;
    public virtual CardKillCard card { get => _card; set => _card = value; }

    /// <summary>
    /// With the default bounds of 1 and 1, a skill takes exactly one card.
    /// </summary>
    protected byte _cardCountMin = 1;
    public virtual byte cardCountMin { get => _cardCountMin; set => _cardCountMin = value; }

    protected byte _cardCountMax = 1;
    public virtual byte cardCountMax { get => _cardCountMax; set => _cardCountMax = value; }

    /// <summary>
    /// Called once per candidate card together with the cards already picked. The base only caps
    /// the count: with cardCountMax 2, one picked card lets a second through and two block a third,
    /// and a cap of 0 rejects every card. Subclass overrides run their own tests first and then
    /// defer here.
    /// </summary>
    public virtual bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment) =>
        selected.Count < cardCountMax;
    /// <summary>
    /// Delegates to the virtual card's own check against the current table. It reads through the
    /// virtual card property, so overrides of card change the answer.
    /// </summary>
    public override bool Available()
        => card.IsAvailable(CardKillRoom.tableInfo, false);

    /// <summary>
    /// Reports one of three states: in use when the table's viewAsSkill is this object, otherwise
    /// usable or not usable according to Available.
    /// </summary>
    public override void Speak(CardKillTable tableInfo, CardKillPlayer player)
    {
        var available = Available();
        GlobalBehaviour.GetInstance.PlayTts(
            skillBase.name + ((object)tableInfo.viewAsSkill == this ? "，正在使用，" : available ? "，可使用，" : "，不可使用，") + skillBase.des,
            skillBase.name + ((object)tableInfo.viewAsSkill == this ? ", using, " : available ? ", usable, " : ", not usable, ") + skillBase.des,
            null);
    }
    public override void SwitchSelect(CardKillTable tableInfo)
    {
        // The cast to object makes this a reference comparison, so only this exact instance counts
        // as the active skill.
        if ((object)tableInfo.viewAsSkill == this)
        {
            // While the table locks the active view-as skill, selecting it again cannot cancel it.
            if (tableInfo.lockViewAsSkill)
            {
                GlobalBehaviour.GetInstance.PlayTts("不可取消", "Not cancelable", null);
                return;
            }
            // Cancelling relies on ClearAllSelect alone; this method does not reset
            // tableInfo.viewAsSkill itself.
            tableInfo.ClearAllSelect();
            GlobalBehaviour.GetInstance.PlayTts("取消使用", "Using canceled", null);
        }
        else
        {
            // A lock also blocks switching from another skill to this one, even when this skill is
            // usable.
            if (!Available() || tableInfo.lockViewAsSkill)
            {
                GlobalBehaviour.GetInstance.PlayTts("不可使用", "Not usable", null);
                return;
            }
            // Earlier selections are cleared before this skill becomes the table's active
            // viewAsSkill.
            tableInfo.ClearAllSelect();
            tableInfo.viewAsSkill = this;
            GlobalBehaviour.GetInstance.PlayTts("正在使用", "Using", null);
        }
    }
}
/// <summary>
/// Red cards of any kind, equipment included, become a slash.
/// </summary>
public class ViewAsSkillWusheng : ViewAsSkill
{
    public ViewAsSkillWusheng()
    {
        card = CardKillCard.CreateCard("slash");
        // The virtual card's suit is left to be decided and its number set to 0, rather than
        // copied from a selected card.
        card.suit = CardKillCard.Suit.SuitToBeDecided;
        card.number = 0;
    }
    /// <summary>
    /// Tags the virtual card with the skill's objectName; most subclasses below repeat this.
    /// </summary>
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (card.GetColor() != CardKillCard.Color.Red)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// Exactly two cards, none from equipment, become one slash.
/// </summary>
public class ViewAsSkillSpear : ViewAsSkill
{
    public ViewAsSkillSpear()
    {
        card = CardKillCard.CreateCard("slash");
        cardCountMin = 2;
        cardCountMax = 2;
    }
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard to_select, bool isEquipment)
    {
        // Equipment is refused; any other card passes while fewer than two are picked.
        if (isEquipment)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// One red card from outside equipment becomes fire_attack.
/// </summary>
public class ViewAsSkillHuoji : ViewAsSkill
{
    public ViewAsSkillHuoji() => card = CardKillCard.CreateCard("fire_attack");
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (card.GetColor() != CardKillCard.Color.Red || isEquipment)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// One black card from outside equipment becomes nullification.
/// </summary>
public class ViewAsSkillKanPo : ViewAsSkill
{
    public ViewAsSkillKanPo() => card = CardKillCard.CreateCard("nullification");
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (card.GetColor() != CardKillCard.Color.Black || isEquipment)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// Black cards that are not tricks become supply_shortage. Unlike most rules here, equipment is not
/// refused.
/// </summary>
public class ViewAsSkillDuanliang : ViewAsSkill
{
    public ViewAsSkillDuanliang() => card = CardKillCard.CreateCard("supply_shortage");
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (card.GetColor() != CardKillCard.Color.Black || card.GetTypeId() == CardKillCard.CardType.TypeTrick)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// One spade from outside equipment becomes analeptic.
/// </summary>
public class ViewAsSkillJiuchi : ViewAsSkill
{
    public ViewAsSkillJiuchi() => card = CardKillCard.CreateCard("analeptic");
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (card.GetSuit() != CardKillCard.Suit.Spade || isEquipment)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// Red cards, equipment included, become peach, subject to the extra conditions in Available.
/// </summary>
public class ViewAsSkillJijiu : ViewAsSkill
{
    public ViewAsSkillJijiu() => card = CardKillCard.CreateCard("peach");
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (card.GetColor() != CardKillCard.Color.Red)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }

    /// <summary>
    /// Usable only while the table status is RespondingUse and Self's phase is later than
    /// PhaseFinish. Only then is the peach's own check consulted.
    /// </summary>
    public override bool Available()
    {
        if (CardKillRoom.tableInfo.status != CardKillTable.Status.RespondingUse)
            return false;
        if (Self.phase <= CardKillPlayer.Phase.PhaseFinish)
            return false;
        return base.Available();
    }
}
/// <summary>
/// Diamonds of any kind become indulgence.
/// </summary>
public class ViewAsSkillGuose : ViewAsSkill
{
    public ViewAsSkillGuose() => card = CardKillCard.CreateCard("indulgence");
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (card.GetSuit() != CardKillCard.Suit.Diamond)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// Like ViewAsSkillGuose, but the diamond must also be a BasicCard.
/// </summary>
public class ViewAsSkillGuoseXu : ViewAsSkill
{
    public ViewAsSkillGuoseXu() => card = CardKillCard.CreateCard("indulgence");
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (card.GetSuit() != CardKillCard.Suit.Diamond)
            return false;
        if (!card.IsKindOf("BasicCard"))
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// One club from outside equipment becomes iron_chain.
/// </summary>
public class ViewAsSkillLianhuan : ViewAsSkill
{
    public ViewAsSkillLianhuan() => card = CardKillCard.CreateCard("iron_chain");
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (card.GetSuit() != CardKillCard.Suit.Club || isEquipment)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// Two cards of one suit, none from equipment, become archery_attack.
/// </summary>
public class ViewAsSkillLuanji : ViewAsSkill
{
    public ViewAsSkillLuanji()
    {
        cardCountMin = 2;
        cardCountMax = 2;
        card = CardKillCard.CreateCard("archery_attack");
    }
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        // The second pick must share the first card's suit, so after a heart only another heart
        // passes. With nothing picked yet, any suit is allowed.
        if (isEquipment || (selected.Count == 1 && card.GetSuit() != selected[0].GetSuit()))
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// One black card from outside equipment becomes jink.
/// </summary>
public class ViewAsSkillQingguo : ViewAsSkill
{
    public ViewAsSkillQingguo() => card = CardKillCard.CreateCard("jink");
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (card.GetColor() != CardKillCard.Color.Black || isEquipment)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// Black cards of any kind, equipment included, become dismantlement.
/// </summary>
public class ViewAsSkillQixi : ViewAsSkill
{
    public ViewAsSkillQixi() => card = CardKillCard.CreateCard("dismantlement");
    protected override void onSetSkillBase() => card.skillName = skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (card.GetColor() != CardKillCard.Color.Black)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// One to 255 cards of any kind become a ZhihengCard. This class does not set the card's skillName.
/// </summary>
public class ViewAsSkillZhengheng : ViewAsSkill
{
    public ViewAsSkillZhengheng() : base()
    {
        cardCountMin = 1;
        // 255 is the largest byte value, so in practice the count is uncapped.
        cardCountMax = 255;
        card = CardKillCard.CreateCard("ZhihengCard");
    }
}
/// <summary>
/// Uses no cards: with cardCountMax 0 the base ViewFilter rejects every pick, leaving only
/// NosTuxiCard's own availability.
/// </summary>
public class ViewAsSkillTuxi : ViewAsSkill
{
    public ViewAsSkillTuxi() : base()
    {
        cardCountMin = 0;
        cardCountMax = 0;
        card = CardKillCard.CreateCard("NosTuxiCard");
    }
}
/// <summary>
/// With the default bounds, exactly one card of any kind becomes a LijianCard.
/// </summary>
public class ViewAsSkillLijian : ViewAsSkill
{
    public ViewAsSkillLijian() : base()
    {
        card = CardKillCard.CreateCard("LijianCard");
    }
}
/// <summary>
/// One card from outside equipment becomes a QingnangCard.
/// </summary>
public class ViewAsSkillQingnang : ViewAsSkill
{
    public ViewAsSkillQingnang() : base()
    {
        card = CardKillCard.CreateCard("QingnangCard");
    }
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (isEquipment)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// Uses no cards, because a cap of 0 rejects every pick.
/// </summary>
public class ViewAsSkillKurou : ViewAsSkill
{
    public ViewAsSkillKurou() : base()
    {
        card = CardKillCard.CreateCard("NosKurouCard");
        cardCountMax = 0;
        cardCountMin = 0;
    }
}
/// <summary>
/// Uses no cards, because a cap of 0 rejects every pick.
/// </summary>
public class ViewAsSkillGanlu : ViewAsSkill
{
    public ViewAsSkillGanlu() : base()
    {
        card = CardKillCard.CreateCard("GanluCard");
        cardCountMax = 0;
        cardCountMin = 0;
    }
}
/// <summary>
/// Takes at most one card, and only a card whose cardTypeBase.subType equals 10. Because
/// cardCountMin is 0, the skill may also take none.
/// </summary>
public class ViewAsSkillQiangxi : ViewAsSkill
{
    public ViewAsSkillQiangxi() : base()
    {
        card = CardKillCard.CreateCard("QiangxiCard");
        cardCountMax = 1;
        cardCountMin = 0;
    }
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (card.cardTypeBase.subType != 10)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// Uses no cards, because a cap of 0 rejects every pick.
/// </summary>
public class ViewAsSkillFanjian : ViewAsSkill
{
    public ViewAsSkillFanjian() : base()
    {
        card = CardKillCard.CreateCard("NosFanjianCard");
        cardCountMax = 0;
        cardCountMin = 0;
    }
}
/// <summary>
/// Exactly two cards, none from equipment, become a JieyinCard.
/// </summary>
public class ViewAsSkillJieyin : ViewAsSkill
{
    public ViewAsSkillJieyin() : base()
    {
        card = CardKillCard.CreateCard("JieyinCard");
        cardCountMax = 2;
        cardCountMin = 2;
    }
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (isEquipment)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// One to 255 cards, none from equipment, become a NosRendeCard.
/// </summary>
public class ViewAsSkillRende : ViewAsSkill
{
    public ViewAsSkillRende() : base()
    {
        card = CardKillCard.CreateCard("NosRendeCard");
        cardCountMax = 255;
        cardCountMin = 1;
    }
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (isEquipment)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// Uses no cards, because a cap of 0 rejects every pick.
/// </summary>
public class ViewAsSkillXianzhen : ViewAsSkill
{
    public ViewAsSkillXianzhen() : base()
    {
        card = CardKillCard.CreateCard("XianzhenCard");
        cardCountMax = 0;
        cardCountMin = 0;
    }
}
/// <summary>
/// Uses no cards, because a cap of 0 rejects every pick.
/// </summary>
public class ViewAsSkillQiaobian : ViewAsSkill
{
    public ViewAsSkillQiaobian() : base()
    {
        card = CardKillCard.CreateCard("QiaobianCard");
        cardCountMax = 0;
        cardCountMin = 0;
    }
}
/// <summary>
/// Holds two virtual cards, a slash in _card and a jink in _card2, and serves whichever one the
/// table asks for.
/// </summary>
public class ViewAsSkillLongdan : ViewAsSkill
{
    private CardKillCard _card2;
    public ViewAsSkillLongdan()
    {
        card = CardKillCard.CreateCard("slash");
        _card2 = CardKillCard.CreateCard("jink");
    }

    /// <summary>
    /// While the table is Responding or RespondingUse with pattern "jink", reads return the jink;
    /// in every other case they return the slash. Writes always go to _card.
    /// </summary>
    public override CardKillCard card
    {
        get
        {
            if (CardKillRoom.tableInfo.status == CardKillTable.Status.Responding ||
                CardKillRoom.tableInfo.status == CardKillTable.Status.RespondingUse)
            {
                if (CardKillRoom.tableInfo.currentCardUsePattern == "jink")
                    return _card2;
            }
            return _card;
        }
        set
        {
            base.card = value;
        }
    }
    /// <summary>
    /// skillName is set through the card getter and also directly on _card2.
    /// </summary>
    protected override void onSetSkillBase()
    {
        card.skillName = skillBase.objectName;
        _card2.skillName = skillBase.objectName;
    }
    /// <summary>
    /// While Playing, only Jink cards pass. While responding, pattern "slash" needs a jink and
    /// pattern "jink" needs a slash; any other pattern leaves only the count cap. Every other
    /// status refuses all cards. For example, when asked for a jink, a selected slash passes here
    /// and card returns _card2.
    /// </summary>
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        switch (CardKillRoom.tableInfo.status)
        {
            case CardKillTable.Status.Playing:
                if (!card.IsKindOf("Jink"))
                    return false;
                break;
            case CardKillTable.Status.Responding:
            case CardKillTable.Status.RespondingUse:
                var name = CardKillRoom.tableInfo.currentCardUsePattern;
                if (name == "slash" && !card.IsKindOf("jink"))
                    return false;
                if (name == "jink" && !card.IsKindOf("slash"))
                    return false;
                break;
            default:
                return false;
        }
        return base.ViewFilter(selected, card, isEquipment);
    }
}

/// <summary>
/// Exactly two cards become a "$axe" card. The card at index 0 of Self.equipentcardArray is
/// refused.
/// </summary>
public class AxeViewAsSkill : ViewAsSkill
{
    public AxeViewAsSkill()
    {
        card = CardKillCard.CreateCard("$axe");
        cardCountMax = 2;
        cardCountMin = 2;
    }
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard to_select, bool isEquipment)
    {
        if (to_select == Self.equipentcardArray[0])
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// Cards from outside equipment become a duel whose skillName is objectName with a leading
/// underscore.
/// </summary>
public class ViewAsSkillShuangXiong : ViewAsSkill
{
    public ViewAsSkillShuangXiong() => card = CardKillCard.CreateCard("duel");
    protected override void onSetSkillBase() => card.skillName = "_" + skillBase.objectName;
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (isEquipment)
            return false;
        // The player's "shuangxiong" mark restricts colour: 1 allows only black, 2 only red, and
        // any other value leaves colour free.
        var forbid = CardKillSkill.Self.GetMark("shuangxiong");
        if (forbid == 1 && card.GetColor() != CardKillCard.Color.Black)
        {
            return false;
        }
        else if (forbid == 2 && card.GetColor() != CardKillCard.Color.Red)
        {
            return false;
        }
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// One heart or spade from outside equipment becomes a TianxiangCard. No skillName is set.
/// </summary>
public class ViewAsSkillTianXiang : ViewAsSkill
{
    public ViewAsSkillTianXiang() => card = CardKillCard.CreateCard("TianxiangCard");
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (isEquipment)
            return false;
        if (card.GetSuit() != CardKillCard.Suit.Heart && card.GetSuit() != CardKillCard.Suit.Spade)
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// The card count depends on the table's currentCardUsePattern: if it ends in "1" the skill takes
/// no cards, otherwise exactly one EquipCard.
/// </summary>
public class ViewAsSkillShensu : ViewAsSkill
{
    public ViewAsSkillShensu() => card = CardKillCard.CreateCard("ShensuCard");

    public override byte cardCountMin
    {
        get
        {
            // currentCardUsePattern must be non-null whenever the bounds or ViewFilter are read,
            // because EndsWith is called on it directly.
            if (CardKillRoom.tableInfo.currentCardUsePattern.EndsWith("1"))
                return 0;
            else
                return (byte)1;
        }

        set
        {
            base.cardCountMin = value;
        }
    }
    public override byte cardCountMax
    {
        get
        {
            if (CardKillRoom.tableInfo.currentCardUsePattern.EndsWith("1"))
                return 0;
            else
                return (byte)1;
        }

        set
        {
            base.cardCountMin = value;
        }
    }
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (CardKillRoom.tableInfo.currentCardUsePattern.EndsWith("1"))
        {
            return false;
        }
        // The equipment test checks the card's kind rather than isEquipment, so equip cards pass
        // whatever isEquipment says.
        if (!card.IsKindOf("EquipCard"))
        {
            return false;
        }
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// With the default bounds, one card of any kind becomes a LiuliCard.
/// </summary>
public class ViewAsSkillLiuli : ViewAsSkill
{
    public ViewAsSkillLiuli() : base() => card = CardKillCard.CreateCard("LiuliCard");
}
/// <summary>
/// One BasicCard becomes a LiuliCard.
/// </summary>
public class ViewAsSkillLiuliXu : ViewAsSkill
{
    public ViewAsSkillLiuliXu() => card = CardKillCard.CreateCard("LiuliCard");
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        if (!card.IsKindOf("BasicCard"))
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
/// <summary>
/// Exactly three cards of one suit become a FuluanCard.
/// </summary>
public class ViewAsSkillFuluan : ViewAsSkill
{
    public ViewAsSkillFuluan()
    {
        card = CardKillCard.CreateCard("FuluanCard");
        cardCountMax = 3;
        cardCountMin = 3;
    }
    public override bool ViewFilter(System.Collections.Generic.List<CardKillCard> selected, CardKillCard card, bool isEquipment)
    {
        // Each pick is compared with the first card, so after a club only clubs pass. The base
        // check stops selection at three.
        if (0 < selected.Count && selected[0].GetSuit() != card.GetSuit())
            return false;
        return base.ViewFilter(selected, card, isEquipment);
    }
}
