/*
 * Builds the red-envelope screens as lists of spoken menu entries. There are three of them: the
 * status view of one envelope, a form for an envelope's code or four-character idiom, and a form
 * for sending a currency envelope to a chat channel. Each public setter fills the inherited base
 * menu. Its button handlers check the input, speak any error through GlobalBehaviour
 * text-to-speech and send a command through NetClient. Server replies come back as an
 * stHongBaoListClientCmd passed to SetHongbaoInfo, whose get field picks the branch, and a
 * moneyType of 15 switches every text to the watermelon wording.
 */
using static ChatClientCmd;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 红包界面
/// </summary>
public class HongbaoLayer : UIBase
{
    public HongbaoLayer() : base()
    {
        order = 1;
    }

    /// <summary>
    /// 设置红包
    /// </summary>
    public void SetHongbaoInfo(stHongBaoListClientCmd info)
    {
        // A get value of 3 means the envelope was already received, so only a spoken message
        // results and no menu is cleared or built.
        if (info.get == 3)
        {//已经收过红包
            if(info.moneyType==15)
                GlobalBehaviour.GetInstance.PlayTts("你来晚了，西瓜已经被分完了", "You're late. The watermelons have all been taken away");
            else GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(511), CTableManagerSys.GetYuyanbaoDes(511));
            return;
        }

