/*
 * Turns internal identifiers into text for the game's tips and logs. GetTips first looks the key
 * up in a static dictionary of fixed strings. It then falls back to the card-type, skill and hero
 * tables through CTableManagerSys, and otherwise returns the key unchanged. The static constructor
 * fills the dictionary once, choosing the English or the Chinese set from
 * GlobalBehaviour.GetInstance.UseEnglish, so both branches must define the keys callers expect in
 * either language. Many values are templates with tokens such as %from, %to, %arg, %arg2, %card,
 * %src and %dest, and they are returned with those tokens intact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A static class holds no per-instance state. Everything it returns comes from tipsDict or from
/// the CTableManagerSys lookups in GetTips, and it cannot be instantiated.
/// </summary>
public static class CardKillTips
{
    /// <summary>
    /// Tries a fixed order of lookups and returns the first hit, so a tipsDict key hides any card,
    /// skill or hero with the same object name. The last fallback is source itself. A null source
    /// throws from Dictionary.ContainsKey before any table is consulted, so callers must pass a
    /// non-null string.
    /// </summary>
    public static string GetTips(string source)
    {
        // ContainsKey followed by the indexer looks the key up twice. Dictionary<string, string>
        // with the default comparer matches case-sensitively and ordinally, so "Lord" does not hit
        // the "lord" entry.
        if (tipsDict.ContainsKey(source)) return tipsDict[source];
        // Only reached when source is not a dictionary key. A matching card type returns its name
        // field, not the raw identifier.
        var card = CTableManagerSys.GetKillCardTypeByObjectName(source);
        if (card != null) return card.name;
        // Card types are tried before skills, so an object name found in both tables resolves to
        // the card's name.
        var skill = CTableManagerSys.GetKillSkillByObjectName(source);
        if (skill != null) return skill.name;
        // A leading colon asks for a skill's description instead of its name. The whole string,
        // colon included, has already missed both tables above, and only then is the colon
        // stripped. For ":abc" this lookup is on "abc", and a hit returns skill.des.
        if (source.StartsWith(":"))
        {
            skill = CTableManagerSys.GetKillSkillByObjectName(source.Substring(1));
            if (skill != null) return skill.des;
        }
        // Holds the parsed hero id. It only has meaning when TryParse below succeeds.
        ushort id;
        // A "$" prefix followed by digits names a hero record by id. For "$12", Substring(1) is
        // "12", TryParse gives 12, and record 12 is fetched. For "$70000" the number exceeds
        // ushort.MaxValue (65535), so TryParse fails and the string falls through unchanged. Keys
        // such as "$MoveCard" never get here because the dictionary check returns them first, and
        // they would not parse anyway.
        if (source.StartsWith("$") && ushort.TryParse(source.Substring(1), out id))
        {
            // A null record is handled by dropping to the final return rather than by throwing.
            var hero = CTableManagerSys.GetInstance.GetRecord<KillHeroBase>(id);
            if (hero != null) return hero.name;
        }
        // Unresolved keys come back verbatim, so a missing translation shows as the raw identifier
        // instead of failing.
        return source;
    }

    /// <summary>
    /// The key-to-text table is built in the static constructor and then only read by GetTips. It
    /// holds one language, and which language is fixed when the type is initialized.
    /// </summary>
    private static Dictionary<string, string> tipsDict;

    /// <summary>
    /// Per C# type-initialization rules, this runs once before GetTips is first used. UseEnglish is
    /// read only here, so changing that flag later does not rebuild the table. If this constructor
    /// throws, every later access to CardKillTips throws TypeInitializationException.
    /// </summary>
    static CardKillTips()
    {
        // The dictionary is created before either branch runs. Entries are set through the
        // indexer, which adds new keys and overwrites existing ones instead of throwing on
        // duplicates.
        tipsDict = new Dictionary<string, string>();

        // The two branches define parallel key sets. A key that exists in only one branch goes
        // through the table fallbacks in the other language, or comes back as itself.
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            // The role keys are lower-case and must match the caller's spelling exactly, because
            // the lookup does not fold case.
            tipsDict["lord"] = "leader";
            tipsDict["loyalist"] = "loyaler";
            tipsDict["rebel"] = "rebel";
            tipsDict["renegade"] = "traitor";

            // "no_suit_black" and "black" map to the same text, as do "no_suit_red" and "red", so
            // either key form gives the same output.
            tipsDict["spade"] = "spade";
            tipsDict["club"] = "club";
            tipsDict["heart"] = "heart";
            tipsDict["diamond"] = "diamond";
            tipsDict["no_suit"] = "no-suit";
            tipsDict["no_suit_black"] = "black";
            tipsDict["no_suit_red"] = "red";
            tipsDict["black"] = "black";
            tipsDict["red"] = "red";
            // Card categories appear under two spellings, a lower-case short form and a PascalCase
            // form. Each maps to the same text because the lookup does not fold case.
            tipsDict["basic"] = "basic card";
            tipsDict["trick"] = "magical card";
            tipsDict["equip"] = "equipment card";
            tipsDict["BasicCard"] = "basic card";
            tipsDict["TrickCard"] = "magical card";
            tipsDict["EquipCard"] = "equipment card";
            tipsDict["ndtrick"] = "non-delayed magical card";

            // The *_char suit keys repeat the plain suit texts, so either key form resolves to the
            // same word.
            tipsDict["spade_char"] = "spade";
            tipsDict["club_char"] = "club";
            tipsDict["heart_char"] = "heart";
            tipsDict["diamond_char"] = "diamond";
            tipsDict["no_suit_char"] = "no-suit";
            // Several of these values are fragments meant to sit next to other text. For example,
            // "judgedone" begins with a possessive and so needs a name in front of it.
            tipsDict["start"] = "start";
            tipsDict["judge"] = "judge";
            tipsDict["retrial"] = "rejudge";
            tipsDict["judgedone"] = "'s judgment result";
            tipsDict["put"] = "put on";
            tipsDict["throw"] = "discard";
            tipsDict["enter"] = "put in";
            tipsDict["backinto"] = "move to discard pile";
            tipsDict["draw"] = "draw cards";
            tipsDict["play"] = "play cards";
            tipsDict["discard"] = "discard cards";
            tipsDict["gamerule"] = "discarding phase";
            tipsDict["finish"] = "finish";
            tipsDict["use"] = "use";
            tipsDict["response"] = "play";
            tipsDict["dismantled"] = "is discarded";
            tipsDict["recast"] = "recast";
            tipsDict["pindian"] = "number competing";
            // This key contains a space and is matched literally, so "change_equip" would not hit
            // it.
            tipsDict["change equip"] = "change equipment";
            tipsDict["turnover"] = "turn over from the top of draw pile";
            tipsDict["preview"] = "watch the top of draw pile";
            tipsDict["show"] = "show";

            // Status words, yes/no answers and gender words are plain one-to-one translations with
            // no % tokens.
            tipsDict["online"] = "online";
            tipsDict["offline"] = "offline";
            tipsDict["robot"] = "robot";
            tipsDict["trust"] = "trust";

            tipsDict["yes"] = "yes";
            tipsDict["no"] = "no";

            tipsDict["male"] = "male";
            tipsDict["female"] = "female";

            tipsDict["discardPile"] = "discard pile";
            tipsDict["drawPileTop"] = "top of draw pile";

            // "use upon" also contains a space. Its value is a bare preposition, so it reads
            // correctly only between other pieces of text.
            tipsDict["use upon"] = "to";
            tipsDict["yourself"] = "yourself";

            // These are card-role tags. "aoe" has the same text in both branches.
            tipsDict["attack_card"] = "attack card";
            tipsDict["defense_card"] = "defense card";
            tipsDict["recover_card"] = "recover card";
            tipsDict["global_effect"] = "global effect";
            tipsDict["aoe"] = "AOE";
            tipsDict["single_target_trick"] = "single target magical card";
            tipsDict["multiple_target_trick"] = "multiple target magical card";
            tipsDict["delayed_trick"] = "delayed magical card";
            tipsDict["buff_card"] = "buff card";
            tipsDict["damage_spread"] = "damage spread card";
            tipsDict["weapon"] = "weapon";
            tipsDict["armor"] = "armor";
            tipsDict["defensive_horse"] = "defensive mount";
            tipsDict["offensive_horse"] = "offensive mount";

            tipsDict["cancel"] = "Cancel";

            // From here on, most values are templates. GetTips performs no substitution, so %from,
            // %to, %arg, %arg2 and %card must be replaced after it returns.
            tipsDict["#Murder"] = "%to [%arg] was killed. The murderer is %from";
            tipsDict["#Suicide"] = "%to [%arg] suicided";
            tipsDict["#Revive"] = "%from is revived";

            // #InvokeSkill is assigned again further down this branch with different wording. The
            // indexer overwrites, so the later value is the one GetTips returns in English.
            tipsDict["#InvokeSkill"] = "%from used \"%arg\"";
            tipsDict["#InvokeOthersSkill"] = "%from used %to's \"%arg\"";
            tipsDict["#ChoosePlayerWithSkill"] = "%from used \"%arg\", the target is %to";
            tipsDict["#TriggerSkill"] = "%from's \"%arg\" is triggered";

            tipsDict["#Pindian"] = "%from initiated number competing to %to";
            tipsDict["#PindianSuccess"] = "%from (to %to) win the number competing";
            tipsDict["#PindianFailure"] = "%from (to %to) lose the number competing";

            // #DamageNoSource has no %from token, while #Damage has both %from and %to. In both
            // templates %arg is the amount and %arg2 fills the bracketed detail.
            tipsDict["#Damage"] = "%from dealt %arg damage [%arg2] to %to";
            tipsDict["#DamageNoSource"] = "%to took %arg damage [%arg2]";
            tipsDict["#Recover"] = "%from restored %arg HP";

            tipsDict["#AskForPeaches"] = "%from asks %to for Dan, which requires a total of %arg [Dan]";

            tipsDict["#NullificationDetails"] = "[Meditation formula] target is magic [%arg] from %from to %to";
            tipsDict["#SkillAvoid"] = "%from's \"%arg\" is triggered, he can't be chosen as target of [%arg2]";
            tipsDict["#CardNullified"] = "[%arg] is not valid for %from";

            tipsDict["#Transfigure"] = "%from turned into %arg";
            tipsDict["#TransfigureDual"] = "%from's %arg2 turned into %arg";
            tipsDict["#AcquireSkill"] = "%from acquired skill \"%arg\"";
            tipsDict["#LoseSkill"] = "%from lost skill \"%arg\"";
            // Keys starting with "$" are dictionary entries, not hero ids. Most carry a %card
            // token. Because the dictionary is checked first, none of them reaches the hero-id
            // parse in GetTips.
            tipsDict["$InitialJudge"] = "%from's judgment card is %card";
            tipsDict["$ChangedJudge"] = "%from used \"%arg\" to change %to's judgment card to %card";
            tipsDict["$MoveCard"] = "%to got %card from %from";
            tipsDict["$PasteCard"] = "%from used delayed magical card %card to %to";
            tipsDict["$LightningMove"] = "%card is moved from %from to %to";
            tipsDict["$TurnOver"] = "%from shows %card in the top of draw pile";
            tipsDict["$DiscardCard"] = "%from discarded %card";
            tipsDict["$DiscardCardWithSkill"] = "%from used \"%arg\" to discard %card";
            tipsDict["$DiscardCardByOther"] = "%from discarded %to's card %card";
            tipsDict["$EnterDiscardPile"] = "%card is put in discard pile";
            tipsDict["$MoveToDiscardPile"] = "%from put %card in discard pile";
            tipsDict["$GotCardBack"] = "%from took %card back";
            tipsDict["$RecycleCard"] = "%from got %card from discard pile";
            tipsDict["$Dismantlement"] = "%from's %card is discarded";
            tipsDict["$ShowCard"] = "%from shown %card";
            tipsDict["$ShowAllCards"] = "%from shown all hand cards %card";
            tipsDict["$ViewAllCards"] = "%from watched %to's all hand cards %card";
            tipsDict["$ViewDrawPile"] = "%from watched %card in the top of draw pile";
            tipsDict["$JileiShowAllCards"] = "%from shown hand card %card which can't be discarded";
            tipsDict["$PutCard"] = "%from's %card is put in top of draw pile";
            // #PutCard and $PutCard are distinct keys. The "#" form reports a count through %arg,
            // and the "$" form names the cards through %card.
            tipsDict["#PutCard"] = "%from's %arg cards is put in top of draw pile";
            tipsDict["normal_nature"] = "no attribute";
            tipsDict["fire_nature"] = "fire attribute";
            tipsDict["thunder_nature"] = "thunder attribute";
            tipsDict["#Contingency"] = "%to [%arg] was killed, no murderer";
            tipsDict["#DelayedTrick"] = "%from's delayed magical card [%arg] begins to judge";
            tipsDict["#SkillNullify"] = "%from's \"%arg\"is triggered, [%arg2] is valid to him";
            tipsDict["#ArmorNullify"] = "The effect of %from's armor [%arg] is triggered, [%arg2] is valid to him";
            // #DrawNCards gives only a count, while $DrawCards adds the %card list after it.
            // #MoveNCards and $MoveCard split the same way.
            tipsDict["#DrawNCards"] = "%from drew %arg cards";
            tipsDict["$DrawCards"] = "%from drew %arg cards %card";
            tipsDict["#MoveNCards"] = "%to got %arg cards from %from";
            tipsDict["$TakeAG"] = "%from got %card";
            tipsDict["$Install"] = "%from equiped %card";
            tipsDict["$Uninstall"] = "%from unequiped %card";
            tipsDict["$JudgeResult"] = "%from's judgment result is %card";
            tipsDict["$PindianResult"] = "%from's number competing card is %card";
            tipsDict["#ChooseSuit"] = "%from chose suit %arg";
            tipsDict["#TurnOver"] = "%from took over the hero card, currently %arg";
            tipsDict["face_up"] = "face up";
            tipsDict["face_down"] = "face down";
            tipsDict["#SkipPhase"] = "%from skipped %arg phase";
            tipsDict["#SkipAllPhase"] = "%from's turn is over";
            tipsDict["#IronChainDamage"] = "%from is in chained state, will take attribute damage by spreading";
            tipsDict["#LoseHp"] = "%from lost %arg HP";
            tipsDict["#LoseMaxHp"] = "%from lost %arg Max HP";
            tipsDict["#GainMaxHp"] = "%from added %arg Max HP";

            // #GetHp uses two numeric slots: %arg for current HP and %arg2 for the maximum.
            tipsDict["#GetHp"] = "%from's HP is %arg, Max HP is %arg2";
            tipsDict["#AnalepticBuff"] = "%from used [Alcohol], damage to %to was increased from %arg to %arg2";
            // In the mark templates, %arg2 is the count and %arg the mark name. In the text they
            // appear in that reversed order.
            tipsDict["#GetMark"] = "%from got %arg2 %arg marks";
            tipsDict["#LoseMark"] = "%from lost %arg2 %arg marks";

            tipsDict["$AddToPile"] = "%card is view as %arg card to take out of the game";
            tipsDict["#RemoveFromGame"] = "%arg2 card are view as %arg card to take out of the game";
            tipsDict["$GotCardFromPile"] = "%from got %card from %arg card";
            tipsDict["#GotNCardFromPile"] = "%from got %arg2 card from %arg card";

            tipsDict["#BecomeUser"] = "%from became the user of %card";
            tipsDict["#BecomeTarget"] = "%from became the target of %card";
            // @askforretrial must be set before @guicai-card below, which reads it through the
            // indexer. Reading it earlier would throw KeyNotFoundException and abort the
            // constructor.
            tipsDict["@askforslash"] = "You can use a [Attack] card to a player within your attack range";
            tipsDict["@askforretrial"] = "Use \"%dest\" to change judgment %arg of %src";
            tipsDict["#FilterJudge"] = "The effect of %from's \"%arg\" is triggered, judgment card is not changed";
            tipsDict["$CancelTarget"] = "The target %to of [%arg] used by %from was cancelled";
            tipsDict["$CancelTargetNoUser"] = "The target  %to of [%arg] was cancelled";
            tipsDict["$ViewRole"] = "%from watched %to's identity %arg";
            tipsDict["#UseLuckCard"] = "%from used Lucky card";

            // These prompts use %src, and some use %dest, in place of %from and %to. Whatever
            // fills the tokens must handle both sets.
            tipsDict["slash-jink"] = "%src used [Attack], you need to play a [Jink]";
            tipsDict["#UnsetDrankEndOfTurn"] = "%from's turn is over, the effect of %to's [Alcohol] is cancelled";
            tipsDict["@multi-jink-start"] = "%src used [Attack], you need to play %arg [Jink] successively";
            tipsDict["@multi-jink"] = "%src used [Attack], you need to play %arg [Jink] again";
            tipsDict["@slash_extra_targets"] = "Choose the extra target of this [Attack]";
            tipsDict["#NoJink"] = "%from can't use [Jink] to response to this [Attack]";

            tipsDict["double-sword-card"] = "%src activated the effect of [QunZi sword], you need to discard a hand card, or let %src draw a card";

            tipsDict["blade-slash"] = "You can activate [ZhuiHun knife] to use a [Attack] to %src again";
            tipsDict["#BladeUse"] = "%from activated the effetct of [ZhuiHun knife] to %to";

            // Keys starting with "@" hold a request line, and keys starting with "~" hold the
            // matching step-by-step instruction, as with @axe and ~axe.
            tipsDict["@axe"] = "You can discard 2 cards to make this [Attack] still causing damage";
            tipsDict["~axe"] = "Choose 2 cards, then determine";

            // Keys like kylin_bow:dhorse have the colon in the middle. Only a leading colon
            // triggers the skill-description path in GetTips, so these are served straight from
            // the dictionary.
            tipsDict["kylin_bow:dhorse"] = "defensive mount";
            tipsDict["kylin_bow:ohorse"] = "offensive mount";

            tipsDict["ice_sword:yes"] = "You can discard 2 cards of it successively";

            tipsDict["savage-assault-slash"] = "%src used [Punish evil order], you need to play a [Attack] to response";
            tipsDict["archery-attack-jink"] = "%src used [Break military order], you need to play a [Jink] to response";
            tipsDict["collateral-slash"] = "%dest used [Weapon borrowing order], you need to use a [Attack] to %src";
            tipsDict["#CollateralSlash"] = "%from chose %to as the target of this [Attack]";
            tipsDict["duel-slash"] = "%src used [Duel order], you need to play a [Attack]";
            tipsDict["snatch-choose"] = "You used [Soul moving spell], choose the card to move";
            tipsDict["dismantlement-choose"] = "You used [Soul losing spell], choose the card to discard";

            tipsDict["#GudingBladeEffect"] = "The effect of %from's [EYuan claw] is triggered, %to has no hand card, the damage is increased from %arg to %arg2";
            tipsDict["#VineDamage"] = "The effect of %from's [YuLin armor] is triggered, the fire damage is increased from %arg to %arg2";
            tipsDict["#SilverLion"] = "%from's [BaiYin badge] prevented %arg damage, decreased to 1";
            tipsDict["@fire-attack"] = "The suit of %src shown is %arg, you can discard a hand card which has the same suit";

            tipsDict["#InvokeSkill"] = "%from activated \"%arg\"";

            tipsDict["@dummy-slash"] = "Choose the target of [Attack] you used";
            tipsDict["@dummy-slash2"] = "Choose the target of [Attack] %src used";

            tipsDict["@wushuang-slash-1"] = "%src [Duel order] with you, you need play 2 [Attack] successively";
            tipsDict["@wushuang-slash-2"] = "%src [Duel order] with you, you need play a [Attack] again";

            tipsDict["@xiaoguo"] = "You can discard a basic card to activate \"Written criticism\"";
            tipsDict["@xiaoguo-discard"] = "You need to discard an equipment card, or you will take 1 damage";

            tipsDict["@shipo"] = "You can activate \"First chance\": choose 2 cards to discard, then get all cards in judgment area of this player";

            tipsDict["@juece"] = "You can activate \"Bone etching\": choose a player who has no hand card, then determine";

            // The qiaobian entries come in numbered sets. "#qiaobian-1" to "#qiaobian-4" each take
            // a discard count in %arg, and "~qiaobian2" and "~qiaobian3" are the instructions that
            // pair with "@qiaobian-2" and "@qiaobian-3".
            tipsDict["@qiaobian-2"] = "You can get one hand card each from one or two other players";
            tipsDict["@qiaobian-3"] = "You can move a card in a area to the corresponding area of another player";
            tipsDict["#qiaobian-1"] = "You can discard %arg hand card to skip the judging phase";
            tipsDict["#qiaobian-2"] = "You can discard %arg hand card to skip the drawing phase";
            tipsDict["#qiaobian-3"] = "You can discard %arg hand card to skip the playing phase";
            tipsDict["#qiaobian-4"] = "You can discard %arg hand card to skip the discarding phase";

            tipsDict["~qiaobian2"] = "Choose one or two other players, then determine";
            tipsDict["~qiaobian3"] = "Choose a player, then determine";
            tipsDict["@qiaobian-to"] = "Choose the target player of moving [%arg]";

            // Keys of the form name:choice give the label for each option, for example qinyin:up
            // and qinyin:down.
            tipsDict["qinyin:up"] = "All players restore 1 HP";
            tipsDict["qinyin:down"] = "All players lose 1 HP";

            tipsDict["kuangfu:throw"] = "Discard this equipment";
            tipsDict["kuangfu:move"] = "Move this equipment to my equipment area";
            tipsDict["kuangfu_equip"] = "Glamour";
            // kuangfu_equip:0 to kuangfu_equip:3 map an index to an equipment-slot label. A key
            // built from a number outside 0..3 gets no dictionary hit and falls through to the
            // table lookups.
            tipsDict["kuangfu_equip:0"] = "Weapon card";
            tipsDict["kuangfu_equip:1"] = "Armor card";
            tipsDict["kuangfu_equip:2"] = "Defensive mount";
            tipsDict["kuangfu_equip:3"] = "Offensive mount";

            tipsDict["~liuli"] = "Choose a card, choose another player, then determine";
            tipsDict["@liuli"] = "%src used [Attack] to you, you can discard a card to activate \"Ghost blink\"";
            tipsDict["~liuli_xu"] = "Choose a basic card, choose another player, then determine";
            tipsDict["@liuli_xu"] = "%src used [Attack] to you, you can discard a basic card to activate \"Ghost blink - Xu\"";

            tipsDict["yinghun-invoke"] = "You can activate \"Chess language\": choose another player, then determine";
            // Here X is a literal letter, not a % token, so no substitution replaces it.
            tipsDict["yinghun:d1tx"] = "Draw one card, then discard X cards";
            tipsDict["yinghun:dxt1"] = "Draw X cards, then discard one card";

            // The value is copied from @askforretrial at construction. Both keys then share the
            // same text in this branch, with no later link between them.
            tipsDict["@guicai-card"] = tipsDict["@askforretrial"];
            tipsDict["~guicai"] = "Choose a card, then determine";

            tipsDict["#GanluSwap"] = "%from exchanged equipment with %to";

            tipsDict["#ShixinProtect"] = "%from's \"Water elder\" is triggered to prevent %arg damage [%arg2]";

            tipsDict["moukui:draw"] = "Draw a card";
            tipsDict["moukui:discard"] = "Discard a card of the target";

            tipsDict["@tianxiang-card"] = "Choose the target of \"Flower to jade\"";
            tipsDict["~tianxiang"] = "Choose a heart hand card, choose another player, then determine";

            tipsDict["jieming-invoke"] = "You can activate \"Falling flower\": choose a player, then determine";

            // @shensu1 and @shensu2 pair with ~shensu1 and ~shensu2 by their trailing number, as
            // prompt and instruction.
            tipsDict["@shensu1"] = "You can skip judging phase and drawing phase to activate \"Flying blade\"";
            tipsDict["@shensu2"] = "You can skip playing phase and discard a equipment card to activate \"Flying blade\"";
            tipsDict["~shensu1"] = "Choose the target of [Attack], then determine";
            tipsDict["~shensu2"] = "Choose a equipment card, choose the target of [Attack], then determine";

            tipsDict["@nostuxi-card"] = "You can activate \"Sun and moon\"";
            tipsDict["~nostuxi"] = "Choose one or two other players, then determine";

            tipsDict["@beige"] = "You can discard a card to activate \"Painting language\"";

            tipsDict["zhuiyi-invoke"] = "You can activate \"Sequel\": choose another player, then determine";
            // zhuiyi-invokex is the zhuiyi-invoke prompt with an added %src exclusion, so it needs
            // a player to exclude.
            tipsDict["zhuiyi-invokex"] = "You can activate \"Sequel\": choose another player except %src, then determine";

            tipsDict["ChenqingAsk"] = "You can make another player draw 4 cards and discard 4 cards. If the suits of these cards discarded are different, the player is deemed to use a [Dan] for the dying player";
            tipsDict["ChenqingDiscard"] = "%src use skill \"Blissful mantra\". Please discard four cards. If the suits of these cards discarded are different, you are deemed to use a [Dan] for %dest";

            tipsDict["$CheatCard"] = "%from cheated to get %card";

            // #WanshaTwo uses %to twice, so the token-filling step must replace every occurrence,
            // not just the first.
            tipsDict["#WanshaOne"] = "%from's \"%arg\" is triggered, only %from can save himself";
            tipsDict["#WanshaTwo"] = "%from's \"%arg\" is triggered, only %from and %to can save %to";

            tipsDict["#LuoyiBuff"] = "%from's \"Drunkenness\" is triggered, the damage is increased from %arg to %arg2";

            tipsDict["#ZuijiuBuff"] = "%from's \"Soul fly\" is triggered, the damage to %to is increased from %arg to %arg2";

            tipsDict["#HulaoTransfigure"] = "%arg1 is changed to% arg2, and the second phase starts!";

            // The #Reforming templates cover one revive cycle: entering the waiting state, HP and
            // card gains reported through %arg, and the revive itself.
            tipsDict["#Reforming"] = "%from enters the state of waiting for resurrection";
            tipsDict["#ReformingRecover"] = "%from recovered %arg HP while waiting for resurrection";
            tipsDict["#ReformingDraw"] = "%from drew %arg cards while waiting for resurrection";
            tipsDict["#ReformingRevive"] = "%from resurrected";
            tipsDict["draw_1v3"] = "Dying wish";

            // weapon_recast is the last English entry. The Chinese branch below uses the same keys
            // and adds the two Hulaopass entries.
            tipsDict["weapon_recast"] = "Weapon recast";
        }
        else
        {
            // The Chinese set uses the same keys as the English branch, so callers pass the same
            // identifiers whatever the language.
            tipsDict["lord"] = "盟主";
            tipsDict["loyalist"] = "死士";
            tipsDict["rebel"] = "叛徒";
            tipsDict["renegade"] = "内奸";

            tipsDict["spade"] = "黑桃";
            tipsDict["club"] = "梅花";
            tipsDict["heart"] = "红桃";
            tipsDict["diamond"] = "方块";
            tipsDict["no_suit"] = "无色";
            tipsDict["no_suit_black"] = "黑色";
            tipsDict["no_suit_red"] = "红色";
            tipsDict["black"] = "黑色";
            tipsDict["red"] = "红色";
            tipsDict["basic"] = "基本牌";
            tipsDict["trick"] = "法术牌";
            tipsDict["equip"] = "装备牌";
            tipsDict["BasicCard"] = "基本牌";
            tipsDict["TrickCard"] = "法术牌";
            tipsDict["EquipCard"] = "装备牌";
            tipsDict["ndtrick"] = "非延时法术";

            tipsDict["spade_char"] = "黑桃";
            tipsDict["club_char"] = "梅花";
            tipsDict["heart_char"] = "红桃";
            tipsDict["diamond_char"] = "方块";
            tipsDict["no_suit_char"] = "无色";
            tipsDict["start"] = "开始";
            tipsDict["judge"] = "判定";
            tipsDict["retrial"] = "改判";
            tipsDict["judgedone"] = "的判定结果";
            tipsDict["put"] = "置于";
            tipsDict["throw"] = "弃置";
            tipsDict["enter"] = "置入";
            tipsDict["backinto"] = "移回弃牌堆";
            tipsDict["draw"] = "摸牌";
            // Hulaopass:recover and Hulaopass:draw exist only in this branch. In English they are
            // not dictionary hits, so they go through the table fallbacks and come back as the raw
            // key if nothing matches.
            tipsDict["Hulaopass:recover"] = "回复1点体力";
            tipsDict["Hulaopass:draw"] = "摸一张牌";
            tipsDict["play"] = "出牌";
            tipsDict["discard"] = "弃牌";
            tipsDict["gamerule"] = "弃牌阶段";
            tipsDict["finish"] = "结束";
            tipsDict["use"] = "使用";
            tipsDict["response"] = "打出";
            tipsDict["dismantled"] = "被弃置";
            tipsDict["recast"] = "重铸";
            tipsDict["pindian"] = "拼点";
            tipsDict["change equip"] = "更换装备";
            tipsDict["turnover"] = "从牌堆顶翻开";
            tipsDict["preview"] = "观看牌堆顶";
            tipsDict["show"] = "展示";

            tipsDict["online"] = "在线";
            tipsDict["offline"] = "离线";
            tipsDict["robot"] = "电脑";
            tipsDict["trust"] = "托管";

            tipsDict["yes"] = "是";
            tipsDict["no"] = "否";

            tipsDict["male"] = "男性";
            tipsDict["female"] = "女性";

            tipsDict["discardPile"] = "弃牌堆";
            tipsDict["drawPileTop"] = "牌堆顶";

            tipsDict["use upon"] = "对";
            tipsDict["yourself"] = "你";

            tipsDict["attack_card"] = "进攻牌";
            tipsDict["defense_card"] = "防御牌";
            tipsDict["recover_card"] = "恢复牌";
            tipsDict["global_effect"] = "全局效果";
            tipsDict["aoe"] = "AOE";
            tipsDict["single_target_trick"] = "单目标法术";
            tipsDict["multiple_target_trick"] = "多目标法术";
            tipsDict["delayed_trick"] = "延时法术";
            tipsDict["buff_card"] = "辅助伤害";
            tipsDict["damage_spread"] = "伤害传导";
            tipsDict["weapon"] = "武器";
            tipsDict["armor"] = "防具";
            tipsDict["defensive_horse"] = "防御坐骑";
            tipsDict["offensive_horse"] = "进攻坐骑";

            tipsDict["cancel"] = "取消";

            // These templates keep the same % tokens as their English counterparts, but the tokens
            // appear in a different order. Token order within the text cannot be assumed to match
            // across languages.
            tipsDict["#Murder"] = "%to【%arg】阵亡，伤害来源为 %from";
            tipsDict["#Suicide"] = "%to【%arg】自杀";
            tipsDict["#Revive"] = "%from 复活";

            // #InvokeSkill is set twice in this branch too. Here both values are identical, so the
            // second assignment leaves the text as it was.
            tipsDict["#InvokeSkill"] = "%from 发动了“%arg”";
            tipsDict["#InvokeOthersSkill"] = "%from 发动了 %to 的“%arg”";
            tipsDict["#ChoosePlayerWithSkill"] = "%from 发动了“%arg”，目标是 %to";
            tipsDict["#TriggerSkill"] = "%from 的“%arg”被触发";

            tipsDict["#Pindian"] = "%from 向 %to 发起了拼点";
            tipsDict["#PindianSuccess"] = "%from (对 %to) 拼点赢！";
            tipsDict["#PindianFailure"] = "%from (对 %to) 拼点没赢";

            tipsDict["#Damage"] = "%from 对 %to 造成了 %arg 点伤害[%arg2]";
            tipsDict["#DamageNoSource"] = "%to 受到了 %arg 点伤害[%arg2]";
            tipsDict["#Recover"] = "%from 回复了 %arg 点生命";

            tipsDict["#AskForPeaches"] = "%from 向 %to 求丹，一共需要 %arg 张【丹】";

            tipsDict["#NullificationDetails"] = "【静心诀】的目标是 %from 对 %to 的法术【%arg】";
            tipsDict["#SkillAvoid"] = "%from 的“%arg”被触发，不能被选择为此【%arg2】的目标";
            tipsDict["#CardNullified"] = "【%arg】对 %from 无效";

            tipsDict["#Transfigure"] = "%from 变身为 %arg";
            tipsDict["#TransfigureDual"] = "%from 的 %arg2 变身为 %arg";
            tipsDict["#AcquireSkill"] = "%from 获得了技能“%arg”";
            tipsDict["#LoseSkill"] = "%from 失去了技能“%arg”";
            tipsDict["$InitialJudge"] = "%from 的判定牌为 %card";
            tipsDict["$ChangedJudge"] = "%from 发动“%arg”把 %to 的判定牌改为 %card";
            tipsDict["$MoveCard"] = "%to 从 %from 处获得 %card";
            tipsDict["$PasteCard"] = "%from 对 %to 使用延时法术 %card";
            tipsDict["$LightningMove"] = "%card 从 %from 移动到 %to";
            tipsDict["$TurnOver"] = "%from 展示了牌堆顶的 %card";
            tipsDict["$DiscardCard"] = "%from 弃置了 %card";
            tipsDict["$DiscardCardWithSkill"] = "%from 发动“%arg”弃置了 %card";
            tipsDict["$DiscardCardByOther"] = "%from 弃置了 %to 的卡牌 %card";
            tipsDict["$EnterDiscardPile"] = "%card 被置入弃牌堆";
            tipsDict["$MoveToDiscardPile"] = "%from 将 %card 置入弃牌堆";
            tipsDict["$GotCardBack"] = "%from 收回了 %card";
            tipsDict["$RecycleCard"] = "%from 从弃牌堆获得了 %card";
            tipsDict["$Dismantlement"] = "%from 的 %card 被弃置";
            tipsDict["$ShowCard"] = "%from 展示了 %card";
            tipsDict["$ShowAllCards"] = "%from 展示了所有手牌 %card";
            tipsDict["$ViewAllCards"] = "%from 观看了 %to 的所有手牌 %card";
            tipsDict["$ViewDrawPile"] = "%from 观看了牌堆顶的 %card";
            tipsDict["$JileiShowAllCards"] = "%from 展示了不能弃置的手牌 %card";
            tipsDict["$PutCard"] = "%from 的 %card 被置于牌堆顶";
            tipsDict["#PutCard"] = "%from 的 %arg 张牌被置于牌堆顶";
            tipsDict["normal_nature"] = "无属性";
            tipsDict["fire_nature"] = "火属性";
            tipsDict["thunder_nature"] = "雷属性";
            tipsDict["#Contingency"] = "%to【%arg】阵亡，无伤害来源";
            tipsDict["#DelayedTrick"] = "%from 的延时法术【%arg】开始判定";
            tipsDict["#SkillNullify"] = "%from 的“%arg”被触发，【%arg2】对其无效";
            tipsDict["#ArmorNullify"] = "%from 的防具【%arg】效果被触发，【%arg2】对其无效";
            tipsDict["#DrawNCards"] = "%from 摸了 %arg 张牌";
            tipsDict["$DrawCards"] = "%from 摸了 %arg 张牌 %card";
            tipsDict["#MoveNCards"] = "%to 从 %from 处得到 %arg 张牌";
            tipsDict["$TakeAG"] = "%from 获得了 %card";
            tipsDict["$Install"] = "%from 装备了 %card";
            tipsDict["$Uninstall"] = "%from 卸载了 %card";
            tipsDict["$JudgeResult"] = "%from 的判定结果为 %card";
            tipsDict["$PindianResult"] = "%from 的拼点牌为 %card";
            tipsDict["#ChooseSuit"] = "%from 选择了花色 %arg";
            tipsDict["#TurnOver"] = "%from 将英雄牌翻面，现在是 %arg";
            tipsDict["face_up"] = "正面朝上";
            tipsDict["face_down"] = "背面朝上";
            tipsDict["#SkipPhase"] = "%from 跳过了 %arg 阶段";
            tipsDict["#SkipAllPhase"] = "%from 当前回合结束";
            tipsDict["#IronChainDamage"] = "%from 处于锁心状态，将受到传导的属性伤害";
            tipsDict["#LoseHp"] = "%from 失去了 %arg 点生命";
            tipsDict["#LoseMaxHp"] = "%from 失去了 %arg 点生命上限";
            tipsDict["#GainMaxHp"] = "%from 增加了 %arg 点生命上限";

            tipsDict["#GetHp"] = "%from 生命值为 %arg ，生命上限为 %arg2";
            tipsDict["#AnalepticBuff"] = "%from 使用【酒】，对 %to 造成的伤害从 %arg 点增加至 %arg2 点";
            tipsDict["#GetMark"] = "%from 得到了 %arg2 枚 %arg 标记";
            tipsDict["#LoseMark"] = "%from 失去了 %arg2 枚 %arg 标记";

            tipsDict["$AddToPile"] = "%card 被作为 %arg 牌移出游戏";
            tipsDict["#RemoveFromGame"] = "%arg2 张牌被作为 %arg 牌移出游戏";
            tipsDict["$GotCardFromPile"] = "%from 从 %arg 牌中获得 %card";
            tipsDict["#GotNCardFromPile"] = "%from 从 %arg 牌中获得 %arg2 张牌";

            tipsDict["#BecomeUser"] = "%from 成为了 %card 的使用者";
            tipsDict["#BecomeTarget"] = "%from 成为了 %card 的目标";
            tipsDict["@askforslash"] = "你可以对你攻击范围内的一名角色使用一张【攻】";
            // As in the English branch, this must come before the @guicai-card copy further down,
            // or the constructor throws.
            tipsDict["@askforretrial"] = "请发动“%dest”来修改 %src 的 %arg 判定";
            tipsDict["#FilterJudge"] = "%from 的“%arg”效果被触发，判定牌被改变";
            tipsDict["$CancelTarget"] = "%from 使用【%arg】的目标 %to 被取消";
            tipsDict["$CancelTargetNoUser"] = "【%arg】的目标 %to 被取消";
            tipsDict["$ViewRole"] = "%from 观看了 %to 的身份 %arg";
            tipsDict["#UseLuckCard"] = "%from 使用了转运卡";

            tipsDict["slash-jink"] = "%src 使用了【攻】，请使用一张【闪】";
            tipsDict["#UnsetDrankEndOfTurn"] = "%from 回合结束，%to 的【酒】效果消失";
            tipsDict["@multi-jink-start"] = "%src 使用了【攻】，你须连续使用 %arg 张【闪】";
            tipsDict["@multi-jink"] = "%src 使用了【攻】，你须再使用 %arg 张【闪】";
            tipsDict["@slash_extra_targets"] = "请选择此【攻】的额外目标";
            tipsDict["#NoJink"] = "%from 不能使用【闪】响应此【攻】";

            tipsDict["double-sword-card"] = "%src 发动了【君子神剑】效果，你须弃置一张手牌，或令 %src 摸一张牌";

            tipsDict["blade-slash"] = "你可以发动【追魂刀】再对 %src 使用一张【攻】";
            tipsDict["#BladeUse"] = "%from 对 %to 发动了【追魂刀】效果";

            tipsDict["@axe"] = "你可以弃置两张牌令此【攻】继续造成伤害";
            tipsDict["~axe"] = "选择两张牌然后确定";

            tipsDict["kylin_bow:dhorse"] = "防御坐骑";
            tipsDict["kylin_bow:ohorse"] = "进攻坐骑";

            tipsDict["ice_sword:yes"] = "你可以依次弃置其两张牌";

            tipsDict["savage-assault-slash"] = "%src 使用了【天道罚恶令】，请打出一张【攻】来响应";
            tipsDict["archery-attack-jink"] = "%src 使用了【真武破军令】，请打出一张【闪】以响应";
            tipsDict["collateral-slash"] = "%dest 使用了【借兵令】，请对 %src 使用一张【攻】";
            tipsDict["#CollateralSlash"] = "%from 选择了此【攻】的目标 %to";
            tipsDict["duel-slash"] = "%src 对你【武斗令】，你需要打出一张【攻】";
            tipsDict["snatch-choose"] = "你使用了【移魂符】，请选择要转移目标的牌";
            tipsDict["dismantlement-choose"] = "你使用了【失魂符】，请选择要弃置目标的牌";

            tipsDict["#GudingBladeEffect"] = "%from 的【厄元爪】效果被触发， %to 没有手牌，伤害从 %arg 增加至 %arg2";
            tipsDict["#VineDamage"] = "%from 的防具【榆林甲】效果被触发，火焰伤害由 %arg 点增加至 %arg2 点";
            tipsDict["#SilverLion"] = "%from 的防具【白银徽章】防止了 %arg 点伤害，减至 1 点";
            tipsDict["@fire-attack"] = "%src 展示的牌的花色为 %arg，请弃置一张与其花色相同的手牌";

            tipsDict["#InvokeSkill"] = "%from 发动了“%arg”";

            tipsDict["@dummy-slash"] = "请选择你使用【攻】的目标角色";
            tipsDict["@dummy-slash2"] = "请选择 %src 使用【攻】的目标角色";

            tipsDict["@wushuang-slash-1"] = "%src 对你【武斗令】，你须连续打出两张【攻】";
            tipsDict["@wushuang-slash-2"] = "%src 对你【武斗令】，你须再打出一张【攻】";

            tipsDict["@xiaoguo"] = "你可以弃置一张基本牌发动“笔伐”";
            tipsDict["@xiaoguo-discard"] = "请弃置一张装备牌，否则受到1点伤害";

            tipsDict["@shipo"] = "发动先机:请选择弃置两张牌，然后并获得该角色判定区内的所有牌";

            tipsDict["@juece"] = "你可以发动“蚀骨”，操作提示: 选择一名没有手牌的角色，然后确定";

            tipsDict["@qiaobian-2"] = "你可以依次获得一至两名其他角色的各一张手牌";
            tipsDict["@qiaobian-3"] = "你可以将场上的一张牌移动至另一名角色相应的区域内";
            tipsDict["#qiaobian-1"] = "你可以弃置 %arg 张手牌跳过判定阶段";
            tipsDict["#qiaobian-2"] = "你可以弃置 %arg 张手牌跳过摸牌阶段";
            tipsDict["#qiaobian-3"] = "你可以弃置 %arg 张手牌跳过出牌阶段";
            tipsDict["#qiaobian-4"] = "你可以弃置 %arg 张手牌跳过弃牌阶段";

            tipsDict["~qiaobian2"] = "选择1至2名其他角色，然后确定";
            tipsDict["~qiaobian3"] = "选择一名角色，然后确定";
            tipsDict["@qiaobian-to"] = "请选择移动【%arg】的目标角色";

            tipsDict["qinyin:up"] = "所有角色回复1点生命";
            tipsDict["qinyin:down"] = "所有角色失去1点生命";

            tipsDict["kuangfu:throw"] = "弃置此装备";
            tipsDict["kuangfu:move"] = "将此装备移动到自己的装备区";
            tipsDict["kuangfu_equip"] = "风华";
            // These use the same 0..3 index-to-slot mapping as the English kuangfu_equip entries.
            tipsDict["kuangfu_equip:0"] = "武器牌";
            tipsDict["kuangfu_equip:1"] = "防具牌";
            tipsDict["kuangfu_equip:2"] = "防御坐骑";
            tipsDict["kuangfu_equip:3"] = "进攻坐骑";

            tipsDict["~liuli"] = "选择一张牌，选择一名其他角色，然后确定";
            tipsDict["@liuli"] = "%src 对你使用【攻】，你可以弃置一张牌发动“幽魂”";
            tipsDict["~liuli_xu"] = "选择一张基本牌，选择一名其他角色，然后确定";
            tipsDict["@liuli_xu"] = "%src 对你使用【攻】，你可以弃置一张基本牌发动“幽魂·虚”";

            tipsDict["yinghun-invoke"] = "你可以发动“棋语”，操作提示: 选择一名其他角色，然后确定";
            tipsDict["yinghun:d1tx"] = "摸一张牌，然后弃置X张牌";
            tipsDict["yinghun:dxt1"] = "摸X张牌，然后弃置一张牌";

            // This copies the Chinese @askforretrial text, so the alias always carries the text of
            // the language the table was built with.
            tipsDict["@guicai-card"] = tipsDict["@askforretrial"];
            tipsDict["~guicai"] = "选择一张牌，然后确定";

            tipsDict["#GanluSwap"] = "%from 交换了 %to 的装备";

            tipsDict["#ShixinProtect"] = "%from 的“水伯”被触发，防止了 %arg 点伤害[%arg2]";

            tipsDict["moukui:draw"] = "摸一张牌";
            tipsDict["moukui:discard"] = "弃置目标角色一张牌";

            tipsDict["@tianxiang-card"] = "请选择“移花接玉”的目标";
            tipsDict["~tianxiang"] = "选择一张红桃手牌，选择一名其他角色，然后确定";

            tipsDict["jieming-invoke"] = "你可以发动“落花”，操作提示: 选择一名角色，然后确定";

            tipsDict["@shensu1"] = "你可以跳过判定阶段和摸牌阶段发动“飞刃”";
            tipsDict["@shensu2"] = "你可以跳过出牌阶段并弃置一张装备牌发动“飞刃”";
            tipsDict["~shensu1"] = "选择【攻】的目标角色，然后确定";
            tipsDict["~shensu2"] = "选择一张装备牌，选择【攻】的目标角色，然后确定";

            tipsDict["@nostuxi-card"] = "你可以发动“日月乾坤”";
            tipsDict["~nostuxi"] = "选择1到2名其他角色然后确定";

            tipsDict["@beige"] = "你可以弃置一张牌发动“画语”";

            tipsDict["zhuiyi-invoke"] = "你可以发动“续作”，操作提示: 选择一名其他角色，然后确定";
            tipsDict["zhuiyi-invokex"] = "你可以发动“续作”，操作提示: 选择除 %src 外的一名其他角色，然后确定";

            tipsDict["ChenqingAsk"] = "你可以令另一名其他角色摸四张牌，然后弃置四张牌。若其以此法弃置的牌花色各不相同，则视为该角色对濒死的角色使用一张【丹】";
            tipsDict["ChenqingDiscard"] = "%src 对您发动了“妙音极乐”，请您弃置四张牌。若您弃置的牌花色各不相同，视为您对濒死角色 %dest 使用一张【丹】";

            tipsDict["$CheatCard"] = "%from 作弊，获得了 %card";

            tipsDict["#WanshaOne"] = "%from 的“%arg”被触发，只能 %from 自救";
            tipsDict["#WanshaTwo"] = "%from 的“%arg”被触发，只有 %from 和 %to 才能救 %to";

            tipsDict["#LuoyiBuff"] = "%from 的“醉酒”效果被触发，伤害从 %arg 点增加至 %arg2 点";

            tipsDict["#ZuijiuBuff"] = "%from 的“魂飞魄散”被触发，对 %to 造成的伤害从 %arg 点增加至 %arg2 点";

            tipsDict["#HulaoTransfigure"] = "%arg 变身为 %arg2, 第二阶段开始！";

            tipsDict["#Reforming"] = "%from 进入等待复活状态";
            tipsDict["#ReformingRecover"] = "%from 在等待复活状态中回复了 %arg 点生命";
            tipsDict["#ReformingDraw"] = "%from 在等待复活状态中摸了 %arg 张牌";
            tipsDict["#ReformingRevive"] = "%from 复活了";
            tipsDict["draw_1v3"] = "遗愿";

            // Both branches end with this key. Apart from the Hulaopass pair, the two languages
            // hold the same key set once construction finishes.
            tipsDict["weapon_recast"] = "武器重铸";
        }
    }

}
