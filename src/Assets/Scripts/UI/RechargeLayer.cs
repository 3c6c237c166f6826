/*
 * Sells in-game diamonds. Init takes a quantity from 10 to 99999 and prices it at 0.1 yuan per
 * diamond. After the player confirms, CreatePayOrderIEnumerator asks the game server for an order
 * id. The id and the price go into orderId and money, which every later payment step reads, so
 * SelectPayMode and the pay methods do nothing useful until an order exists. Each mode either
 * posts a JSON order through CreateWebOrder and hands the reply to a platform adapter or the
 * browser, or asks for a bank password and posts a form for balance payment. The nested classes
 * mirror the JSON sent and received by JsonUtility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

public class RechargeLayer : UIBase
{
	/// <summary>
	/// Input created in Init; the submit handler reads its text on each click.
	/// </summary>
	private UIBase.MenuInputField numInput;

	/// <summary>
	/// Set only when the server returns a non-empty order id, and reset to null at the start of
	/// each new order attempt.
	/// </summary>
	private string orderId;

	/// <summary>
	/// Price in yuan for the current order, stored as a float after rounding to one decimal.
	/// </summary>
	private float money;

	public RechargeLayer()
	{
		this.order = 1;
	}

	protected override void Init()
	{
		// The five-character limit caps input at 99999, and "10" is the starting text.
		this.numInput = this.CreateMenuInputField("充值仙石数量", "Quantity of diamonds recharged", null, 5, InputField.ContentType.IntegerNumber, "10", true);
		this.CreateMenuButton("提交订单", "Submit order", null, delegate
		{
			if (string.IsNullOrEmpty(this.numInput.text))
			{
				GlobalBehaviour.GetInstance.PlayMsgTts("请先输入充值仙石数量", "Please input the quantity of diamonds first.", null, false);
			}
			else
			{
				int quantity = 0;
				// When parsing fails, quantity stays 0 and falls into the range message below.
				int.TryParse(this.numInput.text, out quantity);
				if (quantity < 10 || quantity > 99999)
				{
					GlobalBehaviour.GetInstance.PlayMsgTts("需要充值仙石数量至少为10", "The quantity of diamonds needed to be recharged is at least 10.", null, false);
				}
				else
				{
					// One diamond costs 0.1 yuan, rounded to one decimal: 25 diamonds become 2.5.
					double num = Math.Round(quantity * 0.1, 1);
					// The Chinese text puts the quantity first and the English text puts the price
					// first, so the format arguments are swapped between them.
					UIBase.CreateMakeSure(string.Format("充值{0}仙石需要{1}元。由于充值不仅涉及仙石的变化，还影响到了各种充值活动与福利，充值后数据不可逆，所以充值时请认真核对，一旦充值成功将无法退款。你确定要继续吗", this.numInput.text, num), string.Format("It takes {0} yuan to recharge {1} diamonds. Since recharging not only involves changes to Diamonds, but also affects various recharge activities and benefits, the data after recharging is irreversible. Therefore, please carefully check before recharging, as once the recharge is successful, no refunds will be issued. Are you sure you want to continue", num, this.numInput.text), delegate
					{
						this.CreatePayOrder(quantity);
					}, false, null, false, 1);
				}
			}
		}, 0);
		// The payment help entries exist only in Chinese and are skipped in English mode.
		if (!GlobalBehaviour.GetInstance.UseEnglish)
		{
			UIBase.Menu menu = this.CreateMenu("支付方式说明", null, null, 0);
			this.CreateMenu("本游戏支持微信支付、支付宝支付、Paypal支付（仅限非中国内地玩家）、云帆余额支付（可方便在电脑上使用微信支付，向右查看云帆余额支付说明）", null, menu, 0);
			this.CreateMenu("关注微信公众号“prinetec”，通过底部菜单的更多服务-余额充值可充值到账号余额，使用此账号登录云帆游戏后可使用云帆余额支付充值到游戏角色", null, menu, 0);
			this.CreateMenu("也可以通过浏览器直接打开充值网页使用支付宝充值到账号余额，向右查看充值网页地址", null, menu, 0);
			this.CreateMenu("http://www.callarix.com/recharge-balance", null, menu, 0).onclick = delegate
			{
				Application.OpenURL("http://www.callarix.com/recharge-balance");
			};
			this.CreateMenu("使用云帆余额支付需要银行密码，银行密码默认为注册时填写的登录密码，微信注册默认银行密码为8个8。若忘记银行密码，可在设置界面-安全中心-账号绑定-重置云帆平台银行密码进行银行密码重置。也可以打开官网登录账号，通过“个人中心-账号安全-修改银行密码”找回银行密码", null, menu, 0);
		}
		this.FocusCurMenu();
	}

	private void CreatePayOrder(int num)
	{
		base.StartCoroutine(this.CreatePayOrderIEnumerator(num));
	}

	/// <summary>
	/// Requests an order from the game server with a GET carrying channel, account, server,
	/// quantity and role. On success it stores the order and price and opens the payment choice.
	/// The waiting overlay is destroyed on every path that reaches the end.
	/// </summary>
	private IEnumerator CreatePayOrderIEnumerator(int num)
	{
		// Clearing first means a failed attempt cannot leave an earlier order id for the payment
		// steps to reuse.
		this.orderId = null;
		this.money = 0f;
		UIBase waiting = UIBase.CreateWaiting("正在创建订单", "Validating account number", true);
		string url = string.Format("{0}sanguo/plat/unified/pay.php?channelID={1}&sdkuserID={2}&serverID={3}&produceID={4}&roleID={5}", new object[]
		{
			GlobalBehaviour.server_website,
			(int)GlobalBehaviour.GetInstance.globalSettings.Channel,
			GlobalBehaviour.GetInstance.account,
			GlobalBehaviour.GetInstance.serverId,
			num,
			GlobalData.GetInstance.RoleInfo.dwUserID
		});
		Debug.Log("准备访问 " + url);
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			Debug.Log("ret:" + www.text);
			// The first parse reads data as a plain string, which is enough to check state and msg
			// without the nested order shape.
			RechargeLayer.JsCreatePayOrderErr jsCreatePayOrderErr = JsonUtility.FromJson<RechargeLayer.JsCreatePayOrderErr>(www.text);
			if (jsCreatePayOrderErr.state != 0)
			{
				GlobalBehaviour.GetInstance.PlayMsgTts(jsCreatePayOrderErr.msg, "Create Pay Order error", null, false);
			}
			else
			{
				// The reply is parsed again with data as an object to read orderID. An empty id is
				// also treated as an error.
				RechargeLayer.JsCreatePayOrderOk jsCreatePayOrderOk = JsonUtility.FromJson<RechargeLayer.JsCreatePayOrderOk>(www.text);
				if (jsCreatePayOrderOk.state != 0 || string.IsNullOrEmpty(jsCreatePayOrderOk.data.orderID))
				{
					GlobalBehaviour.GetInstance.PlayMsgTts(jsCreatePayOrderOk.msg, "Create Pay Order error", null, false);
				}
				else
				{
					Debug.Log("返回订单号" + jsCreatePayOrderOk.data.orderID);
					this.orderId = jsCreatePayOrderOk.data.orderID;
					// Recomputed from the quantity with the same rule as the confirmation, so the
					// charged amount matches the one shown.
					double num2 = Math.Round(num * 0.1, 1);
					this.money = (float)num2;
					this.SelectPayMode();
				}
			}
		}
		else
		{
			Debug.LogWarning(www.error);
			GlobalBehaviour.GetInstance.PlayMsgTts("网络连接失败", "Network connection failure", null, false);
		}
		global::UnityEngine.Object.Destroy(waiting.gameObject);
		yield break;
	}

	/// <summary>
	/// Returns when no order exists. Otherwise it offers three modes, each bound to a method that
	/// reads orderId and money.
	/// </summary>
	private void SelectPayMode()
	{
		if (this.orderId == null)
		{
			return;
		}
		MakeSelect makeSelect = UIBase.CreateMakeSelect("请选择支付方式", "Please select a mode of payment", 1, false, false);
		makeSelect.AddOption("支付宝支付", "Alipay payment", new Action(this.AlipayRechargeWin));
		makeSelect.AddOption("云帆余额支付", "CyriVio balance payment", new Action(this.CyriVioBalanceRecharge));
		makeSelect.AddOption("PayPal支付，仅限非中国内地玩家", "PayPal payment", new Action(this.PayPalRecharge));
	}

	private void AlipayRechargeWin()
	{
		base.StartCoroutine(this.CreateWebOrder("alipay_web"));
	}

	/// <summary>
	/// Posts the order as JSON with payMode as PayChannel and acts on the reply by mode. The
	/// waiting overlay is destroyed on both exits.
	/// </summary>
	private IEnumerator CreateWebOrder(string payMode)
	{
		UIBase waiting = UIBase.CreateWaiting("正在请求支付", "Requesting payment", true);
		RechargeLayer.CreateGameOrderApiRequest apiReq = new RechargeLayer.CreateGameOrderApiRequest
		{
			UserId = GlobalBehaviour.GetInstance.userID,
			GameId = 2,
			RoleId = (int)GlobalData.GetInstance.RoleInfo.dwUserID,
			ZoneId = GlobalBehaviour.GetInstance.serverId,
			ServerId = GlobalBehaviour.GetInstance.serverId,
			ChannelId = (int)GlobalBehaviour.GetInstance.globalSettings.Channel,
			ItemId = 12,
			Amount = ((payMode == "paypal") ? 0.1 : this.money),
			PayChannel = payMode,
			FactionId = GlobalData.GetInstance.myUnion.unionID.ToString(),
			SenderOrderId = this.orderId
		};
		UnityWebRequest webreq = new UnityWebRequest(GlobalBehaviour.official_website + "orders/Recharge/create") { method = "POST" } ;
		webreq.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonUtility.ToJson(apiReq)));
		webreq.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
		// The Host header is set explicitly on this request.
		webreq.SetRequestHeader("host", "api.callarix.com");
		webreq.downloadHandler = new DownloadHandlerBuffer();
		yield return webreq.SendWebRequest();

		// A 400 response is not treated as a network failure; its body is parsed so the server's
		// Message can be spoken below.
		if (webreq.result != UnityWebRequest.Result.Success && webreq.responseCode != 400L)
		{
			Debug.LogWarning(webreq.error);
			GlobalBehaviour.GetInstance.PlayMsgTts("网络连接失败", "Network connection failure", null, false);
			global::UnityEngine.Object.Destroy(waiting.gameObject);
			yield break;
		}

		RechargeLayer.GameOrderResult ret = JsonUtility.FromJson<RechargeLayer.GameOrderResult>(webreq.downloadHandler.text);
		// If parsing yields no object, nothing is spoken and only the overlay is removed.
		if (ret != null)
		{
			if (ret.Success)
			{
				switch (payMode)
				{
				case "wechat_app":
					// The app modes pass reply fields to PlatformAdaptManage. The web modes open a
					// page keyed by OutTradeNo.
					PlatformAdaptManage.GetInstance.WeixinRecharge(ret.PrepayId, ret.NonceStr, ret.Timestamp, ret.PaySign);
					break;
				case "alipay_app":
					PlatformAdaptManage.GetInstance.AlipayRecharge(ret.AlipayOrderString);
					break;
				case "alipay_web":
					Application.OpenURL("http://www.callarix.com/recharge?OutTradeNo=" + ret.OutTradeNo);
					break;
				case "paypal":
				{
					string lang;
					// English takes precedence; otherwise UseTraditional picks zh-TW over zh-CN.
					if (GlobalBehaviour.GetInstance.UseEnglish)
					{
						lang = "en";
					}
					else if (!GlobalBehaviour.GetInstance.UseTraditional)
					{
						lang = "zh-CN";
					}
					else
					{
						lang = "zh-TW";
					}
					Application.OpenURL("http://api.callarix.com/orders/Recharge/paypal/pay?outTradeNo=" + ret.OutTradeNo + "&lang=" + lang);
					break;
				}
				default:
					Debug.Log("不支持的支付方式");
					break;
				}
			}
			else
			{
				GlobalBehaviour.GetInstance.PlayMsgTts(ret.Message, null, false);
			}
		}
		global::UnityEngine.Object.Destroy(waiting.gameObject);
		yield break;
	}

	private void AlipayRecharge()
	{
		base.StartCoroutine(this.CreateWebOrder("alipay_app"));
	}

	private void WeixinRecharge()
	{
		base.StartCoroutine(this.CreateWebOrder("wechat_app"));
	}

	/// <summary>
	/// Logs the result string and speaks it unchanged.
	/// </summary>
	private void WeixinRechargeResp(string strResp)
	{
		Debug.Log("WeixinRechargeResp," + strResp);
		GlobalBehaviour.GetInstance.PlayMsgTts(strResp, null, false);
	}

	private void AlipayRechargeResult(string strResult)
	{
		Debug.Log("AlipayRechargeResult," + strResult);
		GlobalBehaviour.GetInstance.PlayMsgTts(strResult, null, false);
	}

	private void PayPalRecharge()
	{
		base.StartCoroutine(this.CreateWebOrder("paypal"));
	}

	private void CyriVioBalanceRecharge()
	{
		// Holds the prompt and cancel text in Chinese first, then the same pair in English.
		string[] array = new string[]
		{
			"请输入云帆银行密码",
			"取消购买",
			"Please enter the password of the CyriVio Bank",
			"Cancel the purchase"
		};
		// Input is limited to 32 characters. An empty entry speaks a prompt and sends nothing.
		GlobalBehaviour.GetInstance.ShowInput(array, delegate(string strInput)
		{
			if (string.IsNullOrEmpty(strInput))
			{
				GlobalBehaviour.GetInstance.PlayMsgTts("请先输入云帆银行密码", "Please enter the password of the CyriVio Bank first.", null, false);
			}
			else
			{
				base.StartCoroutine(this.CyriVioBalanceRechargeIEnumerator(strInput));
			}
		}, 32, "", InputField.ContentType.Standard);
	}

	/// <summary>
	/// Posts the order to the balance-payment endpoint as a form. The password goes through
	/// Aip.GetPwdMd5, so the plain text is not itself a form field.
	/// </summary>
	private IEnumerator CyriVioBalanceRechargeIEnumerator(string strPwdPlain)
	{
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("GameId", "2");
		wwwform.AddField("ItemId", "16");
		wwwform.AddField("InsurePass", Aip.GetPwdMd5(strPwdPlain));
		wwwform.AddField("UserId", GlobalBehaviour.GetInstance.userID.ToString());
		wwwform.AddField("SenderOrderId", this.orderId);
		wwwform.AddField("Amount", this.money.ToString());
		wwwform.AddField("RoleId", GlobalData.GetInstance.RoleInfo.dwUserID.ToString());
		wwwform.AddField("ZoneId", GlobalBehaviour.GetInstance.serverId.ToString());
		wwwform.AddField("ServerId", GlobalBehaviour.GetInstance.serverId.ToString());
		wwwform.AddField("ChannelId", ((int)GlobalBehaviour.GetInstance.globalSettings.Channel).ToString());
		wwwform.AddField("FactionId", GlobalData.GetInstance.myUnion.unionID.ToString());

		Dictionary<string, string> headers = new Dictionary<string, string>();
		GlobalBehaviour.CheckAddHostWWW(headers);
		WWW www = new WWW(GlobalBehaviour.official_website + "orders/Recharge/pay-by-balance", wwwform.data, headers);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Http Ret：" + www.text);
			RechargeLayer.JsRet jsRet = JsonUtility.FromJson<RechargeLayer.JsRet>(www.text);
			Debug.Log("CyriVioBalanceRecharge,jsRet.issucceed=" + jsRet.issucceed.ToString() + ",jsRet.error=" + jsRet.error);
			// On HTTP success the error text is spoken whether or not issucceed is true.
			GlobalBehaviour.GetInstance.PlayMsgTts(jsRet.error, null, false);
		}
		else
		{
			// On HTTP failure the body is first read as a structured error. If that parse throws,
			// the generic network message is spoken instead.
			try
			{
				RechargeLayer.JsErrorRet jsErrorRet = JsonUtility.FromJson<RechargeLayer.JsErrorRet>(www.text);
				GlobalBehaviour.GetInstance.PlayMsgTts(jsErrorRet.Message, null, false);
			}
			catch
			{
				Debug.LogWarning(www.error + ",\r\n" + www.text);
				GlobalBehaviour.GetInstance.PlayMsgTts("网络连接失败", "Network connection failure", null, false);
			}
		}
		yield break;
	}

	/// <summary>
	/// JsonUtility.ToJson turns these public field names directly into the JSON keys of the order
	/// request.
	/// </summary>
	[Serializable]
	public class CreateGameOrderApiRequest
	{
		public long UserId;

		public int GameId;

		public int RoleId;

		public int ZoneId;

		public int ServerId;

		public int ChannelId;

		public int ItemId;

		public double Amount;

		public string PayChannel;

		public string FactionId;

		public string SenderOrderId;
	}

	/// <summary>
	/// Each mode reads different fields: the app adapters use PrepayId, NonceStr, Timestamp,
	/// PaySign or AlipayOrderString, and the web modes use OutTradeNo.
	/// </summary>
	[Serializable]
	public class GameOrderResult
	{
		public bool Success;

		public string Message;

		public string OutTradeNo;

		public long OrderId;

		public string PayUrl;

		public string PrepayId;

		public string WxAppId;

		public string NonceStr;

		public string Timestamp;

		public string PaySign;

		public string Package;

		public string AlipayOrderString;
	}

	[Serializable]
	private class JsErrorRet
	{
		public bool Success;

		public string Message;
	}

	/// <summary>
	/// data is typed as string so the first parse only needs state and msg.
	/// </summary>
	[Serializable]
	private class JsCreatePayOrderErr
	{
		public byte state;

		public string data;

		public string msg;
	}

	[Serializable]
	private class JsCreatePayOrderData
	{
		public string @extension;

		public string user_id;

		public string orderID;

		public string payCode;
	}

	[Serializable]
	private class JsCreatePayOrderOk
	{
		public byte state;

		public RechargeLayer.JsCreatePayOrderData data;

		public string msg;
	}

	[Serializable]
	private class JsWeixinOrderInfo
	{
		public string prepayid;

		public string noncestr;

		public string sign;

		public string timestamp;
	}

	[Serializable]
	private class JsCreatePayOrderWeiXin
	{
		public bool issucceed;

		public string error;

		public RechargeLayer.JsWeixinOrderInfo info;
	}

	[Serializable]
	private class JsCreatePayOrderAlipay
	{
		public bool issucceed;

		public string error;

		public string info;
	}

	[Serializable]
	private class JsWeixinAccessTokenData
	{
		public string account_name;

		public string token;
	}

	[Serializable]
	private class JsWeixinAccessToken
	{
		public bool issucceed;

		public string error;

		public RechargeLayer.JsWeixinAccessTokenData info;
	}

	[Serializable]
	private class JsRet
	{
		public bool issucceed;

		public string error;
	}
}
