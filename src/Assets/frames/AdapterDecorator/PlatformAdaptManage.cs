/*
 * Implements the shared base for platform services. It covers text-to-speech playback with a
 * settings menu, clipboard copying with an hourly limit, a HandleText pass that rewrites strings
 * using whole-text and partial replacement rules, and abstract or empty virtual hooks that
 * subclasses fill in. GetInstance hands out one lazily created WindowPlatformAdaptManage.
 * PlayTextSound records spoken text in CurTTsSoundContent; the copy commands later read it, pass
 * CheckAndAddCopyTimes and hand it to CopyToClipboard. The TTS menu keeps the selected option and
 * channel in private fields, and the Left/Right/Up/Down handlers step through them, announcing
 * each change by speech.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class PlatformAdaptManage
{
	/// <summary>
	/// Stays null until the first GetInstance access.
	/// </summary>
	private static PlatformAdaptManage Instance = null;
	public static PlatformAdaptManage GetInstance
	{
		get
		{
            // The first access creates a WindowPlatformAdaptManage, and later calls return that
            // same object.
            if (Instance == null)
            {
                Instance = new WindowPlatformAdaptManage();
            }
			return Instance;
		}
	}

	/// <summary>
	/// Whole-text rules keyed by the raw pattern. HandleText uses the key for exact lookups, and
	/// looks for '{' in it before trying the regex in AllReplace.KeyReplaced.
	/// </summary>
	public Dictionary<string, AllReplace> textAllReplaceDict = new Dictionary<string, AllReplace>();
	/// <summary>
	/// Partial rules, applied one after another in the dictionary's enumeration order.
	/// </summary>
	public Dictionary<string, PartReplace> textPartReplaceDict = new Dictionary<string, PartReplace>();
	public string OriginalText = string.Empty;

	/// <summary>
	/// ETT_INVALID_COUNT is the number of real channels and bounds the loop in StopTextSoundPlay;
	/// the channel menu only steps between ETT_COMMON and ETT_CHAT.
	/// </summary>
	public enum E_TTS_TYPE
	{
		ETT_COMMON,
		ETT_CHAT,
		ETT_INVALID_COUNT,
	}
	public class AllReplace
	{
		public string KeyReplaced;
		public string Value;

		public AllReplace(string key, string value)
		{
			// First backslash-escapes . + * ? ^ $ [ ( ) | and backslash, leaving braces alone,
			// then turns each {...} placeholder into .* so it matches any run of text. For
			// example, key "{a} joined {b}" becomes ".* joined .*".
			KeyReplaced = Regex.Replace(Regex.Replace(key, @"[\.\+\*\?\^\$\[\(\)\|\\]", @"\$&"), @"\{.*?\}", @".*", RegexOptions.IgnoreCase);
			Value = value;
		}
	}
	public class PartReplace
	{
		public string KeyReplaced;
		public string Value;

		public PartReplace(string key, string value)
		{
			// The key must be non-empty, since its first and last characters are read. A regex is
			// built only when the key starts or ends with an ASCII letter; the lookarounds stop it
			// matching inside a longer word, so "cat" is not replaced within "concat". Otherwise
			// KeyReplaced stays null and HandleText uses a plain string replace.
			if (IsLetter(key[0]) || IsLetter(key[key.Length - 1]))
			{
				KeyReplaced = "(?<![a-zA-Z])" + Regex.Replace(key, @"[\.\+\*\?\^\$\[\(\)\|\\]", @"\$&") + "(?![a-zA-Z])";
			}
			Value = value;
		}

		/// <summary>
		/// Counts only ASCII A-Z and a-z, so Chinese characters and digits are not letters here.
		/// </summary>
		private bool IsLetter(Char c)
		{
			int i = c;
			if ((i >= 'A' && i <= 'Z') || (i >= 'a' && i <= 'z'))
			{
				return true;
			}
			return false;
		}
	}
	protected PlatformAdaptManage()
	{

	}

	#region 平台标识
	/// <summary>
	/// android windows ios
	/// </summary>
	/// <returns></returns>
	abstract public string PlatformIdentity();
	#endregion

	#region TTS语音播报方式
	abstract public bool SetPlaySpeed(int nSpeed, E_TTS_TYPE eType);

	abstract public bool SetPlayVolume(int nVolume, E_TTS_TYPE eType);
	abstract public bool SetPlayPitch(int nPitch, E_TTS_TYPE eType);
	abstract internal int GetPlaySpeed(E_TTS_TYPE eType);
	abstract internal int GetPlayVolume(E_TTS_TYPE eType);
	abstract internal int GetPlayPitch(E_TTS_TYPE eType);
	abstract internal List<string> GetAllToken(E_TTS_TYPE eType);
	abstract internal string GetCurToken(E_TTS_TYPE eType);
	abstract internal bool SetToken(E_TTS_TYPE eType, string strToken);

	/// <summary>
	/// Last text spoken with copy set. The copy commands read it, and because it is static all
	/// instances share it.
	/// </summary>
	protected static string CurTTsSoundContent;
	private E_TTS_TYPE curSetTtsType;
	/// <summary>
	/// Setting announces the newly chosen channel before storing it; both announcements are spoken
	/// on the common channel.
	/// </summary>
	private E_TTS_TYPE CurSetTtsType
	{
		set
		{
			switch (value)
			{
				case E_TTS_TYPE.ETT_COMMON:
					PlayTextSound("通用消息频道TTS设置", "通用消息頻道TTS設置", "General message channel TTS settings", E_TTS_TYPE.ETT_COMMON);
					break;
				case E_TTS_TYPE.ETT_CHAT:
					PlayTextSound("聊天消息频道TTS设置", "聊天消息頻道TTS設置", "Chat message channel TTS settings", E_TTS_TYPE.ETT_COMMON);
					break;
			}
			curSetTtsType = value;
		}
	}
	//0音量 1音调 2语速 3音库 4频道
	private byte curSetTtsOption;
	/// <summary>
	/// Setting speaks the option's name, then stores it; values outside 0-4 are stored silently.
	/// </summary>
	private byte CurSetTtsOption
	{
		set
		{
			switch (value)
			{
				case 0:
					PlayTextSound("音量调节", "音量調節", "TTS Volume control");
					break;
				case 1:
					PlayTextSound("音调调节", "音調調節", "TTS Pitch control");
					break;
				case 2:
					PlayTextSound("语速调节", "語速調節", "TTS Speed control");
					break;
				case 3:
					PlayTextSound("音库选择", "音庫選擇", "TTS library selection");
					break;
				case 4:
					PlayTextSound("频道选择", "頻道選擇", "TTS channel selection");
					break;
			}
			curSetTtsOption = value;

		}
	}
	private List<string> voiceLibrary;
	/// <summary>
	/// One token list, fetched from the common channel, serves both channels; it is fetched again
	/// while null or empty.
	/// </summary>
	private List<string> VoiceLibrary
	{
		get
		{
			if (voiceLibrary == null || voiceLibrary.Count==0)
			{
				voiceLibrary = GetAllToken(E_TTS_TYPE.ETT_COMMON);
			}
			return voiceLibrary;
		}
	}
	/// <summary>
	/// Get returns the index of the current channel's token within VoiceLibrary, or 0 when it is
	/// not listed. Set applies the token at that index to the current channel and speaks its name
	/// on success, or a failure message otherwise.
	/// </summary>
	private byte CurSetLibrary
	{
		get
		{
			string curLibrary = GetCurToken(curSetTtsType);
			for (byte i = 0; i < VoiceLibrary.Count; i++)
			{
				if (VoiceLibrary[i] == curLibrary)
				{
					return i;
				}
			}
			return 0;
		}
		set
		{
			if (SetToken(curSetTtsType, VoiceLibrary[value]))
			{
				PlayTextSound(VoiceLibrary[value], curSetTtsType);
			}
			else
			{
				PlayTextSound("设置语音库失败", "設置語音庫失敗", "Failed to set up TTS library", curSetTtsType);
			}
		}
	}

	/// <summary>
	/// Moves the cursor one option toward volume. At option 0 it re-announces volume and plays the
	/// edge sound instead of wrapping.
	/// </summary>
	public void TtsSetMenuLeft()
	{
		if (curSetTtsOption == 0)
		{
			CurSetTtsOption = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal, null, 0, null);
		}
		else
        {
			CurSetTtsOption = ((byte)(curSetTtsOption - 1));
		}

	}
	/// <summary>
	/// Mirror of TtsSetMenuLeft toward option 4, stopping there with the edge sound.
	/// </summary>
	public void TtsSetMenuRight()
	{
		if (curSetTtsOption == 4)
		{
			CurSetTtsOption = 4;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal, null, 0, null);
        }
		else
        {
			CurSetTtsOption = ((byte)(curSetTtsOption + 1));
		}

	}
	/// <summary>
	/// Raises the selected setting for the current channel: it reads the value, clamps it, writes
	/// it back and speaks the result. Volume moves in steps of 10, pitch and speed in steps of 1;
	/// for example, volume 95 becomes 105 and is clamped to 100.
	/// </summary>
	public void TtsSetMenuUp()
	{
		switch (curSetTtsOption)
		{
			case 0:
				int nVolume = GetPlayVolume(curSetTtsType);
				nVolume += 10;
				if (nVolume > MAX_SOUND_VOLUME)
				{
					nVolume = MAX_SOUND_VOLUME;
				}
                SetPlayVolume(nVolume, curSetTtsType);
				PlayTextSound(string.Format("音量{0}", nVolume.ToString()), curSetTtsType);
				break;
			case 1:
				int nPitch = GetPlayPitch(curSetTtsType);
				nPitch += 1;
				if (nPitch > MAX_SOUND_PITCH)
				{
					nPitch = MAX_SOUND_PITCH;
				}
                SetPlayPitch(nPitch, curSetTtsType);
                PlayTextSound(string.Format("音调{0}", nPitch.ToString()), curSetTtsType);
				break;
			case 2:
				int nPlaySpeed = GetPlaySpeed(curSetTtsType);
				nPlaySpeed += 1;
				if (nPlaySpeed > MAX_SOUND_SPEED_SHOW)
				{
					nPlaySpeed = MAX_SOUND_SPEED_SHOW;
				}
                SetPlaySpeed(nPlaySpeed, curSetTtsType);
				PlayTextSound(string.Format("语速{0}", nPlaySpeed.ToString()), curSetTtsType);
				break;
			// Up moves to the previous library entry; at index 0 it speaks the first entry and
			// plays the edge sound.
			case 3:
				byte nCurSetLibrary = CurSetLibrary;
				if (nCurSetLibrary == 0)
				{
					PlayTextSound(VoiceLibrary[0], curSetTtsType);
                    AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal, null, 0, null);
                }
				else
				{
					CurSetLibrary = (byte)(nCurSetLibrary - 1);
				}
				break;
			// Up moves to the lower channel. At ETT_COMMON, re-setting it only repeats the
			// announcement before the edge sound.
			case 4:
				if (curSetTtsType == E_TTS_TYPE.ETT_COMMON)
				{
                    CurSetTtsType = E_TTS_TYPE.ETT_COMMON;
                    AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal, null, 0, null);
                }
				else
                {
					CurSetTtsType = (E_TTS_TYPE)(curSetTtsType - 1);
				}
				break;
		}

	}
	/// <summary>
	/// Lowers the selected setting, clamping volume and speed at 0 and pitch at -10.
	/// </summary>
	public void TtsSetMenuDown()
	{
		switch (curSetTtsOption)
		{
			case 0:
				int nVolume = GetPlayVolume(curSetTtsType);
				nVolume -= 10;
				if (nVolume < 0)
				{
					nVolume = 0;
				}
                SetPlayVolume(nVolume, curSetTtsType);
                PlayTextSound(string.Format("音量{0}", nVolume.ToString()), curSetTtsType);
				break;
			case 1:
				int nPitch = GetPlayPitch(curSetTtsType);
				nPitch -= 1;
				if (nPitch < -10)
				{
					nPitch = -10;
				}
                SetPlayPitch(nPitch, curSetTtsType);
                PlayTextSound(string.Format("音调{0}", nPitch.ToString()), curSetTtsType);
				break;
			case 2:
				int nPlaySpeed = GetPlaySpeed(curSetTtsType);
				nPlaySpeed -= 1;
				if (nPlaySpeed < 0)
				{
					nPlaySpeed = 0;
				}
				SetPlaySpeed(nPlaySpeed, curSetTtsType);
				PlayTextSound(string.Format("语速{0}", nPlaySpeed.ToString()), curSetTtsType);
				break;
			// Down moves to the next library entry and stops with the edge sound at the last one.
			case 3:
				byte nCurSetLibrary = CurSetLibrary;
				if (nCurSetLibrary == (byte)(VoiceLibrary.Count - 1))
				{
					PlayTextSound(VoiceLibrary[VoiceLibrary.Count-1], curSetTtsType);
                    AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal, null, 0, null);
                }
				else
				{
					CurSetLibrary = (byte)(nCurSetLibrary + 1);
				}
				break;
			// At ETT_CHAT it returns right after the edge sound; otherwise it steps to the next
			// channel.
			case 4:
				if (curSetTtsType == E_TTS_TYPE.ETT_CHAT)
				{
                    CurSetTtsType = E_TTS_TYPE.ETT_CHAT;
                    AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal, null, 0, null);
                    return;
				}
				else
                {
					CurSetTtsType = (E_TTS_TYPE)(curSetTtsType + 1);
				}
				break;
		}
	}

	/// <summary>
	/// Upper bounds used by TtsSetMenuUp; TtsSetMenuDown writes its lower bounds as literals equal
	/// to the MIN values.
	/// </summary>
	internal const short MAX_SOUND_SPEED_SHOW = 100;
	internal const short MIN_SOUND_SPEED_SHOW = 0;
	internal const short MAX_SOUND_VOLUME = 100;
	internal const short MAX_SOUND_PITCH = 10;
	internal const short MIN_SOUND_PITCH = -10;


    /// <summary>
    /// 根据输入法语言播报中文或英文
    /// </summary>
    public void PlayTextSound(string cn, string tr, string en, E_TTS_TYPE eType = E_TTS_TYPE.ETT_COMMON, bool copy = true)
    {
        // English wins when both flags are set; Simplified Chinese is the fallback.
        if (GlobalBehaviour.GetInstance.UseEnglish) {
            PlayTextSound(en, eType, copy);
        } else if (GlobalBehaviour.GetInstance.UseTraditional)
        {
            PlayTextSound(tr, eType, copy);
        }
        else
        {
            PlayTextSound(cn, eType, copy);
        }
    }

    /// <summary>
    /// The base version only records the text for the copy commands. With copy false the earlier
    /// content stays, so a spoken "Copied" does not replace what is being copied.
    /// </summary>
    virtual public void PlayTextSound(string strPlayText, E_TTS_TYPE eType= E_TTS_TYPE.ETT_COMMON, bool copy = true)
	{
		if (copy) {
			CurTTsSoundContent = strPlayText;
		}
	}
	virtual public void PlayQuqueTextSound(string strPlayText, E_TTS_TYPE eType = E_TTS_TYPE.ETT_COMMON, bool copy = true)
	{
        if (copy) {
            CurTTsSoundContent = strPlayText;
        }
	}
	#endregion

	#region 复制到粘贴板
	abstract public void AddQqQun(Channel cha);
	abstract internal string getTextFromClipboard();

	/// <summary>
	/// The base version keeps the content in strClipboard, which CopyAllClipboard appends to.
	/// </summary>
	virtual public void CopyToClipboard(string strContent)
	{
		strClipboard = strContent;
	}

	/// <summary>
	/// Allows at most 120 copies per clock hour of server time, returning whether this copy may
	/// proceed and counting it if so. Without a RoleController instance there is no limit. The
	/// count and last copy time are kept in fields and, DES-encrypted, in PlayerPrefs as
	/// "count-seconds"; the larger of each pair is used, so clearing the stored value does not
	/// reset the count within a session.
	/// </summary>
	protected bool CheckAndAddCopyTimes()
	{
		if(RoleController.GetInstance == null)
		{
			return true;
		}

		string cptms = PlayerPrefs.GetString("cptms", GamePrefs.StringEncryption.EncryptDES("0-0", "KEY_HERE"));
		cptms = GamePrefs.StringEncryption.DecryptDES(cptms, "KEY_HERE");
		string[] arrCpTms = cptms.Split('-');
		// A stored value that does not split into two numbers blocks copying.
		if(arrCpTms.Length != 2)
		{
			return false;
		}
		ushort copyTimes;
		if(!ushort.TryParse(arrCpTms[0], out copyTimes))
		{
			return false;
		}
		uint lastTime;
		if(!uint.TryParse(arrCpTms[1], out lastTime))
		{
			return false;
		}
		if(copyTimes < cpytms_copyTimes)
		{
			copyTimes = cpytms_copyTimes;
		}
		if(lastTime < cpytms_lastTime)
		{
			lastTime = cpytms_lastTime;
		}
		DateTime lastDt = CGameTime.GetDateTimeBySecond(lastTime);
		DateTime curDt = CGameTime.Instance.GetServerDateTime();
		// The count restarts when the last copy fell in a different date or hour; for example, 120
		// copies at 10:59 still allow a copy at 11:00.
		if(lastDt.Date != curDt.Date || lastDt.Hour != curDt.Hour)
		{
			copyTimes = 0;
		}
		// Once 120 copies are counted in the hour, further copies are refused with a spoken
		// warning and nothing is saved.
		if(copyTimes >= 120)
		{
			GlobalBehaviour.GetInstance.PlayTts("复制太频繁", "Copying too frequently");
			return false;
		}
		copyTimes++;
		cpytms_copyTimes = copyTimes;
		cpytms_lastTime = CGameTime.Instance.GetTimestamp();
		cptms = GamePrefs.StringEncryption.EncryptDES(cpytms_copyTimes + "-" + cpytms_lastTime, "KEY_HERE");
		PlayerPrefs.SetString("cptms", cptms);
		return true;
	}

	private string strClipboard = "";
	private uint cpytms_lastTime = 0;
	private ushort cpytms_copyTimes = 0;
	/// <summary>
	/// Copies OriginalText after the limit check, then clears the chat link stored by
	/// CopyLinkDataToClipboard.
	/// </summary>
	public void CopyOriginalTextToClipboard()
	{
		if(!CheckAndAddCopyTimes())
		{
			return;
		}
		PlayTextSound("复制源", "複製源", "Copyed original text", copy: false);
		CopyToClipboard(OriginalText);
		if (RoleController.GetInstance != null)
		{
			RoleController.GetInstance.ChatLinkStr = null;
		}
	}
	/// <summary>
	/// Appends OriginalText on a new line after the earlier clipboard content, with the same limit
	/// check and link clearing.
	/// </summary>
	public void AddOriginalTextToClipboard()
	{
		if(!CheckAndAddCopyTimes())
		{
			return;
		}
		PlayTextSound("追加复制源", "追加複製源", "Add Copyed original text", copy: false);
		CopyAllClipboard(OriginalText);
		if (RoleController.GetInstance != null)
		{
			RoleController.GetInstance.ChatLinkStr = null;
		}
	}
	/// <summary>
	/// Rewrites text in place. Text longer than 256 characters, or with the replacement option off,
	/// is left unchanged. An exact key match replaces the whole text and ends there. Otherwise, the
	/// first template rule matching the entire text is applied, then every partial rule runs on the
	/// result.
	/// </summary>
	public void HandleText(ref string text)
	{
		if (text.Length > 256)
		{
			return;
		}
		if (!GamePrefs.IsTextReplacement.IsOn)
		{
			return;
		}
		if (textAllReplaceDict.ContainsKey(text))
		{
			text = textAllReplaceDict[text].Value;

		}
		else
		{
			if (textAllReplaceDict.Count > 0)
			{
				foreach (var pair in textAllReplaceDict)
				{
					// The first match must equal the whole text. Keys without '{' only take effect
					// through the exact lookup.
					if (pair.Key.IndexOf('{') >= 0 && Regex.Match(text, pair.Value.KeyReplaced, RegexOptions.IgnoreCase | RegexOptions.Singleline).Value == text)
					{
                        // Walks the key's placeholders left to right, using the literals before
                        // and after each one to cut its value from text. For example, key "{a}
                        // joined {b}" with text "Tom joined Guild": "{a}" has nothing before and "
                        // joined " after, giving "Tom"; "{b}" has " joined " before and nothing
                        // after, so it runs to the end, giving "Guild".
                        Dictionary<string, string> paramDict = new Dictionary<string, string>();
                        string preKey = pair.Key;
                        int preIndex = -1;
                        int curIndex = -1;
                        int lastIndex = -1;
                        int nextIndexStart = 0;
                        int nextIndexEnd = 0;
                        int textStartSearchIndex = 0;
                        while (true)
                        {
                            lastIndex = curIndex;
                            preIndex = preKey.IndexOf('{', lastIndex + 1);
                            curIndex = preKey.IndexOf('}', lastIndex + 1);
                            if (preIndex <0 || curIndex<0 || curIndex< preIndex)
                            {
                                break;
                            }
                            string key = preKey.Substring(preIndex, curIndex- preIndex+1);

                            string preCont = preKey.Substring(lastIndex+1, preIndex - lastIndex - 1);
                            string nextCont = string.Empty;
                            int end = preKey.IndexOf('{', curIndex + 1);
                            if (end == -1)
                            {
                                end = preKey.Length;
                            }
                            nextCont = preKey.Substring(curIndex+1, end- curIndex-1);
                            // Adjacent placeholders such as "{a}{b}" leave no literal to cut at,
                            // so extraction stops there.
                            if(preCont==nextCont && preCont == string.Empty)
                            {
                                break;
                            }
                            // Each search starts where the previous value ended, so repeated
                            // literals are found in order.
                            textStartSearchIndex = nextIndexEnd;
                            nextIndexStart = text.IndexOf(preCont, textStartSearchIndex)+preCont.Length;
                            if (nextCont == string.Empty)
                            {
                                nextIndexEnd = text.Length;
                            }
                            else {
                                nextIndexEnd = text.IndexOf(nextCont, nextIndexStart);
                            }
                            string valueReplace;
                            if (nextIndexEnd > nextIndexStart)
                            {
                                valueReplace = text.Substring(nextIndexStart, nextIndexEnd - nextIndexStart);
                            }
                            else {
                                valueReplace = string.Empty;
                            }
                            paramDict[key] = valueReplace;
                        }
                        // Fills the value template from the extracted pieces; a placeholder with
                        // no extracted value becomes a single space. With value "{b} welcomes
                        // {a}", the example above yields "Guild welcomes Tom".
                        text = Regex.Replace(pair.Value.Value, @"\{.*?\}", m => paramDict.ContainsKey(m.Value)?paramDict[m.Value]:" ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
						// Only the first matching template, in enumeration order, is used.
						break;
					}
				}
			}

			if (textPartReplaceDict.Count > 0)
			{
				foreach (var pair in textPartReplaceDict)
				{
					// Keys with a letter at either end use the case-insensitive word-boundary
					// regex; other keys use an exact, case-sensitive String.Replace.
					if (! string.IsNullOrEmpty(pair.Value.KeyReplaced))
					{
						text = Regex.Replace(text, pair.Value.KeyReplaced, pair.Value.Value, RegexOptions.IgnoreCase | RegexOptions.Singleline);
					}
					else
					{
						text = text.Replace(pair.Key, pair.Value.Value);
					}
				}
			}
		}
	}
	/// <summary>
	/// Copies the last recorded spoken text. The announcement passes copy false, so
	/// CurTTsSoundContent still holds that text when it is copied.
	/// </summary>
	public void CopyToClipboard()
	{
		if(!CheckAndAddCopyTimes())
		{
			return;
		}
		PlayTextSound("复制", "複製", "Copyed", copy: false);
		Debug.Log("复制" + CurTTsSoundContent);
		CopyToClipboard(CurTTsSoundContent);
		if (RoleController.GetInstance != null)
		{
			RoleController.GetInstance.ChatLinkStr = null;
		}
	}
	/// <summary>
	/// Skips the hourly limit. Stores the link string, type and data on RoleController when one
	/// exists, then copies the link string.
	/// </summary>
	public void CopyLinkDataToClipboard(string linkStr, ChatClientCmd.eChatLinkType linkType, uint linkData = 0, bool speakTips = true)
	{
		if (RoleController.GetInstance != null)
		{
			RoleController.GetInstance.ChatLinkStr = linkStr;
			RoleController.GetInstance.ChatLinkType = (byte)linkType;
			RoleController.GetInstance.ChatLinkData = linkData;
		}
		CopyToClipboard(linkStr);
		if (speakTips)
		{
			GlobalBehaviour.GetInstance.PlayMsgTts("链接信息已复制到剪切板，可在聊天输入框中粘贴发送", "Link information has been copied to the clipboard, which can be pasted in the chat input box.");
		}
	}
	/// <summary>
	/// With isClear false, the new content goes after the stored clipboard on a new line, so "a"
	/// plus "b" gives "a", newline, "b"; with isClear true it replaces the stored content.
	/// </summary>
	public void CopyAllClipboard(string strContent, bool isClear=false)
	{
        if (isClear)
        {
            CopyToClipboard(strContent);
        }
        else
        {
            CopyToClipboard(strClipboard + "\n" + strContent);
        }
	}
	/// <summary>
	/// Appends the last spoken text after the limit check.
	/// </summary>
	public void CopyAllClipboard()
	{
		if(!CheckAndAddCopyTimes())
		{
			return;
		}
		PlayTextSound("追加复制", "追加複製", "Add Copyed", copy: false);
		Debug.Log("增加" + CurTTsSoundContent);
		CopyAllClipboard(CurTTsSoundContent);

	}
	/// <summary>
	/// Stops each channel below ETT_INVALID_COUNT.
	/// </summary>
	internal void StopTextSoundPlay()
	{
		for (int i = 0; i < (int)E_TTS_TYPE.ETT_INVALID_COUNT; i++)
		{
			StopTextSoundPlay((E_TTS_TYPE)i);
		}
	}
	abstract public void StopTextSoundPlay(E_TTS_TYPE eType);

	abstract internal bool IsTtsBusy(E_TTS_TYPE eType);

	/// <summary>
	/// Defaults for platforms without these features: false from the getter and setter, no window,
	/// and Chinese assumed.
	/// </summary>
	public virtual bool GetUseNvda(E_TTS_TYPE eType) => false;
    public virtual bool SetUseNvda(E_TTS_TYPE eType, bool bCheck)=>false;
    public virtual void ShowWindow() { }

	public virtual void ShowWindow(E_TTS_TYPE eType) { }
	
	public virtual bool IsChinese(E_TTS_TYPE eType) => true;
	#endregion

	#region 交互窗口
	abstract public void AlipayRecharge(string strAlipayOrderInfo);
	abstract public void WeixinRecharge(string strPrepayId, string strNonce, string strTimeStamp, string strSign);
	abstract public void WeixinAuthLogin();
	virtual public void ShowUiLogin()
	{

	}

	/// <summary>
	/// Serializable login result: a flag plus name and password strings that default to empty.
	/// </summary>
	[Serializable]
	internal class JsLoginClosed
	{
		public bool ok;
		public string name = "";
		public string pwd = "";
	}

    virtual public void ShowUiInputText(string strGameObjName, string strCallbackMethodName, string strInitTextContent, bool bPwd, int nContentType, int nMaxCharCount)
	{

	}
	#endregion

	#region Android控件
	abstract public void CreateBtn(int nX, int nY, int nWidth, int nHeight, string strBtnTxt, int nCtrlId, string strUnityObjName);
	abstract public void CreateInputField(int nX, int nY, int nWidth, int nHeight, string strDefault, bool bPassword, int nCtrlId, string strUnityObjName);
	abstract public void CreateCheckBox(int nX, int nY, int nWidth, int nHeight, string strTxt, bool bSelected, int nCtrlId, string strUnityObjName);
	abstract public void DelCtrl(int nCtrlId);

	abstract public void CreateRadioGroup(int nX, int nY, int nWidth, int nHeight, int nRadioGroupId, string strUnityObjName);
	abstract public void DelRadioGroup(int nRadioGroupId);
	abstract public void CreateRadio(int nX, int nY, int nWidth, int nHeight, string strTxt, int nRadioGroupId, int nRadioId, string strUnityObjName);
	#endregion

	#region 特有功能
	virtual public void SetImeEnable(bool bEnable)
	{

	}

	virtual public void ReadScrn(bool bRead, bool bSkipBaoYi = true)
	{

	}
	virtual public void GraphicsEnable(bool bEnable)
	{

	}

	/// <summary>
	/// 设备唯一标识符
	/// </summary>
	/// <returns></returns>
	internal string GetDeviceUniqueIdentifier()
	{
		// Joins Unity's device identifier with the GetMacAddress result, then passes it through
		// GlobalMethod.EncryptData and GetEncodingGBK.
		return GlobalMethod.GetEncodingGBK(GlobalMethod.EncryptData(SystemInfo.deviceUniqueIdentifier + GetMacAddress()));
	}

	static internal string GetImei()
	{
		return PlatformAdaptManage.strImei;
	}
	static internal string GetMacWifi()
	{
		return PlatformAdaptManage.strMacWifi;
	}

	/// <summary>
	/// Cache shared by all instances, mapping adapter description to MAC text.
	/// </summary>
	protected static Dictionary<string, string> physicalAddress = new Dictionary<string, string>();

	/// <summary>
	/// Returns the cache once it is filled. Otherwise it logs every adapter and adds only Ethernet
	/// ones, with the MAC as hyphen-separated hex pairs such as 00-1A-2B-3C-4D-5E. With no Ethernet
	/// adapter the cache stays empty, so the next call enumerates again.
	/// </summary>
	virtual internal Dictionary<string, string> GetMacAddress()
	{
		if (0 < physicalAddress.Count)
		{
			return physicalAddress;
		}
		NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
		string strLog;
		strLog = "找到" +adapters.Length + "个网卡\n";
		foreach (NetworkInterface adapter in adapters)
		{
			strLog += adapter.NetworkInterfaceType + "\t" + adapter.Description + "\tMac:" + adapter.GetPhysicalAddress() + "\n";
		}
		Debug.Log(strLog);
		foreach (NetworkInterface adapter in adapters)
		{
			Debug.Log(adapter.Description);
			string sMacAddress = BitConverter.ToString(adapter.GetPhysicalAddress().GetAddressBytes());
			if (NetworkInterfaceType.Ethernet == adapter.NetworkInterfaceType)
			{
				physicalAddress.Add(adapter.Description, sMacAddress);
			}
		}
		return physicalAddress;
	}

	/// <summary>
	/// Both start empty; GetImei and GetMacWifi return them unchanged.
	/// </summary>
	protected static string strImei = "";
	protected static string strMacWifi = "";

	#endregion
}
