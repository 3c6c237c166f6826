/// <summary>
/// 任务对话中的选项：确认后追踪任务
/// </summary>
public class MenusLayer
{
    /// <summary>
    /// A plain lazy singleton with no Unity object behind it.
    /// </summary>
    private static MenusLayer instance;

    public static MenusLayer GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new MenusLayer();
            }
            return instance;
        }
    }

    /// <summary>
    /// 确认去完成任务：追踪（自动寻路到）任务目标
    /// </summary>
    public void Button_Click(GlobalData.stTaskData task)
    {
        // A null task is ignored.
        if (task == null)
        {
            return;
        }
        // All the work is done by GlobalData.ParsePro on the chosen task.
        GlobalData.GetInstance.ParsePro(task);
    }
}
