/*
 * A skill tutorial. Start stops auto-movement, destroys any guide already running, and then the
 * coroutine takes the guidLayer slot. After each narration it polls every frame for one condition:
 * the skill screen is open, the fighting-skill menu is focused, the mental-skill menu is focused,
 * and finally MaxMentalLv is above 4. It then clears the slot and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuidSkill : GuidBase
{
    // Start is called before the first frame update
    void Start()
    {
        RoleController.GetInstance.StopAutomove();
        // 已经在引导中
        if (GlobalBehaviour.GetInstance.guidLayer != null)
        {
            Destroy(GlobalBehaviour.GetInstance.guidLayer.gameObject);
        }
        StartCoroutine(GuidSkillIEnumerator());
    }
    IEnumerator GuidSkillIEnumerator()
    {
        // The slot is taken at once, without the wait GuidRespawn uses; the guide destroyed in
        // Start disappears at the end of the frame.
        GlobalBehaviour.GetInstance.guidLayer = this;
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("你学会了新的技能", "You've learned a new skill."));
        yield return StartCoroutine(PlayTts("现在请选择点击强化菜单中的技能按钮进入技能界面", "Now please select the skill button in \"Strengthen\" menu to enter the skill interface."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        SkillLayer skillLayer = null;
        // GetUILayer is polled each frame until it returns a SkillLayer, meaning the player has
        // opened the skill screen.
        while (true)
        {
            skillLayer = GlobalBehaviour.GetInstance.GetUILayer<SkillLayer>();
            if (skillLayer != null)
            {
                break;
            }
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("技能分为战斗技能和心法技能，战斗技能装备后可以手动使用，心法技能可以被动增加人物属性", "Skills can be divided into fighting skill and mental skill, fighting skill can be used manually after equipped, and mental skill can increase character attributes passively."));
        yield return StartCoroutine(PlayTts("请选择战斗技能", "Please select fighting skill."));
        GlobalBehaviour.GetInstance.IsGuiding = false;

        while (true)
        {
            skillLayer = GlobalBehaviour.GetInstance.GetUILayer<SkillLayer>();
            // The layer is fetched again each frame because the player may close and reopen the
            // screen while the guide waits.
            if (skillLayer != null && skillLayer.IsFocusInMenu(skillLayer.fightSkill))
            {
                break;
            }
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;

        yield return StartCoroutine(PlayTts("您可以在战斗技能列表中左右切换查看到刚才学习到的战斗技能，在战斗中，您可以按下K键来使用刚学习到的技能，之后学习到的技能可以分别按下L、U、I、O键来使用", "You can switch left or right to see the fighting skill you just learned. In fight, you can press the K key to use the skill you just learned. After that, you can press the L, U, I, O keys to use the skills you learned."));
        yield return StartCoroutine(PlayTts("现在我们学习提升心法技能，请返回到技能界面第一层并进入心法技能", "Now we are learning to improve our mental skills. Please go back to the first layer of skill interface and enter mental skills."));
        GlobalBehaviour.GetInstance.IsGuiding = false;

        while (true)
        {
            skillLayer = GlobalBehaviour.GetInstance.GetUILayer<SkillLayer>();
            if (skillLayer != null && skillLayer.IsFocusInMenu(skillLayer.mentalSkill))
            {
                break;
            }
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;

        // The skill name spoken to the player comes from the skill table entry (11, 1), so the
        // narration matches the game data.
        string skillName = CTableManagerSys.GetSkillBase(11, 1).pstrName;
        yield return StartCoroutine(PlayTts("请选择" + skillName + "并点击升级", "Now select " + skillName + " and click to upgrade"));
        GlobalBehaviour.GetInstance.IsGuiding = false;

        while (true)
        {
            // Waits until GlobalData reports a MaxMentalLv of 5 or more; nothing here checks which
            // skill was upgraded.
            if (GlobalData.GetInstance.MaxMentalLv > 4)
            {
                break;
            }
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;

        yield return StartCoroutine(PlayTts("你成功提升了心法技能等级，对应的角色属性也提升了。技能功能引导结束，接下来请自行操作学习或使用技能", "You have successfully upgraded your mental skill level, and the corresponding character attributes have also been upgraded. The skill function guidance is over. Next, you can learn using the skills by yourself."));

        GlobalBehaviour.GetInstance.IsGuiding = false;
        // Stops the periodic narration before freeing the slot and destroying the guide.
        StopPlayTtsPeriod();
        GlobalBehaviour.GetInstance.guidLayer = null;
        Destroy(this.gameObject);
    }
}
