/*
 * Builds two spoken, menu-driven screens on UIBase: a whisper form and an inventory picker that
 * also assigns quick-use shortcut slots. SecretLayer holds the chosen friend in curFriend and
 * curName, which ChooseFri sets and the focus and submit handlers read. A local itemInfo captured
 * by the Init closures takes the item that SelectProp hands back through its callback. SelectProp
 * lists inventory entries sorted by object id and passes a choice to a caller's callback. Its
 * shortcut mode keeps each slot bound to either pets or one item, clearing the other kind both
 * locally and on the server.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class SecretLayer : UIBase {
  /// <summary>
  /// Zero means no friend is chosen; the focus and submit handlers also treat an empty curName as
  /// unset.
  /// </summary>
  private UInt32 curFriend = 0;
  private string curName;

  public SecretLayer() {
    order = 1;
  }

  protected override void Init() {

    // Labels are null because the spoken text depends on the current selection and is produced in
    // onfocus.
    var checkFriend = CreateMenu(null, null, null, 0);
    checkFriend.onfocus = () =>{
      if(curFriend == 0 || string.IsNullOrEmpty(curName) ){
        GlobalBehaviour.GetInstance.PlayTts("当前好友未选择", "current friend : none,click to choose friend");
        return;
      }
      GlobalBehaviour.GetInstance.PlayTts("当前好友" + curName, "current friend "+curName);
    };
    checkFriend.onclick = this.ChooseFri;

    var giveContext = CreateMenuInputField("悄悄话", "Whisper", null, 60, InputField.ContentType.Standard);


    // Shared by the selectItem handlers and the submit handler. Null or a zero dwObjectID both
    // mean no item is attached.
    ItemClientCmd.stClientObject itemInfo = null;
    var selectItem = CreateMenu(null, null, null, 0);
    selectItem.onfocus = () => {
      if (itemInfo == null || itemInfo.dwObjectID == 0)
        GlobalBehaviour.GetInstance.PlayTts("选择要赠送的道具", "Select the props to give as a present");
      else {
        var name = CTableManagerSys.GetObjectBase(itemInfo.dwObjectID).strName;
        GlobalBehaviour.GetInstance.PlayTts("选择要赠送的道具，当前为" + name, "Select the props to give as a present, current is " + name);
      }
    };
    selectItem.onclick = () => {
      if (GlobalData.GetInstance.IsCrossServer(true))
        return;
      if (GlobalData.GetInstance.TongBaoBan > 0u) {
        GlobalBehaviour.GetInstance.PlayTts("你有未抵扣的通宝债款，不能将道具赠送给其他玩家", "You can't give props to other players because you have Currency debts that you haven't deducted.");
        return;
      }
      // The picker opens only when SetCancelSafe returns false.
      if (!GlobalData.GetInstance.SetCancelSafe()) {
        SelectProp select = GlobalBehaviour.GetInstance.LoadUI<SelectProp>();
        // Gives the picker the same order value as this layer.
        select.order = order;
        // Only entries whose bind value is 0 or 2 are offered.
        Predicate<ItemClientCmd.stClientObject> filter = (x) => { return x.bind == 0 || x.bind == 2; };
        // autoSpeak is true, setEmpty adds a "Cancel set" entry that clears itemInfo, and sort is
        // false so the list is flat.
        select.SetFilterAction(filter, (ItemClientCmd.stClientObject obj) => {
          itemInfo = obj;
        }, true, true, false);
      }
    };
    // Integer-only field with a limit of 2 and a default of "1", which submit parses again.
    var giveItemNumMenu = CreateMenuInputField("赠送道具数量（1-99）", "Give props count (limit 1 to 99)", null, 2, InputField.ContentType.IntegerNumber, "1", true);

    var submit = CreateMenu("提交，提交内容最多为20字", "submit, The maximum content to be submitted is 60 characters", null, 0);
    // Checks run in order: friend chosen, still a friend, text present, text unchanged by
    // filtering, daily whisper unused, then the optional item count. The first failure speaks and
    // aborts.
    submit.onclick = () => {
      if (curFriend == 0 || string.IsNullOrEmpty(curName)) {
        GlobalBehaviour.GetInstance.PlayTts("请先选择要发送的好友", "please select a friend first");
        return;
      }
      // Rechecked here because the relation may have changed since the friend was picked.
      if(!GlobalData.GetInstance.IsRelation(curFriend, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND)) {
        GlobalBehaviour.GetInstance.PlayTts("对方已经不是你的好友", "The other person is no longer your best friend.");
        return; 
      }
      if (string.IsNullOrEmpty(giveContext.text)) {
        GlobalBehaviour.GetInstance.PlayTts("发送内容为空", "The published content is empty");
        return;
      }
      // FilterInfo returning anything different from the input means some part was filtered, so
      // the message is rejected.
      if (String.Compare(CTableManagerSys.FilterInfo(giveContext.text), giveContext.text) !=0) {
        GlobalBehaviour.GetInstance.PlayTts("发送内容中包含非法字符", "Illegal content is included in the published content.");
        return;
      }
      // A positive "qiaoqiao" person value is reported as a whisper already sent today.
      if (GlobalData.GetInstance.GetPersonValue("qiaoqiao") > 0) {

        GlobalBehaviour.GetInstance.PlayTts("你今日已经发送过一次悄悄话了", "You've made a whisper today");
        return;
      }
      RelationClientCmd.stQiaoQiaoHuaClinetCmd cmd = new RelationClientCmd.stQiaoQiaoHuaClinetCmd();

      if (itemInfo != null && itemInfo.dwObjectID != 0) { //赠送道具
        byte num = 1;
        // byte.TryParse rejects text and values above 255. The count must also be 1 to 99 and no
        // more than the stack, so with dwNum 5 an input of 10 fails.
        if (!byte.TryParse(giveItemNumMenu.text, out num) || num < 1 || num > 99 || num > itemInfo.dwNum) {
          GlobalBehaviour.GetInstance.PlayTts("请输入正确的赠送道具数量", "Please enter the correct number of props");
          return;
        }
        // The item's instance id qwThisID is sent, not its table id dwObjectID.
        cmd.itemTempId = itemInfo.qwThisID;
        cmd.itemNum = num;
      }

      cmd.userID = curFriend;
      cmd.word = giveContext.text;
      // No local state is reset after sending; a rejection comes back through OnUpdate.
      NetClient.ClientSendCommand(cmd);
    };

    FocusCurMenu();
  }

 
  public void OnUpdate(MapDataClientCmd.stReqSecretListClinetCmd cmd) {
    // Only op 3 is handled, and it is reported as illegal content; every other op is ignored.
    if (cmd.op == 3) {
      GlobalBehaviour.GetInstance.PlayTts("发送内容中包含非法字符", "Illegal content is included in the published content.");  //发送有问题
      return;
    }
  }

  /// <summary>
  /// Offers each friend-type entry of mFriendRelation as an option whose action stores its key and
  /// name as the current friend.
  /// </summary>
  private void ChooseFri() {
    var list = GlobalData.GetInstance.mFriendRelation;
    int count = 0;
    MakeSelect makeChoice = CreateMakeSelect("请选择你的好友", "please choose your friend first", 1);

    foreach (var item in list) {
      if (GlobalData.GetInstance.IsRelation(item.Value.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND)) {
        count++;
        makeChoice.AddOption(item.Value.name, item.Value.name, () => {
          curFriend = item.Key;
          curName  = item.Value.name;
        });
      }
    }

    // The selection was already created, so with no friends this only adds the spoken notice.
    if (count == 0) {
      GlobalBehaviour.GetInstance.PlayTts("你没有好友", "you have no friend");
    }
  }

}

public class SelectProp : UIBase {
  /// <summary>
  /// Maps item instance id to its menu. It is filled only by the callback-by-id overload of
  /// SetFilterAction and read by FreshMenu.
  /// </summary>
  Dictionary<UInt32, Menu> dic = new Dictionary<UInt32, Menu>();
  public void SetFilterAction(Predicate<ItemClientCmd.stClientObject> filter, Action<ItemClientCmd.stClientObject> action, bool autoSpeak = true, bool setEmpty = false, bool sort = false) {
    Menu[] menuArray = null;
    // Seven category menus are indexed by bBagType. The loop runs for i 0 to 5 and creates index 6
    // just before index 3, so creation order is 0,1,2,6,3,4,5. An item whose bBagType is outside 0
    // to 6 would throw.
    if (sort) {  //类别筛选
      var len = 7;
      menuArray = new Menu[len];
      for (int i = 0; i < len - 1; i++) {
        if (i == 3)  //少了一类
          menuArray[6] = CreateMenu(null, null, null, 0);
        menuArray[i] = CreateMenu(null, null, null, 0);
      }
      menuArray[0].menuList = new List<Menu>();
      // Counts are read when focused, so they include items added later in this method.
      menuArray[0].onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("装备列表，共" + menuArray[0].menuList.Count.ToString() + "项", 
        "Equipments list, count " + menuArray[0].menuList.Count.ToString()); };
      menuArray[1].menuList = new List<Menu>();
      menuArray[1].onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("可使用道具列表，共" + menuArray[1].menuList.Count.ToString() + "项", 
        "Usable props list, count " + menuArray[1].menuList.Count.ToString()); };
      menuArray[2].menuList = new List<Menu>();
      menuArray[2].onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("药品列表，共" + menuArray[2].menuList.Count.ToString() + "项", 
        "Drugs list, count " + menuArray[2].menuList.Count.ToString()); };
      menuArray[6].menuList = new List<Menu>();
      menuArray[6].onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("生产材料列表，共" + menuArray[6].menuList.Count.ToString() + "项", 
        "Production Materials list, count " + menuArray[6].menuList.Count.ToString()); };
      menuArray[3].menuList = new List<Menu>();
      menuArray[3].onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("其他材料列表，共" + menuArray[3].menuList.Count.ToString() + "项", 
        "Other Materials list, count " + menuArray[3].menuList.Count.ToString()); };
      menuArray[4].menuList = new List<Menu>();
      menuArray[4].onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("魂石列表，共" + menuArray[4].menuList.Count.ToString() + "项", 
        "Stones list, count " + menuArray[4].menuList.Count.ToString()); };
      menuArray[5].menuList = new List<Menu>();
      menuArray[5].onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("战灵列表，共" + menuArray[5].menuList.Count.ToString() + "项", 
        "War spirit list, count " + menuArray[5].menuList.Count.ToString()); };
    }
    // Orders entries by table id so identical item types sit together; iteration then follows the
    // order in which the new dictionary was filled.
    foreach (var pair in GlobalData.GetInstance.propertyInfoDic.OrderBy(x => x.Value.dwObjectID).ToDictionary(x => x.Key, x => x.Value)) {//按照道具表id排序
      if (filter(pair.Value)) {
        var prop = pair.Value;
        ObjectBase base1 = CTableManagerSys.GetObjectBase(prop.dwObjectID);
        string bindType = GlobalData.GetInstance.GetBindType(prop.bind);
        // Each entry reports its item, optionally turns off auto speech, then destroys the picker.
        Action act = () => {
          action(prop);
          if (!autoSpeak) IsAutoSpeak = false;
          GameObject.Destroy(gameObject);
        };
        CreateMenu(string.Format("{0}，{1}个{2},{3}", base1.strName, prop.dwNum, bindType, base1.strDesc),
          string.Format("{0}, count {1}{2}, {3}", base1.strName, prop.dwNum, bindType, base1.strDesc),
          sort ? menuArray[(int)base1.bBagType] : null, 0)
          .onclick = act;
      }
    }
    if (setEmpty) {
      CreateMenu("取消设置", "Cancel set", null, 0).onclick = () => {
        // A freshly constructed object is passed, which SecretLayer treats as no item when its
        // dwObjectID is zero.
        action(new ItemClientCmd.stClientObject());
        if (!autoSpeak) IsAutoSpeak = false;
        GameObject.Destroy(gameObject);
      };
    }
    // With nothing listed, the picker announces it and removes itself instead of focusing.
    if (baseMenu.IsEmpty) {
      GlobalBehaviour.GetInstance.PlayMsgTts("可选道具为空", "The prop selectable list is empty", null, false);
      DestroySelf(false);
      return;
    }
    JumpMenu(baseMenu.menuList[0]);
  }

  /// <summary>
  /// Unlike the first overload, a click only reports qwThisID and leaves the picker open; the
  /// caller removes entries via FreshMenu. dic.Add throws if an instance id is already present, so
  /// this should run once per instance.
  /// </summary>
  public void SetFilterAction(Predicate<ItemClientCmd.stClientObject> filter, Action<UInt32> action) {
    foreach (var pair in GlobalData.GetInstance.propertyInfoDic.OrderBy(x => x.Value.dwObjectID).ToDictionary(x => x.Key, x => x.Value)) {//按照道具表id排序
      if (filter(pair.Value)) {
        var prop = pair.Value;
        ObjectBase base1 = CTableManagerSys.GetObjectBase(prop.dwObjectID);
        string bindType = GlobalData.GetInstance.GetBindType(prop.bind);

        dic.Add(prop.qwThisID,
          CreateMenu(string.Format("{0}，{1}个{2}", base1.strName, prop.dwNum, bindType),
            string.Format("{0}, count {1}{2}", base1.strName, prop.dwNum, bindType)
            )
        );
        dic[prop.qwThisID].onclick = () => {
          action(prop.qwThisID);
        };
      }
    }
    if (baseMenu.IsEmpty) {
      GlobalBehaviour.GetInstance.PlayMsgTts("可选道具为空", "The prop selectable list is empty");
      DestroySelf(false);
      return;
    }
    JumpMenu(baseMenu.menuList[0]);
  }

  /// <summary>
  /// Unknown ids are ignored. The dic entry is kept after its menu is deleted.
  /// </summary>
  public void FreshMenu(UInt32 id) {
    if (dic.ContainsKey(id))
      DelMenu(dic[id]);
  }

  //快捷键设置
  public void SetQuikUseBar(byte index) {
    // Pet toggles go under this submenu, and item entries follow at top level.
    Menu petmenus = CreateMenu("设置宠物", "Set pets");
    var selectPetList = new List<UInt32>(); ;
    foreach (var pet in GlobalData.GetInstance.dictPet2021) {
      var name = PetLayer.GetPetName(pet.Value);
      MenuToggle tgl = CreateMenuToggle(name, name, null, petmenus);

      // isOn is read after the click, so the list follows toggle state. Its order becomes each
      // pet's position on the slot.
      tgl.onclick = () => {
        if (tgl.isOn) {
          if (!selectPetList.Contains(pet.Key)) {
            selectPetList.Add(pet.Key);
          }
        } else if (selectPetList.Contains(pet.Key)) {
          selectPetList.Remove(pet.Key);
        }
      };

    }
    CreateMenu("确定选择", "Determine the choice", petmenus).onclick = () => {
      if (selectPetList.Count == 0) {
        GlobalBehaviour.GetInstance.PlayTts("你没有选择任何宠物", "You didn't choose any pets");
        return;
      }
      // One to seven pets are accepted; any other count aborts before anything is stored or sent.
      if (selectPetList.Count > 7) {
        GlobalBehaviour.GetInstance.PlayTts("最多只能设置七个宠物", "You can only set up seven pets at most");
        return;
      }

      // Creates the slot's map on first use, then clears it so the new choice replaces the old one
      // rather than merging.
      if (!GlobalData.GetInstance.dictQuickCallPet.ContainsKey(index)) {
        GlobalData.GetInstance.dictQuickCallPet[index] = new Dictionary<UInt32, byte>();
      } 
      Dictionary<UInt32, byte> quickCallPet = GlobalData.GetInstance.dictQuickCallPet[index];
      quickCallPet.Clear();

      PetClientCmd.stCallPetShortcutKeyPetClientCmd pcmd = new PetClientCmd.stCallPetShortcutKeyPetClientCmd();
      // The byte counter cannot overflow because at most seven pets reach this loop. quickCallPet
      // maps pet id to its position, for example the second toggled pet to 1.
      for (byte i = 0; i < selectPetList.Count; i++) {
        pcmd.info[i] = selectPetList[i];
        quickCallPet[selectPetList[i]] = i;
      }

      pcmd.shortCutKey = index;
      NetClient.ClientSendCommand(pcmd);
      //检查是否已经设置这个快捷键上物品
      if (GlobalData.GetInstance.quickUsePropDict.ContainsKey(index)) {
        ItemClientCmd.stItemShortcutKeyClientCmd cmd1 = new ItemClientCmd.stItemShortcutKeyClientCmd();
        cmd1.itemID = 0;
        cmd1.shortCutKey = index;
        NetClient.ClientSendCommand(cmd1);
        GlobalData.GetInstance.quickUsePropDict.Remove(index);
      }
      GlobalBehaviour.GetInstance.PlayTts("设置成功", "Setting up completed successfully");
      DestroySelf(false);
    };



    foreach (var pair in GlobalData.GetInstance.propertyInfoDic.OrderBy(x => x.Value.dwObjectID).ToDictionary(x => x.Key, x => x.Value)) {//按照道具表id排序
      // Only bBagType 1 or 2 qualifies, which the category labels above name as usable props and
      // drugs.
      if (CTableManagerSys.GetObjectBase(pair.Value.dwObjectID).bBagType == 1
        || CTableManagerSys.GetObjectBase(pair.Value.dwObjectID).bBagType == 2) {
        var prop = pair.Value;
        ObjectBase base1 = CTableManagerSys.GetObjectBase(prop.dwObjectID);
        string bindType = GlobalData.GetInstance.GetBindType(prop.bind);
        CreateMenu(string.Format("{0}，{1}个{2}", base1.strName, prop.dwNum, bindType),
          string.Format("{0}, count {1}{2}", base1.strName, prop.dwNum, bindType))
          .onclick = () => {
          ItemClientCmd.stItemShortcutKeyClientCmd cmd = new ItemClientCmd.stItemShortcutKeyClientCmd();
          // The propertyInfoDic key is sent as the item id and stored for the slot.
          cmd.itemID = pair.Key;
          cmd.shortCutKey = index;
          NetClient.ClientSendCommand(cmd);
          GlobalData.GetInstance.quickUsePropDict[index] = pair.Key;
          //检查是否已经设置这个快捷键上宠物
          if (GlobalData.GetInstance.dictQuickCallPet.ContainsKey(index)) {
            PetClientCmd.stCallPetShortcutKeyPetClientCmd pcmd = new PetClientCmd.stCallPetShortcutKeyPetClientCmd();
            pcmd.shortCutKey = index;
            NetClient.ClientSendCommand(pcmd);
            GlobalData.GetInstance.dictQuickCallPet.Remove(index);
          }

          GlobalBehaviour.GetInstance.PlayTts("设置成功", "Setting up completed successfully");
          DestroySelf(false);
        };
      }
    }

    // Clears whichever kind the slot holds, pets or item, on the server and locally, then closes.
    CreateMenu("取消设置", "Cancel set").onclick = () => {
      if (GlobalData.GetInstance.dictQuickCallPet.ContainsKey(index)) {
        PetClientCmd.stCallPetShortcutKeyPetClientCmd pcmd = new PetClientCmd.stCallPetShortcutKeyPetClientCmd();
        pcmd.shortCutKey = index;
        NetClient.ClientSendCommand(pcmd);
        GlobalData.GetInstance.dictQuickCallPet.Remove(index);
      }
      if (GlobalData.GetInstance.quickUsePropDict.ContainsKey(index)) {
        ItemClientCmd.stItemShortcutKeyClientCmd cmd = new ItemClientCmd.stItemShortcutKeyClientCmd();
        cmd.itemID = 0;
        cmd.shortCutKey = index;
        NetClient.ClientSendCommand(cmd);
        GlobalData.GetInstance.quickUsePropDict.Remove(index);
        
      }
      GlobalBehaviour.GetInstance.PlayTts("已取消设置", "Canceled");
      DestroySelf(false);
    };
    if (baseMenu.IsEmpty) {
      GlobalBehaviour.GetInstance.PlayMsgTts("可选宠物或道具为空", "The pet or prop selectable list is empty", null, false);
      DestroySelf(false);
    } else {
      FocusCurMenu();
    }
  }

  protected override void KeyBoardEvent()
  {
    base.KeyBoardEvent();
    // Shift plus arrow moves ten entries at a time, and only when the joystick helper reports a
    // key press.
    if (!JoystickInput.anyJoyDown) return;
    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
      if (Input.GetKeyDown(KeyCode.LeftArrow)) {

        baseMenu.curIndex -= 10;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");

        // The index itself is not clamped here; from 3, a shift-left gives -7, which plays the
        // edge sound before FocusCurMenu runs.
        if (baseMenu.curIndex <= 0)
          AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        FocusCurMenu();
      } else if (Input.GetKeyDown(KeyCode.RightArrow)) {
        baseMenu.curIndex += 10;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        // Likewise, from index 8 in a 12-entry list a shift-right reaches 18, which is past the
        // last index 11, so the edge sound plays.
        if (baseMenu.curIndex >= baseMenu.menuList.Count - 1)
          AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        FocusCurMenu();
      }
    }
  }
}
