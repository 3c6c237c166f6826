/*
 * Removes every cedar wall from the player's own home. It checks that the loaded home belongs to
 * the logged-in role, then finds the walls by looking each building up in the HomeBuild table,
 * asks for confirmation, and on confirmation sends one command per wall.
 */
using System.Collections.Generic;

/// <summary>
/// 家园
/// </summary>
public static class Home
{
    /// <summary>
    /// 拆除自己家园里的杉木墙（收起该家园元素）
    /// </summary>
    public static void clickDestroyCedarWall()
    {
        RelationClientCmd.stHomeInfoClinetCmd info = GlobalData.GetInstance.curHomeInfo;
        // A null value means no home info is loaded; visiting another player's home also stops
        // here, before any table lookup.
        if (info == null || info.homeUser != GlobalData.GetInstance.RoleInfo.dwUserID)
        {
            GlobalBehaviour.GetInstance.PlayTts("只能在自己的家园拆除", "You can only destroy it in your own home");
            return;
        }
        List<RelationClientCmd.stHomeBuild> walls = new List<RelationClientCmd.stHomeBuild>();
        foreach (RelationClientCmd.stHomeBuild build in info.homeBuild)
        {
            HomeBuild buildBase = CTableManagerSys.GetInstance.GetRecord<HomeBuild>(build.id);
            // Matches either the Chinese name or the lowercased English name; buildings with no
            // table record or no name are skipped.
            if (buildBase != null && buildBase.name != null && (buildBase.name.Contains("杉木墙") || buildBase.name.ToLowerInvariant().Contains("cedar wall")))
            {
                walls.Add(build);
            }
        }
        if (walls.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("家园里没有杉木墙", "There is no cedar wall in your home");
            return;
        }
        UIBase.CreateMakeSelect("拆除杉木墙会重置该家园元素的数据，你确定继续吗？", "Destroying the cedar wall will reset the data of this home building. Are you sure you want to continue?", 1, false, false).AddOption("确定", "Yes, Go ahead", () =>
        {
            foreach (RelationClientCmd.stHomeBuild build in walls)
            {
                // Runs only after the confirm option is chosen; each wall gets its own command
                // carrying op 3, the owner ID and that wall's build record.
                NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { op = 3, userID = info.homeUser, build = build });
            }
        });
    }
}
