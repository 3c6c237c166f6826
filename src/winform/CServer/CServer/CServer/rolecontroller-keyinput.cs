/*
 * Turns keyboard and joystick presses into character, target-list, chat and voice actions, many of
 * which announce their result through text-to-speech. KeyBoardEvent is the single entry point: it
 * picks one modifier branch (Shift, then Alt, then Ctrl, then no modifier) and runs at most one
 * action per call, because every key test is chained with else-if. The branches share state such
 * as curListLargeType, isPrivateChat, selEnemyPlayer, curListIndex and lastCancelSelctTime. Shift
 * and Alt actions stamp lastCancelSelctTime, and the plain Return and F-key clicks then ignore
 * input for 0.3 seconds.
 */
using UnityEngine;

public partial class RoleController : FightRole
{
		/// <summary>
		/// Reads the current input state and dispatches one shortcut. The modifiers are tested in a
		/// fixed order, so Shift+Ctrl is handled inside the Shift branch and Ctrl+Alt lands in the
		/// Alt branch. A key that appears in several branches, such as Tab, J or F1, does different
		/// things depending on which modifier was found first.
		/// </summary>
		private void KeyBoardEvent()
	{
		// Does nothing when no key or joystick button is down. It also does nothing while
		// GlobalBehaviour's inputInstance object is active in the hierarchy, so no shortcut below
		// fires during that time.
		if (((!KeyInput.anyKey) && (!JoystickInput.anyJoyDown)) || GlobalBehaviour.GetInstance.inputInstance.gameObject.activeInHierarchy) return;
				if (UnityEngine.Input.GetKey(KeyCode.LeftShift) || UnityEngine.Input.GetKey(KeyCode.RightShift))
		{
			// Shift+Ctrl covers single-press actions only: cycling left through targets, the ten
			// quick messages, and the F6/F7 list moves. Each call here passes true, where the
			// Shift-only branch passes false.
			if (UnityEngine.Input.GetKey(KeyCode.LeftControl) || UnityEngine.Input.GetKey(KeyCode.RightControl))
			{
				if (UnityEngine.Input.GetKeyDown(KeyCode.Tab))
				{
					// The same three-way choice of target list appears in every Tab, CapsLock, G
					// and H handler. The enemy-player list is used when the player chose it or is
					// in PVP. Otherwise the all-target index is used when that preference is on,
					// and the monster list is used when it is off.
					if (this.selEnemyPlayer || GlobalData.GetInstance.IsInPVP())
					{
						this.LeftInEnemyPlayerList(true);
					}
					else if (GamePrefs.IsAllTarget.IsOn)
					{
						// With all targets on, this uses the LeftMostIndex variant on
						// curListIndex, not the LeftCaculateIndex step used by plain Shift+Tab.
						this.LeftMostIndex(ref this.curListIndex);
					}
					else
					{
						this.LeftInMonsterList(true);
					}
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha1))
				{
					// Number keys 1 through 9 map to indices 0 through 8, and key 0 maps to index
					// 9.
					this.OnSpeakQuickMessage(0);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha2))
				{
					this.OnSpeakQuickMessage(1);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha3))
				{
					this.OnSpeakQuickMessage(2);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha4))
				{
					this.OnSpeakQuickMessage(3);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha5))
				{
					this.OnSpeakQuickMessage(4);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha6))
				{
					this.OnSpeakQuickMessage(5);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha7))
				{
					this.OnSpeakQuickMessage(6);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha8))
				{
					this.OnSpeakQuickMessage(7);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha9))
				{
					this.OnSpeakQuickMessage(8);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha0))
				{
					this.OnSpeakQuickMessage(9);
				}
				else if (UnityEngine.Input.GetKeyDown(KeyCode.F6))
				{
					// Any list type below 2 is first replaced by a chat list, 3 for private and 2
					// for public. For example, a value of 1 with isPrivateChat false becomes 2
					// before UpInList runs, while a value of 2 or 3 is left unchanged. The same
					// rule guards every Up, Down, Left and Right list move in this method.
					if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
					this.UpInList(true);
				}
				else if (UnityEngine.Input.GetKeyDown(KeyCode.F7))
				{
					if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
					this.DownInList(true);
				}
			}
			else
			{
				if (UnityEngine.Input.GetKeyDown(KeyCode.Tab))
				{
					// Shift+Tab cycles left and is handed to UIBase.PressHold as a coroutine with
					// its key, the cycling delegate and false. Ctrl+Shift+Tab, by contrast, steps
					// once.
					this.StartCoroutine(UIBase.PressHold(KeyCode.Tab, delegate
					{
						if (this.selEnemyPlayer || GlobalData.GetInstance.IsInPVP())
						{
							this.LeftInEnemyPlayerList(false);
						}
						else if (GamePrefs.IsAllTarget.IsOn)
						{
							this.LeftCaculateIndex(ref this.curListIndex);
						}
						else
						{
							this.LeftInMonsterList(false);
						}
					}, false));
				}
				else if (UnityEngine.Input.GetKeyDown(KeyCode.Space))
				{
					// Shift+Space looks for the nearest enemy player, while Alt+Space and plain
					// Space do different things.
					this.GetNearEnemyPlayer(true);
				}
				else if (KeyInput.GetKeyDown(KeyCode.C))
				{
					this.LeftInNpcList(true);
				}
				else if (KeyInput.GetKeyDown(KeyCode.V))
				{
					this.RightInNpcList(true);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Comma))
				{
					this.LeftInPlayerList(true);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Period))
				{
					this.RightInPlayerList(true);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha1))
				{
					// Shift plus a number key sends a quick message by the same index mapping that
					// Shift+Ctrl uses for OnSpeakQuickMessage.
					this.OnQuickSendMessage(0);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha2))
				{
					this.OnQuickSendMessage(1);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha3))
				{
					this.OnQuickSendMessage(2);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha4))
				{
					this.OnQuickSendMessage(3);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha5))
				{
					this.OnQuickSendMessage(4);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha6))
				{
					this.OnQuickSendMessage(5);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha7))
				{
					this.OnQuickSendMessage(6);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha8))
				{
					this.OnQuickSendMessage(7);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha9))
				{
					this.OnQuickSendMessage(8);
				}
				else if (KeyInput.GetKeyDown(KeyCode.Alpha0))
				{
					this.OnQuickSendMessage(9);
				}
				else if (UnityEngine.Input.GetKeyDown(KeyCode.F6))
				{
					if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
					this.UpInList(false);
				}
				else if (UnityEngine.Input.GetKeyDown(KeyCode.F7))
				{
					if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
					this.DownInList(false);
				}
				else if (UnityEngine.Input.GetKeyDown(KeyCode.Return))
				{
					// Stamping the time here makes a plain Return click within 0.3 seconds get
					// ignored (see the check before ExecuteCurListItemClick).
					this.lastCancelSelctTime = UnityEngine.Time.time;
					// Within the team list (large type 1, sub type 0), index 0 applies for
					// leadership. An index from 1 to Count hands leadership to the member at index
					// minus one, so index 2 gives it to teamMemberList[1]. Any other index does
					// nothing.
					if (this.curListLargeType == 1 && this.curListType[1] == 0)
					{
						if (this.curTeamMemberListIndex == 0)
						{
							TeamLayer.ApplyTeamLeader(false);
						}
						else if (0 < this.curTeamMemberListIndex && this.curTeamMemberListIndex <= GlobalData.GetInstance.teamMemberList.Count)
						{
							UserDetail.GiveTeamLeader(GlobalData.GetInstance.teamMemberList[this.curTeamMemberListIndex - 1], false);
						}
					}
					else if (this.curListLargeType == 2 && this.curListType[(int)this.curListLargeType] == 1 && this.curChat != null && this.curChat.names != this.name)
					{
						GlobalData.TeamMember teamMember = GlobalData.GetInstance.teamMemberList.Find((GlobalData.TeamMember t) => t.name == this.curChat.names);
						if (teamMember != null) UserDetail.GiveTeamLeader(teamMember, false);
					}
				}
				else if (UnityEngine.Input.GetKeyDown(KeyCode.F1))
				{
					// Shift+F1 through Shift+F5 each bind one chat channel and toggle recording.
					// If a recording is running on this key's channel it is stopped; if it is on
					// another channel it is cancelled, and no new one starts until the key is
					// pressed again.
					this.lastCancelSelctTime = UnityEngine.Time.time;
					if (this.isRecording)
					{
						if (this.CurChatType == ChatClientCmd.enumChatType.CHAT_TYPE_NINE)
						{
							this.StopRecordVoice();
						}
						else
						{
							this.CancelRecordVoice();
						}
					}
					else
					{
						// Nothing is recording, so recording starts on this key's channel.
						this.StartRecordVoice(ChatClientCmd.enumChatType.CHAT_TYPE_NINE);
					}
				}
				else if (UnityEngine.Input.GetKeyDown(KeyCode.F2))
				{
					this.lastCancelSelctTime = UnityEngine.Time.time;
					if (this.isRecording)
					{
						if (this.CurChatType == ChatClientCmd.enumChatType.CHAT_TYPE_TEAM)
						{
							this.StopRecordVoice();
						}
						else
						{
							this.CancelRecordVoice();
						}
					}
					else
					{
						this.StartRecordVoice(ChatClientCmd.enumChatType.CHAT_TYPE_TEAM);
					}
				}
				else if (UnityEngine.Input.GetKeyDown(KeyCode.F3))
				{
					this.lastCancelSelctTime = UnityEngine.Time.time;
					if (this.isRecording)
					{
						if (this.CurChatType == ChatClientCmd.enumChatType.CHAT_TYPE_UNION)
						{
							this.StopRecordVoice();
						}
						else
						{
							this.CancelRecordVoice();
						}
					}
					else
					{
						this.StartRecordVoice(ChatClientCmd.enumChatType.CHAT_TYPE_UNION);
					}
				}
				else if (UnityEngine.Input.GetKeyDown(KeyCode.F4))
				{
					this.lastCancelSelctTime = UnityEngine.Time.time;
					if (this.isRecording)
					{
						if (this.CurChatType == ChatClientCmd.enumChatType.CHAT_TYPE_WORLD)
						{
							this.StopRecordVoice();
						}
						else
						{
							this.CancelRecordVoice();
						}
					}
					else
					{
						this.StartRecordVoice(ChatClientCmd.enumChatType.CHAT_TYPE_WORLD);
					}
				}
				else if (UnityEngine.Input.GetKeyDown(KeyCode.F5))
				{
					this.lastCancelSelctTime = UnityEngine.Time.time;
					if (this.isRecording)
					{
						if (this.CurChatType == ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE)
						{
							this.StopRecordVoice();
						}
						else
						{
							this.CancelRecordVoice();
						}
					}
					else
					{
						// A private recording needs a selected name. Without one, Shift+F5 does
						// nothing, and targetname must be set before StartRecordVoice runs.
						if (this.curName != null)
						{
							this.targetname = curName.names;
							this.StartRecordVoice(ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE);
						}
					}
				}
			}
		}
		else if (UnityEngine.Input.GetKey(KeyCode.LeftAlt) || UnityEngine.Input.GetKey(KeyCode.RightAlt))
		{
			if (UnityEngine.Input.GetKeyDown(KeyCode.Space))
			{
				this.SelectLastAtkSelfTarget();
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.Return))
			{
				// Clears the target and stamps the time, so the same Return press is not also
				// taken as a plain list click within the 0.3 second window.
				this.CancelSelectTarget(true);
				this.lastCancelSelctTime = UnityEngine.Time.time;
			}
			else if (KeyInput.GetKeyDown(KeyCode.K))
			{
				this.SpeakSkillInfo(1);
			}
			else if (KeyInput.GetKeyDown(KeyCode.L))
			{
				this.SpeakSkillInfo(2);
			}
			else if (KeyInput.GetKeyDown(KeyCode.U))
			{
				this.SpeakSkillInfo(3);
			}
			else if (KeyInput.GetKeyDown(KeyCode.I))
			{
				this.SpeakSkillInfo(4);
			}
			else if (KeyInput.GetKeyDown(KeyCode.O))
			{
				this.SpeakSkillInfo(5);
			}
			else if (KeyInput.GetKeyDown(KeyCode.P))
			{
				this.SpeakQuickUse(1);
			}
			else if (KeyInput.GetKeyDown(KeyCode.LeftBracket))
			{
				this.SpeakQuickUse(2);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Semicolon))
			{
				this.SpeakQuickUse(3);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Quote))
			{
				this.SpeakQuickUse(4);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha7))
			{
				// Alt+7 shows the pet skill that plain 7 uses.
				this.ShowPetYuShouSkill();
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha8))
			{
				this.SpeakQuickUse(5);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha9))
			{
				this.SpeakQuickUse(6);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha0))
			{
				this.SpeakQuickUse(7);
			}
		}
		else if (UnityEngine.Input.GetKey(KeyCode.LeftControl) || UnityEngine.Input.GetKey(KeyCode.RightControl))
		{
			if (KeyInput.GetKeyDown(KeyCode.K))
			{
				// Ctrl+K upgrades skill 1 in a Moba match; anywhere else it switches skill mode,
				// as plain Backspace does.
				if (GlobalData.GetInstance.IsInMoba()) this.UpgradeSkill(1);
				else GlobalData.GetInstance.SwitchSkillMode();
			}
			else if (KeyInput.GetKeyDown(KeyCode.L))
			{
				this.UpgradeSkill(2);
			}
			else if (KeyInput.GetKeyDown(KeyCode.U))
			{
				this.UpgradeSkill(3);
			}
			else if (KeyInput.GetKeyDown(KeyCode.I))
			{
				this.UpgradeSkill(4);
			}
			else if (KeyInput.GetKeyDown(KeyCode.O))
			{
				this.UpgradeSkill(5);
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.Return))
			{
				this.ExecuteCurListItemClickThree();
			}
			else if (KeyInput.GetKeyDown(KeyCode.J))
			{
				this.SwitchPkMode();
			}
			else if (KeyInput.GetKeyDown(KeyCode.G))
			{
				// Ctrl+G toggles hang-up: it starts when no hang-up task exists and stops
				// otherwise.
				if (this.hangUpTask == null) this.StartHangUp();
				else this.StopHangUp(true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.B))
			{
				this.SpeakPosition(true);
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.Tab))
			{
				// Ctrl+Tab steps right once, mirroring the single left step of Ctrl+Shift+Tab.
				if (this.selEnemyPlayer || GlobalData.GetInstance.IsInPVP())
				{
					this.RightInEnemyPlayerList(true);
				}
				else if (GamePrefs.IsAllTarget.IsOn)
				{
					this.RightMostIndex(ref this.curListIndex);
				}
				else
				{
					this.RightInMonsterList(true);
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.T))
			{
				this.LeftInTaskList(true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Y))
			{
				this.RightInTaskList(true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.N))
			{
				this.LeftInTeamMemberList(true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.M))
			{
				this.RightInTeamMemberList(true);
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.Home))
			{
				// Ctrl with Home or End moves up or down, and Ctrl with PageUp/F6 or PageDown/F7
				// moves right or left. All of these pass true, unlike the held versions without a
				// modifier.
				if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
				this.UpInList(true);
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.End))
			{
				if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
				this.DownInList(true);
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.PageUp) || UnityEngine.Input.GetKeyDown(KeyCode.F6))
			{
				if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
				this.RightInList(true);
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.PageDown) || UnityEngine.Input.GetKeyDown(KeyCode.F7))
			{
				if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
				this.LeftInList(true);
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.F1))
			{
				// Ctrl+F1, F2 and F3 switch the microphone, team voice and gang voice. Shift or no
				// modifier on the same keys handles recording and chat input.
				this.SwitchVoiceMic();
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.F2))
			{
				this.SwitchTeamVoice();
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.F3))
			{
				this.SwitchGangVoice();
			}
		}
		else
		{
			if (UnityEngine.Input.GetKeyDown(KeyCode.Backspace))
			{
				GlobalData.GetInstance.SwitchSkillMode();
			}
			else if (KeyInput.GetKeyDown(KeyCode.CapsLock))
			{
				// CapsLock cycles left like Shift+Tab but passes true as PressHold's last
				// argument, as the team, player and NPC list keys below also do.
				this.StartCoroutine(UIBase.PressHold(KeyCode.CapsLock, delegate
				{
					if (this.selEnemyPlayer || GlobalData.GetInstance.IsInPVP())
					{
						this.LeftInEnemyPlayerList(false);
					}
					else if (GamePrefs.IsAllTarget.IsOn)
					{
						this.LeftCaculateIndex(ref this.curListIndex);
					}
					else
					{
						this.LeftInMonsterList(false);
					}
				}, true));
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.Space))
			{
				this.SpeakSkillTarget();
			}
			else if (KeyInput.GetKeyClick(KeyCode.Return))
			{
				// Ignores the click when a Shift or Alt shortcut stamped lastCancelSelctTime less
				// than 0.3 seconds ago. For example, with a stamp at 10.0, a click at 10.2 is
				// dropped and a click at 10.4 runs.
				if (lastCancelSelctTime + 0.3f < UnityEngine.Time.time)
				{
					this.ExecuteCurListItemClick();
				}
			}
			else if (KeyInput.GetKeyHoldStart(KeyCode.Return))
			{
				// A Return hold start runs the hold action without the 0.3 second check.
				this.ExecuteCurListItemHold();
			}
			else if (KeyInput.GetKeyDown(KeyCode.B))
			{
				this.SpeakPosition(false);
			}
			else if (KeyInput.GetKeyDown(KeyCode.J))
			{
				this.UseSkill(0, true, 0, true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.K))
			{
				this.UseSkill(1, true, 0, true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.L))
			{
				this.UseSkill(2, true, 0, true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.U))
			{
				this.UseSkill(3, true, 0, true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.I))
			{
				this.UseSkill(4, true, 0, true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.O))
			{
				this.UseSkill(5, true, 0, true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.P))
			{
				this.QuickUse(1);
			}
			else if (KeyInput.GetKeyDown(KeyCode.LeftBracket))
			{
				this.QuickUse(2);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Semicolon))
			{
				this.QuickUse(3);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Quote))
			{
				this.QuickUse(4);
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.Tab))
			{
				// Tab without a modifier cycles right through the same three-way list choice, the
				// mirror of Shift+Tab.
				this.StartCoroutine(UIBase.PressHold(KeyCode.Tab, delegate
				{
					if (this.selEnemyPlayer || GlobalData.GetInstance.IsInPVP())
					{
						this.RightInEnemyPlayerList(false);
					}
					else if (GamePrefs.IsAllTarget.IsOn)
					{
						this.RightCaculateIndex(ref this.curListIndex);
					}
					else
					{
						this.RightInMonsterList(false);
					}
				}, false));
			}
			else if (KeyInput.GetKeyDown(KeyCode.N))
			{
				this.StartCoroutine(UIBase.PressHold(KeyCode.N, delegate
				{
					this.LeftInTeamMemberList(false);
				}, true));
			}
			else if (KeyInput.GetKeyDown(KeyCode.M))
			{
				this.StartCoroutine(UIBase.PressHold(KeyCode.M, delegate
				{
					this.RightInTeamMemberList(false);
				}, true));
			}
			else if (KeyInput.GetKeyDown(KeyCode.Comma))
			{
				this.StartCoroutine(UIBase.PressHold(KeyCode.Comma, delegate
				{
					this.LeftInPlayerList(false);
				}, true));
			}
			else if (KeyInput.GetKeyDown(KeyCode.Period))
			{
				this.StartCoroutine(UIBase.PressHold(KeyCode.Period, delegate
				{
					this.RightInPlayerList(false);
				}, true));
			}
			else if (KeyInput.GetKeyDown(KeyCode.C))
			{
				this.StartCoroutine(UIBase.PressHold(KeyCode.C, delegate
				{
					this.LeftInNpcList(false);
				}, true));
			}
			else if (KeyInput.GetKeyDown(KeyCode.V))
			{
				this.StartCoroutine(UIBase.PressHold(KeyCode.V, delegate
				{
					this.RightInNpcList(false);
				}, true));
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.Home))
			{
				this.StartCoroutine(UIBase.PressHold(KeyCode.Home, delegate
				{
					// The chat-list fallback is applied inside the delegate, so it is checked
					// again each time PressHold invokes it.
					if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
					this.UpInList(false);
				}, false));
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.End))
			{
				this.StartCoroutine(UIBase.PressHold(KeyCode.End, delegate
				{
					if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
					this.DownInList(false);
				}, false));
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.PageUp))
			{
				this.StartCoroutine(UIBase.PressHold(KeyCode.PageUp, delegate
				{
					if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
					this.RightInList(false);
				}, false));
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.PageDown))
			{
				this.StartCoroutine(UIBase.PressHold(KeyCode.PageDown, delegate
				{
					if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
					this.LeftInList(false);
				}, false));
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.F6))
			{
				this.StartCoroutine(UIBase.PressHold(KeyCode.F6, delegate
				{
					if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
					this.RightInList(false);
				}, false));
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.F7))
			{
				this.StartCoroutine(UIBase.PressHold(KeyCode.F7, delegate
				{
					if (this.curListLargeType < 2) this.curListLargeType = (this.isPrivateChat ? (byte)3 : (byte)2);
					this.LeftInList(false);
				}, false));
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.Delete))
			{
				// Delete flips between public and private chat. It sets curListLargeType to match
				// (2 or 3), the same values the list keys use as their fallback, and announces the
				// new mode.
				if (this.isPrivateChat)
				{
					this.isPrivateChat = false;
					this.curListLargeType = 2;
					GlobalBehaviour.GetInstance.PlayTts("公聊", "Public chat", null);
				}
				else
				{
					this.isPrivateChat = true;
					this.curListLargeType = 3;
					GlobalBehaviour.GetInstance.PlayTts("私聊", "Private chat", null);
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.F))
			{
				this.OnDialogBtn();
			}
			else if (KeyInput.GetKeyDown(KeyCode.BackQuote))
			{
				// In PVP the target list stays on enemy players, so the toggle is refused with a
				// spoken message.
				if (GlobalData.GetInstance.IsInPVP())
				{
					GlobalBehaviour.GetInstance.PlayTts("当前场景不可切换目标列表", "The current scene can not switch target list", null);
				}
				else if (this.selEnemyPlayer)
				{
					this.selEnemyPlayer = false;
					// The announcement names the list that Tab will use once enemy selection is
					// off, which depends on the all-target preference.
					if (GamePrefs.IsAllTarget.IsOn) GlobalBehaviour.GetInstance.PlayTts("全部目标", "All target", null);
					else GlobalBehaviour.GetInstance.PlayTts("怪物目标", "Monster target", null);
				}
				else
				{
					this.selEnemyPlayer = true;
					GlobalBehaviour.GetInstance.PlayTts("敌对玩家目标", "Enemy player target", null);
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.T))
			{
				this.LeftInTaskList(false);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Y))
			{
				this.RightInTaskList(false);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Z))
			{
				// When the current horseId is 0 or 99, the default mount is requested, and the
				// method stops with a spoken notice if that default is 0. Any other current
				// horseId leaves the local value at 0. For example, with horseId 5 the request is
				// sent with 0.
				ushort horseId = 0;
				if (this.horseId == 0 || this.horseId == 99)
				{
					horseId = (ushort)GlobalData.GetInstance.DefaultHorseId;
					if (horseId == 0)
					{
						GlobalBehaviour.GetInstance.PlayTts("你目前没有坐骑", "You don't have a mount at the moment", null);
						return;
					}
				}
				this.ReqChangeHorse(RoleController.MoveStateEnum.Land, horseId, 0, true, true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.X))
			{
				this.SwitchFly();
			}
			else if (KeyInput.GetKeyDown(KeyCode.R))
			{
				// The first R press starts the KeyCodeR coroutine and speaks the name ahead. While
				// isKeyCodeR is set, R selects the current enemy player (0) or monster (1)
				// according to selectType.
				if (!this.isKeyCodeR)
				{
					this.StartCoroutine(this.KeyCodeR());
					this.PlayForwardName();
				}
				else if (this.selectType == RoleController.SelectType.Player)
				{
					this.SelectTarget(this.curEnemyPlayer, 0);
				}
				else if (this.selectType == RoleController.SelectType.Monster)
				{
					this.SelectTarget(this.curMonster, 1);
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha1))
			{
				// Number keys 1 to 5 speak team members 0 to 4.
				this.SpeakTeamMemberInfo(0, true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha2))
			{
				this.SpeakTeamMemberInfo(1, true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha3))
			{
				this.SpeakTeamMemberInfo(2, true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha4))
			{
				this.SpeakTeamMemberInfo(3, true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha5))
			{
				this.SpeakTeamMemberInfo(4, true);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha7))
			{
				this.PetUseYuShouSkill();
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha8))
			{
				this.QuickUse(5);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha9))
			{
				this.QuickUse(6);
			}
			else if (KeyInput.GetKeyDown(KeyCode.Alpha0))
			{
				this.QuickUse(7);
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.F9))
			{
				CGameTime.Instance.PlayGameHour();
			}
			else if (KeyInput.GetKeyClick(KeyCode.F1))
			{
				if (this.lastCancelSelctTime + 0.3f < UnityEngine.Time.time)
				{
					// A click opens text input for the channel, but only if at least 0.3 seconds
					// have passed since the last stamp, so a Shift+F-key recording toggle does not
					// also open it. Holding the same key instead starts voice recording on that
					// channel.
					this.ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_NINE, null, 0);
				}
			}
			else if (KeyInput.GetKeyHoldStart(KeyCode.F1))
			{
				this.StartRecordVoice(ChatClientCmd.enumChatType.CHAT_TYPE_NINE);
			}
			else if (KeyInput.GetKeyClick(KeyCode.F2))
			{
				if (this.lastCancelSelctTime + 0.3f < UnityEngine.Time.time)
				{
					this.ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_TEAM, null, 0);
				}
			}
			else if (KeyInput.GetKeyHoldStart(KeyCode.F2))
			{
				this.StartRecordVoice(ChatClientCmd.enumChatType.CHAT_TYPE_TEAM);
			}
			else if (KeyInput.GetKeyClick(KeyCode.F3))
			{
				if (this.lastCancelSelctTime + 0.3f < UnityEngine.Time.time)
				{
					this.ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_UNION, null, 0);
				}
			}
			else if (KeyInput.GetKeyHoldStart(KeyCode.F3))
			{
				this.StartRecordVoice(ChatClientCmd.enumChatType.CHAT_TYPE_UNION);
			}
			else if (KeyInput.GetKeyClick(KeyCode.F4))
			{
				if (this.lastCancelSelctTime + 0.3f < UnityEngine.Time.time)
				{
					this.ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_WORLD, null, 0);
				}
			}
			else if (KeyInput.GetKeyHoldStart(KeyCode.F4))
			{
				this.StartRecordVoice(ChatClientCmd.enumChatType.CHAT_TYPE_WORLD);
			}
			else if (KeyInput.GetKeyClick(KeyCode.F4))
			{
				this.ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_WORLD, null, 0);
			}
			else if (KeyInput.GetKeyHoldStart(KeyCode.F5))
			{
				// For F5 the hold start is tested before the click. Recording a private message
				// needs a selected name, while the click opens input with the selected name, or
				// with null when there is none.
				if (curName != null)
				{
					this.targetname = curName.names;
					this.StartRecordVoice(ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE);
				}
			}
			else if (KeyInput.GetKeyClick(KeyCode.F5))
			{
				if (this.lastCancelSelctTime + 0.3f < UnityEngine.Time.time)
				{
					this.ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE, this.curName == null ? null : curName.names, 0);
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.Slash))
			{
				this.CountEnermyNum();
			}
			else if (KeyInput.GetKeyDown(KeyCode.G))
			{
				if (GlobalData.GetInstance.IsInMoba())
				{
					// Inside a Moba match, G cycles left and H cycles right through the same list
					// choice as Tab. Outside a Moba match, these keys do nothing here.
					this.StartCoroutine(UIBase.PressHold(KeyCode.Tab, delegate
					{
						if (this.selEnemyPlayer || GlobalData.GetInstance.IsInPVP())
						{
							this.LeftInEnemyPlayerList(false);
						}
						else if (GamePrefs.IsAllTarget.IsOn)
						{
							this.LeftCaculateIndex(ref this.curListIndex);
						}
						else
						{
							this.LeftInMonsterList(false);
						}
					}, false));
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.H))
			{
				if (GlobalData.GetInstance.IsInMoba())
				{
					this.StartCoroutine(UIBase.PressHold(KeyCode.Tab, delegate
					{
						if (this.selEnemyPlayer || GlobalData.GetInstance.IsInPVP())
						{
							this.RightInEnemyPlayerList(false);
						}
						else if (GamePrefs.IsAllTarget.IsOn)
						{
							this.RightCaculateIndex(ref this.curListIndex);
						}
						else
						{
							this.RightInMonsterList(false);
						}
					}, false));
				}
			}
		}
	}
}
