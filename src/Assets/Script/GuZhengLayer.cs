/*
 * Runs a zither composer and player. Key presses and menu buttons append symbols to the score
 * string, and each note previews its sound as it is entered. The score can be saved to a slot,
 * broadcast to other players with a short message, or played back by a coroutine. Every edit is
 * ignored while playback is running. The field i is shared between playback and the key handler,
 * so comma and period can move the playback position while a tune is playing.
 */
using static ItemClientCmd;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuZhengLayer : UIBase
{
    /// <summary>
    /// The tune being edited. It uses only characters from letters, except that SetValue can load
    /// any saved text from the server.
    /// </summary>
    public string score = string.Empty;
    /// <summary>
    /// A symbol's index in this string is the input code used by OnInput and Play. Codes 0–20 are
    /// notes (sound file Sound/GuZheng/&lt;code&gt;). Codes 15–18 ('1'–'4') also set the speed when
    /// they come first. Code 21 '_' halves the wait and 22 'P' divides it by 16. Code 23 '0' is a
    /// rest and 24 'O' is a rest four times as long. Code 25 '+' raises the pitch of the next note,
    /// and 26 'I' joins the next note to this one.
    /// </summary>
    public const string letters = "ZXCVBASDFGQWERT123456_P0O+I";
    /// <summary>
    /// The save slot passed to SetValue. It is sent with the save command.
    /// </summary>
    byte value;
    /// <summary>
    /// Non-null only while Play is running. OnPlay uses it as a toggle, and the editing methods use
    /// it as a lock.
    /// </summary>
    Coroutine playTask;
    /// <summary>
    /// The playback cursor of Play. KeyBoardEvent moves it during playback to seek.
    /// </summary>
    int i;


    public GuZhengLayer()
    {
        order = 1;
    }

    protected override void Init()
    {
        // The first menu reads the whole score aloud, or usage help when the score is empty.
        // Clicking it starts or stops playback.
        var menu = CreateMenu();
        menu.onfocus = () =>
        {
            if (score.Length == 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("第一个字符为1到4表示播放速度，点击此焦点可播放，播放时逗号和句号键可快退快进", "When the first character is 1 to 4, it indicates the playing speed. Click this focus to play. During playing, commas and period keys can be used to quickly rewind and forward");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(score);
            }
        };
        menu.onclick = OnPlay;
        // Creates one button per symbol for codes 0–20. index copies the loop variable so that
        // each handler keeps its own code.
        for (byte i = 0; i < 21; i++)
        {
            var index = i;
            CreateMenuButton(letters[i].ToString(), letters[i].ToString()).onclick = () => { OnInput(index); };
        }
        CreateMenuButton("减半(-键)", "Halve (Minus Key)").onclick = () => { OnInput(21); };
        CreateMenuButton("4倍减半(P键，1/16)", "Halve * 4 (P Key, 1/16)").onclick = () => { OnInput(22); };
        CreateMenuButton("全减(I键，立即播放)", "Full reduction (I Key, Immediate)").onclick = () => { OnInput(26); };
        CreateMenuButton("空格(0键)", "Space (Alpha0 Key)").onclick = () => { OnInput(23); };
        CreateMenuButton("4倍空格(O键)", "Space * 4 (O Key)").onclick = () => { OnInput(24); };
        CreateMenuButton("升调(+键)", "Rise (Plus Key)").onclick = () => { OnInput(25); };
        CreateMenuButton("删除(Delete键)", "Delete (Delete Key)").onclick = OnDelete;
        CreateMenuButton("清空", "Clear").onclick = OnClear;
        CreateMenuButton("粘贴", "Paste").onclick = OnPaste;
        CreateMenuButton("保存（最多2000个符号）", "Save (up to 2000 symbols)").onclick = OnSave;
        CreateMenuButton("广播", "Broadcast").onclick = OnBroadcast;
        FocusCurMenu();
    }

    /// <summary>
    /// Only slots 1 and 2 load a stored tune from the current home info. Any other value keeps the
    /// current score but is still stored for saving.
    /// </summary>
    public void SetValue(byte value)
    {
        this.value = value;
        if (value == 1)
        {
            score = GlobalData.GetInstance.curHomeInfo.guZhengMusic1;
        }
        else if (value == 2)
        {
            score = GlobalData.GetInstance.curHomeInfo.guZhengMusic2;
        }
    }

    /// <summary>
    /// Sends a save command of type 4 with the slot and at most the first 2000 symbols.
    /// </summary>
    void SendSave()
    {
        var cmd = new stStrClientCmd();
        cmd.objProtobuf.type = 4;
        cmd.objProtobuf.int0.Add(value);
        cmd.objProtobuf.str0.Add(score.Length > 2000 ? score.Substring(0, 2000) : score);
        NetClient.ClientSendCommand(cmd);
    }

    /// <summary>
    /// Saves straight away when the score fits. Above 2000 symbols it asks for confirmation first,
    /// because the excess is cut off.
    /// </summary>
    void OnSave()
    {
        if (score.Length > 2000)
        {
            CreateMakeSure($"当前符号总数为{score.Length}，已超过2000，超过的部分将不会保存，你确定要继续保存吗", $"The current total number of symbols is {score.Length}, which has exceeded 2000. The exceeding part will not be saved. Are you sure to continue saving", SendSave);
        }
        else
        {
            SendSave();
        }
    }

    void OnBroadcast()
    {
        CreateMakeSure($"发送到广播频道可使所有在线玩家听到当前古筝弹奏内容（最多300个字符），同时可以自定义50字以内的祝福文字，广播需要50仙石，你确定要继续吗", $"Sending to the broad channel can make all online players hear the current zither playing (up to 300 symbols). At the same time, you can customize the blessing text within 50 words. It needs 50 Diamonds. Are you sure to continue", () =>
        {
            // After confirmation, a true result from SetCancelSafe aborts the broadcast before any
            // checks run.
            if (GlobalData.GetInstance.SetCancelSafe())
            {
                return;
            }

            if (score.Length < 2)
            {
                GlobalBehaviour.GetInstance.PlayTts("需要至少弹奏两个符号", "You need to play at least two symbols");
                return;
            }
            string[] tips = new string[] { "请输入50字以内的祝福文字", "取消发送", "Please enter the text of blessing within 50 letters.", "Input canceled" };
            Action<string> call = (text) =>
            {
                if (text.Length < 2)
                {
                    GlobalBehaviour.GetInstance.PlayTts("需要至少输入两个字符", "You need to enter at least two letters");
                    return;
                }

                // The message is accepted only if the filter returns it unchanged. Any replacement
                // by the filter counts as a sensitive word.
                if (text != CTableManagerSys.FilterInfo(text))
                {
                    GlobalBehaviour.GetInstance.PlayTts("不可使用敏感词", " Do not use sensitive words");
                    return;
                }

                // The balance is checked locally before sending. The command carries the first 300
                // symbols and the message as two strings, with type 10.
                if (GlobalData.GetInstance.XianShi < 50)
                {
                    GlobalBehaviour.GetInstance.PlayTts("仙石不足", "Insufficient Diamonds");
                    return;
                }
                var cmd = new stStrClientCmd();
                cmd.objProtobuf.type = 10;
                cmd.objProtobuf.str0.Add(score.Length > 300 ? score.Substring(0, 300) : score);
                cmd.objProtobuf.str0.Add(text);
                NetClient.ClientSendCommand(cmd);
            };
            GlobalBehaviour.GetInstance.ShowInput(tips, call);
        });
    }

    /// <summary>
    /// Appends the symbol for a code. Only note codes (below 21) play a preview. A preceding "+"
    /// plays the note at pitch 1.059463, and "++" plays it at 1.122462, which is the square of the
    /// first factor. Codes outside letters are ignored.
    /// </summary>
    void OnInput(byte index)
    {
        if (playTask != null)
        {
            return;
        }
        if (index < letters.Length)
        {
            score += letters[index];
            if (index < 21)
            {
                if (score.Length > 1 && score[score.Length - 2] == '+')
                {
                    if (score.Length > 2 && score[score.Length - 3] == '+')
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/GuZheng/" + index, AudioManager.AudioType.twonormal, null, 0, null, audio =>
                        {
                            audio.pitch = 1.122462f;
                        });
                    }
                    else
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/GuZheng/" + index, AudioManager.AudioType.twonormal, null, 0, null, audio =>
                        {
                            audio.pitch = 1.059463f;
                        });
                    }
                }
                else
                {
                    AudioManager.GetInstance.PlayAudio("Sound/GuZheng/" + index);
                }
            }
        }
    }

    /// <summary>
    /// Appends only the clipboard characters that appear in letters. For example, "Z, X!" adds
    /// "ZX".
    /// </summary>
    void OnPaste()
    {
        if (playTask != null)
        {
            return;
        }
        var text = PlatformAdaptManage.GetInstance.getTextFromClipboard();
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (letters.IndexOf(c) >= 0)
            {
                score += c;
            }
        }
    }

    void OnClear()
    {
        if (playTask != null)
        {
            return;
        }
        score = string.Empty;
    }

    /// <summary>
    /// Removes the last symbol and plays the back sound. On an empty score it plays the edge sound
    /// instead.
    /// </summary>
    void OnDelete()
    {
        if (playTask != null)
        {
            return;
        }
        if (score.Length > 0)
        {
            score = score.Substring(0, score.Length - 1);
            AudioManager.GetInstance.PlayAudio("Sound/System/back");
        }
        else
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
    }

    /// <summary>
    /// Starts playback, or stops it if it is already running. Clearing playTask here releases the
    /// editing lock at once.
    /// </summary>
    void OnPlay()
    {
        if (playTask == null)
        {
            playTask = StartCoroutine(Play());
        }
        else
        {
            StopCoroutine(playTask);
            playTask = null;
        }
    }

    /// <summary>
    /// Walks the score symbol by symbol, plays notes with the same "+" pitch rule as OnInput, then
    /// waits before the next symbol. Playback ends with playTask cleared, so editing resumes.
    /// </summary>
    public IEnumerator Play()
    {
        int speed = 1;
        byte normal = 0;
        for (i = 0; i < score.Length; i++)
        {
            int j = letters.IndexOf(score[i]);
            // Unknown characters and "+" take no time. "+" only affects the note after it.
            if (j < 0 || score[i] == '+')
            {
                continue;
            }
            // A first symbol of '1'–'4' sets speed to 1–4 and takes no time. Elsewhere these
            // characters are ordinary notes.
            if (i == 0 && j >= 15 && j <= 18)
            {
                speed = j - 14;
                continue;
            }
            else
            {
                if (j < 21)
                {
                    if (i > 0 && score[i - 1] == '+')
                    {
                        if (i > 1 && score[i - 2] == '+')
                        {
                            AudioManager.GetInstance.PlayAudio("Sound/GuZheng/" + j, AudioManager.AudioType.twonormal, null, 0, null, audio =>
                            {
                                audio.pitch = 1.122462f;
                            });
                        }
                        else
                        {
                            AudioManager.GetInstance.PlayAudio("Sound/GuZheng/" + j, AudioManager.AudioType.twonormal, null, 0, null, audio =>
                            {
                                audio.pitch = 1.059463f;
                            });
                        }
                    }
                    else
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/GuZheng/" + j);
                    }
                }
            }
            // The base wait per symbol: speed 1 gives 0.5 s, 2 gives 0.375 s, 3 gives 0.25 s and 4
            // gives 0.125 s. 'O' multiplies it by four, so at speed 1 it lasts 2 s.
            var wait = 5 / 8f - speed / 8f;
            if (score[i] == 'O')
            {
                wait *= 4;
            }
            // Consumes the modifiers that follow this symbol. For example, "Z__" at speed 1 waits
            // 0.125 s, and "ZP" waits 0.5/16 s.
            while (i + 1 < score.Length)
            {
                if (score[i + 1] == '_')
                {
                    wait /= 2;
                    i++;
                }
                else if (score[i + 1] == 'P')
                {
                    wait /= 16;
                    i++;
                }
                else if (score[i + 1] == 'I')
                {
                    // Each 'I' sets the wait to zero so the next note starts together with this
                    // one. normal counts these joins since the last real wait. Once four have been
                    // used, the next 'I' is consumed without effect, so at most five notes start
                    // at the same moment.
                    i++;
                    if (normal < 4)
                    {
                        normal += 1;
                        wait = 0;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            // Only a real pause resets the join counter. Zero waits go straight on to the next
            // symbol.
            if (wait > 0)
            {
                normal = 0;
                yield return new WaitForSeconds(wait);
            }
        }
        playTask = null;
    }

    /// <summary>
    /// Maps the keyboard to the same codes as the buttons. Nothing is handled while either Ctrl key
    /// is held.
    /// </summary>
    protected override void KeyBoardEvent()
    {
        base.KeyBoardEvent();
        if (!KeyInput.anyKey && !JoystickInput.anyJoyDown)
        {
            return;
        }
        if (!Input.GetKey(KeyCode.RightControl) && !Input.GetKey(KeyCode.LeftControl))
        {
            if (KeyInput.GetKeyDown(KeyCode.Z))
            {
                OnInput(0);
            }
            else if (KeyInput.GetKeyDown(KeyCode.X))
            {
                OnInput(1);
            }
            else if (KeyInput.GetKeyDown(KeyCode.C))
            {
                OnInput(2);
            }
            else if (KeyInput.GetKeyDown(KeyCode.V))
            {
                OnInput(3);
            }
            else if (KeyInput.GetKeyDown(KeyCode.B))
            {
                OnInput(4);
            }
            else if (KeyInput.GetKeyDown(KeyCode.A))
            {
                OnInput(5);
            }
            else if (KeyInput.GetKeyDown(KeyCode.S))
            {
                OnInput(6);
            }
            else if (KeyInput.GetKeyDown(KeyCode.D))
            {
                OnInput(7);
            }
            else if (KeyInput.GetKeyDown(KeyCode.F))
            {
                OnInput(8);
            }
            else if (KeyInput.GetKeyDown(KeyCode.G))
            {
                OnInput(9);
            }
            else if (KeyInput.GetKeyDown(KeyCode.Q))
            {
                OnInput(10);
            }
            else if (KeyInput.GetKeyDown(KeyCode.W))
            {
                OnInput(11);
            }
            else if (KeyInput.GetKeyDown(KeyCode.E))
            {
                OnInput(12);
            }
            else if (KeyInput.GetKeyDown(KeyCode.R))
            {
                OnInput(13);
            }
            else if (KeyInput.GetKeyDown(KeyCode.T))
            {
                OnInput(14);
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha1))
            {
                OnInput(15);
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha2))
            {
                OnInput(16);
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha3))
            {
                OnInput(17);
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha4))
            {
                OnInput(18);
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha5))
            {
                OnInput(19);
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha6))
            {
                OnInput(20);
            }
            else if (KeyInput.GetKeyDown(KeyCode.Minus))
            {
                OnInput(21);
            }
            else if (KeyInput.GetKeyDown(KeyCode.P))
            {
                OnInput(22);
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha0))
            {
                OnInput(23);
            }
            else if (KeyInput.GetKeyDown(KeyCode.O))
            {
                OnInput(24);
            }
            else if (KeyInput.GetKeyDown(KeyCode.Plus))
            {
                OnInput(25);
            }
            else if (KeyInput.GetKeyDown(KeyCode.I))
            {
                OnInput(26);
            }
            else if (Input.GetKeyDown(KeyCode.Delete))
            {
                OnDelete();
            }
            else if (KeyInput.GetKeyDown(KeyCode.Comma))
            {
                // During playback, comma jumps the shared cursor back 10 symbols, stopping at 0.
                // Period jumps it forward 10, stopping at the last symbol. Play picks up the new
                // position on its next step.
                i -= 10;
                if (i < 0)
                {
                    i = 0;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Period))
            {
                i += 10;
                if (i >= score.Length)
                {
                    i = score.Length - 1;
                }
            }
        }
    }
}
