/*
 * Keyboard-driven, speech-only menu screens. Each screen adds itself to a shared static list in
 * Awake and leaves it in OnDestroy. Every frame, keys go only to the live, non-closing screen with
 * the highest order, and the latest opened wins on ties. A screen holds a tree of Menu items under
 * baseMenu, and curMenu is the level whose children are being walked. Each level remembers its own
 * curIndex, so leaving and re-entering a submenu lands on the same item. Key handlers change
 * curIndex or curMenu and then FocusCurMenu speaks the focused item through its onfocus or its
 * type's Speak.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 所有界面的基类：界面由一棵菜单树组成，用键盘在菜单中移动，每个焦点朗读菜单名称。
/// 上下方向键在同一层菜单中移动，Home/End 到第一项/最后一项；
/// 右方向键进入子菜单，回车点击(有子菜单的进入子菜单)，长按回车触发 onhold；
/// 左方向键/Esc 返回(onback)，在最上层时关闭界面。
/// 同时打开多个界面时，只有最上层的界面(order 最大，相同时最后打开的)接收按键。
/// </summary>
public class UIBase : MonoBehaviour
{
    #region 菜单
    /// <summary>
    /// 菜单项。menuList 不为空时是一个子菜单
    /// </summary>
    public class Menu
    {
        /// <summary>菜单名称(当前语言)</summary>
        public string name;
        /// <summary>回车点击</summary>
        public Action onclick;
        /// <summary>获得焦点，设置后代替朗读名称</summary>
        public Action onfocus;
        /// <summary>返回，设置后代替默认的返回上一层</summary>
        public Action onback;
        /// <summary>长按回车</summary>
        public Action onhold;
        /// <summary>子菜单</summary>
        public List<Menu> menuList;
        /// <summary>子菜单中当前项的下标</summary>
        public int curIndex;
        /// <summary>
        /// The level that holds this item. AddMenu sets it, and top-level items get baseMenu. Back
        /// and JumpMenu follow it upward, and JumpMenu enters a menu whose parentMenu is null
        /// instead of selecting it.
        /// </summary>
        public Menu parentMenu;
        /// <summary>隐藏：用方向键移动时跳过</summary>
        public bool isHide;
        /// <summary>
        /// Set through CreateMenu and CreateMenuButton.
        /// </summary>
        public int helpId;

        /// <summary>没有可见的子菜单</summary>
        public bool IsEmpty
        {
            get
            {
                // A list that exists but holds only hidden items also counts as empty. For
                // example, a submenu of two hidden items makes Enter play the edge sound instead
                // of opening it.
                if (menuList == null)
                {
                    return true;
                }
                for (int i = 0; i < menuList.Count; i++)
                {
                    if (!menuList[i].isHide)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>朗读菜单(没有 onfocus 时)</summary>
        internal virtual void Speak()
        {
            if (!string.IsNullOrEmpty(name))
            {
                // name is already in the chosen language (see AddMenu), so the same text fills
                // both language slots.
                GlobalBehaviour.GetInstance.PlayTts(name, name);
            }
        }
    }

    /// <summary>
    /// 按钮：朗读时带“按钮”，forbidClick 时不可点击
    /// </summary>
    public class MenuButton : Menu
    {
        /// <summary>
        /// When set, Click plays the cantuse sound and re-speaks the button instead of calling
        /// onclick.
        /// </summary>
        public bool forbidClick;

        internal override void Speak()
        {
            if (forbidClick)
            {
                GlobalBehaviour.GetInstance.PlayTts(name + "按钮不可点击", name + " button, Non clickable");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(name + "按钮", name + " button");
            }
        }
    }

    /// <summary>
    /// 复选框：回车切换选中状态，有 key 时状态保存在设置中(GamePrefs)
    /// </summary>
    public class MenuToggle : Menu
    {
        public bool isOn;
        /// <summary>设置项名称，为空时不保存</summary>
        internal string key;
        /// <summary>
        /// Click calls it with the new state after the state is saved and spoken, and before
        /// onclick.
        /// </summary>
        internal Action<bool> onvaluechange;

        internal override void Speak()
        {
            GlobalBehaviour.GetInstance.PlayTts(name + (isOn ? "已选择" : "未选择"), name + (isOn ? " box is selected" : " box is unselected"));
        }
    }

    /// <summary>
    /// 输入框：回车打开输入框输入文字
    /// </summary>
    public class MenuInputField : Menu
    {
        /// <summary>
        /// Kept non-null: CreateMenuInputField and the edit callback both turn null into "".
        /// </summary>
        public string text = "";
        public Action<string> onEndEdit;
        public InputField.ContentType contentType = InputField.ContentType.Standard;
        /// <summary>最大字数，0为不限</summary>
        internal int characterLimit;
        /// <summary>朗读时读出已输入的文字</summary>
        internal bool isSpeakText = true;

        internal override void Speak()
        {
            string cn = name + "输入框";
            string en = name + " input box";
            // A Password field never reads its text back, whatever isSpeakText says.
            if (isSpeakText && contentType != InputField.ContentType.Password && !string.IsNullOrEmpty(text))
            {
                cn += "，" + text;
                en += ", " + text;
            }
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        }
    }
    #endregion

    #region 界面列表
    /// <summary>打开的界面，按打开顺序</summary>
    private static List<UIBase> uiList = new List<UIBase>();
    /// <summary>本帧已处理过按键(一帧只有一个界面处理按键)</summary>
    private static int keyFrame = -1;

    /// <summary>
    /// Returns the live list itself, so any change a caller makes changes which screen activeUI
    /// picks.
    /// </summary>
    public static List<UIBase> GetUIList()
    {
        return uiList;
    }

    /// <summary>
    /// 当前接收按键的界面：order 最大的界面中最后打开的
    /// </summary>
    public static UIBase activeUI
    {
        get
        {
            UIBase top = null;
            for (int i = 0; i < uiList.Count; i++)
            {
                UIBase ui = uiList[i];
                // Destroyed Unity objects compare equal to null, so such entries are skipped.
                // isClosing also skips screens that called DestroySelf and stay alive until the
                // end of the frame.
                if (ui == null || ui.isClosing)
                {
                    continue;
                }
                // The >= lets a later entry with the same order replace an earlier one, so the
                // last opened wins among equals. For example, orders [0, 1, 1] pick the third
                // screen.
                if (top == null || ui.order >= top.order)
                {
                    top = ui;
                }
            }
            return top;
        }
    }
    #endregion

    /// <summary>界面层级，大的在上层接收按键；0为普通界面(角色可以行动)</summary>
    public byte order;
    /// <summary>NPC对话界面所属的NPC</summary>
    public uint npcId;
    /// <summary>根菜单。baseMenu.isHide 时界面不能用返回键关闭</summary>
    public Menu baseMenu = new Menu { menuList = new List<Menu>() };
    /// <summary>关闭时让下面的界面重新朗读当前焦点</summary>
    public bool IsAutoSpeak = true;

    /// <summary>当前所在的菜单层(焦点在它的子菜单中)</summary>
    private Menu curMenu;
    /// <summary>DestroySelf 之后(对象在帧末销毁)不再接收按键</summary>
    private bool isClosing;
    /// <summary>
    /// Records whether this screen was on top when DestroySelf first ran. OnDestroy needs this
    /// record because isClosing has already removed the screen from activeUI by then.
    /// </summary>
    private bool wasActiveOnClose;
    /// <summary>朗读菜单焦点的帧</summary>
    private int focusFrame = -1;

    /// <summary>当前所在的菜单层</summary>
    protected Menu ank
    {
        // Gives subclasses the current level; it is the same value as CurLevel.
        get { return CurLevel; }
    }

    private Menu CurLevel
    {
        // A null curMenu means focus is among baseMenu's own children, which is the state of a
        // freshly opened screen.
        get { return curMenu ?? baseMenu; }
    }

    #region 生命周期
    void Awake()
    {
        // Because this runs in Awake, a screen opened during another screen's key handling already
        // counts for activeUI in that same frame.
        uiList.Add(this);
    }

    void Start()
    {
        // Init runs from Start, so items added there exist only after the object's first Start.
        Init();
    }

    void Update()
    {
        // keyFrame is shared by all screens. Once any screen has handled keys this frame, a screen
        // that becomes activeUI later in the same frame, such as one opened by that key, does not
        // act on the same press again.
        if (activeUI == this && keyFrame != Time.frameCount)
        {
            keyFrame = Time.frameCount;
            KeyBoardEvent();
        }
        // Runs whether or not this screen is on top.
        UpdateAlways();
    }

    void LateUpdate()
    {
        // Repeats FocusMenu's reset at the end of the frame, so it also wins over a role list read
        // that ran later in the same frame.
        if (focusFrame == Time.frameCount && RoleController.GetInstance != null)
        {
            RoleController.GetInstance.ResetListLargeType();
        }
    }

    void OnDestroy()
    {
        // After DestroySelf the screen is already excluded from activeUI, so the stored snapshot
        // is used. A screen destroyed any other way is checked directly, while it is still in the
        // list.
        bool wasActive = isClosing ? wasActiveOnClose : activeUI == this;
        uiList.Remove(this);
        // Subclass cleanup runs after removal, so activeUI inside Destroy() already ignores this
        // screen.
        Destroy();
        GlobalBehaviour global = GlobalBehaviour.GetInstance;
        //输入框打开时(例如确认后要求输入)不打断输入提示
        if (wasActive && IsAutoSpeak && global != null && !global.isquiting
            && (global.inputInstance == null || !global.inputInstance.gameObject.activeSelf))
        {
            // Recomputed after removal, so it gives the screen that now receives keys, and that
            // screen re-speaks its focus. Closing a screen that was not on top says nothing.
            UIBase top = activeUI;
            if (top != null)
            {
                top.FocusCurMenu();
            }
        }
    }

    /// <summary>界面打开后(第一帧)创建菜单</summary>
    protected virtual void Init()
    {
    }

    /// <summary>界面关闭时</summary>
    protected virtual void Destroy()
    {
    }

    /// <summary>每帧调用(不论是否在最上层)</summary>
    protected virtual void UpdateAlways()
    {
    }

    /// <summary>
    /// 关闭界面。isPlayEffect：关闭后下面的界面重新朗读当前焦点
    /// </summary>
    public void DestroySelf(bool isPlayEffect = true)
    {
        // Set on every call, so a later call still decides whether the screen underneath
        // re-speaks.
        IsAutoSpeak = isPlayEffect;
        // Only the first call records wasActiveOnClose. A second call would see isClosing set and
        // activeUI no longer equal to this screen.
        if (!isClosing)
        {
            wasActiveOnClose = activeUI == this;
            isClosing = true;
        }
        Destroy(gameObject);
    }
    #endregion

    #region 键盘
    /// <summary>
    /// 最上层界面每帧处理按键
    /// </summary>
    protected virtual void KeyBoardEvent()
    {
        GlobalBehaviour global = GlobalBehaviour.GetInstance;
        // While the text input box is shown, no menu keys are handled.
        if (global.inputInstance != null && global.inputInstance.gameObject.activeInHierarchy)
        {
            return;
        }
        if (global.OnInputClose)
        {
            //关闭输入框的回车(松开时角色的回车点击 ExecuteCurListItemClick 也要跳过它，由它清除)
            if (!Input.GetKey(KeyCode.Return) && !Input.GetKeyUp(KeyCode.Return))
                global.OnInputClose = false;
            // The flag clears only once Return is neither held nor released this frame, so the
            // release frame is swallowed too. For example, with key down at frame 10 and up at
            // frame 14, the flag clears on frame 15, and that frame is skipped as well.
            return;
        }
        // Any held Alt, Ctrl or Shift disables menu keys for the frame.
        if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)
            || Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)
            || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            return;
        }

        // The chain is else-if, so only one key is acted on per frame, in this priority order.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            // Up and Down repeat while held (see PressHold); the other keys act once per press.
            StartCoroutine(PressHold(KeyCode.UpArrow, MoveUp));
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            StartCoroutine(PressHold(KeyCode.DownArrow, MoveDown));
        }
        else if (Input.GetKeyDown(KeyCode.Home))
        {
            MoveTo(true);
        }
        else if (Input.GetKeyDown(KeyCode.End))
        {
            MoveTo(false);
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            Enter(false);
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            //角色在列表中(最后朗读的是列表项)时回车由角色选择列表项(ExecuteCurListItemClick)
            if (IsRoleInList())
            {
                return;
            }
            //界面上的回车：松开时角色的回车点击(ExecuteCurListItemClick)跳过它，界面因此关闭时也不会再选列表项
            if (order != 0 && order != (byte)UIOrder.MainUI)
            {
                // For stacked screens (order neither 0 nor MainUI), the flag makes the role's
                // Return release skip this press, and the OnInputClose branch above then consumes
                // the release.
                GlobalBehaviour.GetInstance.OnInputClose = true;
            }
            Menu item = GetFocusMenu();
            // Only items with onhold wait to see whether Return is held; all others act on the
            // key-down frame.
            if (item != null && item.onhold != null)
            {
                StartCoroutine(ClickOrHold(item, KeyCode.Return));
            }
            else
            {
                Enter(true);
            }
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }

    /// <summary>
    /// 按下时执行一次，按住不放时连续执行。isKeyInput：按键由 KeyInput 读取(字母、数字、符号键)
    /// </summary>
    public static IEnumerator PressHold(KeyCode key, Action action, bool isKeyInput = false)
    {
        // The action runs on the key-down frame. Repeats start 0.5 s later and then come every 0.1
        // s while the key stays down. For example, if the key is held for 0.75 s, the action runs
        // at about 0, 0.5, 0.6 and 0.7 s.
        action();
        float start = Time.time;
        float next = start + 0.5f;
        // Waiting one frame first keeps the loop from re-checking the key-down frame.
        yield return null;
        while (isKeyInput ? KeyInput.GetKey(key) : Input.GetKey(key))
        {
            if (Time.time >= next)
            {
                action();
                next = Time.time + 0.1f;
            }
            yield return null;
        }
    }

    /// <summary>回车：短按点击，长按(0.3秒)触发 onhold</summary>
    private IEnumerator ClickOrHold(Menu item, KeyCode key)
    {
        float start = Time.time;
        yield return null;
        while (Input.GetKey(key))
        {
            // Holding 0.3 s or longer fires onhold once and ends without a click. Releasing
            // earlier falls through to the click below.
            if (Time.time - start >= 0.3f)
            {
                if (item.onhold != null)
                {
                    item.onhold();
                }
                yield break;
            }
            yield return null;
        }
        // The click is dropped if focus moved to another item while Return was down.
        if (item == GetFocusMenu())
        {
            Enter(true);
        }
    }

    /// <summary>当前焦点所在的菜单项</summary>
    private Menu GetFocusMenu()
    {
        Menu level = CurLevel;
        // Returns null when the level has no list or curIndex lies outside it, for example after
        // items were removed.
        if (level.menuList == null || level.curIndex < 0 || level.curIndex >= level.menuList.Count)
        {
            return null;
        }
        return level.menuList[level.curIndex];
    }

    /// <summary>从 start 开始按 step 方向找可见的菜单项</summary>
    private static int FindVisible(List<Menu> list, int start, int step)
    {
        // A start outside the list returns -1 at once, which is how moving past either end is
        // detected.
        for (int i = start; i >= 0 && i < list.Count; i += step)
        {
            if (!list[i].isHide)
            {
                return i;
            }
        }
        return -1;
    }

    private void Move(int step)
    {
        Menu level = CurLevel;
        if (level.menuList == null || level.menuList.Count == 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            return;
        }
        // Searches from the next slot in the step direction and skips hidden items, with no
        // wrap-around. For example, with [A, B(hidden), C] and curIndex 0, Down lands on C.
        int index = FindVisible(level.menuList, level.curIndex + step, step);
        if (index < 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            AudioManager.GetInstance.PlayAudio(step < 0 ? "Sound/System/left_select" : "Sound/System/right_select");
            level.curIndex = index;
        }
        // Also runs at the edge, so hitting the end re-speaks the current item after the edge
        // sound.
        FocusCurMenu();
    }

    private void MoveUp()
    {
        Move(-1);
    }

    private void MoveDown()
    {
        Move(1);
    }

    /// <summary>Home/End：第一项/最后一项</summary>
    private void MoveTo(bool first)
    {
        Menu level = CurLevel;
        if (level.menuList == null || level.menuList.Count == 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            return;
        }
        // Home searches forward from the first slot and End backward from the last, so hidden
        // items at either end are passed over.
        int index = first ? FindVisible(level.menuList, 0, 1) : FindVisible(level.menuList, level.menuList.Count - 1, -1);
        if (index < 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            return;
        }
        AudioManager.GetInstance.PlayAudio(first ? "Sound/System/left_select" : "Sound/System/right_select");
        level.curIndex = index;
        FocusCurMenu();
    }

    /// <summary>
    /// 右方向键(click 为 false)：进入子菜单；回车(click 为 true)：点击菜单项
    /// </summary>
    private void Enter(bool click)
    {
        Menu item = GetFocusMenu();
        if (item == null)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            return;
        }
        // For a leaf, Return clicks it and Right arrow only plays the edge sound.
        if (item.menuList == null)
        {
            if (click)
            {
                Click(item);
            }
            else
            {
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            }
            return;
        }
        //子菜单：有点击事件时由点击事件决定(例如先向服务器请求内容)
        if (item.onclick != null)
        {
            // The submenu is not entered here; entering is left to the click handler, for example
            // through JumpMenu.
            Click(item);
        }
        else if (item.IsEmpty)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            // Entering keeps the submenu's stored curIndex, so focus returns to the item chosen
            // last time.
            curMenu = item;
            FocusCurMenu();
        }
    }

    private void Click(Menu item)
    {
        MenuToggle toggle = item as MenuToggle;
        if (toggle != null)
        {
            // A toggle flips, saves when key is set, speaks the new state, then calls
            // onvaluechange and onclick. It never reaches the generic onclick below.
            toggle.isOn = !toggle.isOn;
            if (!string.IsNullOrEmpty(toggle.key))
            {
                GamePrefs.SaveToggleValue(toggle.key, toggle.isOn);
            }
            toggle.Speak();
            if (toggle.onvaluechange != null)
            {
                toggle.onvaluechange(toggle.isOn);
            }
            if (toggle.onclick != null)
            {
                toggle.onclick();
            }
            return;
        }
        MenuInputField input = item as MenuInputField;
        if (input != null)
        {
            EditInput(input);
            return;
        }
        MenuButton button = item as MenuButton;
        if (button != null && button.forbidClick)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/cantuse");
            button.Speak();
            return;
        }
        // A plain Menu or MenuButton with no onclick does nothing and says nothing.
        if (item.onclick != null)
        {
            item.onclick();
        }
    }

    /// <summary>打开输入框编辑输入框菜单的文字</summary>
    private void EditInput(MenuInputField input)
    {
        // Prompt and cancel texts per language: the Chinese pair first, then the English pair.
        string[] tts = new string[] { input.name, "取消输入", input.name, "Input cancelled" };
        GlobalBehaviour.GetInstance.ShowInput(tts, delegate (string text)
        {
            // A null result is stored as "". When onEndEdit is set, it replaces the default
            // re-speak of the field.
            input.text = text ?? "";
            if (input.onEndEdit != null)
            {
                input.onEndEdit(input.text);
            }
            else
            {
                input.Speak();
            }
        }, input.characterLimit, input.text, input.contentType);
    }

    /// <summary>
    /// 返回：焦点菜单有 onback 时执行它，否则回到上一层，在最上层时关闭界面
    /// </summary>
    private void Back()
    {
        Menu item = GetFocusMenu();
        // The focused item's onback overrides everything else, including closing the screen.
        if (item != null && item.onback != null)
        {
            item.onback();
            return;
        }
        Menu level = CurLevel;
        if (level == baseMenu)
        {
            // A hidden baseMenu marks a screen that Back cannot close (see CreateWaiting's
            // forbidBack).
            if (baseMenu.isHide)
            {
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
                return;
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/back");
            DestroySelf();
            return;
        }
        AudioManager.GetInstance.PlayAudio("Sound/System/back");
        if (level.parentMenu != null)
        {
            // JumpMenu puts focus on this level's own item in its parent, so going back lands on
            // the submenu just left.
            JumpMenu(level);
        }
        else
        {
            // A level with no parent, which can only be entered through JumpMenu, returns straight
            // to baseMenu.
            curMenu = baseMenu;
            FocusCurMenu();
        }
    }
    #endregion

    #region 焦点
    /// <summary>
    /// 朗读当前焦点(当前层的 curIndex 项，隐藏时换到相邻的可见项)
    /// </summary>
    public void FocusCurMenu()
    {
        Menu level = CurLevel;
        if (level.menuList == null || level.menuList.Count == 0)
        {
            return;
        }
        // Clamps a stale index into range. For example, with three items, curIndex 5 becomes 2 and
        // -1 becomes 0.
        level.curIndex = Math.Max(0, Math.Min(level.curIndex, level.menuList.Count - 1));
        if (level.menuList[level.curIndex].isHide)
        {
            // A hidden focus moves to the next visible item, or to the previous one if none
            // follows. If every item is hidden, nothing is spoken.
            int index = FindVisible(level.menuList, level.curIndex, 1);
            if (index < 0)
            {
                index = FindVisible(level.menuList, level.curIndex, -1);
            }
            if (index < 0)
            {
                return;
            }
            level.curIndex = index;
        }
        FocusMenu(level.menuList[level.curIndex]);
    }

    /// <summary>角色和界面同时接收按键(order 为 0 或 MainUI 的界面)且角色的回车在列表上</summary>
    private bool IsRoleInList()
    {
        // Only screens at order 0 or MainUI share Return with the role.
        return (order == 0 || order == (byte)UIOrder.MainUI) && RoleController.GetInstance != null && RoleController.GetInstance.IsInList;
    }

    private void FocusMenu(Menu menu)
    {
        //朗读界面菜单：角色的回车回到界面菜单(同一帧角色也朗读了列表时(Home/End)在帧末再回到菜单)
        if ((order == 0 || order == (byte)UIOrder.MainUI) && RoleController.GetInstance != null)
        {
            // Speaking a menu item takes Return back from the role's list, and focusFrame lets
            // LateUpdate repeat the reset at frame end.
            RoleController.GetInstance.ResetListLargeType();
            focusFrame = Time.frameCount;
        }
        // onfocus replaces Speak entirely; when it is set, the name is not read.
        if (menu.onfocus != null)
        {
            menu.onfocus();
        }
        else
        {
            menu.Speak();
        }
    }

    /// <summary>
    /// 把焦点移到 menu 上(进入它所在的那一层)。menu 没有上层时进入 menu 的子菜单
    /// </summary>
    public void JumpMenu(Menu menu, bool isFocus = true, bool isPlayAudio = true)
    {
        if (menu == null)
        {
            return;
        }
        // The select sound plays only when the focused item actually changes.
        if (isPlayAudio && GetFocusMenu() != menu)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        }
        // baseMenu or a menu with no parent is entered, so its children get focus, instead of
        // being selected in a parent.
        if (menu == baseMenu || menu.parentMenu == null)
        {
            curMenu = menu;
            if (isFocus)
            {
                FocusCurMenu();
            }
            return;
        }
        curMenu = menu.parentMenu;
        // If menu is no longer in its parent, curIndex keeps its old value, but menu is still
        // spoken below.
        int index = curMenu.menuList.IndexOf(menu);
        if (index >= 0)
        {
            curMenu.curIndex = index;
        }
        if (isFocus)
        {
            // Speaks menu directly, so a hidden menu is still read here, unlike in FocusCurMenu.
            FocusMenu(menu);
        }
    }

    /// <summary>回到上一层，焦点在当前层的菜单上</summary>
    public void JumpParent()
    {
        Menu level = CurLevel;
        // Does nothing at baseMenu or in a level without parent.
        if (level != baseMenu && level.parentMenu != null)
        {
            JumpMenu(level);
        }
    }

    /// <summary>焦点是否在 menu 的子菜单中</summary>
    public bool IsFocusInMenu(Menu menu)
    {
        return menu != null && CurLevel == menu;
    }
    #endregion

    #region 创建菜单
    private T AddMenu<T>(T menu, string cn, string en, Menu parent, int index) where T : Menu
    {
        // The language is picked once, so switching language later does not rename existing items.
        menu.name = GlobalBehaviour.GetInstance.UseEnglish ? en : cn;
        if (parent == null)
        {
            parent = baseMenu;
        }
        if (parent.menuList == null)
        {
            parent.menuList = new List<Menu>();
        }
        menu.parentMenu = parent;
        // Any out-of-range index appends, including the -1 the Create helpers pass.
        if (index < 0 || index > parent.menuList.Count)
        {
            parent.menuList.Add(menu);
        }
        else
        {
            //插入到焦点之前时焦点保持在原来的菜单上
            if (index <= parent.curIndex && parent.menuList.Count > 0)
            {
                parent.curIndex++;
            }
            parent.menuList.Insert(index, menu);
        }
        return menu;
    }

    public Menu CreateMenu(string cn = null, string en = null, Menu parent = null, int helpId = 0)
    {
        // With cn and en left null, the name is null and Speak stays silent.
        return AddMenu(new Menu { helpId = helpId }, cn, en, parent, -1);
    }

    public MenuButton CreateMenuButton(string cn, string en, Menu parent = null, Action onclick = null, int helpId = 0)
    {
        return AddMenu(new MenuButton { onclick = onclick, helpId = helpId }, cn, en, parent, -1);
    }

    /// <summary>
    /// 复选框。key：保存选中状态的设置项名称(GamePrefs)，为空不保存
    /// </summary>
    public MenuToggle CreateMenuToggle(string cn, string en, string key = null, Menu parent = null, Action<bool> onvaluechange = null, bool defaultOn = false)
    {
        return AddMenu(new MenuToggle { key = key, onvaluechange = onvaluechange, isOn = defaultOn }, cn, en, parent, -1);
    }

    /// <summary>
    /// 输入框。isSpeakText：朗读时读出输入的文字
    /// </summary>
    public MenuInputField CreateMenuInputField(string cn, string en, Menu parent = null, int characterLimit = 0, InputField.ContentType contentType = InputField.ContentType.Standard, string defaultText = "", bool isSpeakText = true)
    {
        return AddMenu(new MenuInputField { characterLimit = characterLimit, contentType = contentType, text = defaultText ?? "", isSpeakText = isSpeakText }, cn, en, parent, -1);
    }

    /// <summary>在最前面插入菜单</summary>
    public Menu InsertMenu(string cn, string en = null, Menu parent = null)
    {
        // Inserting at position 0 shifts curIndex (see AddMenu), so focus stays on the same item.
        return AddMenu(new Menu(), cn, en, parent, 0);
    }

    public MenuButton InsertMenuButton(int index, string cn, string en, Menu parent, Action onclick)
    {
        return AddMenu(new MenuButton { onclick = onclick }, cn, en, parent, index);
    }

    public void SetMenuName(Menu menu, string cn, string en)
    {
        menu.name = GlobalBehaviour.GetInstance.UseEnglish ? en : cn;
    }

    public void HideMenu(Menu menu)
    {
        // Only marks the item; focus moves off it at the next move or FocusCurMenu.
        menu.isHide = true;
    }

    public void ShowMenu(Menu menu)
    {
        menu.isHide = false;
    }

    /// <summary>焦点层在 removed 或它的子菜单中</summary>
    private bool IsFocusUnder(Menu removed)
    {
        // Walks from the focused level up the parentMenu chain, so it also matches when focus is
        // deeper under removed.
        for (Menu m = curMenu; m != null; m = m.parentMenu)
        {
            if (m == removed)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>删除一个菜单</summary>
    public void DelMenu(Menu menu)
    {
        Menu parent = menu.parentMenu;
        if (parent == null || parent.menuList == null)
        {
            return;
        }
        if (IsFocusUnder(menu))
        {
            // Focus leaves a removed subtree for the parent level before the item is taken out.
            curMenu = parent;
        }
        int index = parent.menuList.IndexOf(menu);
        if (index < 0)
        {
            return;
        }
        parent.menuList.RemoveAt(index);
        // Keeps focus on the same item. For example, [A, B, C] with curIndex 2 becomes [B, C] with
        // curIndex 1, still on C. Removing the focused item itself leaves the index, so the next
        // item takes focus, and FocusCurMenu clamps the index if the removed item was last.
        if (index < parent.curIndex)
        {
            parent.curIndex--;
        }
    }

    /// <summary>删除 menu 的全部子菜单</summary>
    public void DelAllMenu(Menu menu)
    {
        if (menu.menuList == null)
        {
            return;
        }
        // Focus deeper inside menu comes back up to menu itself. curIndex is kept, and
        // FocusCurMenu speaks nothing on the now-empty list.
        if (curMenu != menu && IsFocusUnder(menu))
        {
            curMenu = menu;
        }
        menu.menuList.Clear();
    }
    #endregion

    #region 对话框
    /// <summary>
    /// 确认框。onSure：再次点击确定；onCancel：返回取消；isAutoPlay：关闭后下面的界面重新朗读焦点；
    /// isCloseNomore：只是提示，不带“再次点击确定，返回取消”
    /// </summary>
    public static MakeSure CreateMakeSure(string cn, string en, Action onSure = null, bool isAutoPlay = false, Action onCancel = null, bool isCloseNomore = false, int order = 1)
    {
        // Order, texts and callbacks are set right after loading, before the new screen's Start
        // runs Init.
        MakeSure makeSure = GlobalBehaviour.GetInstance.LoadUI<MakeSure>();
        makeSure.order = (byte)order;
        makeSure.Tips = cn;
        makeSure.EnTips = en;
        makeSure.OnSure = onSure;
        makeSure.OnCancel = onCancel;
        makeSure.WithoutTips = isCloseNomore;
        makeSure.SetAutoSpeak(isAutoPlay);
        return makeSure;
    }

    /// <summary>
    /// 选择框：标题是第一项，选项用 AddOption 添加。isStay：选择后不关闭；withoutTitle：标题只朗读一次，不作为菜单项
    /// </summary>
    public static MakeSelect CreateMakeSelect(string cn, string en, int order = 1, bool isStay = false, bool withoutTitle = false)
    {
        MakeSelect makeSelect = GlobalBehaviour.GetInstance.LoadUI<MakeSelect>();
        makeSelect.order = (byte)order;
        makeSelect.isStay = isStay;
        if (withoutTitle)
        {
            // withoutTitle speaks the title once now and adds no title item, so the options start
            // at index 0.
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        }
        else
        {
            makeSelect.CreateMenu(cn, en);
        }
        return makeSelect;
    }

    /// <summary>
    /// 等待提示：朗读提示并挡住下面的界面，由调用者关闭。forbidBack：不能用返回键关闭
    /// </summary>
    public static UIBase CreateWaiting(string cn, string en, bool forbidBack)
    {
        UIBase waiting = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
        // byte.MaxValue places it above every other order; only a screen opened later with the
        // same order can take the keys.
        waiting.order = byte.MaxValue;
        // A hidden baseMenu makes Back play the edge sound instead of closing the screen.
        waiting.baseMenu.isHide = forbidBack;
        waiting.CreateMenu(cn, en);
        // A plain UIBase has an empty Init, so the prompt item is created and spoken here at once.
        waiting.FocusCurMenu();
        return waiting;
    }
    #endregion
}
