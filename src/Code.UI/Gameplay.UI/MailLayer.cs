/*
 * Builds a speech-driven mail screen. Init creates two bulk-action menus and a hidden detail menu,
 * then asks the server for the mail list. UpdateMailList rebuilds one menu per mail from
 * GlobalData.mMailList, and clicking one either reuses a cached detail from mDicMailDetail or
 * requests it with stOpenMailClientCmd. OnRcvMailDetail fills the detail menu with the body,
 * money, items and an extract or delete action. curDetail remembers the open mail so that a
 * rebuilt list reopens it, and OneKeyHandle sends extract or delete commands for many mails at
 * once, at most once per second.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MailLayer : UIBase {
    /// <summary>
    /// Menus built by UpdateMailList for the current list, kept so the next rebuild deletes exactly
    /// these and leaves the bulk-action menus in place.
    /// </summary>
    List<UIBase.Menu> myMail = new List<UIBase.Menu>();
    /// <summary>
    /// Zero means no mail is open, and mails with id 0 are never listed, so resetting it to 0 stops
    /// a rebuild from reopening a mail.
    /// </summary>
    UInt32 curDetail = 0;   // 当前预览的邮件
    /// <summary>
    /// Cap on listed entries: with 25 mails, only the first 10 slots get menus.
    /// </summary>
    private int mMaxMailnum = 10;
    Menu tempSeeInfo;
    Menu extractAll;
    Menu delAllRead;

    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Mail");
        extractAll = CreateMenu("一键提取附件", "Extract All Attachments");
        extractAll.helpId = 30095;
        extractAll.onclick = () =>
        {
            OneKeyHandle(SendExtractItemCmd, "申请提取邮件{0}个", "Apply extract {0} mails Successfully", false);
        };

        delAllRead = CreateMenu("一键删除已读", "Delete All Useless Mail ");
        delAllRead.helpId = 30096;
        delAllRead.onclick = () =>
            {
                OneKeyHandle(SendDelMailCmd, "申请删除邮件{0}个", "Apply delete {0} mail successfully", true);
            };

        // One detail menu is reused for every opened mail; it is hidden so it is not a visible
        // list entry, and each OnRcvMailDetail clears and refills its children.
        tempSeeInfo = CreateMenu(null);
        HideMenu(tempSeeInfo);
        NetClient.ClientSendCommand(new MailAuctionClientCmd.stGetListMailClientCmd());
    }

    public void OnRcvMailDetail(MailAuctionClientCmd.stContentMailClientCmd item)
    {
        // Opening a different mail resets focus to its first line, while reopening the same mail
        // keeps curIndex so focus returns where it was, clamped before the final jump.
        if (curDetail != item.mailID)
        {
            curDetail = item.mailID;
            tempSeeInfo.curIndex = 0;
        }
        DelAllMenu(tempSeeInfo);

        string CN = string.Empty;
        string EN = string.Empty;

        // The body line starts with empty names; its text is built from item.text and spoken only
        // when the line gains focus.
        UIBase.Menu child = CreateMenu(CN, EN, tempSeeInfo);
        child.helpId = 30097;
        child.onfocus = () =>
        {
            CN = string.Format("邮件内容，{0}", item.text);
            EN = string.Format("Content of the mail is {0}", item.text);
            GlobalBehaviour.GetInstance.PlayTts(CN, EN);
        };
        if (item.accessory)
        {
            //创建附件menu
            if (item.sendMoney > 0)
            {
                string CNX = CUtility.GetStrMoney(item.moneyType) + "，数量" + item.sendMoney;
                string ENX = CUtility.GetStrMoney(item.moneyType) + ", Count " + item.sendMoney;
                CreateMenu(CNX, ENX, tempSeeInfo);
            }
            // Counts the attachment entries the bag must hold; the extract button checks it with
            // IsBagFull when clicked.
            byte count = 0;
            // When the first two attachment ids are 600 and 601, num[0] is read as a title id and
            // num[1] as an end stamp spoken through GetSecStamp; they count as two entries, and
            // regular items start at slot 2.
            if (item.item[0] == 600 && item.item[1] == 601)
            {
                //先创建物品，再创建时间
                var title = CreateMenu(null, null, tempSeeInfo);
                TitleTable tt = CTableManagerSys.GetTitle((UInt16)item.num[0], 1);
                SetMenuName(title, "称号" + tt.name, "Title " + tt.name);
                var time = CreateMenu(null, null, tempSeeInfo);
                var et = item.num[1];
                time.onfocus = () =>
                    {
                        GlobalBehaviour.GetInstance.PlayTtsFormat("剩余时间，", "Remain time ", CGameTime.Instance.GetSecStamp(et, true));
                    };


                count += 2;
                for (int i = 2; i < item.num.Length; i++)
                {
                    // Slots with a zero id or a zero quantity are empty and skipped.
                    if (item.item[i] != 0 && item.num[i] != 0)
                    {
                        var sub = CreateMenu(null, null, tempSeeInfo);
                        var it = CTableManagerSys.GetObjectBase(item.item[i]);
                        SetMenuName(sub, string.Format("{0}，数量{1}", it.strName, item.num[i]), string.Format("{0}，Count {1}", it.strName, item.num[i]));
                        count++;
                    }
                }
            }
            else if (item.item[0] == 602 && item.item[1] == 603)
            {
                CreateMenu("活跃有礼每日消费仙石" + item.num[1].ToString(), "Active and polite daily consumption of diamond " + item.num[1].ToString(), tempSeeInfo);
                count += 2;
            }
            else
            {
                for (int i = 0; i < item.num.Length; i++)
                {
                    if (item.item[i] != 0 && item.num[i] != 0)
                    {
                        var sub = CreateMenu(null, null, tempSeeInfo);
                        var it = CTableManagerSys.GetObjectBase(item.item[i]);
                        SetMenuName(sub, string.Format("{0}，数量{1}", it.strName, item.num[i]), string.Format("{0}，Count {1}", it.strName, item.num[i]));
                        count++;
                    }
                }
            }
            Menu extractMenu = CreateMenu("提取附件", "Extract attachments", tempSeeInfo);
            extractMenu.helpId = 30098;
            extractMenu.onclick = () =>
            {
                // Clicking does nothing further when the bag cannot take count more entries.
                if (GlobalData.GetInstance.IsBagFull(count))
                {
                    return;
                }
                SendExtractItemCmd(item.mailID);
                GlobalData.GetInstance.isMailTip = true;
            };
        }
        else
        {
            // Mail without attachments gets a delete action instead, behind a confirmation dialog.
            Menu delmail = CreateMenu("删除邮件", "Delete this mail", tempSeeInfo);
            delmail.onclick = () =>
            {
                UIBase.CreateMakeSure("删除后将无法恢复，您确定删除吗", "Can not recover after deleting", () =>
                {
                    SendDelMailCmd(item.mailID);
                    GlobalData.GetInstance.isMailTip = true;
                });
            };
        }

        for (int i = 0; i < tempSeeInfo.menuList.Count; i++)
        {
            // baseMenu.curIndex is read inside the lambda, so back returns to whichever base entry
            // is current when it is pressed.
            tempSeeInfo.menuList[i].onback = () => JumpMenu(baseMenu.menuList[baseMenu.curIndex], true);
        }

        // Clamps the kept index to the new child count: if focus was on index 5 and the mail now
        // has 3 lines, it lands on index 2.
        JumpMenu(tempSeeInfo.menuList[Math.Min(tempSeeInfo.curIndex, tempSeeInfo.menuList.Count - 1)], true);

    }

    public void UpdateMailList()
    {
        if (myMail.Count > 0)
        {
            // Deletes from the end, so RemoveAt never shifts an index still to be visited.
            for (int i = myMail.Count - 1; i >= 0; i--)
            {
                DelMenu(myMail[i]);
                myMail.RemoveAt(i);
            }
        }

        List<MailAuctionClientCmd.stMailListInfo> mail = GlobalData.GetInstance.mMailList;

        // With no mail, focus goes to the first entry of the base menu and the method stops.
        if (mail.Count <= 0)
        {
            JumpMenu(baseMenu.menuList[0], false);
            return;
        }
        Menu tPreMenu = null;
        // This caps slots, not valid mails, so id 0 slots within the first 10 mean fewer entries
        // are listed.
        int maxmail = (mail.Count < mMaxMailnum) ? mail.Count : mMaxMailnum;
        int k = 0;
        for (int i = 0; i < maxmail; i++)
        {
            if (mail[i].id == 0)
            {
                continue;
            }
            // k numbers only the listed mails, so the spoken index has no gaps where entries with
            // id 0 were skipped.
            k++;
            MailAuctionClientCmd.stMailListInfo item = mail[i];
            string title = string.IsNullOrEmpty(item.title) ? "无" : item.title;
            string accessory = ContainItemStatus(item.accessory);
            string endtime = GetMailTime(item.endTime);
            string name = string.Format("{0}，{1}，{2}，来自{3}，{4}", k, title, accessory, item.fromName, endtime);
            string name2 = string.Format("{0}, {1}, {2}, come from {3},{4}", k, title, accessory, item.fromName, endtime);
            Menu newsitem = CreateMenu
            (
             name,
             name2
            , null
            );
            newsitem.menuList = new List<Menu>();
            newsitem.onclick = () =>
            {
                MailAuctionClientCmd.stContentMailClientCmd data = null;
                // Uses the cached detail when there is one; otherwise it sends stOpenMailClientCmd
                // and shows nothing yet.
                if (GlobalData.GetInstance.mDicMailDetail.TryGetValue(item.id, out data))
                {
                    OnRcvMailDetail(data);
                }
                else
                {
                    NetClient.ClientSendCommand(new MailAuctionClientCmd.stOpenMailClientCmd() { mailID = item.id });
                }

            };
            // Remembers the entry of the mail that was open before the rebuild.
            if (curDetail == item.id)
            {
                tPreMenu = newsitem;
            }
            myMail.Add(newsitem);
        }
        // If the open mail is no longer listed, focus goes to the first mail, or to the base menu
        // when no mail was listed.
        if (tPreMenu == null)
        {
            JumpMenu(myMail.Count > 0 ? myMail[0] : baseMenu.menuList[0], myMail.Count > 0);
            return;
        }
        // Running the entry's onclick rebuilds its detail view and jumps back into it.
        tPreMenu.onclick();
    }

    void SendMailTo()
    {
        NetClient.ClientSendCommand(new MailAuctionClientCmd.stSendMailClientCmd()
        {
            toName = null,
            title = null,
            text = null,
            sendMoney = 0,
            recvMoney = 0,
            moneyType = 0,
            itemID = 0,
            itemNum = 0
        });
    }
    float sendtimer = 0.0f;
    /// <summary>
    /// Applies sendact to the first entries of mMailList and speaks how many commands were sent,
    /// with cn and en as format strings whose {0} becomes that number.
    /// </summary>
    void OneKeyHandle(Action<UInt32> sendact, string cn, string en, bool isDel)
    {
        curDetail = 0;
        List<MailAuctionClientCmd.stMailListInfo> tmpMail = GlobalData.GetInstance.mMailList;

        if (tmpMail.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("邮件列表为空", "The mailing list is empty");
            return;
        }
        // A call within 1 second of the last completed run is refused.
        if ((Time.time - sendtimer) < 1.0f)
        {
            GlobalBehaviour.GetInstance.PlayTts("操作太频繁了", "The operation is too frequent ");
            return;
        }
        int count = tmpMail.Count;

        if (!isDel)
        {
            // Extraction needs at least one free slot, and the scan is cut to the number of free
            // slots: with 8 mails, BagLimit 50 and 46 items held, only the first 4 mails are
            // examined.
            if (GlobalData.GetInstance.IsBagFull(1))
            {
                return;
            }
            else
            {
                int bagfree = GlobalData.GetInstance.BagLimit - GlobalData.GetInstance.propertyInfoDic.Count;
                if (count > bagfree)
                {
                    count = bagfree;
                }
            }
        }
        

        int k = 0;
        for (int i = 0; i < count; i++)
        {
            if (tmpMail[i] == null)
            {
                continue;
            }
            // Deletion skips mail that still has attachments and mail whose detail is not in
            // mDicMailDetail.
            if (isDel && (tmpMail[i].accessory || !GlobalData.GetInstance.mDicMailDetail.ContainsKey(tmpMail[i].id)))
            {
                continue;
            }
            // Extraction sends only for mail with attachments, and k counts the commands sent for
            // the spoken total.
            if (tmpMail[i].accessory || isDel)
            {
                sendact(tmpMail[i].id);
                k++;
            }
        }
        // The timer is stamped only after a run that passed the checks, so an empty list or a full
        // bag does not start the cooldown.
        sendtimer = Time.time;
        GlobalData.GetInstance.isMailTip = true;
        GlobalBehaviour.GetInstance.PlayMsgTts(string.Format(cn, k), string.Format(en, k));

    }

    void SendExtractItemCmd(UInt32 mailID)
    {

        NetClient.ClientSendCommand(new MailAuctionClientCmd.stGetItemMailClientCmd()
        {
            mailID = mailID,
        });

    }

    void SendDelMailCmd(UInt32 mailID)
    {
        NetClient.ClientSendCommand(new MailAuctionClientCmd.stDelMailClientCmd()
        {
            mailID = mailID,
        });
        // Clearing curDetail keeps a later rebuild from reopening the deleted mail.
        curDetail = 0;
    }

    void SendRtnBackCmd(UInt32 mailID)
    {
        NetClient.ClientSendCommand(new MailAuctionClientCmd.stTurnBackMailClientCmd()
        {
            mailID = mailID,
        });
    }
    string ReadingState(byte type)
    {
        // Picks the English or Chinese phrase from the UseEnglish setting: type 2 reads as read,
        // and any other value reads as unread.
        bool gI = GlobalBehaviour.GetInstance.UseEnglish;
        string state = null;
        if (gI == true)
        {
            state = type == 2 ? "You have read it" : "You have not read it";
        }
        else
        {
            state = type == 2 ? "已读" : "未读";
        }
        return state;
    }
    string ContainItemStatus(bool type)
    {
        bool gI = GlobalBehaviour.GetInstance.UseEnglish;
        string state = null;
        if (gI == true)
        {
            state = type == true ? "Attachments are in it" : "No Attachments";
        }
        else
        {
            state = type == true ? "有附件" : "无附件";
        }
        return state;
    }
    /// <summary>
    /// Turns seconds left into the largest whole unit: 90000 s gives 1 day, 7200 s gives 2 hours,
    /// and 150 s gives 2 minutes, while under 60 s it uses common text 26396. Units are truncated,
    /// so 86399 s reads as 23 hours.
    /// </summary>
    string GetMailTime(UInt32 sec)
    {
        UInt32 day = sec / 60 / 60 / 24;
        string str = "";

        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            if (day > 0)
            {
                str = string.Format("expire in {0} days", day);
            }
            else
            {
                UInt32 hours = sec / 60 / 60;
                if (hours > 0)
                {
                    str = string.Format("expire in {0} hours", hours);
                }
                else
                {
                    UInt32 minutes = sec / 60;
                    if (minutes > 0)
                    {
                        str = string.Format("expire in {0} minutes", minutes);
                    }
                    else
                    {
                        str = CUtility.GetCommon(26396);
                    }
                }
            }
        }
        else
        {
            if (day > 0)
            {
                str = day + "天后到期";
            }
            else
            {
                UInt32 hours = sec / 60 / 60;
                if (hours > 0)
                {
                    str = hours + "小时后到期";
                }
                else
                {
                    UInt32 minutes = sec / 60;
                    if (minutes > 0)
                    {
                        str = minutes + "分钟后到期";
                    }
                    else
                    {
                        str = CUtility.GetCommon(26396);
                    }
                }
            }
        }



        return str;
    }



}
