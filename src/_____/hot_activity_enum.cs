public enum Channel
{
    ShouChuang = 300,
    DianMing,
    BaoYi,
}
