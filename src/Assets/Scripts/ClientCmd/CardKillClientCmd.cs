/*
 * Builds the card-game messages under command 7, each subtype chosen by its gsParam constant. Most
 * carry one protobuf object through stProtobuf<T>, framed by a ushort byte count written by
 * ProtobufPack and read back by ProtoBufUnPack. stOp instead packs two uints and a type byte. The
 * enums hold numeric codes the client and server exchange as plain ints, so their values must stay
 * in step with the other side.
 */
using System.Collections.Generic;
using ProtoBuf;
using System.IO;
using dreamland;

public class CardKillClientCmd
{
    public class stCardKill : stNullClientCmd
    {
        /// <summary>
        /// Every card-game message shares command 7; gsParamIn picks the subtype.
        /// </summary>
        public stCardKill( byte gsParamIn )
        {
            gsCmd = 7;
            gsParam = gsParamIn;
        }
    }

    /// <summary>
    /// Pack and UnPack are symmetric: header, ushort length, protobuf bytes. A subtype only has to
    /// supply its gsParam and T.
    /// </summary>
    public class stProtobuf<T> : stCardKill where T : IExtensible, new( )
    {
        public stProtobuf( byte gsParamIn ) : base( gsParamIn ) { }

        /// <summary>
        /// Stays default (null) after UnPack when the payload length is 0, and packs as length 0
        /// when null.
        /// </summary>
        internal T objProtobuf;

        public override void UnPack( byte[] msg )
        {
            base.UnPack( msg );
            ProtoBufUnPack<T>( msg, ref unpackpos, ref objProtobuf );
        }

        public override void Pack()
        {
            base.Pack();
            ProtobufPack<T>(objProtobuf, mData);
        }
	}

    /// <summary>
    /// Reads a ushort length, then that many bytes, and deserializes them. On length 0 it returns
    /// with objProtobuf and the read position past the length only.
    /// </summary>
    internal static void ProtoBufUnPack<T>( byte[] msg, ref int unpackpos, ref T objProtobuf )
    {

        ushort size = CUtility.BytesToUshort( msg, ref unpackpos );
        if( size == 0 )
            return;
        var vv = CUtility.BytesToBytesRef(msg, ref unpackpos, size );
        var mse = new MemoryStream( vv );
        objProtobuf = Serializer.Deserialize<T>( mse );
    }

    /// <summary>
    /// Writes the serialized length as a ushort, then the bytes. For example, a 12-byte object
    /// becomes ushort 12 followed by those 12 bytes. A null object writes just length 0, which
    /// ProtoBufUnPack reads back as no object.
    /// </summary>
    internal static void ProtobufPack<T>( T objProtobuf, List<byte> mData )
    {
        if( objProtobuf == null )
        {
            CUtility.ushortToBytesList( 0, mData );
            return;
        }
        var mse = new MemoryStream( );
        Serializer.Serialize<T>( mse, objProtobuf );

        var v = mse.ToArray( );
        CUtility.ushortToBytesList( (ushort)v.Length, mData );
        mData.AddRange( v );
    }

    /// <summary>
    /// These byte constants are the gsParam values that tell the subtypes apart.
    /// </summary>
    internal const byte ROOM_LIST = 1;
    public class stRoomList: stProtobuf<CkRoomList>
    {
        public stRoomList( ) : base( ROOM_LIST ) { }
    };

    internal const byte OP = 2;
    public class stOp : stCardKill
    {
        public stOp() : base( OP ) { }

        /// <summary>
        /// OP_CLEAR_ROBOT is also reused as CommandType.CommandKickOutRobot.
        /// </summary>
        public enum eOp : int
        {
            OP_JOIN_ROOM = 0,
            OP_CREATE_ROOM = 1,
            OP_RECONNECT = 2,
            OP_QUICK_JOIN = 3,
            OP_DEBUG_ADD_HERO = 4,
            OP_DEBUG_CLEAR_HERO_TEMP = 5,
            OP_CLEAR_ROBOT = 6,
        }

        // 结算界面“再来一局”：房主重新创建房间，其他玩家重新加入房主的房间
        public enum eType : byte
        {
            /// <summary>
            /// Each member equals an eOp code, so casting either one to the type byte sends the
            /// same value.
            /// </summary>
            visit = (byte)eOp.OP_JOIN_ROOM,
            LEGEND_match = (byte)eOp.OP_CREATE_ROOM,
        }
        /// <summary>
        /// Wire order is uint32_0, uint32_1, type; Pack and UnPack must keep it matched.
        /// </summary>
        public uint uint32_0;
        public uint uint32_1;
        public byte type;

