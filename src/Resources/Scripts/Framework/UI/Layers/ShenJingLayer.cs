/// <summary>
/// Builds a three-entry spoken menu for the meditation-state screen after playing an entry sound.
/// The first two entries read the current state level and meditation points from GlobalData each
/// time they gain focus, so they always announce present values, while the third is a fixed text
/// entry. Focus moves to the current menu only after all entries exist.
/// </summary>
public class ShenJingLayer : UIBase
{
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Shenjing", AudioManager.AudioType.twonormal, null, 0, null,null,0,0);
        var menu初始化 = CreateMenu(null, null, null);
        menu初始化.onfocus = () =>
        {
            // The level row is looked up by the current state level, narrowed to a byte to match
            // the table lookup.
            LevelTable t = CTableManagerSys.GetLevel((byte)GlobalData.GetInstance.ShenJing);
            GlobalBehaviour.GetInstance.PlayTts("神境" + t.strShenJing + "，气魄加" + t.shenJingAddQiPo + "，点击查看神境说明",
                "Meditation state level: " + t.strShenJing + ", Boldness + " + t.shenJingAddQiPo + ", " +
                "Click to view the instruction for the Meditation state level");
        };
        menu初始化.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("角色150级后可通过各种途径获取神识，神识达到一定值时会提升神境，增加气魄属性",
                "After reaching level 150, you can obtain Meditation by various ways. " +
                "When the Meditation reaches a certain value, your Meditation state level will be increased. " +
                "The Meditation state level will increase your Boldness attribute");
        };
        var menu = CreateMenu(null, null, null);
        menu.onfocus = () =>
        {
            LevelTable t = CTableManagerSys.GetLevel((byte)GlobalData.GetInstance.ShenJing);
            // t.shenShi is the point threshold for the next level; zero or less means the top
            // level, otherwise the remainder is threshold minus current points, e.g. threshold 500
            // and 320 points announce 180.
            GlobalBehaviour.GetInstance.PlayTts("神识" + GlobalData.GetInstance.ShenShi + (t.shenShi > 0 ? "，提升至下一神境还需神识" + (t.shenShi - GlobalData.GetInstance.ShenShi) : "，已达最高神境"),
                "Meditation: " + GlobalData.GetInstance.ShenShi + (t.shenShi > 0 ? ", Meditation state level up need Meditation:" + (t.shenShi - GlobalData.GetInstance.ShenShi)
                : ", you have reached the highest Meditation state level"));
        };
        var menu说明 = CreateMenu("神识获取途径：缚神殿、经验兑换、仙石商店", "The ways to acquire Meditation: FuShen Hall, EXP Exchange, Diamonds shop", null);

        FocusCurMenu();
    }

}
