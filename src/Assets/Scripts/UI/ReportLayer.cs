/*
 * Builds a report form for one player. The form has a reason selector, a free-text note, and one
 * toggle for each chat line that player sent; the answers are posted as JSON. The chosen reason
 * lives in a local captured by the menu closures, so the submit handler reads whatever was picked
 * last. SubmitReport checks the evidence, sends the request, speaks the server's verdict and
 * closes the layer on any completed reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ReportLayer : UIBase
{
	public ReportLayer()
	{
		base.order = 1;
	}

	public void SetInfo(uint userId, string userName)
	{
		this.CreateMenu("举报对象名称：" + userName, "Name of reporting target: " + userName, null, 0);
		// Shared by the focus, click and submit closures. It starts at 0, so the first reason
		// counts as chosen until another is clicked.
		byte reason = 0;
		UIBase.Menu[] reasonMenus = new UIBase.Menu[4];
		UIBase.Menu reasonSelctMenu = this.CreateMenu(null, null, null, 0);
		reasonSelctMenu.onfocus = delegate()
		{
			// Speaks the name of whichever reason menu the shared index points at.
			GlobalBehaviour.GetInstance.PlayTts("举报原因：已选择" + reasonMenus[reason].name + "，点击选择", "Report reason：selected " + reasonMenus[reason].name + ", click to select", null);
		};
		reasonMenus[0] = this.CreateMenu("违法违规", "Violation of laws or regulations", reasonSelctMenu, 0);
		reasonMenus[1] = this.CreateMenu("严重侮辱", "Serious insult", reasonSelctMenu, 0);
		reasonMenus[2] = this.CreateMenu("广告刷屏", "A lot of advertising", reasonSelctMenu, 0);
		reasonMenus[3] = this.CreateMenu("名称违规", "Name violation", reasonSelctMenu, 0);
		for (byte b = 0; b < reasonMenus.Length; b += 1)
		{
			// A copy is needed because the for variable is one shared variable. Without it, every
			// click handler would see the final value 4 and index past the array.
			byte idx = b;
			reasonMenus[b].onclick = delegate
			{
				reason = idx;
				this.JumpMenu(reasonSelctMenu, true, false);
			};
		}
		UIBase.MenuInputField explainMenuInput = this.CreateMenuInputField("附加说明", "Explain", null, 255, InputField.ContentType.Standard, "", false);
		UIBase.Menu evidenceMenu = this.CreateMenu("聊天证据，点击选择", "Chat evidence, click to select", null, 0);
		// Offers a toggle for each message from this user in any channel of allChatDic, followed
		// by the matching private-chat history if there is one.
		using (Dictionary<byte, List<GlobalData.ChatDataBuff>>.Enumerator enumerator = GlobalData.GetInstance.allChatDic.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<byte, List<GlobalData.ChatDataBuff>> keyValuePair = enumerator.Current;
				foreach (GlobalData.ChatDataBuff chatDataBuff in keyValuePair.Value)
				{
					if (chatDataBuff.userId == userId)
					{
						this.CreateMenuToggle(chatDataBuff.chatStr, chatDataBuff.chatStr, null, evidenceMenu, null, false);
					}
				}
			}
		}
		GlobalData.NameInfo nameInfo = GlobalData.GetInstance.privateChatList.Find((GlobalData.NameInfo x) => x.dwID == userId);
		if (nameInfo != null)
		{
			foreach (GlobalData.ChatDataBuff chatDataBuff2 in nameInfo.chatStrList)
			{
				if (chatDataBuff2.userId == userId)
				{
					this.CreateMenuToggle(chatDataBuff2.chatStr, chatDataBuff2.chatStr, null, evidenceMenu, null, false);
				}
			}
		}
		UIBase.MenuButton submitBtn = this.CreateMenuButton("提交", "Submit", null, null, 0);
		submitBtn.onclick = delegate
		{
			// Reads reason and the note text when the button is clicked, not when it was built.
			base.StartCoroutine(this.SubmitReport(userId, userName, reason, explainMenuInput.text, evidenceMenu, submitBtn));
		};
		this.FocusCurMenu();
	}

	/// <summary>
	/// Collects the checked evidence, sends the report and speaks the result. The layer stays open
	/// on validation or network failure so the user can retry.
	/// </summary>
	private IEnumerator SubmitReport(uint targetId, string targetName, byte reason, string explain, UIBase.Menu evidence, UIBase.MenuButton submit)
	{
		List<string> strEvidence = new List<string>();
		if (evidence.menuList != null)
		{
			foreach (UIBase.Menu menu in evidence.menuList)
			{
				// Every child of the evidence menu was created as a toggle, so the cast holds.
				if ((menu as UIBase.MenuToggle).isOn)
				{
					strEvidence.Add(menu.name);
				}
			}
		}
		// Reason 3, the name violation, may be sent with no chat evidence; every other reason
		// needs at least one line checked.
		if (reason != 3 && strEvidence.Count == 0)
		{
			GlobalBehaviour.GetInstance.PlayTts("请选择聊天证据", "Please select chat evidence", null);
		}
		else
		{
			submit.forbidClick = true;
			ReportLayer.JsReportRequest reportReq = new ReportLayer.JsReportRequest();
			reportReq.userid = GlobalData.GetInstance.RoleInfo.dwUserID;
			reportReq.username = RoleController.GetInstance.name;
			reportReq.targetid = targetId;
			reportReq.targetname = targetName;
			reportReq.serverId = GlobalBehaviour.GetInstance.serverId;
			reportReq.reason = reason;
			reportReq.explain = explain;
			reportReq.evidence = strEvidence.ToArray();
			UnityWebRequest webreq = new UnityWebRequest(GlobalBehaviour.official_website + "game/Report/SubmitReport") { method = "POST" } ;
			webreq.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonUtility.ToJson(reportReq)));
            webreq.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
            webreq.SetRequestHeader("host", "api.callarix.com");
            webreq.downloadHandler = new DownloadHandlerBuffer();
			yield return webreq.SendWebRequest();
			submit.forbidClick = false;
			if (webreq.result != UnityWebRequest.Result.Success)
			{
				Debug.LogWarning(webreq.error);
				GlobalBehaviour.GetInstance.PlayMsgTts("网络连接失败", "Network connection failure", null, false);
			}
			else
			{
				// Codes 0, 1 and 2 each speak a message; any other code is silent. The layer
				// closes for all of them.
				AdviseLayer.JstValidRet jst = JsonUtility.FromJson<AdviseLayer.JstValidRet>(webreq.downloadHandler.text);
				if (jst.code == 0)
				{
					GlobalBehaviour.GetInstance.PlayMsgTts("举报成功，感谢您的反馈", "Report successful, thank you for your feedback", null, false);
				}
				else if (jst.code == 1)
				{
					GlobalBehaviour.GetInstance.PlayMsgTts("刚刚有人举报过此人，感谢您的反馈", "Someone just reported this man, thank you for your feedback", null, false);
				}
				else if (jst.code == 2)
				{
					GlobalBehaviour.GetInstance.PlayMsgTts("今日举报次数过多", "Too many reports today", null, false);
				}
				this.DestroySelf(false);
			}
		}
		yield break;
	}

	[Serializable]
	private class JsReportRequest
	{
		public uint userid;

		public string username;

		public uint targetid;

		public string targetname;

		public int serverId;

		public byte reason;

		public string explain;

		public string[] evidence;

		/// <summary>
		/// Defaults to 2 and is not set elsewhere, so every report carries this value.
		/// </summary>
		public byte game = 2;
	}
}
