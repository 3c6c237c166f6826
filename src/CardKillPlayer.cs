/*
 * Models one seat of a card game client and turns its state into speech and menus. CardKillPlayer
 * holds the hero, HP, hand, delayed and equipment cards, flags, marks and fixed distances.
 * AddCard, RemoveCard, SetFlag and the mark methods change that state as game events arrive.
 * IsAvailable and SwitchSelect read a CardKillTable to decide and toggle target selection, and
 * SpeakInfo builds paired Chinese and English text for text-to-speech. CardKillPlayerDetail lists
 * one player's equipment, delayed cards and skills as menu items, and CardKillResult builds the
 * end-of-game summary with log-copy and rematch buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Client-side view of one player. Equipment slots are indexed 0 to 3 as weapon, armor, offensive
/// mount and defensive mount, matching the labels CardKillPlayerDetail.SetData uses.
/// </summary>
public class CardKillPlayer
{
     public enum Phase
    {
        RoundStart,
        Start,
        Judge,
        Draw,
        Play,
        Discard,
        Finish,
        NotActive,
        PhaseNone,
        PhaseFinish = Finish // 结束阶段，回合内各阶段都不大于它
    }
    public enum Place
    {
        PlaceHand,
        PlaceEquip,
        PlaceDelayedTrick,
        PlaceJudge,
        PlaceSpecial,
        DiscardPile,
        DrawPile,
        PlaceTable,
        PlaceUnknown,
        PlaceWuGu
    }
    public int id;
    public byte pos;
    public byte seat;
    public string name;
    internal CardKillRoom.eIdentity identity;
    public byte hero;
    public KillHeroBase heroBase;
    public List<CardKillSkill> skillList = new List<CardKillSkill>();
    public sbyte HP;
    public sbyte MaxHP;
    /// <summary>
    /// Kept apart from handcardList because AddCard counts a hand card even when its id is not
    /// positive and no card object is created, so this count can exceed handcardList.Count.
    /// </summary>
    public byte handcardCount;
    public List<CardKillCard> handcardList = new List<CardKillCard>();
    public Phase phase; 
    public List<CardKillCard> judgecardList = new List<CardKillCard>();
    public CardKillCard[] equipentcardArray = new CardKillCard[4];
    public bool facedown;
    public bool chained;
    /// <summary>
    /// Duplicates are allowed. SetFlag appends without checking, and a "-name" flag removes only
    /// one occurrence.
    /// </summary>
    public List<string> flags = new List<string>();
    public string currentdying;
    public string extra_slash_specific_assignee;
    public string state = "online";
    public string liuli = "";

    /// <summary>
    /// isDead reads the inverse of this value. SpeakInfo separately treats an HP of -1 as dead.
    /// </summary>
    internal bool alive = true;

    /// <summary>
    /// A key that was never set reads as 0 through GetMark, AddMark and RemoveMark.
    /// </summary>
    private Dictionary<string, int> marks = new Dictionary<string, int>();
    /// <summary>
    /// One player can have several fixed distances stacked; removing one value leaves the others in
    /// place.
    /// </summary>
    internal MultiDict<CardKillPlayer, int> fixed_distance =
        new MultiDict<CardKillPlayer, int>();

    /// <summary>
    /// SpeakInfo reports this as the number of rounds until resurrection. updateReformState lowers
    /// it by one each call, and revivePlayer resets it to 0.
    /// </summary>
    internal int _m_votesGot;

    internal int _m_maxVotes;

    /// <summary>
    /// Looks the hero record up by id (cast to short), then adds each listed skill by its object
    /// name. Skills already held are not cleared, so a second call adds the new hero's skills to
    /// the old ones; AddSkill still drops duplicates and names starting with '#'.
    /// </summary>
    public void SetHero(byte heroId)
    {
        hero = heroId;
        heroBase = CTableManagerSys.GetInstance.GetRecord<KillHeroBase>((short)heroId);
        foreach (var skillId in heroBase.skills)
        {
            AddSkill(CTableManagerSys.GetInstance.GetRecord<KillSkillBase>(skillId).objectName);
        }
    }

    /// <summary>
    /// Decides whether this player may be picked as a target. The first matching mode wins: an
    /// explicit choice list, then a view-as skill, then the single selected card.
    /// </summary>
    public bool IsAvailable(CardKillTable tableInfo)
    {
        // With an explicit choice list, only one player may be chosen. Once anyone is selected, no
        // other player is available.
        if (tableInfo.choicesPlayerList.Count > 0)
        {
            return tableInfo.selectedPlayerList.Count < 1 && tableInfo.choicesPlayerList.Contains(this);
        }
        else if (tableInfo.viewAsSkill != null && tableInfo.status != CardKillTable.Status.Responding)
        {
            return tableInfo.viewAsSkill.card.TargetFilter(tableInfo, tableInfo.selectedPlayerList, this);
        }
        else
        {
            // Otherwise targets are only possible while playing, with exactly one card selected,
            // and that card's own TargetFilter decides.
            return tableInfo.status == CardKillTable.Status.Playing && tableInfo.selectedCardList.Count == 1 && tableInfo.selectedCardList[0].TargetFilter(tableInfo, tableInfo.selectedPlayerList, this);
        }
    }
                
    /// <summary>
    /// Builds the description in parts, in this order: hero, gender, selection state, phase, life,
    /// hand size, turned and chained states, distance, actioned flag, then identity, position and
    /// name. Both languages are passed to PlayTts together.
    /// </summary>
    public void SpeakInfo(CardKillTable tableInfo, byte mode)
    {
        // No hero is assigned yet, so only the name is spoken and no English text is given.
        if (hero == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts(name, null, null);
            return;
        }
        string msg = heroBase.name;
        string en_msg = heroBase.name;
        if (heroBase.gender == 1)
        {
            msg += "，男";
            en_msg += ", male";
        }
        else
        {
            msg += "，女";
            en_msg += ", female";
        }
        if (tableInfo.selectedPlayerList.Contains(this))
        {
            msg += "，已选择";
            en_msg += ", selected";
        }
        else if (IsAvailable(tableInfo))
        {
            msg += "，可选择";
            en_msg += ", selectable";
        }
        else
        {
            msg += "，不可选择";
            en_msg += ", not selectable";
        }
        switch (phase)
        {
            case Phase.Judge:
                msg += "，判定阶段";
                en_msg += ", Judging stage";
                break;
            case Phase.Draw:
                msg += "，摸牌阶段";
                en_msg += ", Drawing stage";
                break;
            case Phase.Play:
                msg += "，出牌阶段";
                en_msg += ", Playing stage";
                break;
            case Phase.Discard:
                msg += "，弃牌阶段";
                en_msg += ", Discarding stage";
                break;
            default:
                break;
        }
        // In mode 7, a dead player whose hero id is not 63 is reported with _m_votesGot as the
        // rounds left before resurrection, followed by HP and max HP.
        if(isDead() && mode == 7
            && heroBase.id != 63)
        {
            msg = msg + "，已阵亡，" + _m_votesGot.ToString() + "回合后复活";
            en_msg = en_msg + ", Dead , Will be resurrected after " + _m_votesGot.ToString() + "rounds";
            msg = msg + "，生命" + HP + "，上限" + MaxHP;
            en_msg = en_msg + ", HP: " + HP + ", Max HP: " + MaxHP;
        }
        else if (HP == -1)
        {
            msg = msg + "，已阵亡";
            en_msg = en_msg + ", Dead";
        }
        else
        {
            msg = msg + "，生命" + HP + "，上限" + MaxHP;
            en_msg = en_msg + ", HP: " + HP + ", Max HP: " + MaxHP;
        }
        msg = msg + "，" + handcardCount + "张手牌";
        en_msg = en_msg + ", Hand cards count: " + handcardCount;
        if (facedown)
        {
            msg += "，翻面";
            en_msg += "，Turned";
        }
        if (chained)
        {
            msg += "，锁心";
            en_msg += ", Chained";
        }
        // Distance is spoken only for other players, and only while the local player's HP is not
        // negative.
        if (tableInfo.myInfo != this && tableInfo.myInfo.HP >= 0)
        {
            int distance = tableInfo.GetDistance(tableInfo.myInfo, this);
            msg = msg + "，距离" + distance;
            en_msg = en_msg + ", Distance: " + distance;
        }
        if (HasFlag("actioned"))
        {
            msg += "，已行动";
            en_msg += ", Actioned";
        }
        // The identity enum value is used directly as an index into the name arrays, so the arrays
        // must follow the enum order.
        msg += string.Format("，身份{0}，{1}号位，玩家{2}",
            CardKillRoom.identityNames[(Int32)identity], pos, name);
        en_msg += string.Format(", Identity: {0}, Seat: {1}, Player name: {2}",
            CardKillRoom.identityEnNames[(Int32)identity], pos, name);
        GlobalBehaviour.GetInstance.PlayTts(msg, en_msg, null);
    }
    
    /// <summary>
    /// Returns a phase suffix in the language chosen by UseEnglish. Phases other than Judge, Draw,
    /// Play and Discard give null.
    /// </summary>
    private string GetPhaseName()
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (phase)
            {
                case Phase.Judge:
                    return ", Judge state";
                case Phase.Draw:
                    return ", Draw state";
                case Phase.Play:
                    return ", Play state";
                case Phase.Discard:
                    return ", Discard state";
                default:
                    break;
            }
        }
        else
        {
            switch (phase)
            {
                case Phase.Judge:
                    return "，判定阶段";
                case Phase.Draw:
                    return "，摸牌阶段";
                case Phase.Play:
                    return "，出牌阶段";
                case Phase.Discard:
                    return "，弃牌阶段";
                default:
                    break;
            }
        }
        return null;
    }

    /// <summary>
    /// Deselecting is always allowed. Selecting goes through IsAvailable, so in choice-list mode a
    /// second pick is refused until the first is removed.
    /// </summary>
    public void SwitchSelect(CardKillTable tableInfo)
    {
        if (tableInfo.selectedPlayerList.Contains(this))
        {
            tableInfo.selectedPlayerList.Remove(this);
            GlobalBehaviour.GetInstance.PlayTts("取消选择", "Not selected", null);
        }
        else if (IsAvailable(tableInfo))
        {
            tableInfo.selectedPlayerList.Add(this);
            GlobalBehaviour.GetInstance.PlayTts("已选择", "Selected", null);
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts("不可选择", "Not selectable", null);
        }
    }

    public void ShowDetail()
    {
        GlobalBehaviour.GetInstance.LoadUI<CardKillPlayerDetail>().SetData(this);
    }

    /// <summary>
    /// Counts non-null slots, so the result ranges from 0 to 4.
    /// </summary>
    public int GetEquipCardCount()
    {
        int value = 0;
        foreach (var card in equipentcardArray)
        {
            if (card == null)
                continue;
            value++;
        }
        return value;
    }

    /// <summary>
    /// Compares by reference. Passing null returns true whenever any slot is empty.
    /// </summary>
    public bool HasEquip(CardKillCard card)
    {
        foreach (var to_check in equipentcardArray)
        {
            if (to_check == card)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Names starting with '#' are ignored, and a skill already held is not added again. Because of
    /// this, LoseSkill never needs to remove more than one entry.
    /// </summary>
    public void AddSkill(string skill_name)
    {
        if (skill_name.StartsWith("#"))
            return;
        if (skillList.Find(x => x.skillBase.objectName == skill_name) == null)
        {
            skillList.Add(CardKillSkill.CreateSkill(skill_name));
        }
    }

    public void LoseSkill(string skill_name)
    {        
        var skill = skillList.Find(x => x.skillBase.objectName == skill_name);
        if (skill != null)
        {
            skillList.Remove(skill);
        }
    }

    public bool HasSkill(string skill_name)
    {
        return skillList.Find(x => x.skillBase.objectName == skill_name) != null;
    }

    /// <summary>
    /// "." clears every flag. "-x" removes one occurrence of x, and any other string is appended.
    /// For example, SetFlag("actioned") followed by SetFlag("-actioned") leaves flags as they were
    /// before.
    /// </summary>
    public void SetFlag(string flag)
    {
        if (flag == ".")
        {
            flags.Clear();
            return;
        }

        if (flag[0] == '-')
        {
            flags.Remove(flag.Substring(1));
        }
        else
        {
            flags.Add(flag);
        }
    }

    public bool HasFlag(string flag)
    {
        return flags.Contains(flag);
    }

    /// <summary>
    /// The letters in flags pick the areas to test: h for hand, j for delayed cards, e for
    /// equipment. The parameter hides the field of the same name. Mounts (slots 2 and 3) always
    /// count, but weapon and armor (slots 0 and 1) count only when the target is this player.
    /// </summary>
    public bool CanDiscard(CardKillPlayer to, string flags)
    {
        if (flags.Contains("h") && to.handcardCount > 0)
        {
            return true;
        }
        if (flags.Contains("j") && to.judgecardList.Count > 0)
        {
            return true;
        }
        if (flags.Contains("e"))
        {
            if (to.equipentcardArray[2] != null || to.equipentcardArray[3] != null)
            {
                return true;
            }
            else if ((to.equipentcardArray[0] != null || to.equipentcardArray[1] != null) && this == to)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Compares against effective ids. Another player's weapon and armor are refused, and this
    /// player's own delayed cards are refused. A null target gives false; any other id is allowed.
    /// </summary>
    public bool CanDiscard(CardKillPlayer to, int card_id)
    {
        if (to == null)
            return false;

        if (this != to)
        {
            if (to.equipentcardArray[0] != null && card_id == to.equipentcardArray[0].GetEffectiveId())
                return false;
            if (to.equipentcardArray[1] != null && card_id == to.equipentcardArray[1].GetEffectiveId())
                return false;
        }
        else if (this == to)
        {
            if (judgecardList.Find(x => x.GetEffectiveId() == card_id) != null)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Removing a hand card lowers handcardCount even when the id is not positive or the card is
    /// not in handcardList. Equipment removal also drops a skill named after the card and stops at
    /// the first matching slot.
    /// </summary>
    public void RemoveCard(int cardId, Place place)
    {
        switch (place)
        {
            case Place.PlaceHand:
                handcardCount--;
                if (cardId > 0)
                {
                    var card = handcardList.Find(x => x.id == cardId);
                    if (card != null)
                    {
                        handcardList.Remove(card);
                    }
                }
                break;
            case Place.PlaceEquip:
                for (int i = 0; i < equipentcardArray.Length; i++)
                {
                    if (equipentcardArray[i] != null && equipentcardArray[i].id == cardId)
                    {
                        CardKillCard card = equipentcardArray[i];
                        if (card != null && this.HasSkill(card.objectName)) this.LoseSkill(card.objectName);
                        equipentcardArray[i] = null;
                        return;
                    }
                }
                break;
            case Place.PlaceDelayedTrick:
                {
                    var card = judgecardList.Find(x => x.id == cardId);
                    if (card != null)
                    {
                        judgecardList.Remove(card);
                    }
                }
                break;
            default:
                Debug.LogWarning("RemoveCard,没处理" + place);
                break;
        }
    }

    /// <summary>
    /// The equipment slot is subType minus 10. For example, subType 12 goes to slot 2, the
    /// offensive mount. Any card already in that slot is overwritten, and a skill named after it is
    /// dropped. Only "axe" and "spear" add a skill of the same name.
    /// </summary>
    public void AddCard(int cardId, Place place)
    {
        switch (place)
        {
            case Place.PlaceHand:
                handcardCount++;
                if (cardId > 0)
                {
                    handcardList.Add(CardKillCard.CreateCard(cardId));
                }
                break;
            case Place.PlaceEquip:
                {
                    var card = CardKillCard.CreateCard(cardId);
                    CardKillCard oldcard = equipentcardArray[card.cardTypeBase.subType - 10];
                    if (oldcard != null && this.HasSkill(oldcard.objectName)) this.LoseSkill(oldcard.objectName);
                    equipentcardArray[card.cardTypeBase.subType - 10] = card;
                    if (card.cardTypeBase.objectName == "axe" || card.cardTypeBase.objectName == "spear")
                        this.AddSkill(card.cardTypeBase.objectName);
                }
                break;
            case Place.PlaceDelayedTrick:
                judgecardList.Add(CardKillCard.CreateCard(cardId));
                break;
            default:
                Debug.LogWarning("AddCard,没处理" + place);
                break;
        }
    }

    /// <summary>
    /// Overwrites the stored value. AddMark and RemoveMark both pass through here.
    /// </summary>
    public void SetMark(string key, int value)
    {
        marks[key] = value;
    }

    public void AddMark(string key, int value)
    {
        int old_value = 0;
        marks.TryGetValue(key, out old_value);
        old_value += value;

        SetMark(key, old_value);
    }

    /// <summary>
    /// Clamps at zero. For example, a mark of 2 with 5 removed is stored as 0, while AddMark has no
    /// such floor.
    /// </summary>
    public void RemoveMark(string key, int value)
    {
        int old_value = 0;
        marks.TryGetValue(key, out old_value);
        old_value -= value;

        if (old_value < 0)
            old_value = 0;

        SetMark(key, old_value);
    }

    public int GetMark(string key)
    {
        int value = 0;
        marks.TryGetValue(key, out value);
        return value;
    }

    /// <summary>
    /// Slot 0 holds the weapon.
    /// </summary>
    internal CardKillCard weapon {
        get {
            return equipentcardArray[0];
        }
    }

    /// <summary>
    /// Returns false when a positive "Equips_Nullified_to_Yourself" mark is set. Otherwise it
    /// matches the slot card by name or kind, then a card created from its effective id.
    /// </summary>
    internal bool hasWeapon(string weapon_name)
    {
        if (weapon == null || GetMark("Equips_Nullified_to_Yourself") > 0)
            return false;
            
        if (weapon.objectName == weapon_name || weapon.IsKindOf(weapon_name))
            return true;

        var effective_weapon = CardKillCard.CreateCard(weapon.GetEffectiveId());

        return effective_weapon.objectName == weapon_name
            || effective_weapon.IsKindOf(weapon_name);
    }

    /// <summary>
    /// A negative distance means removal of its absolute value. For example, -1 removes one stored
    /// entry of 1 for that player.
    /// </summary>
    internal void setFixedDistance(CardKillPlayer player, int distance)
    {
        if (distance < 0) {
            fixed_distance.remove(player, -distance);
            return;
        }
        fixed_distance.insert(player, distance);
    }

    internal void removeFixedDistance(CardKillPlayer player, int distance)
    {
        fixed_distance.remove(player, distance);
    }

    internal string getState()
    {
        return state;
    }

    internal void updateReformState()
    {
        _m_votesGot--;
    }

    internal bool isDead()
    {
        return !alive;
    }

    internal void revivePlayer()
    {
        _m_votesGot = 0;
    }

    /// <summary>
    /// Dictionary that maps each key to a list of values. insert creates the list on first use, and
    /// remove drops the key once its list is empty. remove returns false only when the key is
    /// absent, even if the value was not in the list.
    /// </summary>
    internal class MultiDict<K, V> :Dictionary<K, List<V>>
    {
        internal void insert(K player, V distance)
        {
            List<V> li = null;
            if (!this.TryGetValue(player, out li)) { 
                li = new List<V>();
                this.Add(player, li);
            }
            li.Add(distance);
        }
        
        internal bool remove(K player, V v)
        {
            List<V> li = null;
            if (!this.TryGetValue(player, out li))
            {
                return false;
            }
            li.Remove(v);
            if (li.Count == 0)
            {
                this.Remove(player);
            }
            return true;
        }
    }

}


/// <summary>
/// Menu showing one player's details, with items built in a fixed order: four equipment slots,
/// delayed cards, skills, then a chat-mask toggle for other players. Focus moves to the menu
/// afterwards.
/// </summary>
public class CardKillPlayerDetail : UIBase
{
    public CardKillPlayerDetail()
    {
        order = 1;
    }

    public void SetData(CardKillPlayer player)
    {
        if (player.equipentcardArray[0] != null)
        {
            var weapon1 = "武器";
            var weapon2 = "Weapon:";
            GetCardDes(player.equipentcardArray[0], ref weapon1, ref weapon2);
            CreateMenu(weapon1, weapon2, null, 0);
        }
        else
        {
            CreateMenu("武器空", "Weapon is empty", null, 0);
        }
        if (player.equipentcardArray[1] != null)
        {
            var weapon1 = "防具";
            var weapon2 = "Armor:";
            GetCardDes(player.equipentcardArray[1], ref weapon1, ref weapon2);
            CreateMenu(weapon1, weapon2, null, 0);
        }
        else
        {
            CreateMenu("防具空", "Armor is empty", null, 0);
        }
        if (player.equipentcardArray[2] != null)
        {
            var weapon1 = "进攻坐骑";
            var weapon2 = "Offensive mount:";
            GetCardDes(player.equipentcardArray[2], ref weapon1, ref weapon2);
            CreateMenu(weapon1, weapon2, null, 0);
        }
        else
        {
            CreateMenu("进攻坐骑空", "Offensive mount is empty", null, 0);
        }
        if (player.equipentcardArray[3] != null)
        {
            var weapon1 = "防御坐骑";
            var weapon2 = "Defensive mount:";
            GetCardDes(player.equipentcardArray[3], ref weapon1, ref weapon2);
            CreateMenu(weapon1, weapon2, null, 0);
        }
        else
        {
            CreateMenu("防御坐骑空", "Defensive mount is empty", null, 0);
        }
        foreach (var card in player.judgecardList)
        {
            var c1 = "延时法术牌";
            var c2 = "Delayed magical card:";
            GetCardDes(card, ref c1, ref c2);
            CreateMenu(c1, c2, null, 0);
        }
        foreach (var skill in player.skillList)
        {
            CreateMenu(string.Format("技能{0}：{1}", skill.skillBase.name, skill.skillBase.des), string.Format("Skill {0}: {1}", skill.skillBase.name, skill.skillBase.des), null, 0);
        }
        if (player != CardKillRoom.Self)
        {
            // The button has no fixed text. onfocus speaks the action that a click would take,
            // reading the current mask state each time.
            var btn = CreateMenu(null, null, null, 0);
            btn.onfocus = () =>
            {
                if (CardKillRoom.tableInfo.maskedPlayerList.Contains(player.id))
                {
                    GlobalBehaviour.GetInstance.PlayTts("取消屏蔽", "Cancel mask", null);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("屏蔽本场房间聊天", "Mask chat message in this room", null);
                }
            };
            btn.onclick = () =>
            {
                if (CardKillRoom.tableInfo.maskedPlayerList.Contains(player.id))
                {
                    CardKillRoom.tableInfo.maskedPlayerList.Remove(player.id);
                    GlobalBehaviour.GetInstance.PlayTts("已取消", "Canceled", null);
                }
                else
                {
                    CardKillRoom.tableInfo.maskedPlayerList.Add(player.id);
                    GlobalBehaviour.GetInstance.PlayTts("已屏蔽", "Masked", null);
                }
            };
        }
        FocusCurMenu();
    }

    /// <summary>
    /// Appends to the labels passed in rather than replacing them. If the table's updatedCards
    /// holds a different object name for this card id, a "viewed as" part with that type's name is
    /// added.
    /// </summary>
    private void GetCardDes(CardKillCard card, ref string cn, ref string en)
    {
        string replace_name = null;
        CardKillCard updated;
        if (CardKillRoom.tableInfo.updatedCards.TryGetValue(card.id, out updated)
            && updated.objectName != card.objectName)
        {
            replace_name = CTableManagerSys.GetKillCardTypeByObjectName(updated.objectName).name;
        }
        cn += string.Format("{0}，{1}{2}{3}{4}",
            card.cardTypeBase.name, CardKillRoom.colorNames[(int)card.GetSuit(false)],
            card.GetNumberString(), replace_name == null ? null : "，视为" + replace_name, card.GetDes());
        en += string.Format(" {0}, {1} {2}{3}{4}",
            card.cardTypeBase.name, CardKillRoom.colorEnNames[(int)card.GetSuit(false)],
            card.GetNumberString(), replace_name == null ? null : ", viewed as " + replace_name, card.GetDes());
    }
}

/// <summary>
/// End-of-game screen. It plays a win or loss sound, then lists the local player followed by every
/// player sorted by win mark in descending order.
/// </summary>
public class CardKillResult : UIBase
{
    public CardKillResult()
    {
        order = 1;
    }

    public void SetData(int masterId, byte mode, CardKillPlayer self, List<CardKillPlayer> playerList, List<string> logList)
    {
        // A win mark of exactly 1 counts as victory, both here and in CreatePlayerInfoMenu.
        if (self.GetMark("win") == 1)
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/BattleWin", AudioManager.AudioType.twonormal, null, 0u, null, null, 0u, 0);
            CreateMenu("游戏胜利", "You are victory", null, 0);
        }
        else
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/BattleFailed", AudioManager.AudioType.twonormal, null, 0u, null, null, 0u, 0);
            CreateMenu("游戏失败", "You are failed", null, 0);
        }
        CreatePlayerInfoMenu(self);
        foreach (var player in playerList.OrderByDescending(x => x.GetMark("win")).ToList())
        {
            CreatePlayerInfoMenu(player);
        }
        CreateMenuButton("复制日志", "Copy log", null, () =>
        {
            var sb = new StringBuilder();
            // Walks the log from the last entry to the first, so the last stored entry becomes the
            // first line on the clipboard.
            for (var i = logList.Count - 1; i >= 0; --i)
            {
                sb.AppendLine(logList[i]);
            }
            GlobalBehaviour.GetInstance.PlayTts("本场日志已复制到剪切板", "This log has been copied to the clipboard", null);
            PlatformAdaptManage.GetInstance.CopyToClipboard(sb.ToString());
        }, 0);
        CreateMenuButton("再来一局", "One more game", null, () =>
        {
            // Only the room master sends a new match request; everyone else sends a visit to the
            // master's id.
            if (masterId == self.id)
            {
                // With no saved password the value stays ushort.MaxValue. A saved value that fails
                // to parse leaves 0, because TryParse writes 0 on failure.
                ushort pwd = ushort.MaxValue;
                if (!string.IsNullOrEmpty(GamePrefs.LegendPassword))
                {
                    ushort.TryParse(GamePrefs.LegendPassword, out pwd);
                }
                NetClient.ClientSendCommand(new CardKillClientCmd.stOp()
                {
                    type = (byte)CardKillClientCmd.stOp.eType.LEGEND_match,
					uint32_0 = mode | ((uint)pwd << 16),
                    uint32_1 = GamePrefs.LegendTimeout.Value
                }, false);
            }
            else
            {
                NetClient.ClientSendCommand(new CardKillClientCmd.stOp()
                {
                    type = (byte)CardKillClientCmd.stOp.eType.visit,
                    uint32_0 = (uint)masterId,
					uint32_1 = CardKillMain.password
				}, false);
            }
        }, 0);
        FocusCurMenu();
    }

    /// <summary>
    /// Waits the given number of seconds and then ends, without using btn.
    /// </summary>
    private IEnumerator GuestBookAdd(UIBase.MenuButton btn, int sec)
    {
        yield return new WaitForSeconds(sec);
    }

    /// <summary>
    /// Joins the remaining hand cards with ", ". An empty hand is shown as "无" or "none".
    /// </summary>
    private void CreatePlayerInfoMenu(CardKillPlayer player)
    {
        string lastCards = null;
        foreach (var card in player.handcardList)
        {
            if (lastCards != null)
            {
                lastCards += ", ";
            }
            lastCards += card.GetLogName();
        }

        CreateMenu(string.Format("{0}，{1}，身份{2}，{3}，剩余手牌{4}", 
            player.heroBase.name, player.GetMark("win") == 1 ? "胜利" : "失败", CardKillRoom.identityNames[(int)player.identity], player.isDead() ? "阵亡" : "存活", string.IsNullOrEmpty(lastCards) ? "无" : lastCards), 
            string.Format("{0}, {1}, identity: {2}, {3}, last hand cards: {4}", 
            player.heroBase.name, player.GetMark("win") == 1 ? "victory" : "failed", CardKillRoom.identityEnNames[(int)player.identity], player.isDead() ? "killed" : "alive", string.IsNullOrEmpty(lastCards) ? "none" : lastCards), null, 0);
    }
}
