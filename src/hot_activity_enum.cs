/// <summary>
/// Three channel values starting at 300, each paired with an alias of equal value.
/// </summary>
public enum Channel
{
    ShouChuang = 300,
    DianMing,
    BaoYi,
    //英文名(首创平台 = CyriVio platform)
    CyriVio = ShouChuang,
    TorneRex = DianMing,
    DaldaDex = BaoYi,
}
