/*
 * Drives the login flow from account entry to entering the game. Init builds the account and
 * password fields, prefilled from saved accounts, then adds the saved-accounts submenu and the
 * login and quit buttons. OnLogin checks the input, stores the account with an MD5 password in
 * GlobalBehaviour, reorders the saved accounts and connects. Server replies then call
 * InitServerList and SetCharInfo, which create the zone and role submenus once and rebuild their
 * children on every call. createCharType is set by InputRoleName and read by OnCheckNameReturn, so
 * a name check reply uses the class chosen in the last input.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 登录界面：输入或选择账号密码 → 登录服务器回区列表，选择区 → 角色列表，创建、删除角色，进入游戏。
/// 网络部分由 NetAutoConnect 完成，服务器的回包经 CEventMgr 调用本界面的 InitServerList、SetCharInfo、
/// OnDeteleFailed、OnCheckNameReturn、OnCheckActive。进入游戏后 MainLayer 关闭本界面。
/// </summary>
public class LoginLayer : UIBase
{
    /// <summary>每个账号最多的角色数(LoginClientCmd.MAX_CHARINFO)</summary>
    private const int MAX_CHARINFO = 3;

    private MenuInputField accountInput;
    private MenuInputField passwordInput;
    private Menu savedMenu;
    /// <summary>
    /// Null until the first InitServerList call; after that it is reused and only its children are
    /// rebuilt.
    /// </summary>
    private Menu zoneMenu;
    /// <summary>
    /// Null until the first SetCharInfo call that shows the list; after that it is reused.
    /// </summary>
    private Menu roleMenu;

    /// <summary>保存的账号和密码，按最近使用排序</summary>
    private Dictionary<string, string> accountDic = new Dictionary<string, string>();
    /// <summary>正在创建的角色类型</summary>
    private byte createCharType;

    protected override void Init()
    {
        //登录界面不能用返回键关闭
        baseMenu.isHide = true;

        // Fills accountDic, which the field prefill, the end-edit handler and the saved list all
        // read.
        GamePrefs.GetAccountList(ref accountDic);

        accountInput = CreateMenuInputField("账号", "Account", null, 47, InputField.ContentType.Standard, GlobalBehaviour.GetInstance.account);
        passwordInput = CreateMenuInputField("密码", "Password", null, 32, InputField.ContentType.Password);
        // With no account known yet, the loop takes only the first saved entry it enumerates and
        // breaks at once; with no saved accounts both fields stay empty.
        if (string.IsNullOrEmpty(accountInput.text))
        {
            foreach (var pair in accountDic)
            {
                accountInput.text = pair.Key;
                passwordInput.text = pair.Value;
                break;
            }
        }
        else if (accountDic.ContainsKey(accountInput.text))
        {
            // A known account gets its saved password; an unknown one leaves the password empty.
            passwordInput.text = accountDic[accountInput.text];
        }
        //登录器传来的账号密码
        Aip.RecvAipCmdArg(accountInput, passwordInput);
        // After editing, a saved account's password is filled in; an unknown account leaves the
        // password field unchanged.
        accountInput.onEndEdit = delegate (string text)
        {
            string pwd;
            if (accountDic.TryGetValue(text, out pwd))
            {
                passwordInput.text = pwd;
            }
            FocusCurMenu();
        };

        savedMenu = CreateMenu("已保存的账号", "Saved accounts");
        // menuList must exist before UpdateSavedAccounts adds children and before onfocus reads
        // Count.
        savedMenu.menuList = new List<Menu>();
        savedMenu.onfocus = delegate
        {
            // The count is read on each focus, so it matches the list after every rebuild.
            GlobalBehaviour.GetInstance.PlayTts("已保存的账号，共" + savedMenu.menuList.Count + "个", "Saved accounts, total " + savedMenu.menuList.Count);
        };
        UpdateSavedAccounts();

        CreateMenuButton("登录", "Login", null, OnLogin);
        CreateMenuButton("退出游戏", "Quit game", null, delegate
        {
            GlobalBehaviour.GetInstance.OnQuitGame();
        });

        FocusCurMenu();
    }

    /// <summary>已保存账号的列表，点击选用</summary>
    private void UpdateSavedAccounts()
    {
        // Rebuilt from scratch so reordered or removed accounts leave no stale entries.
        DelAllMenu(savedMenu);
        Dictionary<string, string> noteDic = new Dictionary<string, string>();
        // Notes are fetched only for the saved accounts; an account without a note shows just its
        // name.
        GamePrefs.GetAccountNoteList(ref noteDic, new List<string>(accountDic.Keys));
        foreach (var pair in accountDic)
        {
            string account = pair.Key;
            string pwd = pair.Value;
            string note;
            noteDic.TryGetValue(account, out note);
            // Example: account "abc" with note "main" reads "abc，main"; with no note just "abc".
            string name = string.IsNullOrEmpty(note) ? account : account + "，" + note;
            string enName = string.IsNullOrEmpty(note) ? account : account + ", " + note;
            CreateMenu(name, enName, savedMenu).onclick = delegate
            {
                // Each click fills both fields from the entry's own account and password, then
                // moves focus to the account field.
                accountInput.text = account;
                passwordInput.text = pwd;
                JumpMenu(accountInput);
            };
        }
    }

    /// <summary>登录：连接登录服务器，服务器回区列表</summary>
    private void OnLogin()
    {
        // Only the account is trimmed; the password is used exactly as typed.
        string account = accountInput.text.Trim();
        if (string.IsNullOrEmpty(account))
        {
            GlobalBehaviour.GetInstance.PlayTts("请输入账号", "Please enter the account");
            JumpMenu(accountInput, false);
            return;
        }
        if (string.IsNullOrEmpty(passwordInput.text))
        {
            GlobalBehaviour.GetInstance.PlayTts("请输入密码", "Please enter the password");
            JumpMenu(passwordInput, false);
            return;
        }

        // GlobalBehaviour keeps the trimmed account and the MD5 of the password for the
        // connection, while GamePrefs.AddAccount receives the typed password.
        GlobalBehaviour.GetInstance.account = account;
        GlobalBehaviour.GetInstance.pwd = Aip.GetPwdMd5(passwordInput.text);

        //保存账号，最近登录的排在最前面
        GamePrefs.AddAccount(account, passwordInput.text);
        // Example: saved order B, A, C and a login with A gives A, B, C.
        List<string> accounts = new List<string> { account };
        foreach (string name in accountDic.Keys)
        {
            if (name != account)
            {
                accounts.Add(name);
            }
        }
        GamePrefs.UpdateAccount(accounts);
        // accountDic is reloaded from GamePrefs so it holds the new order before the saved list is
        // rebuilt.
        accountDic.Clear();
        GamePrefs.GetAccountList(ref accountDic);
        UpdateSavedAccounts();

        GlobalBehaviour.GetInstance.PlayTts("正在连接服务器", "Connecting to the server");
        // The server's zone list arrives later through InitServerList.
        NetAutoConnect.Instance.Connect();
    }

    /// <summary>
    /// 服务器列表。maxZone 电脑端的区数，mobileMaxZone 手机端的区数，lastZone 上次登录的区
    /// </summary>
    public void InitServerList(ushort maxZone, ushort mobileMaxZone, ushort lastZone)
    {
        if (zoneMenu == null)
        {
            zoneMenu = CreateMenu("选择服务器", "Select server");
            zoneMenu.menuList = new List<Menu>();
        }
        // Old zones are removed so a repeated list does not show duplicates.
        DelAllMenu(zoneMenu);
        // Mobile platforms show mobileMaxZone zones, all others maxZone.
        ushort count = Application.isMobilePlatform ? mobileMaxZone : maxZone;
        Menu last = null;
        // Zones are numbered from 1 to count; a count of 0 creates none and ends in the empty
        // branch below.
        for (ushort i = 1; i <= count; i++)
        {
            // The copy is needed because a for loop shares i across iterations; without it every
            // click would log in with the value i had when the loop ended.
            ushort zone = i;
            Menu menu = CreateMenu(zone == lastZone ? zone + "区，上次登录" : zone + "区",
                zone == lastZone ? "Zone " + zone + ", last login" : "Zone " + zone, zoneMenu);
            menu.onclick = delegate
            {
                NetAutoConnect.Instance.Login(zone);
            };
            // Example: lastZone 3 with count 5 labels and focuses zone 3; a lastZone of 0 or above
            // count leaves last null, so focus goes to zone 1.
            if (zone == lastZone)
            {
                last = menu;
            }
        }
        if (zoneMenu.IsEmpty)
        {
            GlobalBehaviour.GetInstance.PlayTts("没有可以登录的服务器", "No server available");
            JumpMenu(zoneMenu);
            return;
        }
        JumpMenu(last ?? zoneMenu.menuList[0], true, false);
    }

    /// <summary>
    /// 角色列表。directInto 不为0时直接用上次的角色进入游戏
    /// </summary>
    public void SetCharInfo(LoginClientCmd.SelectUserInfo[] charInfo, byte directInto)
    {
        // A null list is treated as no roles, so the create option still appears.
        if (charInfo == null)
        {
            charInfo = new LoginClientCmd.SelectUserInfo[0];
        }
        uint lastChar = GamePrefs.GetCharId();
        // Direct entry uses the saved role only if it is in the list and not pending deletion;
        // otherwise the list is shown.
        if (directInto != 0)
        {
            foreach (var info in charInfo)
            {
                if (info.id == lastChar && info.delTime == 0)
                {
                    EnterGame(info);
                    return;
                }
            }
        }

        if (roleMenu == null)
        {
            roleMenu = CreateMenu("选择角色", "Select role");
            roleMenu.menuList = new List<Menu>();
        }
        // Old roles are removed so a repeated list does not show duplicates.
        DelAllMenu(roleMenu);
        Menu focus = null;
        foreach (var info in charInfo)
        {
            Menu menu = CreateRoleMenu(info);
            // Focus starts on the first role and moves to the role whose id matches the saved one.
            // Example: ids 5 and 7 with saved id 7 focus role 7; with a saved id not in the list,
            // role 5.
            if (focus == null || info.id == lastChar)
            {
                focus = menu;
            }
        }
        // The create option exists only while the account has fewer than MAX_CHARINFO roles.
        if (charInfo.Length < MAX_CHARINFO)
        {
            Menu create = CreateMenu("创建角色", "Create role", roleMenu);
            create.menuList = new List<Menu>();
            CTableManagerSys.ExecEveryRecord<CardBase>(delegate (CardBase card)
            {
                //职业角色(101以上是卡牌武将)
                if (card.dwID > 100)
                {
                    return true;
                }
                byte charType = card.dwID;
                string male = GlobalData.GetInstance.IsMale(charType) ? "男" : "女";
                string enMale = GlobalData.GetInstance.IsMale(charType) ? "Male" : "Female";
                CreateMenu(string.Format("{0}，{1}，{2}", card.strName, male, card.strExtraDesc),
                    string.Format("{0}, {1}, {2}", card.strName, enMale, card.strExtraDesc), create).onclick = delegate
                {
                    // Each class item passes its own charType on to the name input.
                    InputRoleName(charType);
                };
                return true;
            });
            // With no roles the create item gets focus, so focus is never null below: either a
            // role exists or, with fewer than MAX_CHARINFO roles, the create item does.
            if (focus == null)
            {
                focus = create;
            }
        }
        GlobalBehaviour.GetInstance.PlayTts("角色列表，共" + charInfo.Length + "个角色", "Role list, total " + charInfo.Length + " roles");
        //朗读完角色数后朗读焦点所在的角色
        JumpMenu(focus, false, false);
        GlobalBehaviour.GetInstance.PlayMsgTts(focus.name, focus.name, null, false);
    }

    /// <summary>一个角色：进入游戏、删除或取消删除</summary>
    private Menu CreateRoleMenu(LoginClientCmd.SelectUserInfo info)
    {
        string profession = CTableManagerSys.GetCardName(info.type);
        // zhuansheng 1 and 2 add a prefix before the level; any other value adds none. Example:
        // level 60 with zhuansheng 1 reads "转生60级".
        string zhuansheng = info.zhuansheng == 1 ? "转生" : (info.zhuansheng == 2 ? "飞升" : "");
        string enZhuansheng = info.zhuansheng == 1 ? "Reincarnation " : (info.zhuansheng == 2 ? "Wing-soared " : "");
        string cn = string.Format("{0}，{1}，{2}{3}级，{4}", info.name, profession, zhuansheng, info.level, info.mapName);
        string en = string.Format("{0}, {1}, {2}level {3}, {4}", info.name, profession, enZhuansheng, info.level, info.mapName);
        if (info.delTime > 0)
        {
            // delTime is in seconds and is converted by CGameTime; a role with a nonzero delTime
            // shows its deletion time.
            DateTime time = CGameTime.GetDateTimeBySecond(info.delTime);
            cn += "，将于" + time.ToString("MM月dd日HH时mm分") + "删除";
            en += ", will be deleted at " + time.ToString("MM/dd HH:mm");
        }
        Menu menu = CreateMenu(cn, en, roleMenu);
        menu.menuList = new List<Menu>();
        menu.onclick = delegate
        {
            // menuList[0] always exists because both branches below add one button.
            JumpMenu(menu.menuList[0]);
        };

        // A role pending deletion gets only the cancel button, so it cannot be entered from this
        // menu.
        if (info.delTime == 0)
        {
            CreateMenuButton("进入游戏", "Enter game", menu, delegate
            {
                EnterGame(info);
            });
            CreateMenuButton("删除角色", "Delete role", menu, delegate
            {
                // The delete request goes through a confirmation first, then the number password
                // prompt in SendDelete.
                CreateMakeSure(string.Format("你确定要删除角色{0}吗", info.name), string.Format("Are you sure to delete the role {0}", info.name), delegate
                {
                    SendDelete(info, LoginClientCmd.eDelChar.eDelChar_del);
                }, true);
            });
        }
        else
        {
            CreateMenuButton("取消删除", "Cancel deleting", menu, delegate
            {
                SendDelete(info, LoginClientCmd.eDelChar.eDelChar_undel);
            });
        }
        return menu;
    }

    /// <summary>删除或取消删除角色，需要输入数字密码</summary>
    private void SendDelete(LoginClientCmd.SelectUserInfo info, LoginClientCmd.eDelChar action)
    {
        // Prompt and cancel texts in Chinese, then the same two in English.
        string[] tts = { "请输入数字密码", "取消", "Please enter the number password", "Cancel" };
        GlobalBehaviour.GetInstance.ShowInput(tts, delegate (string text)
        {
            NetClient.ClientSendCommand(new LoginClientCmd.stDeleteSelectClientCmd
            {
                charNo = info.id,
                action = (byte)action,
                numPassword = text ?? "",
            });
        }, 16, "", InputField.ContentType.Password);
    }

    /// <summary>用角色进入游戏</summary>
    private void EnterGame(LoginClientCmd.SelectUserInfo info)
    {
        // Bit value 2 of bitmask blocks entry; nothing is saved or sent in that case.
        if ((info.bitmask & 2) != 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("该角色已被禁止登录", "The role is forbidden to login");
            return;
        }
        // The saved id is what SetCharInfo reads next time for focus and direct entry.
        GamePrefs.SetCharId(info.id);
        GlobalBehaviour.GetInstance.PlayTts("正在进入游戏", "Entering the game");
        NetClient.ClientSendCommand(new LoginClientCmd.stLoginSelectClientCmd
        {
            asOrClient = 0,
            charNo = info.id,
            jpegPassport = new byte[0],
            browserType = 0,
            flashVersion = new byte[0],
        });
    }

    /// <summary>输入新角色的名称，先向服务器检查名称</summary>
    private void InputRoleName(byte charType)
    {
        // Stored because the create command is sent later from OnCheckNameReturn, which receives
        // only the name.
        createCharType = charType;
        string[] tts = { "请输入角色名称", "取消创建", "Please enter the role name", "Cancel creating" };
        GlobalBehaviour.GetInstance.ShowInput(tts, delegate (string text)
        {
            // An invalid name is reported by isValidRoleName and the input ends with nothing sent.
            if (!isValidRoleName(text))
            {
                return;
            }
            NetClient.ClientSendCommand(new LoginClientCmd.stCheckNameSelectClientCmd
            {
                name = text,
                err_code = 0,
            });
        }, 21);
    }

    /// <summary>
    /// 角色名称是否可用(不可用时朗读原因)
    /// </summary>
    public static bool isValidRoleName(string name)
    {
        // Null, empty and whitespace-only names are rejected.
        if (string.IsNullOrEmpty(name) || name.Trim().Length == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("名称不能为空", "The name can not be empty");
            return false;
        }
        foreach (char c in name)
        {
            // Any space, control, punctuation or symbol character rejects the name; letters and
            // digits, Chinese included, pass.
            if (char.IsWhiteSpace(c) || char.IsControl(c) || char.IsPunctuation(c) || char.IsSymbol(c))
            {
                GlobalBehaviour.GetInstance.PlayTts("名称不能包含空格和符号", "The name can not contain spaces or symbols");
                return false;
            }
        }
        //名称最多32字节(含结束符)
        if (Encoding.UTF8.GetByteCount(name) > 31)
        {
            // Example: Chinese characters take 3 UTF-8 bytes, so 10 of them (30 bytes) pass and 11
            // (33 bytes) fail, while 31 ASCII letters pass.
            GlobalBehaviour.GetInstance.PlayTts("名称太长", "The name is too long");
            return false;
        }
        // Any change FilterInfo makes to the name counts as a sensitive word.
        if (CTableManagerSys.FilterInfo(name) != name)
        {
            GlobalBehaviour.GetInstance.PlayTts("名称包含敏感词", "Do not use sensitive words");
            return false;
        }
        return true;
    }

    /// <summary>
    /// 检查名称的结果：0可用(创建角色)，1重名，其它不合法
    /// </summary>
    public void OnCheckNameReturn(byte err_code, string name)
    {
        switch (err_code)
        {
            case 0:
                // createCharType comes from the last InputRoleName call.
                GlobalBehaviour.GetInstance.PlayTts("正在创建角色" + name, "Creating the role " + name);
                NetClient.ClientSendCommand(new LoginClientCmd.stCreateSelectClientCmd
                {
                    strUserName = name,
                    charType = createCharType,
                });
                break;
            case 1:
                GlobalBehaviour.GetInstance.PlayTts("角色名称[" + name + "]已被其他玩家使用，请输入新的名称", "The role name [" + name + "] is used by another player. Please enter a new name.");
                break;
            default:
                GlobalBehaviour.GetInstance.PlayTts("角色名称[" + name + "]不合法，请输入新的名称", "The role name [" + name + "] is not valid. Please enter a new name.");
                break;
        }
    }

    /// <summary>删除角色失败</summary>
    public void OnDeteleFailed(byte err_code)
    {
        GlobalBehaviour.GetInstance.PlayTts("删除角色失败，错误码" + err_code, "Failed to delete the role, error code " + err_code);
    }

    /// <summary>账号未激活：输入激活码</summary>
    public void OnCheckActive()
    {
        // The waiting state is closed before the activation prompt opens.
        NetAutoConnect.Instance.CloseWaiting();
        string[] tts = { "账号未激活，请输入激活码", "取消激活", "The account is not activated, please enter the activation code", "Cancel activating" };
        GlobalBehaviour.GetInstance.ShowInput(tts, delegate (string text)
        {
            uint code;
            // A non-numeric code, or one outside the uint range, is announced and the prompt is
            // reopened by calling this method again.
            if (!uint.TryParse(text, out code))
            {
                GlobalBehaviour.GetInstance.PlayTts("激活码错误，请重新输入", "Activation code error, please re-enter");
                OnCheckActive();
                return;
            }
            NetClient.ClientSendCommand(new LoginClientCmd.stActiveGameUserClientCmd
            {
                activeState = (byte)LoginClientCmd.ActiveState.eActiveState_active,
                activeCode = code,
            });
        }, 10, "", InputField.ContentType.IntegerNumber);
    }
}
