/*
 * Defines the concrete card classes of the card game: each constructor sets objectName, the
 * allowed target count range and kind tags, and overrides decide playability and targeting.
 * PlayingAvailable judges whether the current player, read from CardKillCard.Self, may use the
 * card now, usually by asking tableInfo.UsedTimes for the skill's name. TargetFilter rejects one
 * candidate at a time for its own rules, then defers to the base filter for the shared checks.
 * Skill cards also serialize themselves through ToString.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A delayed trick that takes no targets; playability depends on the judge cards already in front
/// of the current player.
/// </summary>
public class Disaster : DelayedTrick
{
    public Disaster()
    {
        targetCountMin = 0;
        targetCountMax = 0;
        kindList.Add("Disaster");
    }

    /// <summary>
    /// Refused when the player has "weimu" and this card is black. Refused also when a judge card
    /// with this objectName is already present. With an empty judge list, only the "weimu" check
    /// can refuse.
    /// </summary>
    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        if (CardKillCard.Self.HasSkill("weimu") && GetColor() == Color.Black)
            return false;
        foreach (CardKillCard card in CardKillCard.Self.judgecardList)
        {
            // A judge card with an entry in tableInfo.updatedCards under its id is compared by
            // that entry's objectName, not by its own.
            if (tableInfo.updatedCards.ContainsKey(card.id))
            {
                if (tableInfo.updatedCards[card.id].objectName == objectName)
                    return false;
            }
            else if (card.objectName == objectName)
                return false;
        }
        return true;
    }
}
// 闪电
public class Lightning : Disaster
{
    public Lightning()
    {
        objectName = "lightning";
    }
}

// 装备牌
public class EquipCard : CardKillCard
{
    // 构造控制
    public EquipCard()
    {
        targetCountMin = 0;
        targetCountMax = 0;
        kindList.Add("EquipCard");
        handlingMethod = HandlingMethod.MethodUse;
    }

    // 类型ID
    public override CardType GetTypeId()
    {
        return CardType.TypeEquip;
    }
}
// 武器
public class Weapon : EquipCard
{
    public Weapon()
    {
        // Weapons are the only equipment here marked as recastable.
        canRecast = true;

        kindList.Add("Weapon");
    }

    public int skill;
}
// 防具
public class Armor : EquipCard
{
}
public class Horse : EquipCard
{
}
public class OffensiveHorse : Horse
{
    public OffensiveHorse()
    {
        objectName = "offensive_horse";
    }
}
public class DefensiveHorse : Horse
{
    public DefensiveHorse()
    {
        objectName = "defensive_horse";
    }
}

/***
*   技能牌
***/
public class SkillCard : CardKillCard
{
    // 类型ID
    public override CardType GetTypeId()
    {
        return CardType.TypeSkill;
    }

