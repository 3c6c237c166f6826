/// <summary>
/// CARD_CLIENT_CMD下的消息类型，值为对应命令类的gsParam
/// </summary>
public enum Scard11 : byte
{
    NOTIFYNEWDATA_JOB_CARD = UnionClientCmd.NOTIFY_NEW_DATA_CLIENT, // stNotifyNewDataClientCmd：帮派新数据通知
}
