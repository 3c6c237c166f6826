/*
 * Shows the real-name verification screen: it sorts an ID number into invalid, under 18 or adult,
 * builds menus to match, and posts new or cleared details to the server. CheckRealnameType is
 * static and returns 0, 1 or 2. SetInfo turns that value into menus. The submit and remove buttons
 * both run Submit. Submit sorts a successful reply again, stores the result in
 * GlobalBehaviour.realnameType and passes it back to SetInfo, so the screen rebuilds itself after
 * every accepted change. AddSubMenu repeats the pattern check used here and adds a day-of-month
 * test and a check-character test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RealnameLayer : UIBase
{
	/// <summary>
	/// Returns 0 when idno is empty or fails the pattern, 1 when the birth date in it is less than
	/// 18 years before the reference date, and 2 otherwise. A nonzero unitime is the reference;
	/// otherwise datetime is parsed.
	/// </summary>
	public static byte CheckRealnameType(string idno, uint unitime, string datetime)
	{
		// Starts as 2, so any case not caught below counts as adult.
		byte result = 2;
		// The pattern requires 18 characters: a nonzero digit and five digits, a year beginning
		// 19, 20 or 3 plus a digit, a month 01–12, a day, three digits and a final digit or X/x.
		// The "-" sent on removal fails here, so datetime is never parsed for it.
		if (string.IsNullOrEmpty(idno) || !System.Text.RegularExpressions.Regex.IsMatch(idno, "^[1-9]\\d{5}(19|20|(3\\d))\\d{2}((0[1-9])|(1[0-2]))(([0-2][1-9])|10|20|30|31)\\d{3}[0-9Xx]$"))
		{
			result = 0;
			return result;
		}
		DateTime dateTimeBySecond;
		if (unitime != 0u)
		{
			dateTimeBySecond = CGameTime.GetDateTimeBySecond(unitime);
		}
		else
		{
			// DateTime.Parse throws on text it cannot read. Submit passes the reply's error field
			// here.
			dateTimeBySecond = DateTime.Parse(datetime);
		}
		// Characters 6–9 hold the birth year, 10–11 the month and 12–13 the day; the pattern above
		// guarantees they are digits.
		ushort num = ushort.Parse(idno.Substring(6, 4));
		ushort num2 = ushort.Parse(idno.Substring(10, 2));
		ushort num3 = ushort.Parse(idno.Substring(12, 2));
		// The player becomes an adult on the birthday in year+18. For a birth month 6, day 15, in
		// that year: month 5 gives 1, month 6 day 14 gives 1, and month 6 day 15 falls through to
		// 2.
		if (num + 18 > dateTimeBySecond.Year)
		{
			result = 1;
		}
		else if (num + 18 == dateTimeBySecond.Year)
		{
			if (num2 > dateTimeBySecond.Month)
			{
				result = 1;
			}
			else if (num2 == dateTimeBySecond.Month && num3 > dateTimeBySecond.Day)
			{
				result = 1;
			}
		}
		return result;
	}

	protected override void Init()
	{
		this.FocusCurMenu();
	}

	/// <summary>
	/// Rebuilds every menu for the given state. Any value other than 0 and 1 is shown as verified.
	/// </summary>
	public void SetInfo(byte realnameType)
	{
		base.order = 3;
		// Existing menus are cleared first, so repeated calls from Submit do not stack duplicates.
		this.DelAllMenu(this.baseMenu);
		if (realnameType == 0)
		{
			this.baseMenu.isHide = true;
			UIBase.Menu item = this.CreateMenu("您尚未实名认证。根据相关政策法规，实名认证后才可以继续游戏，点击进行实名认证", "You have not yet been authenticated with your real name. According to relevant policies and regulations, real name authentication is required before continuing the game. Click to proceed with real name authentication", null, 0);
			this.AddSubMenu(item);
			this.CreateMenuButton("退出游戏", "Quit Game", this.baseMenu, delegate
			{
				GlobalBehaviour.GetInstance.OnQuitGame();
			}, 0);
		}
		else if (realnameType == 1)
		{
			this.baseMenu.isHide = true;
			this.CreateMenu("根据您的实名认证信息，您尚未满18岁，无法继续游戏（本游戏适合18岁以上玩家）", "According to your real name authentication information, you are not yet 18 years old and cannot continue playing (this game is suitable for players over 18 years old)", null, 0);
			UIBase.Menu item2 = this.CreateMenu("修改实名信息", "Modify real name information", null, 0);
			this.AddSubMenu(item2);
			this.AddRemoveMenu();
			this.CreateMenuButton("退出游戏", "Quit Game", this.baseMenu, delegate
			{
				GlobalBehaviour.GetInstance.OnQuitGame();
			}, 0);
		}
		else
		{
			this.baseMenu.isHide = false;
			this.CreateMenu("您已经通过实名认证，可关闭此界面继续游戏", "You have undergone real name authentication. You can close this interface to continue playing", null, 0);
			UIBase.Menu item3 = this.CreateMenu("修改实名信息", "Modify real name information", null, 0);
			this.AddSubMenu(item3);
			this.AddRemoveMenu();
		}
	}

	/// <summary>
	/// Adds a name field, an ID field and a submit button under the given menu. The click handler
	/// validates locally before any request is sent.
	/// </summary>
	private void AddSubMenu(UIBase.Menu menu)
	{
		this.CreateMenu("实名信息对人工申诉找回账号有一定辅助作用，请认真填写", "Real name information can assist in manually appealing and retrieving accounts. Please fill it out carefully", menu, 0);
		UIBase.MenuInputField nameInput = this.CreateMenuInputField("姓名", "Full name", menu, 45, InputField.ContentType.Standard, "", false);
		UIBase.MenuInputField idnoInput = this.CreateMenuInputField("身份证号", "ID card number", menu, 18, InputField.ContentType.EmailAddress, "", false);
		UIBase.MenuButton submitBtn = this.CreateMenuButton("提交认证", "Submit certification", menu, null, 0);
		submitBtn.onclick = delegate
		{
			// The checks run in order and the first failure speaks its message and stops. The name
			// must be 2–15 characters even though the field accepts 45.
			if (nameInput.text.Length < 2 || nameInput.text.Length > 15)
			{
				GlobalBehaviour.GetInstance.PlayTts("姓名错误", "Full name is not correct", null);
			}
			else if (!System.Text.RegularExpressions.Regex.IsMatch(idnoInput.text, "^[1-9]\\d{5}(19|20|(3\\d))\\d{2}((0[1-9])|(1[0-2]))(([0-2][1-9])|10|20|30|31)\\d{3}[0-9Xx]$"))
			{
				GlobalBehaviour.GetInstance.PlayTts("身份证号错误", "ID card number is not correct", null);
			}
			else if (int.Parse(idnoInput.text.Substring(12, 2)) > DateTime.DaysInMonth(int.Parse(idnoInput.text.Substring(6, 4)), int.Parse(idnoInput.text.Substring(10, 2))))
			{
				GlobalBehaviour.GetInstance.PlayTts("身份证号错误", "ID card number is not correct", null);
			}
			else
			{
				// Weights the first 17 digits by 7,9,10,5,8,4,2,1,6,3,7,9,10,5,8,4,2 and takes the
				// sum mod 11 as an index into the check-character string. A remainder of 2 expects
				// 'X'.
				int num = (int.Parse(idnoInput.text[0].ToString()) * 7 + int.Parse(idnoInput.text[1].ToString()) * 9 + int.Parse(idnoInput.text[2].ToString()) * 10 + int.Parse(idnoInput.text[3].ToString()) * 5 + int.Parse(idnoInput.text[4].ToString()) * 8 + int.Parse(idnoInput.text[5].ToString()) * 4 + int.Parse(idnoInput.text[6].ToString()) * 2 + int.Parse(idnoInput.text[7].ToString()) + int.Parse(idnoInput.text[8].ToString()) * 6 + int.Parse(idnoInput.text[9].ToString()) * 3 + int.Parse(idnoInput.text[10].ToString()) * 7 + int.Parse(idnoInput.text[11].ToString()) * 9 + int.Parse(idnoInput.text[12].ToString()) * 10 + int.Parse(idnoInput.text[13].ToString()) * 5 + int.Parse(idnoInput.text[14].ToString()) * 8 + int.Parse(idnoInput.text[15].ToString()) * 4 + int.Parse(idnoInput.text[16].ToString()) * 2) % 11;
				// Upper-casing lets a lowercase x match.
				if (idnoInput.text.ToUpper()[17] != "10X98765432"[num])
				{
					GlobalBehaviour.GetInstance.PlayTts("身份证号错误", "ID card number is not correct", null);
				}
				else
				{
					base.StartCoroutine(this.Submit(nameInput.text, idnoInput.text, submitBtn));
				}
			}
		};
	}

	private void AddRemoveMenu()
	{
		// Created with a null parent, unlike the submit form, which sits under its own menu.
		UIBase.MenuButton removeBtn = this.CreateMenuButton("解除实名信息", "Remove certification", null, null, 0);
		removeBtn.onclick = delegate
		{
			UIBase.CreateMakeSure("解除实名信息后将无法登录游戏，你确定要解除吗", "After removing the real name authentication information, you will not be able to log in to the game. Are you sure you want to remove it", delegate
			{
				// Removal reuses Submit with "-" for both name and ID. CheckRealnameType then
				// returns 0, which sends the screen back to the unverified form.
				base.StartCoroutine(this.Submit("-", "-", removeBtn));
			}, false, null, false, 3);
		};
	}

	/// <summary>
	/// Posts the name and ID with the user id and pwd from GlobalBehaviour. The triggering button
	/// stays disabled until the reply arrives.
	/// </summary>
	private IEnumerator Submit(string fullname, string idno, UIBase.MenuButton menu)
	{
		menu.forbidClick = true;
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("userid", GlobalBehaviour.GetInstance.userID.ToString());
		wwwform.AddField("pwd", GlobalBehaviour.GetInstance.pwd);
		wwwform.AddField("fullname", fullname);
		wwwform.AddField("idno", idno);

		Dictionary<string, string> headers = new Dictionary<string, string>();
		GlobalBehaviour.CheckAddHostOpen(headers);
		WWW www = new WWW(GlobalBehaviour.official_website + "api/UserInfo/RealnameSubmit", wwwform.data, headers);
		yield return www;
		// Re-enabled before parsing, so a failed or rejected request leaves the button usable.
		menu.forbidClick = false;

		if (www.error != null)
		{
			GlobalBehaviour.GetInstance.PlayTts("网络连接失败", "Network connection failure", null);
		}
		else
		{
			RealnameLayer.JsRet jsRet = JsonUtility.FromJson<RealnameLayer.JsRet>(www.text);
			if (jsRet.issucceed)
			{
				// On success the server's error field is used as the reference date for the age
				// check.
				byte realnameType = RealnameLayer.CheckRealnameType(idno, 0u, jsRet.error);
				GlobalBehaviour.GetInstance.realnameType = realnameType;
				this.SetInfo(realnameType);
				// SetInfo destroyed the old menus, so focus moves to the first rebuilt one.
				this.JumpMenu(this.baseMenu.menuList[0], false, false);
				if (idno == "-")
				{
					GlobalBehaviour.GetInstance.PlayMsgTts("解除实名信息成功", "Handle success", null, false);
				}
				else
				{
					GlobalBehaviour.GetInstance.PlayMsgTts("实名认证成功", "Handle success", null, false);
				}
			}
			else
			{
				// The server text is spoken as given in Chinese, and with a fixed prefix in
				// English.
				GlobalBehaviour.GetInstance.PlayMsgTts(jsRet.error, "Handle failed " + jsRet.error, null, false);
			}
		}
	}

	/// <summary>
	/// JsonUtility fills these public fields by matching JSON keys, so the names must match the
	/// reply exactly.
	/// </summary>
	[Serializable]
	internal class JsRet
	{
		public bool issucceed;

		public string error;
	}
}
