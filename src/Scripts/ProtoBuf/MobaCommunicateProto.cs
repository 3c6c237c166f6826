/*
 * Declares protobuf-net messages for hero selection and mental skill data. MobaSelectHero wraps a
 * list of UserHero entries. MobaMentalSkills wraps bare MobaMentalSkill id and level pairs, while
 * MobaMentalSkillsClient wraps MobaMentalSkillClient entries next to a list of FightValue
 * messages. Each MobaMentalSkillClient embeds one MobaMentalSkill plus money figures and a further
 * list of MobaMentalSkill entries. Every int field is required and written even when 0, and every
 * list is optional and left off the wire when empty.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
namespace dreamland
{
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"UserHero")]
    public partial class UserHero : global::ProtoBuf.IExtensible
    {
        private int _id;
        /// <summary>
        /// Required tag 1, always written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private int _card_hero;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"card_hero", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int card_hero
        {
            get { return _card_hero; }
            set { _card_hero = value; }
        }
        private int _confirmed;
        /// <summary>
        /// An int, not a bool, written as a varint at tag 3. Because it is required, 0 is still
        /// sent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"confirmed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int confirmed
        {
            get { return _confirmed; }
            set { _confirmed = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"MobaSelectHero")]
    public partial class MobaSelectHero : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Repeated UserHero at tag 1, one length-delimited entry per hero. An empty selection
        /// serializes to no bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"user_hero", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<UserHero> user_hero { get; } = new global::System.Collections.Generic.List<UserHero>();

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"MobaMentalSkill")]
    public partial class MobaMentalSkill : global::ProtoBuf.IExtensible
    {
        private int _id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private int _level;
        /// <summary>
        /// Both fields of MobaMentalSkill are required, so an entry with level 0 still carries an
        /// explicit level field.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"MobaMentalSkills")]
    public partial class MobaMentalSkills : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Repeated MobaMentalSkill at tag 1. This is the same tag and element type that
        /// MobaMentalSkillClient uses for a single required skill.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"skill", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<MobaMentalSkill> skill { get; } = new global::System.Collections.Generic.List<MobaMentalSkill>();

            private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"MobaMentalSkillClient")]
    public partial class MobaMentalSkillClient : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Starts as null because there is no initializer. On the wire it is a nested
        /// length-delimited message with key byte 0x0A ((1 &lt;&lt; 3) | 2).
        /// </summary>
        private MobaMentalSkill _skill;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"skill", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public MobaMentalSkill skill
        {
            get { return _skill; }
            set { _skill = value; }
        }
        private int _need_money;
        /// <summary>
        /// Required tag 2, written even when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"need_money", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int need_money
        {
            get { return _need_money; }
            set { _need_money = value; }
        }
        /// <summary>
        /// Uses the same MobaMentalSkill type as skill, so each entry carries an id and a level. An
        /// empty list writes nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"need_level_down", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<MobaMentalSkill> need_level_down { get; } = new global::System.Collections.Generic.List<MobaMentalSkill>();

        private int _one_level_total_money;
        /// <summary>
        /// Required tag 4, written even when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"one_level_total_money", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int one_level_total_money
        {
            get { return _one_level_total_money; }
            set { _one_level_total_money = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"MobaMentalSkillsClient")]
    public partial class MobaMentalSkillsClient : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Repeated MobaMentalSkillClient at tag 1. Each entry nests its own skill and
        /// need_level_down list.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"skill", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<MobaMentalSkillClient> skill { get; } = new global::System.Collections.Generic.List<MobaMentalSkillClient>();

        /// <summary>
        /// Repeated FightValue at tag 2, one length-delimited entry each. An empty list adds no
        /// bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"fight_value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<FightValue> fight_value { get; } = new global::System.Collections.Generic.List<FightValue>();

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