    // 描述函数
    public override string ToString(bool hidden = false)
    {
        // Visible form is "@name[suit:number]=subcards". Hidden form keeps only the name and a
        // fixed placeholder for suit, number and subcards, so no card details leak.
        string result;

        if (!hidden)
            result = string.Format("@{0}[{1}:{2}]={3}", objectName, GetSuitString(), GetNumberString(), SubcardString());
        else
            result = string.Format("@{0}[no_suit:-]=.", objectName);

        // user_string is appended after a colon only in the visible form and only when it is
        // non-empty.
        if (!hidden && !string.IsNullOrEmpty(user_string))
        {
            return string.Format("{0}:{1}", result, user_string);
        }
        else
            return result;
    }
}
public class DummyCard : SkillCard
{
    public DummyCard()
    {
        objectName = "dummy";
        targetCountMax = 0;
        targetCountMin = 0;
    }
}
// 制衡
public class ZhihengCard : SkillCard
{
    public ZhihengCard()
    {
        objectName = "ZhihengCard";
        targetCountMax = 0;
        targetCountMin = 0;
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        // Playable only while the table reports no earlier use of "ZhihengCard".
        return tableInfo.UsedTimes("ZhihengCard") == 0;    // 制衡只限一次
    }
}
// 突袭
public class TuxiCard : SkillCard
{
    public TuxiCard()
    {
        objectName = "NosTuxiCard";
        targetCountMax = 2;
        targetCountMin = 1;
    }

    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // Neither the player nor anyone with an empty hand can be chosen; one or two targets are
        // allowed.
        if (to_select.handcardCount == 0 || to_select == tableInfo.myInfo)
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        // Always unavailable as an active play, so this check never offers it.
        return false;
    }
}
// 离间
public class LijianCard : SkillCard
{
    public LijianCard()
    {
        objectName = "LijianCard";
        targetCountMax = 2;
        targetCountMin = 2;
    }

    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // Exactly two targets, neither of them the player, each with gender value 1. A "kongcheng"
        // holder with no hand cards is excluded.
        if (to_select.heroBase.gender != 1 || to_select == tableInfo.myInfo)
            return false;
        if (to_select.HasSkill("kongcheng") && to_select.handcardCount == 0)
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        // Requires that the player can discard one of their own cards under the "he" area code,
        // and that the skill is still unused.
        return CardKillCard.Self.CanDiscard(CardKillCard.Self, "he") && tableInfo.UsedTimes("LijianCard") == 0;
    }
}
// 青囊
public class QingnangCard : SkillCard
{
    public QingnangCard()
    {
        objectName = "QingnangCard";
    }

    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // Only a candidate whose HP is below MaxHP passes.
        if (to_select.HP >= to_select.MaxHP)
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        return CardKillCard.Self.CanDiscard(CardKillCard.Self, "h") && tableInfo.UsedTimes("QingnangCard") == 0;
    }
}
// 苦肉
public class KurouCard : SkillCard
{
    public KurouCard()
    {
        objectName = "NosKurouCard";
        targetCountMin = 0;
        targetCountMax = 0;
    }
}
// 甘露
public class GanluCard : SkillCard
{
    public GanluCard()
    {
        objectName = "GanluCard";
        targetCountMin = 2;
        targetCountMax = 2;
    }

    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // Applies only to the second pick. Example: the player has MaxHP 4 and HP 2, so the limit
        // is 2; if the first target has 3 equipment cards, a candidate with 0 gives a difference
        // of 3 and is rejected, while one with 1 passes.
        if (targets.Count == 1 && Mathf.Abs(targets[0].GetEquipCardCount() - to_select.GetEquipCardCount()) > tableInfo.myInfo.MaxHP - tableInfo.myInfo.HP)   // 交换装备时检查装备数位差是否为体力差
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        return tableInfo.UsedTimes("GanluCard") == 0;
    }
}
public class QiangxiCard : SkillCard
{
    public QiangxiCard()
    {
        objectName = "QiangxiCard";
    }

    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // The third argument is true only when the first subcard is the card in equipment slot 0.
        // The Count check comes first, so subcards[0] is never read on an empty list.
        if (to_select == tableInfo.myInfo || !tableInfo.InAttackRange(tableInfo.myInfo, to_select, subcards.Count > 0 && tableInfo.myInfo.equipentcardArray[0] == subcards[0]))
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        return tableInfo.UsedTimes("QiangxiCard") == 0;
    }
}
// 反间
public class FanjianCard : SkillCard
{
    public FanjianCard()
    {
        objectName = "NosFanjianCard";
    }

    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        if (to_select == tableInfo.myInfo)
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        // Needs at least one hand card and no earlier use under the name "NosFanjianCard".
        return CardKillCard.Self.handcardCount > 0 && tableInfo.UsedTimes("NosFanjianCard") == 0;
    }
}
// 结姻
public class JieyinCard : SkillCard
{
    public JieyinCard()
    {
        objectName = "JieyinCard";
    }

    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // A candidate must have gender value 1, be someone other than the player, and be below
        // MaxHP.
        if (to_select.heroBase.gender != 1 || to_select == tableInfo.myInfo || to_select.HP >= to_select.MaxHP)
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        // Needs two or more hand cards.
        return CardKillCard.Self.handcardCount >= 2 && tableInfo.UsedTimes("JieyinCard") == 0;
    }
}
// 仁德
public class RendeCard : SkillCard
{
    public RendeCard()
    {
        objectName = "NosRendeCard";
    }

    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        if (to_select == tableInfo.myInfo)
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        // No usage limit; only a non-empty hand is required.
        return CardKillCard.Self.handcardCount > 0;
    }
}
// 陷阵
public class XianzhenCard : SkillCard
{
    public XianzhenCard()
    {
        objectName = "XianzhenCard";
    }

    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // Targets must be other players who still hold hand cards.
        if (to_select == tableInfo.myInfo || to_select.handcardCount == 0)
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        return CardKillCard.Self.handcardCount > 0 && tableInfo.UsedTimes("XianzhenCard") == 0;
    }
}
// 巧变
public class QiaobianCard : SkillCard
{
    public QiaobianCard()
    {
        objectName = "QiaobianCard";
    }

    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // The phase is read from the player's "qiaobianPhase" mark, and the target count limits on
        // this instance are rewritten during each filter call.
        CardKillPlayer.Phase qiaobianPhase = (CardKillPlayer.Phase)CardKillCard.Self.GetMark("qiaobianPhase");
        if (qiaobianPhase == CardKillPlayer.Phase.Draw)    // 摸牌阶段巧变
        {
            targetCountMin = 1;
            targetCountMax = 2;
            if (to_select == tableInfo.myInfo || to_select.handcardCount == 0)
                return false;
        }
        else if (qiaobianPhase == CardKillPlayer.Phase.Play)   // 出牌阶段巧变
        {
            // Only the maximum changes here, so targetCountMin keeps its constructor value, or 1
            // if an earlier Draw-phase call set it. A candidate needs at least one judge or
            // equipment card.
            targetCountMax = 1;
            if (to_select.judgecardList.Count == 0 && to_select.GetEquipCardCount() == 0)
                return false;
        }
        else
            return false;
        // In any other phase every candidate is rejected.
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        return false;
    }
}
public class TianxiangCard : SkillCard
{
    public TianxiangCard()
    {
        objectName = "TianxiangCard";
    }

    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        if (to_select == tableInfo.myInfo)
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        return false;
    }
}
// 神速
public class ShensuCard : SkillCard
{
    public ShensuCard()
    {
        objectName = "ShensuCard";
    }
    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        if (to_select == tableInfo.myInfo)
            return false;
        // A candidate must also pass the table's slash prohibition check.
        if (!tableInfo.CheckSlashProhibit(to_select))
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        return false;
    }
}
// 流离
public class LiuliCard : SkillCard
{
    public LiuliCard()
    {
        objectName = "LiuliCard";
    }
    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // The player flagged "LiuliSlashSource" can't receive the redirection.
        if (to_select == tableInfo.myInfo || to_select.HasFlag("LiuliSlashSource"))
            return false;
        if (!tableInfo.CheckSlashProhibit(to_select))
            return false;
        // The range test uses the same slot-0 subcard condition as QiangxiCard.
        if (!tableInfo.InAttackRange(tableInfo.myInfo, to_select, subcards.Count > 0 && tableInfo.myInfo.equipentcardArray[0] == subcards[0]))
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        return false;
    }
}
// 斧头牌
public class AxeCard : SkillCard
{
    public AxeCard()
    {
        objectName = "$axe";
        targetCountMin = 0;
        targetCountMax = 0;
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        return false;
    }

    public override string ToString(bool hidden = false)
    {
        // Serializes as "$" followed by the subcards, whether or not hidden is set.
        return "$" + SubcardString();
    }
}
// 扶乱
public class FuluanCard : SkillCard
{
    public FuluanCard()
    {
        objectName = "FuluanCard";
    }

    public override bool TargetFilter(CardKillTable tableInfo, List<CardKillPlayer> targets, CardKillPlayer to_select)
    {
        // Once one target is chosen, every further candidate is refused, so at most one target is
        // possible.
        if (0 < targets.Count)
            return false;
        return base.TargetFilter(tableInfo, targets, to_select);
    }

    public override bool PlayingAvailable(CardKillTable tableInfo)
    {
        return tableInfo.UsedTimes("FuluanCard") == 0;
    }
}