        override public void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            uint32_0 = CUtility.BytesToUintRef(msg, ref unpackpos);
            uint32_1 = CUtility.BytesToUintRef(msg, ref unpackpos);
            type = CUtility.BytesToByte(msg, ref unpackpos);
        }
		
        override public void Pack()
        {
            base.Pack();

            CUtility.uintToBytesList(uint32_0, mData);
            CUtility.uintToBytesList(uint32_1, mData);
            mData.Add(type);
        }
    }

    internal const byte S_COMMAND = 3;
    internal class stCommand : stProtobuf<CkCommand>
    {
        internal stCommand() : base(S_COMMAND) { }
    };

    internal const byte CLEAR_ALL = 4;
    public class stClearAll: stCardKill
    {
        public stClearAll() : base(CLEAR_ALL) { }
    };

    internal const byte HERO_LIST = 5;
    public class stHeroList : stProtobuf<CkPlayerInfo>
    {
        public stHeroList() : base(HERO_LIST) { }
    };

    internal const byte OFFLINE = 6;
    public class stOffline: stCardKill
    {
        public stOffline() : base(OFFLINE) { }
    };

    internal const byte BUY_HERO_TEMP_OK = 7;
    public class stBuyHeroTempOk : stProtobuf<CkPlayerInfo>
    {
        public stBuyHeroTempOk() : base(BUY_HERO_TEMP_OK) { }
    };

    public class Countdown
    {
        /// <summary>
        /// Values run 0, 1, 2 in declaration order.
        /// </summary>
        internal enum CountdownType : int
        {
            //无限制
            S_COUNTDOWN_NO_LIMIT,
            //使用指定值
            S_COUNTDOWN_USE_SPECIFIED,
            //使用房间配置
            S_COUNTDOWN_USE_DEFAULT
        }
    }

    public enum CommandType : int
    {
        /// <summary>
        /// Members after UNKNOWN number on from 0 in order, so inserting or reordering one shifts
        /// every later code on the wire.
        /// </summary>
        S_COMMAND_UNKNOWN = 0,
        S_COMMAND_CHOOSE_CARD,
        S_COMMAND_PLAY_CARD,
        S_COMMAND_RESPONSE_CARD,
        S_COMMAND_SHOW_CARD,
        S_COMMAND_SHOW_ALL_CARDS,
        S_COMMAND_EXCHANGE_CARD,
        S_COMMAND_DISCARD_CARD,
        S_COMMAND_INVOKE_SKILL,
        S_COMMAND_MOVE_FOCUS,
        S_COMMAND_CHOOSE_GENERAL,
        S_COMMAND_CHOOSE_KINGDOM,
        S_COMMAND_CHOOSE_SUIT,
        S_COMMAND_CHOOSE_ROLE,
        S_COMMAND_CHOOSE_ROLE_3V3,
        S_COMMAND_CHOOSE_DIRECTION,
        S_COMMAND_CHOOSE_PLAYER,
        S_COMMAND_CHOOSE_ORDER,
        S_COMMAND_ASK_PEACH,
        S_COMMAND_SET_MARK,
        S_COMMAND_SET_FLAG,
        S_COMMAND_CARD_FLAG,
        S_COMMAND_NULLIFICATION,
        S_COMMAND_MULTIPLE_CHOICE,
        S_COMMAND_PINDIAN,
        S_COMMAND_AMAZING_GRACE,
        S_COMMAND_SKILL_YIJI,
        S_COMMAND_SKILL_GUANXING,
        S_COMMAND_SKILL_GONGXIN,
        S_COMMAND_SET_PROPERTY,
        S_COMMAND_CHANGE_HP,
        S_COMMAND_CHANGE_MAXHP,
        S_COMMAND_CHEAT,
        S_COMMAND_SURRENDER,
        S_COMMAND_ENABLE_SURRENDER,
        S_COMMAND_GAME_OVER,
        S_COMMAND_GAME_START,
        S_COMMAND_MOVE_CARD,
        S_COMMAND_GET_CARD,
        S_COMMAND_LOSE_CARD,
        S_COMMAND_LOG_EVENT,
        S_COMMAND_LOG_SKILL,
        S_COMMAND_UPDATE_CARD,
        S_COMMAND_CARD_LIMITATION,
        S_COMMAND_ADD_HISTORY,
        S_COMMAND_SET_EMOTION,
        S_COMMAND_FILL_AMAZING_GRACE,
        S_COMMAND_CLEAR_AMAZING_GRACE,
        S_COMMAND_TAKE_AMAZING_GRACE,
        S_COMMAND_FIXED_DISTANCE,
        S_COMMAND_ATTACK_RANGE,
        S_COMMAND_KILL_PLAYER,
        S_COMMAND_REVIVE_PLAYER,
        S_COMMAND_ATTACH_SKILL,
        S_COMMAND_NULLIFICATION_ASKED,
        S_COMMAND_EXCHANGE_KNOWN_CARDS,
        S_COMMAND_SET_KNOWN_CARDS,
        S_COMMAND_UPDATE_PILE,
        S_COMMAND_RESET_PILE,
        S_COMMAND_SYNCHRONIZE_DISCARD_PILE,
        S_COMMAND_UPDATE_BOSS_LEVEL,
        S_COMMAND_UPDATE_STATE_ITEM,
        S_COMMAND_SPEAK,
        S_COMMAND_ASK_GENERAL,
        S_COMMAND_ARRANGE_GENERAL,
        S_COMMAND_FILL_GENERAL,
        S_COMMAND_TAKE_GENERAL,
        S_COMMAND_RECOVER_GENERAL,
        S_COMMAND_REVEAL_GENERAL,
        S_COMMAND_AVAILABLE_CARDS,
        S_COMMAND_ANIMATE,
        S_COMMAND_LUCK_CARD,
        S_COMMAND_VIEW_GENERALS,
        S_COMMAND_CHECK_VERSION,
        S_COMMAND_SETUP,
        S_COMMAND_NETWORK_DELAY_TEST,
        S_COMMAND_ADD_PLAYER,
        S_COMMAND_REMOVE_PLAYER,
        S_COMMAND_START_IN_X_SECONDS,
        S_COMMAND_ARRANGE_SEATS,
        S_COMMAND_WARN,
        S_COMMAND_TRUST,
        S_COMMAND_PAUSE,
        S_COMMAND_TOGGLE_READY,
        S_COMMAND_ADD_ROBOT,
        S_COMMAND_SIGNUP,
        S_COMMAND_UPDATE_SKILL,
        S_COMMAND_REFRESH_GENERAL,
        S_COMMAND_LUCK_CARD_WAIT_COMPLETE,

        // 客户端回复服务器请求时所用的命令（服务器以请求命令对应的回复命令接收）
        CommandResponseCardChosen = S_COMMAND_CHOOSE_CARD,
        /// <summary>
        /// The response aliases reuse request values: CommandResponseCardChosen is 1 and
        /// CommandResponseUse is 3, so a switch cannot hold both an alias and its source as
        /// separate cases.
        /// </summary>
        CommandResponseUse = S_COMMAND_RESPONSE_CARD,
        CommandResponseSkillInvoke = S_COMMAND_INVOKE_SKILL,
        CommandResponseChoice = S_COMMAND_MULTIPLE_CHOICE,
        CommandResponseYiji = S_COMMAND_SKILL_YIJI,
        CommandGiveupLuckCard = S_COMMAND_LUCK_CARD,
        CommandTrust = S_COMMAND_TRUST,
        // 房主移除机器人，作为stOp的type发送
        CommandKickOutRobot = (int)stOp.eOp.OP_CLEAR_ROBOT,
    }

    internal enum GameEventType : int
    {
        /// <summary>
        /// Numbered on from 0 in order, like CommandType.
        /// </summary>
        S_GAME_EVENT_PLAYER_DYING = 0,
        S_GAME_EVENT_PLAYER_QUITDYING,
        S_GAME_EVENT_PLAY_EFFECT,
        S_GAME_EVENT_JUDGE_RESULT,
        S_GAME_EVENT_DETACH_SKILL,
        S_GAME_EVENT_ACQUIRE_SKILL,
        S_GAME_EVENT_ADD_SKILL,
        S_GAME_EVENT_LOSE_SKILL,
        S_GAME_EVENT_PREPARE_SKILL,
        S_GAME_EVENT_UPDATE_SKILL,
        S_GAME_EVENT_HUASHEN,
        S_GAME_EVENT_CHANGE_GENDER,
        S_GAME_EVENT_CHANGE_HERO,
        S_GAME_EVENT_PLAYER_REFORM,
        S_GAME_EVENT_SKILL_INVOKED,
        S_GAME_EVENT_PAUSE,
        S_GAME_EVENT_REVEAL_PINDIAN// 用于判定阶段拼点结束时显示拼点的牌
    }

    internal enum ProcessInstanceType : int
    {
        /// <summary>
        /// S_SERVER_INSTANCE is 0 and S_CLIENT_INSTANCE is 1.
        /// </summary>
        S_SERVER_INSTANCE,
        S_CLIENT_INSTANCE
    }
};