        // From here the menu is rebuilt from scratch, so a newer reply replaces the earlier
        // entries instead of appending to them.
        IsAutoSpeak = false;
        DelAllMenu(baseMenu);
        // The open button appears only while portions remain and this player has got nothing. For
        // example, totalNum 10, getNum 4 and meGetMoney 0 show it, while meGetMoney 50 falls
        // through to the summary.
        if (info.getNum < info.totalNum && info.meGetMoney == 0)
        {
            MenuButton openBtn = null;
            if(info.moneyType==15)
                openBtn = CreateMenuButton("抢西瓜","Take watermelon");
            else openBtn = CreateMenuButton("拆红包", "Open the red envelope");
            openBtn.onclick = delegate ()
            {
                // Clicks are ignored on a cross server, and the button stays clickable in that
                // case.
                if (GlobalData.GetInstance.IsCrossServer())
                    return;
                stHongBaoGetClientCmd cmd = new stHongBaoGetClientCmd();
                cmd.hongBaoID = info.hongBaoID;
                // Action 2 asks the server for a portion, and the reply comes back into this
                // method as a new list command.
                cmd.action = 2;
                NetClient.ClientSendCommand(cmd);
                // Blocking the button after sending stops a second request before the reply
                // rebuilds the menu.
                openBtn.forbidClick = true;
            };
        }
        else if (info.getNum>0)
        {
            if (info.moneyType == 15)
            {
                // Each watermelon share is one piece, so counts stand in for amounts: totalNum 8
                // and getNum 3 report 3 taken and 5 remaining.
                CreateMenu(string.Format("{0}块{1}，已被分走{2}块，剩余{3}块", info.totalNum, CUtility.GetStrMoney(info.moneyType), info.getNum, info.totalNum - info.getNum),
                    string.Format("{0} {1}, taken away: {2}, remain: {3}", info.totalNum, CUtility.GetStrMoney(info.moneyType), info.getNum, info.totalNum - info.getNum));
                if (info.meGetMoney > 0)
                    CreateMenu("你已经分走了1块" + CUtility.GetStrMoney(info.moneyType),
                        "You have taken away 1 " + CUtility.GetStrMoney(info.moneyType));
                // Only the first info.num records of info.info are read, so num must not exceed
                // that array's length.
                for (int i = 0; i < info.num; i++)
                    CreateMenu(info.info[i].name + "分走了1块" + CUtility.GetStrMoney(info.moneyType),
                        info.info[i].name + " taken away 1 " + CUtility.GetStrMoney(info.moneyType));
            }
            else
            {
                // Money envelopes report the total sum plus opened and remaining portions;
                // totalNum 5 with getNum 2 leaves 3.
                CreateMenu(string.Format("{0}{1}红包，共{2}份，已拆开{3}份，剩余{4}份", info.money, CUtility.GetStrMoney(info.moneyType), info.totalNum, info.getNum, info.totalNum - info.getNum),
                    string.Format("{0} {1} red envelope, total: {2}, opened: {3}, remain: {4}", info.money, CUtility.GetStrMoney(info.moneyType), info.totalNum, info.getNum, info.totalNum - info.getNum));
                if (info.meGetMoney > 0)
                    CreateMenu("你拆到的金额：" + info.meGetMoney.ToString() + GetTypeStr(info.meType),
                        "The amount you got: " + info.meGetMoney.ToString() + GetTypeStr(info.meType));
                // Each grabber line ends with GetTypeStr of that record's flags, marking fastest,
                // luckiest or unluckiest.
                for (int i = 0; i < info.num; i++)
                    CreateMenu(info.info[i].name + "拆到了" + info.info[i].money.ToString() + GetTypeStr(info.info[i].type),
                info.info[i].name + " got " + info.info[i].money.ToString() + GetTypeStr(info.info[i].type));
            }
        }
        // get 1 is the result of this player's own grab: success if meGetMoney is positive,
        // otherwise the envelope ran out.
        if (info.get == 1)
        {
            if (info.meGetMoney > 0)
            {
                if(info.moneyType==15)
                    GlobalBehaviour.GetInstance.PlayMsgTts("恭喜你分到了1个" + CUtility.GetStrMoney(info.moneyType),
                        "Congratulations on grabbing 1 " + CUtility.GetStrMoney(info.moneyType));
                else 
                GlobalBehaviour.GetInstance.PlayMsgTts("恭喜你抢到了" + info.meGetMoney.ToString() + CUtility.GetStrMoney(info.moneyType),
                    "Congratulations on grabbing " + info.meGetMoney.ToString() + CUtility.GetStrMoney(info.moneyType));
                AudioManager.GetInstance.PlayAudio("Sound/Tips/EnvelopeSucess");
            }
            else
            {
                if (info.moneyType == 15)
                    GlobalBehaviour.GetInstance.PlayMsgTts("很遗憾，西瓜被分完了","Unfortunately, the watermelon was grabbed empty.");
                else GlobalBehaviour.GetInstance.PlayMsgTts("很遗憾，红包被抢光了", "Unfortunately, the red envelope was grabbed empty.");
                AudioManager.GetInstance.PlayAudio("Sound/Tips/EnvelopeFailure");
            }
            // With nothing taken there is no summary to show, so the layer closes itself.
            if (info.getNum <= 0)
            {
                DestroySelf(false);
                return;
            }
        }
        else if (info.get == 2)
        {
            // get 2 means the daily limit was reached, and the method returns without focusing the
            // menu.
            if(info.moneyType==15)
                GlobalBehaviour.GetInstance.PlayMsgTts("今日分瓜次数已达上限","You have used up the number of times to take watermelons");
            else GlobalBehaviour.GetInstance.PlayTts("今日领取系统红包次数已达上限","You have used up the number of times to collect system Red envelopes");
            return;
        }
        else
        {
            // Focus moves to the rebuilt menu only here; after a get 1 result the menu is rebuilt
            // but not focused.
            FocusCurMenu();
        }
    }

    /// <summary>
    /// Turns a bit set into suffix text in the current UI language: bit 1 is fastest, bit 2 best
    /// luck and bit 4 worst luck, so type 5 gives fastest plus worst. With no bit set it returns
    /// null, which string concatenation treats as empty.
    /// </summary>
    private string GetTypeStr(byte type)
    {
        string str = null;
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            if ((type & 1) != 0)
                str += ", Fastest speed";
            if ((type & 2) != 0)
                str += ", Best of luck";
            if ((type & 4) != 0)
                str += ", Worst of luck";
        }
        else
        {
            if ((type & 1) != 0)
                str += "，速度最快";
            if ((type & 2) != 0)
                str += "，手气最佳";
            if ((type & 4) != 0)
                str += "，手气最差";
        }
        return str;
    }

    /// <summary>
    /// 设置口令
    /// </summary>
    public bool SetCodeInfo(uint id, uint thisid)
    {
        // The layer takes this form only once; if menus already exist it closes itself and reports
        // false.
        if (!baseMenu.IsEmpty)
        {
            DestroySelf(true);
            return false;
        }
        MenuInputField code = CreateMenuInputField("红包口令", "Red envelope Code", null, 255, InputField.ContentType.Standard, "", false);
        // The start and end fields take one character each, so mask positions are single digits 0
        // to 9.
        MenuInputField start = CreateMenuInputField("遮挡字符起始位置", "Occlusion character start position", null, 1, InputField.ContentType.IntegerNumber, "0", true);
        MenuInputField end = CreateMenuInputField("遮挡字符结束位置", "Occlusion character end position", null, 1, InputField.ContentType.IntegerNumber, "0", true);
        // Only id 775 keeps the mask fields. Any other id hides them and relabels the code field,
        // which switches the send handler to the four-character rule.
        if (id != 775)
        {
            start.isHide = true;
            end.isHide = true;
            SetMenuName(code, "红包成语", "Red envelope idiom");
        }
        CreateMenuButton("发送红包", "Send the red envelope", null, delegate () {
            // The text is run through the word filter and rejected if the filter changed anything.
            string content = CTableManagerSys.FilterInfo(code.text);
            if (content != code.text)
            {
                GlobalBehaviour.GetInstance.PlayTts("不可使用敏感词", "Do not use sensitive words");
                return;
            }
            if (!start.isHide && !end.isHide)
            {
                // With masking, the code must be 3 to 10 characters long.
                if (content.Length < 3 || content.Length > 10)
                {
                    GlobalBehaviour.GetInstance.PlayTts(CUtility.LongDataErr(code.name, 3, 10));
                    return;
                }
                byte s=0, e=0;
                // A failed parse leaves 0, so an empty field counts as position 0.
                byte.TryParse(start.text, out s);
                byte.TryParse(end.text, out e);
                if (s > e)
                {
                    GlobalBehaviour.GetInstance.PlayTts(CUtility.GreatStr(start.name, end.name));
                    return;
                }
                // The masked span from s to e is inclusive and may cover at most half the code.
                // Length 6 with s 1 and e 3 gives 3*2 = 6 and is accepted, while e 4 gives 8 and
                // is rejected.
                if ((e-s+1)*2 > content.Length)
                {
                    GlobalBehaviour.GetInstance.PlayTts("遮挡字符长度必须小于一半", "Occlusion character length must be less than half");
                    return;
                }
            }
            else
            {
                if (content.Length != 4)
                {
                    GlobalBehaviour.GetInstance.PlayTts(CUtility.LongDataErr(code.name));
                    return;
                }
                // Without masking, each of exactly four characters must fall in the ideograph
                // range the pattern names.
                for(int i = 0; i < content.Length; ++i)
                {
                    if(!new Regex("^[一-龻]$").IsMatch(content[i].ToString()))
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CUtility.TipInputFormat("Chinese", "中文"));
                        return;
                    }
                }
                // Conversion to simplified form happens only after validation, so the text sent
                // may differ from what was typed.
                content = CUtility.ToSimplified(content);
            }

            stHongBaoCodeClientCmd cmd = new stHongBaoCodeClientCmd();
            cmd.hongBaoID = thisid;
            cmd.code = content;
            // Mask bytes are written only when the fields are visible; otherwise the command's
            // mask is left untouched.
            if (!start.isHide && !end.isHide)
            {
                byte.TryParse(start.text, out cmd.mask[0]);
                byte.TryParse(end.text, out cmd.mask[1]);
            }
            NetClient.ClientSendCommand(cmd);
            // The form closes right after sending, without waiting for the server reply.
            DestroySelf(true);
        });
        FocusCurMenu();
        return true;
    }

    /// <summary>
    /// Builds the send form for a currency envelope; field text is read only when the send button
    /// is clicked.
    /// </summary>
    public void SetCustomHongbao(uint thisid)
    {
        // Field lengths 7 and 2 match the digit counts of the upper limits 9999999 and 50.
        MenuInputField currencyInput = CreateMenuInputField("通宝数量（20000到9999999）", "Quantity of Currency (20000 to 9999999)", null, 7, InputField.ContentType.Standard, "", true);
        MenuInputField numInput = CreateMenuInputField("红包份数（2到50）", "Number of red envelope portions (2 to 50)", null, 2, InputField.ContentType.Standard, "", true);
        // channel is a local captured by both handlers, so toggling it in chlMenu changes what the
        // send button later uses. It starts at the union channel.
        enumChatType channel = enumChatType.CHAT_TYPE_UNION;
        // The toggle entry has no fixed text; its onfocus speaks the current channel each time.
        Menu chlMenu = CreateMenu(null, null);
        chlMenu.onfocus = delegate {
            GlobalBehaviour.GetInstance.PlayTts("发送频道，当前为" + (channel == enumChatType.CHAT_TYPE_UNION ? "帮派" : "世界") + "频道，点击切换", "Chat channel to send, currently " + (channel == enumChatType.CHAT_TYPE_UNION ? "Gang": "World") + " channel, click to switch");
        };
        chlMenu.onclick = delegate {
            if (channel == enumChatType.CHAT_TYPE_UNION)
            {
                channel = enumChatType.CHAT_TYPE_WORLD;
                GlobalBehaviour.GetInstance.PlayTts("已切换为世界频道", "Switched to World channel");
            }
            else
            {
                channel = enumChatType.CHAT_TYPE_UNION;
                GlobalBehaviour.GetInstance.PlayTts("已切换为帮派频道", "Switched to Gang channel");
            }
        };
        CreateMenuButton("发送红包", "Send the red envelope", null, delegate () {
            uint currency = 0;
            // A parse failure leaves 0, which the range check then rejects.
            uint.TryParse(currencyInput.text, out currency);
            if (currency < 20000 || currency > 9999999)
            {
                GlobalBehaviour.GetInstance.PlayTts("发送通宝数量应在20000到9999999之间", "The quantity of Currency to send should be between 20000 and 9999999");
                return;
            }
            byte num = 0;
            byte.TryParse(numInput.text, out num);
            if (num < 2 || num > 50)
            {
                GlobalBehaviour.GetInstance.PlayTts("红包份数应在2到50之间", "The number of red envelope portions should be between 2 and 50");
                return;
            }
            // Checks run in the order range, portions, debt, balance and union; the first failure
            // speaks its message and stops.
            if (GlobalData.GetInstance.TongBaoBan > 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("你处于通宝负债状态", "You are in a debt state on Currency");
                return;
            }
            if (GlobalData.GetInstance.TongBao < currency)
            {
                GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_tongBao));
                return;
            }
            // Choosing the union channel without a union returns with no message from this
            // handler.
            if (channel == enumChatType.CHAT_TYPE_UNION && !GlobalData.GetInstance.HaveMyUnion())
                return;
            stHongBaoCustomClientCmd cmd = new stHongBaoCustomClientCmd();
            cmd.itemID = thisid;
            cmd.money = currency;
            cmd.num = num;
            // The enum value is narrowed to a byte for the command.
            cmd.channel = (byte)channel;
            NetClient.ClientSendCommand(cmd);
            DestroySelf(false);
        });
        FocusCurMenu();
    }
}
