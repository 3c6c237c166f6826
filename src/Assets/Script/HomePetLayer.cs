/*
 * Lists the pets stored in the home pet house and lets the player take one out. All pets share one
 * hidden detail submenu, whose focus handlers read the currently selected pet. Each server action
 * rebuilds the whole menu afterwards. If the carried pets are at their limit, taking a pet out
 * becomes an exchange with a chosen carried pet.
 */
using dreamland;
using static PetClientCmd;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// 家园宠物管理界面
/// </summary>

public class HomePetLayer : PetLayerBase
{
    Menu attrMenu;

    protected override Dictionary<uint, Pet> DictPet { get => GlobalData.GetInstance.dictPetHome; }

    public HomePetLayer()
    {
        order = 1;
    }

    protected override void Init()
    {
        UpdatePets2021();
        FocusCurMenu();
    }

    /// <summary>
    /// Waits for the server reply to the exchange. It then drops the home pet from the home
    /// dictionary and the carried pet from the carried one, and rebuilds this menu. It also
    /// refreshes an open PetLayer so both views match.
    /// </summary>
    IEnumerator exchangePetFromHome(uint idPetHome, uint idPet)
    {
        var stExchangePetClientCmd = new stExchangePetClientCmd()
        {
            idPetHome = idPetHome,
            idPet = idPet
        };
        yield return GlobalBehaviour.RequestServerYieldReturn(stExchangePetClientCmd, stExchangePetClientCmd);
        GlobalBehaviour.GetInstance.PlayTts("已交换", "Exchange successfully");
        DictPet.Remove(idPetHome);
        GlobalData.GetInstance.dictPet2021.Remove(idPet);
        UpdatePets2021();
        FocusCurMenu();
        PetLayer petLayer = GlobalBehaviour.GetInstance.GetUILayer<PetLayer>();
        if (petLayer != null)
        {
            petLayer.UpdatePets2021();
        }
    }

    /// <summary>
    /// Moves a pet out with a SetTiliData request of the home-pet-move-out type, passing the pet id
    /// as dwTili. Only the home dictionary changes locally.
    /// </summary>
    IEnumerator movePetFromHome(uint idPetEggItemTemp)
    {
        var stSetTiliDataClientCmd = new MapDataClientCmd.stSetTiliDataClientCmd()
        {
            type = (byte)MapDataClientCmd.SetTiliDataType.eSetTiliDataType_HomePetMoveOutPetIndex,
            dwTili = idPetEggItemTemp
        };
        yield return GlobalBehaviour.RequestServerYieldReturn(stSetTiliDataClientCmd, stSetTiliDataClientCmd);
        GlobalBehaviour.GetInstance.PlayTts("已取出", "Take out successfully");
        DictPet.Remove(idPetEggItemTemp);
        UpdatePets2021();
        FocusCurMenu();
    }

    /// <summary>
    /// Clears every menu and rebuilds it. The hidden homeMenu holds name, attribute, talent, skill,
    /// character and take-out entries for whichever pet is selected.
    /// </summary>
    public void UpdatePets2021()
    {
        DelAllMenu(baseMenu);
        Menu homeMenu = CreateMenu();
        HideMenu(homeMenu);
        Menu nameMenu = CreateMenu(null, null, homeMenu);
        nameMenu.onfocus = () =>
        {
            var npcBase = CTableManagerSys.GetNpcBase((uint)curPet.npc_id);
            GlobalBehaviour.GetInstance.PlayTts($"宠物名称：{PetLayer.GetPetName(curPet)}，原始名称：{npcBase.strName}", $"Pet name: {PetLayer.GetPetName(curPet)}, Original name: {npcBase.strName}");
        };
        nameMenu.onback = OnOptionBack;
        attrMenu = createMenuAttr(homeMenu);
        createMenuTalent(homeMenu);
        createYuShouSkill(homeMenu);

        var menu = CreateMenu(null, null, homeMenu);
        menu.onback = OnOptionBack;
        menu.onfocus = () =>
        {
            var skill = PetLayer.getPetCharacter(curPet.character);
            GlobalBehaviour.GetInstance.PlayTts($"性格：{skill.pstrName}，{skill.strDesc}", $"Character type: {skill.pstrName}, {skill.strDesc}");
        };

        var menuButton = CreateMenuButton("取出宠物", " take out pet.", homeMenu);
        menuButton.onback = OnOptionBack;
        menuButton.onclick = () =>
        {
            // The carry limit is the dressed yushou pet limit plus 2. For example, a limit of 3
            // allows 5 carried pets, and with 5 already carried an exchange is offered instead.
            uint petLimit = GlobalData.GetInstance.GetDressedYushouPetLimit() + 2u;
            if (GlobalData.GetInstance.dictPet2021.Count >= petLimit)
            {
                MakeSelect makeSelect = CreateMakeSelect("你的宠物携带数量已达上限，请选择一个宠物交换", "Your pet carrying capacity has reached the limit, please choose a pet to exchange");
                foreach (var item in GlobalData.GetInstance.dictPet2021)
                {
                    uint idPet = item.Key;
                    var petTemp = item.Value;
                    var npc = CTableManagerSys.GetNpcBase((uint)petTemp.npc_id);
                    string strSimpleCn = $"{PetLayer.GetPetName(petTemp)}，原始名称：{npc.strName}";
                    string strSimpleEn = $"{PetLayer.GetPetName(petTemp)}, Original name: {npc.strName}";
                    makeSelect.AddOption(strSimpleCn, strSimpleEn, () =>
                    {
                        GlobalBehaviour.GetInstance.RequestServer(exchangePetFromHome(curId, idPet));
                    });
                }
            }
            else
            {
                GlobalBehaviour.GetInstance.RequestServer(movePetFromHome(curId));
            }
        };

        var dictTemp = DictPet;
        // With no stored pets, the layer announces that and returns before the pet entries and the
        // count entry are created.
        if (dictTemp.Count <= 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("宠物小窝里没有宠物", "Theres is no pet in the pet house.");
            return;
        }

        foreach (var item in dictTemp)
        {
            Menu menuHome = baseMenu;
            Menu tempMenu = CreateMenu(null, null, menuHome);
            Pet pet = item.Value;
            tempMenu.onfocus = () =>
            {
                string cn = PetLayer.GetPetName(pet);
                string en = cn;
                GlobalBehaviour.GetInstance.PlayTts(cn, en);
            };
            // Selecting a pet records its item_temp_id as curId and its parent menu, then opens
            // the shared detail submenu.
            tempMenu.onclick = (() =>
            {
                curId = (uint)pet.item_temp_id;
                curPetMenu = tempMenu.parentMenu;
                JumpMenu(nameMenu);
            });
        }

        var infoMenu = CreateMenu();
        infoMenu.onfocus = () =>
        {
            // Reports the count and the capacity, and adds an expansion hint only while
            // PetHouseLimit is below 15.
            string cn = $"宠物小窝里共有{dictTemp.Count}只宠物，最多存放{GlobalData.GetInstance.PetHouseLimit}只宠物{(GlobalData.GetInstance.PetHouseLimit < 15u ? "，使用小窝扩建图可增加存放宠物数量上限" : null)}";
            string en = $"There are {dictTemp.Count} pets in the pet house, and the maximum number of pets that can be stored is {GlobalData.GetInstance.PetHouseLimit}{(GlobalData.GetInstance.PetHouseLimit < 15u ? ". Use the pet house expansion plan to increase the upper limit of the number of pets that can be stored" : null)}";
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };
    }
}
