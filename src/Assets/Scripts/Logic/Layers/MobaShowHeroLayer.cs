/// <summary>
/// 落日谷英雄一览（NPC打开）：初始英雄和可解锁的英雄，点击未解锁的英雄进行解锁
/// </summary>
public class MobaShowHeroLayer : UIBase
{
    public MobaShowHeroLayer()
    {
        order = 1;
    }

    protected override void Init()
    {
        ShowHeroes();
    }

    void ShowHeroes()
    {
        foreach (CardHero item in CTableManagerSys.GetInstance.GetTable<CardHero>().mItemList)
        {
            if (item.dwID < 100)
            {
                // Below 100, only odd IDs are listed, as initial heroes, matching the rule in
                // MobaSelectHeroLayer.
                if ((item.dwID & 1) == 1)
                {
                    CreateMenu(item.strName + "，初始英雄", item.strName + ", initial hero");
                }
                continue;
            }
            // ID 100 is neither an initial nor an unlockable hero.
            if (item.dwID == 100)
            {
                continue;
            }
            CardHero hero = item;
            // Bit (dwID - 101) of mobaHeroLockInfo marks an unlocked hero; example: 103 checks bit
            // 2, value 4.
            bool unlocked = (GlobalData.GetInstance.mobaHeroLockInfo & (1 << (hero.dwID - 101))) != 0;
            if (unlocked)
            {
                CreateMenu(hero.strName + "，已解锁", hero.strName + ", unlocked");
            }
            else
            {
                CreateMenu(hero.strName + "，未解锁，点击解锁", hero.strName + ", locked, click to unlock").onclick = () =>
                {
                    // Unlocking asks for confirmation, then sends the hero's ID with type 1.
                    CreateMakeSure("你确定要解锁" + hero.strName + "吗", "Are you sure to unlock " + hero.strName, () =>
                    {
                        NetClient.ClientSendCommand(new MapDataClientCmd.stMobaHeroUnlockDataClientCmd { type = 1, id = hero.dwID });
                    });
                };
            }
        }
        FocusCurMenu();
    }

    /// <summary>
    /// 解锁成功，刷新列表
    /// </summary>
    public void OnUnlockHeroSucess()
    {
        // The list is cleared and rebuilt from the current mobaHeroLockInfo instead of patching
        // single items.
        DelAllMenu(baseMenu);
        ShowHeroes();
    }
}
