namespace Product.FuturePro
{
    /// <summary>
    /// The other futures programs that CompetitorAnalyseHelper recognises among the installed
    /// programs; None when a program is none of them.
    /// </summary>
    public enum CompetitorType
    {
        None = 0,
        BoYi,
        HevoB2C,
        KuaiQi,
        EastMoney,
        Ths,
        WenHua6,
        WenHua7,
    }
}
