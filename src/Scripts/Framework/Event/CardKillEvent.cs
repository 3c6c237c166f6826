/*
 * Decodes game-server messages for the card game client and turns them into calls on the UI layers
 * that GlobalBehaviour holds: the lobby screen (CardKillMain), the result screen and the room
 * screen (CardKillRoom). A one-byte parameter type selects the message kind. Room-list, hero-list
 * and hero-purchase data goes to the lobby or to speech output. Join and create operations swap
 * screens. Command messages need an open room and are dispatched by command type. Packet
 * description bit fields mark each command as request, reply or notification, in both directions;
 * the three send helpers at the end stamp outgoing commands, and ServerInfo supplies default
 * countdown lengths.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ProtoBuf;

using dreamland;

namespace Assets.Scripts.Framework.Event
{
    static class CardKillEvent
    {
        /// <summary>
        /// Bit field packed into CkCommand.packet_description: the low four bits hold the message
        /// type, the next four the source and the next four the destination. For example, a client
        /// request to the room is 0x1 | 0x40 | 0x100 = 0x141.
        /// </summary>
        internal enum PacketDescription
        {
            S_DESC_UNKNOWN = (0),
            S_TYPE_REQUEST = 1,		// client->server, server->client, dest must be specified
            S_TYPE_REPLY = 2,		// client->server, dest must be specified
            S_TYPE_NOTIFICATION = 4,	// server->client, dest must be specified if necessary

            /// <summary>
            /// Selects the type bits only; getPacketType applies it. For example, 0x144 &amp; 0xf
            /// gives 4, a notification.
            /// </summary>
            S_TYPE_MASK = 0xf,

            S_SRC_ROOM = 0x10,
            S_SRC_LOBBY = 0x20,
            S_SRC_CLIENT = 0x40,

            /// <summary>
            /// Covers the source flags 0x10 to 0x40; the destination mask below does the same one
            /// nibble higher.
            /// </summary>
            S_SRC_MASK = 0xf0,

            S_DEST_ROOM = 0x100,
            S_DEST_LOBBY = 0x200,
            S_DEST_CLIENT = 0x400,

            S_DEST_MASK = 0xf00,

            S_DESC_DUMMY = 0xf01
        };

        /// <summary>
        /// Timeout settings kept in one shared instance. Times are set in seconds and converted to
        /// milliseconds on request.
        /// </summary>
        internal class ServerInfoStruct
        {
            /// <summary>
            /// Base operation time in seconds. A value of 0 makes getCommandTimeout return 0 for
            /// every command and instance.
            /// </summary>
            private int OperationTimeout = 15;
            /// <summary>
            /// Private, and no code in this class assigns it, so it keeps the int default of 0, and
            /// nullification timeouts come out as 0 ms before any grace period.
            /// </summary>
            private int NullificationCountDown;

            /// <summary>
            /// Shared instance read by the command dispatcher when a focus move arrives without its
            /// own countdown.
            /// </summary>
            internal static ServerInfoStruct ServerInfo = new ServerInfoStruct();

            /// <summary>
            /// Returns a timeout in milliseconds by scaling the base seconds per command. Choosing
            /// or asking a general gets 1.5 times the base, guanxing and arranging generals get 2
            /// times, nullification uses its own countdown and all others get 1 times. With the
            /// default 15 s this gives 22500, 30000 and 15000 ms. A server instance adds 1000 ms,
            /// so a plain command yields 16000 ms.
            /// </summary>
            internal int getCommandTimeout(CardKillClientCmd.CommandType command,
            CardKillClientCmd.ProcessInstanceType instance)
            {
                // Checked before the grace period is added, so a zero base yields 0 even for a
                // server instance.
                if (OperationTimeout == 0) return 0;

                int timeout;
                if (command == CardKillClientCmd.CommandType.S_COMMAND_CHOOSE_GENERAL || command == CardKillClientCmd.CommandType.S_COMMAND_ASK_GENERAL)
                    timeout = OperationTimeout * 1500;
                else if (command == CardKillClientCmd.CommandType.S_COMMAND_SKILL_GUANXING || command == CardKillClientCmd.CommandType.S_COMMAND_ARRANGE_GENERAL)
                    timeout = OperationTimeout * 2000;
                else if (command == CardKillClientCmd.CommandType.S_COMMAND_NULLIFICATION)
                    timeout = NullificationCountDown * 1000;
                else
                    timeout = OperationTimeout * 1000;

                // Only the server instance gets the extra 1000 ms; a client instance receives the
                // bare value.
                if (instance == CardKillClientCmd.ProcessInstanceType.S_SERVER_INSTANCE)
                    timeout += Settings.S_SERVER_TIMEOUT_GRACIOUS_PERIOD;

                return timeout;
            }
        }

        internal class Settings
        {
            /// <summary>
            /// Grace period in milliseconds, added to server-side timeouts by getCommandTimeout.
            /// </summary>
            internal const int S_SERVER_TIMEOUT_GRACIOUS_PERIOD = 1000;
            internal static Settings Config;
        }

        /// <summary>
        /// Keeps only the low four bits of the description. The result is request, reply or
        /// notification when the sender sets one of those bits; any other nibble casts to a value
        /// that matches no named type.
        /// </summary>
        private static PacketDescription getPacketType(CkCommand cmd)
        {
            return (PacketDescription)(cmd.packet_description & (int)PacketDescription.S_TYPE_MASK);
        }

        /// <summary>
        /// Returns true when the message was handled. It returns false for an unknown parameter
        /// type, an unhandled operation, a command that arrives with no room open, an unknown
        /// command type or a purchase message without a payload.
        /// </summary>
        internal static bool ParseCardKillMessage(byte gsParamType, byte[] msg)
        {
            switch (gsParamType)
            {
                // Builds lobby entries from the room list. It counts occupied seats, finds the
                // master's display name, keeps the low mode bits and turns the password flag into
                // a bool.
                case (byte)CLIENT_PROTO.CL_GET_ROOM_LIST_OK: 
                    {
                        CardKillClientCmd.stRoomList stRoomList = new CardKillClientCmd.stRoomList();
                        stRoomList.UnPack(msg);
                        List<CardKillRoomInfo> roomInfoList = new List<CardKillRoomInfo>();
                        // A missing payload is replaced by an empty list, so the lobby still
                        // receives a call, with no rooms.
                        if (stRoomList.objProtobuf == null) stRoomList.objProtobuf = new CkRoomList();
                        foreach (CkRoom room in stRoomList.objProtobuf.room)
                        {
                            // Counts only entries with an id above zero. For example, player ids
                            // {5, 0, 9} give a count of 2.
                            byte playerCount = 0;
                            string masterName = "";
                            foreach (CkPlayer player in room.player)
                            {
                                if (player.id > 0)
                                {
                                    playerCount += 1;
                                }
                                // If no listed player has the master's id, the name stays an empty
                                // string.
                                if (player.id == room.id_master)
                                {
                                    masterName = player.name;
                                }
                            }
                            // mode_index & 15 keeps the low four bits: 0x23 becomes mode 3. Any
                            // nonzero need_password counts as password-protected.
                            roomInfoList.Add(new CardKillRoomInfo
                            {
                                masterId = (uint)room.id_master,
                                masterName = masterName,
                                playerCount = playerCount,
                                mode = (byte)(room.mode_index & 15),
                                pwd = (room.need_password != 0),
                                operationTimeoutSeconds = room.op_timeout,
                            });
                        }
                        // When the lobby is not open, the built list is dropped, but the message
                        // still counts as handled.
                        CardKillMain ui = GlobalBehaviour.GetInstance.GetUILayer<CardKillMain>();
                        if (null != ui)
                        {
                            ui.OnGetRoomList(roomInfoList);
                        }
                        return true;
                    }
                // Operation messages. Joining and creating both close the lobby and result screens
                // without effects and then load the room screen.
                case (byte)CLIENT_PROTO.CL_OP:
                    {
                        CardKillClientCmd.stOp stOp = new CardKillClientCmd.stOp();
                        stOp.UnPack(msg);
                        CardKillClientCmd.stOp.eOp op = (CardKillClientCmd.stOp.eOp)((int)stOp.type);
                        switch (op)
                        {
                            case CardKillClientCmd.stOp.eOp.OP_JOIN_ROOM:
                                {
                                    CardKillMain ui = GlobalBehaviour.GetInstance.GetUILayer<CardKillMain>();
                                    if (null != ui)
                                    {
                                        ui.DestroySelf(isPlayEffect: false);
                                    }
                                    CardKillResult result = GlobalBehaviour.GetInstance.GetUILayer<CardKillResult>();
                                    if(null != result)
                                    {
                                      result.DestroySelf(isPlayEffect : false);
                                    }

                                    // Unity's Debug.Assert only logs a failure and does not stop
                                    // execution, so the room layer is loaded even if one already
                                    // exists. The same holds for every assert below: each command
                                    // handler runs whatever packet type arrived.
                                    Debug.Assert(null == GlobalBehaviour.GetInstance.GetUILayer<CardKillRoom>());
                                    CardKillRoom room = GlobalBehaviour.GetInstance.LoadUI<CardKillRoom>();
                                    // Passes both uint fields of the operation unchanged.
                                    room.SetRoomInfo(stOp.uint32_0, stOp.uint32_1);
                                    return true;
                                }
                            case CardKillClientCmd.stOp.eOp.OP_CREATE_ROOM:
                                {
                                    CardKillMain ui = GlobalBehaviour.GetInstance.GetUILayer<CardKillMain>();
                                    if (null != ui)
                                    {
                                        ui.DestroySelf(isPlayEffect: false);
                                    }
                                    CardKillResult result = GlobalBehaviour.GetInstance.GetUILayer<CardKillResult>();
                                    if (null != result)
                                    {
                                        result.DestroySelf(isPlayEffect: false);
                                    }

                                    Debug.Assert(null == GlobalBehaviour.GetInstance.GetUILayer<CardKillRoom>());
                                    CardKillRoom room = GlobalBehaviour.GetInstance.LoadUI<CardKillRoom>();
                                    // Unlike joining, the first argument is the local user's id
                                    // from RoleInfo instead of uint32_0. The second argument is
                                    // the same field as for joining.
                                    room.SetRoomInfo(GlobalData.GetInstance.RoleInfo.dwUserID, stOp.uint32_1);
                                    return true;
                                }
                        }
                        // Other operations are only logged. The break leads to the final return of
                        // false.
                        Debug.Log("没处理:" + op);
                        break;
                    }
                // Game commands. Each case reads positional entries from the int0, int1, str0 and
                // str1 lists of the CkCommand and passes them to the room.
                case (byte)CLIENT_PROTO.CL_COMMAND:
                    {
                        CardKillClientCmd.stCommand cmd = new CardKillClientCmd.stCommand();
                        cmd.UnPack(msg);
                        CardKillClientCmd.CommandType commandType = (CardKillClientCmd.CommandType)cmd.objProtobuf.command_type;

                        CardKillRoom room = GlobalBehaviour.GetInstance.GetUILayer<CardKillRoom>();
                        // Commands that arrive before the room screen is loaded are dropped and
                        // reported as unhandled. This includes notifications such as a player
                        // being added.
                        if(room == null)
                        {
                            Debug.Log("房间没创建所有没处理" + commandType);
                            return false;
                        }

                        bool isNotification = getPacketType(cmd.objProtobuf) == PacketDescription.S_TYPE_NOTIFICATION;
                        // Any request or reply puts the room into NotActive before dispatch. A
                        // request handler such as the play-card or ask-for handlers can therefore
                        // set its own state afterwards. In the reverse order this reset would
                        // overwrite that state.
                        if (!isNotification) room.SetStatus(CardKillTable.Status.NotActive);
                        switch (commandType)
                        {
                            case CardKillClientCmd.CommandType.S_COMMAND_ADD_PLAYER:
                                Debug.Assert(isNotification == true);
                                // Passes the first int and the first string of the command.
                                room.AddPlayer(cmd.objProtobuf.int0[0], cmd.objProtobuf.str0[0]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_REMOVE_PLAYER:
                                Debug.Assert(isNotification == true);
                                room.RemovePlayer(cmd.objProtobuf.int0[0]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_START_IN_X_SECONDS:
                                Debug.Assert(isNotification == true);
                                // Speaks the countdown only for a positive value, in a Chinese and
                                // an English version built from the same number; 5 yields "The
                                // game will start in 5 seconds". A zero or negative value is
                                // accepted silently.
                                if (cmd.objProtobuf.int0[0] > 0)
                                    GlobalBehaviour.GetInstance.PlayMsgTts("游戏将在" + cmd.objProtobuf.int0[0].ToString() + "秒后开始", "The game will start in " + cmd.objProtobuf.int0[0].ToString() + " seconds");
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_SET_PROPERTY:
                                Debug.Assert(isNotification == true);
                                room.SetProperty(cmd.objProtobuf.int0[0], cmd.objProtobuf.str0[0], cmd.objProtobuf.str0[1]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_CHOOSE_GENERAL:
                            case CardKillClientCmd.CommandType.S_COMMAND_REFRESH_GENERAL:
                                // Choosing a general must arrive as a request or reply; refreshing
                                // may also arrive as a notification. Both pass the whole str0 list
                                // to the same room method.
                                Debug.Assert(isNotification == false || CardKillClientCmd.CommandType.S_COMMAND_REFRESH_GENERAL == commandType);
                                room.ChooseGenral(cmd.objProtobuf.str0);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_GAME_START:
                                // The start notification is acknowledged without any room change.
                                Debug.Assert(isNotification == true);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_MOVE_FOCUS:
                                Debug.Assert(isNotification == true);
                                CkCountdown countdown;
                                // Without a server countdown, a default one is built with type 1,
                                // current 0 and max taken from the timeout for an unknown command
                                // on the client instance. That falls to the plain branch: 15 ×
                                // 1000 = 15000 ms.
                                if (cmd.objProtobuf.count_down == null)
                                {
                                    countdown = new CkCountdown();
                                    countdown.type = 1;
                                    countdown.current = 0;
                                    countdown.max = ServerInfoStruct.ServerInfo.getCommandTimeout(CardKillClientCmd.CommandType.S_COMMAND_UNKNOWN, CardKillClientCmd.ProcessInstanceType.S_CLIENT_INSTANCE);
                                }
                                else countdown = cmd.objProtobuf.count_down;
                                // int0 is passed as a whole list, and int1[0] is read as a
                                // CommandType.
                                room.MoveFocus(cmd.objProtobuf.int0, (CardKillClientCmd.CommandType)cmd.objProtobuf.int1[0], countdown);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_UPDATE_PILE:
                                Debug.Assert(isNotification == true);
                                // Passes the first three ints of int0 in order.
                                room.UpdatePile(cmd.objProtobuf.int0[0], cmd.objProtobuf.int0[1], cmd.objProtobuf.int0[2]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_LOG_EVENT:
                                Debug.Assert(isNotification == true);
                                // The event type travels in int0[0] and is decoded by
                                // handleGameEvent.
                                handleGameEvent(cmd.objProtobuf);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_AVAILABLE_CARDS:
                                Debug.Assert(isNotification == true);
                                room.SetAvailableCards(cmd.objProtobuf.int0);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_LOSE_CARD:
                                Debug.Assert(isNotification == true);
                                // int0[0] and the card_move list go to LoseCards; the get-card
                                // case below passes the same pair to GetCards.
                                room.LoseCards(cmd.objProtobuf.int0[0], cmd.objProtobuf.card_move);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_GET_CARD:
                                Debug.Assert(isNotification == true);
                                room.GetCards(cmd.objProtobuf.int0[0], cmd.objProtobuf.card_move);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_LOG_SKILL:
                                Debug.Assert(isNotification == true);
                                room.Log(cmd.objProtobuf.log_message, true);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_SET_MARK:
                                Debug.Assert(isNotification == true);
                                room.SetMark(cmd.objProtobuf.int0[0], cmd.objProtobuf.str0[0], cmd.objProtobuf.int1[0]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_PLAY_CARD: // 出牌点了牌
                                Debug.Assert(isNotification == false);
                                // A request, so the room was set to NotActive above before
                                // Activate receives int0[0].
                                room.Activate(cmd.objProtobuf.int0[0]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_ADD_HISTORY:
                                Debug.Assert(isNotification == true);
                                room.AddHistory(cmd.objProtobuf.str0[0], cmd.objProtobuf.int0[0]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_DISCARD_CARD:
                                Debug.Assert(isNotification == false);
                                // The whole command is handed over, so the room reads its own
                                // fields.
                                room.AskForDiscard(cmd.objProtobuf);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_CARD_LIMITATION:
                                Debug.Assert(isNotification == true);
                                room.CardLimitation(cmd.objProtobuf);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_GAME_OVER:
                                Debug.Assert(isNotification == true);
                                // Passes the int0 list, the str1 list and the first two entries of
                                // str0.
                                room.gameOver(cmd.objProtobuf.int0, cmd.objProtobuf.str1, cmd.objProtobuf.str0[0], cmd.objProtobuf.str0[1]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_ARRANGE_SEATS:
                                Debug.Assert(isNotification == true);
                                room.ArrangeSeats(cmd.objProtobuf.int0);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_UPDATE_CARD:
                                Debug.Assert(isNotification == true);
                                room.updateCard(cmd.objProtobuf);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_SET_EMOTION:
                                Debug.Assert(isNotification == true);
                                setEmotion(cmd.objProtobuf);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_CHANGE_HP:
                                Debug.Assert(isNotification == true);
                                // Passes the first three ints in order.
                                room.hpChange(cmd.objProtobuf.int0[0], cmd.objProtobuf.int0[1], cmd.objProtobuf.int0[2]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_CARD_FLAG:
                                Debug.Assert(isNotification == true);
                                setCardFlag(cmd.objProtobuf.int0[0], cmd.objProtobuf.str0[0]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_RESPONSE_CARD:
                                Debug.Assert(isNotification == false);
                                int? skillPosition = null;
                                // The skill position is read only when int0 has at least two
                                // entries. int0 = {1} gives null; int0 = {1, 3} gives 3. int0[0]
                                // itself is cast to a handling method.
                                if (2 <= cmd.objProtobuf.int0.Count) skillPosition = cmd.objProtobuf.int0[1];
                                room.AskForCardOrUseCard(cmd.objProtobuf.str0[0], cmd.objProtobuf.str0[1], (CardKillCard.HandlingMethod)cmd.objProtobuf.int0[0], skillPosition);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_NULLIFICATION:
                                Debug.Assert(isNotification == false);
                                // Passes the first string and the first two ints.
                                room.AskForNullification(cmd.objProtobuf.str0[0], cmd.objProtobuf.int0[0], cmd.objProtobuf.int0[1]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_ASK_PEACH:
                                Debug.Assert(isNotification == false);
                                // Passes the first two ints in order.
                                room.AskForSinglePeach(cmd.objProtobuf.int0[0], cmd.objProtobuf.int0[1]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_UPDATE_STATE_ITEM:
                                Debug.Assert(isNotification == true);
                                room.UpdateStateItem(cmd.objProtobuf.str0[0]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_KILL_PLAYER:
                                Debug.Assert(isNotification == true);
                                room.KillPlayer(cmd.objProtobuf.int0[0]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_CHOOSE_CARD:
                                Debug.Assert(isNotification == false);
                                room.AskForCardChosen(cmd.objProtobuf);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_FILL_AMAZING_GRACE:
                                Debug.Assert(isNotification == true);
                                // Both int lists are passed whole.
                                room.FillAG(cmd.objProtobuf.int0, cmd.objProtobuf.int1);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_TAKE_AMAZING_GRACE:
                                Debug.Assert(isNotification == true);
                                // The arguments are reordered: int0[1] goes first, int0[2] > 0
                                // becomes the flag and int0[0] goes last. int0 = {7, 12, 0} calls
                                // TakeAG(12, false, 7).
                                room.TakeAG(cmd.objProtobuf.int0[1], cmd.objProtobuf.int0[2] > 0, cmd.objProtobuf.int0[0]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_AMAZING_GRACE:
                                Debug.Assert(isNotification == false);
                                // Any positive int0[0] becomes true; zero or negative becomes
                                // false.
                                room.AskForAG(cmd.objProtobuf.int0[0] > 0);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_CLEAR_AMAZING_GRACE:
                                Debug.Assert(isNotification == true);
                                room.ClearAG();
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_INVOKE_SKILL:
                                // Valid in both directions. A notification reports an invoked
                                // skill with a name and an int; a request asks the local player
                                // with two strings.
                                if (isNotification == true)
                                {
                                    room.SkillInvoked(cmd.objProtobuf.str0[0], cmd.objProtobuf.int0[0]);
                                }
                                else
                                {
                                    room.AskForSkillInvoke(cmd.objProtobuf.str0[0], cmd.objProtobuf.str0[1]);
                                }
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_ANIMATE:
                                Debug.Assert(isNotification == true);
                                room.animate(cmd.objProtobuf.int0[0], cmd.objProtobuf.str0[0], cmd.objProtobuf.str0[1]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_SHOW_CARD:
                                // A notification shows a card using two ints. A request asks the
                                // player to show a card, using the first string.
                                if (isNotification == true)
                                {
                                    room.ShowCard(cmd.objProtobuf.int0[0], cmd.objProtobuf.int0[1]);
                                }
                                else
                                {
                                    room.AskForCardShow(cmd.objProtobuf.str0[0]);
                                }
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_CHOOSE_PLAYER:
                                Debug.Assert(isNotification == false);
                                // The candidate list is int0 as a whole; int1[0] > 0 becomes the
                                // final bool.
                                room.AskForPlayerChosen(cmd.objProtobuf.int0, cmd.objProtobuf.str0[0],
                                    cmd.objProtobuf.str0[1], cmd.objProtobuf.int1[0] > 0);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_MULTIPLE_CHOICE:
                                Debug.Assert(isNotification == false);
                                room.AskForChoice(cmd.objProtobuf.str0[0], cmd.objProtobuf.str0[1]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_SKILL_YIJI:
                                Debug.Assert(isNotification == false);
                                room.askForYiji(cmd.objProtobuf);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_EXCHANGE_CARD:
                                Debug.Assert(isNotification == false);
                                room.askForExchange(cmd.objProtobuf);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_CHOOSE_SUIT:
                                Debug.Assert(isNotification == false);
                                room.askForSuit();
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_PINDIAN:
                                Debug.Assert(isNotification == false);
                                // Passes the first two ints in order.
                                room.askForPindian(cmd.objProtobuf.int0[0], cmd.objProtobuf.int0[1]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_FIXED_DISTANCE:
                                Debug.Assert(isNotification == true);
                                // The first three ints are passed as they are; the fourth becomes
                                // a bool through > 0.
                                room.setFixedDistance(
                                    cmd.objProtobuf.int0[0],
                                    cmd.objProtobuf.int0[1],
                                    cmd.objProtobuf.int0[2],
                                    cmd.objProtobuf.int0[3] > 0
                                );
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_SURRENDER:
                                Debug.Assert(isNotification == true);
                                room.askForSurrender(cmd.objProtobuf.str0[0]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_SYNCHRONIZE_DISCARD_PILE:
                                Debug.Assert(isNotification == true);
                                room.synchronizeDiscardPile(cmd.objProtobuf.int0);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_SPEAK:
                                // Speech and the luck-card message carry no type assert. If either
                                // comes as a request, the room has already been set to NotActive
                                // above.
                                room.AddChatInfo(cmd.objProtobuf.int0[0], cmd.objProtobuf.str0[0]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_LUCK_CARD_WAIT_COMPLETE:
                                room.luckCardWaitComplete();
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_RESET_PILE:
                                Debug.Assert(isNotification == true);
                                room.resetPiles();
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_NULLIFICATION_ASKED:
                                Debug.Assert(isNotification == true);
                                room.setNullification(cmd.objProtobuf.str0[0]);
                                return true;
                            case CardKillClientCmd.CommandType.S_COMMAND_REVIVE_PLAYER:
                                Debug.Assert(isNotification == true);
                                room.revivePlayer(cmd.objProtobuf.int0[0]);
                                return true;
                            // An unknown command type is logged and returns false. For a request,
                            // the NotActive status set above still stays in place.
                            default:
                                Debug.Log("没处理的:" + (CardKillClientCmd.CommandType)cmd.objProtobuf.command_type);
                                return false;
                        }
                    }
                // Hero list. Without a payload the lobby receives two empty lists and a remaining
                // time of 0, and the static daily counters keep their old values.
                case (byte)CLIENT_PROTO.CL_HERO:
                    {
                        CardKillClientCmd.stHeroList stOp = new CardKillClientCmd.stHeroList();
                        stOp.UnPack(msg);
                        List<ushort> unlockedHeroes = new List<ushort>();
                        List<ushort> unlockedHeroesTemp = new List<ushort>();
                        int tempHeroLeftTime = 0;
                        if (stOp.objProtobuf != null)
                        {
                            foreach(dreamland.CkHero hero in stOp.objProtobuf.hero)
                            {
                                // The explicit UInt16 cast keeps only the low 16 bits in the
                                // default unchecked context, so an id of 65537 becomes 1. The same
                                // applies to the temporary list.
                                unlockedHeroes.Add((UInt16)hero.id_hero);
                            }
                            foreach (dreamland.CkHero hero in stOp.objProtobuf.hero_temp)
                            {
                                unlockedHeroesTemp.Add((UInt16)hero.id_hero);
                            }
                            tempHeroLeftTime = stOp.objProtobuf.hero_temp_expiration_time;
                            // The daily counters are stored in static fields on CardKillMain, so
                            // they are updated even when the lobby screen is not open.
                            CardKillMain.today_more_then_5_players_game_start_count = stOp.objProtobuf.today_more_then_5_players_game_start_count;
                            CardKillMain.today_more_then_5_players_game_win_count = stOp.objProtobuf.today_more_then_5_players_game_win_count;                            
                        }
                        CardKillMain ui = GlobalBehaviour.GetInstance.GetUILayer<CardKillMain>();
                        if (null != ui)
                        {
                            ui.OnGetUnlockedHeroList(unlockedHeroes, unlockedHeroesTemp, tempHeroLeftTime);
                        }
                        return true;
                    }
                // A temporary hero purchase succeeded. The code builds a spoken notice in Chinese
                // and in English listing each hero's name from the KillHeroBase table, then
                // updates the daily counters.
                case (byte)CLIENT_PROTO.BUY_HERO_TEMP_OK:
                    {
                        CardKillClientCmd.stBuyHeroTempOk stOp = new CardKillClientCmd.stBuyHeroTempOk();
                        stOp.UnPack(msg);
                        Debug.Assert(stOp.objProtobuf != null);
                        // The assert only logs, so this check is what stops a missing payload and
                        // reports it as unhandled.
                        if (stOp.objProtobuf == null) return false;
                        StringBuilder hint = new StringBuilder();
                        StringBuilder hintENG = new StringBuilder();
                        hint.Append("已限时招募到");
                        hintENG.Append("Time limited unlocking: ");
                        // With no hero list, the notice is spoken with only its prefix, and the
                        // counters are still updated.
                        if (stOp.objProtobuf.hero_temp != null)
                        {
                            for (int i = 0; i < stOp.objProtobuf.hero_temp.Count; ++i)
                            {
                                dreamland.CkHero hero = stOp.objProtobuf.hero_temp[i];
                                KillHeroBase baseInfo = CTableManagerSys.GetInstance.GetTable<KillHeroBase>().FindRecord((uint)hero.id_hero);
                                // Separators go before every name except the first. For heroes A
                                // and B the English line ends "A, B" and the Chinese line uses a
                                // full-width comma. Both lines use the same table name.
                                if (i > 0)
                                {
                                    hint.Append("，");
                                    hintENG.Append(", ");
                                }
                                hint.Append(baseInfo.name);
                                hintENG.Append(baseInfo.name);
                            }
                        }
                        CardKillMain.today_more_then_5_players_game_start_count = stOp.objProtobuf.today_more_then_5_players_game_start_count;
                        CardKillMain.today_more_then_5_players_game_win_count = stOp.objProtobuf.today_more_then_5_players_game_win_count;
                        GlobalBehaviour.GetInstance.PlayTts(hint.ToString(), hintENG.ToString());
                        return true;
                    }
                default:
                    {
                        // Unknown parameter types are logged. The break reaches the shared return
                        // of false.
                        Debug.Log("没处理的:gsParamType=" + gsParamType);
                        break;
                    }
            }
            // Reached only through a break: an unhandled operation or an unknown parameter type.
            // Every other path returns inside its case.
            return false;
        }

        private static void setCardFlag(int id, string flag)
        {
        }

        /// <summary>
        /// Reads the target id from int0[0] and the emotion from str0[0], and writes both to the
        /// Unity log.
        /// </summary>
        private static void setEmotion(CkCommand set)
        {
            int target_id = set.int0[0];
            string emotion = set.str0[0];
            Debug.Log(target_id + "=target_id,setEmotion,emotion=" + emotion);
        }

        /// <summary>
        /// Handles log-event commands. int0[0] selects the event, and later entries of int0 and
        /// str0 carry its arguments. The room screen is fetched again here rather than passed in.
        /// </summary>
        private static void handleGameEvent(CkCommand arg)
        {
            CardKillRoom room = GlobalBehaviour.GetInstance.GetUILayer<CardKillRoom>();
            CardKillClientCmd.GameEventType type = (CardKillClientCmd.GameEventType)arg.int0[0];
            switch (type)
            {
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_JUDGE_RESULT:
                    {
                        // Only an exact 1 counts as success; any other value plays the failure
                        // sound.
                        bool success = arg.int0[2] == 1;
                        string reason = arg.str0[0];
                        if (success)
                        {
                            // A successful judgement plays its own sound for the two named reasons
                            // and a generic success sound for any other reason. A failure plays
                            // one sound whatever the reason.
                            if (reason == "indulgence")
                                AudioManager.GetInstance.PlayAudio("Sound/CardKill/indulgence", AudioManager.AudioType.twonormal);
                            else if (reason == "supply_shortage")
                                AudioManager.GetInstance.PlayAudio("Sound/CardKill/supply_shortage", AudioManager.AudioType.twonormal);
                            else
                                AudioManager.GetInstance.PlayAudio("Sound/CardKill/judgesucess", AudioManager.AudioType.twonormal);
                        }
                        else
                        {
                            AudioManager.GetInstance.PlayAudio("Sound/CardKill/judgelose", AudioManager.AudioType.twonormal);
                        }
                        break;
                    }
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_ADD_SKILL:
                    // int0[1] gives the player and str0[0] the skill; losing a skill below reads
                    // the same positions.
                    room.AddSkill(arg.int0[1], arg.str0[0]);
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_LOSE_SKILL:
                    room.LoseSkill(arg.int0[1], arg.str0[0]);
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_PREPARE_SKILL:
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_UPDATE_SKILL:
                    {
                        if(type == CardKillClientCmd.GameEventType.S_GAME_EVENT_PREPARE_SKILL)
                        {
                            Debug.Log("更新技能按钮,包括武将技能");
                        }
                        break;
                    }
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_PLAYER_REFORM:
                    // Looks up the player through the static FindPlayer using int0[1], then
                    // refreshes that player's reform state.
                    CardKillRoom.FindPlayer(arg.int0[1]).updateReformState();
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_PLAYER_DYING:
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_PLAYER_QUITDYING:
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_PLAY_EFFECT:
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_DETACH_SKILL:
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_ACQUIRE_SKILL:
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_HUASHEN:
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_CHANGE_GENDER:
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_CHANGE_HERO:
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_SKILL_INVOKED:
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_PAUSE:
                    break;
                case CardKillClientCmd.GameEventType.S_GAME_EVENT_REVEAL_PINDIAN:
                    break;
                default:
                    // Event types with no case are logged by name.
                    Debug.Log("没处理," + type);
                    break;
            }
        }

        /// <summary>
        /// Overwrites the caller's packet_description with reply, client source and room
        /// destination (0x142), then wraps the same object in a command packet and sends it.
        /// </summary>
        internal static void replyToServer(CkCommand arg)
        {
            arg.packet_description = (int)(PacketDescription.S_TYPE_REPLY | PacketDescription.S_SRC_CLIENT | PacketDescription.S_DEST_ROOM);
            NetClient.ClientSendCommand(new CardKillClientCmd.stCommand{ objProtobuf = arg });
        }

        /// <summary>
        /// Same as replyToServer, but stamps a request: 0x141, whose type bits read back as 1.
        /// </summary>
        internal static void requestServer(CkCommand arg)
        {
            arg.packet_description = (int)(PacketDescription.S_TYPE_REQUEST | PacketDescription.S_SRC_CLIENT | PacketDescription.S_DEST_ROOM);
            NetClient.ClientSendCommand(new CardKillClientCmd.stCommand { objProtobuf = arg });
        }

        /// <summary>
        /// Stamps a notification: 0x144, whose type bits read back as 4, matching the check the
        /// dispatcher applies to incoming commands.
        /// </summary>
        internal static void notifyServer(CkCommand arg)
        {
            arg.packet_description = (int)(PacketDescription.S_TYPE_NOTIFICATION | PacketDescription.S_SRC_CLIENT | PacketDescription.S_DEST_ROOM);
            NetClient.ClientSendCommand(new CardKillClientCmd.stCommand { objProtobuf = arg });
        }
    }
}
