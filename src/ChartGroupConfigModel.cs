/*
 * Holds chart view state as plain settable properties: a base model with indicator key sets,
 * per-key proportions, the last expanded indicator key and the current security, and a candle
 * variant that adds period, zoom and first-candle position. Every collection starts empty rather
 * than null, so callers can add to it without a null check first.
 */
using Hevo.Core;
using System;
using System.Collections.Generic;

namespace Product.FuturePro
{
    public class ChartGroupConfigModel
    {
        public HashSet<string> AllIndicatorKeys { get; set; } = new HashSet<string>();

        /// <summary>
        /// 副图当前正在显示的副图指标key集合
        /// </summary>
        public HashSet<string> ShowIndicatorKeys { get; set; } = new HashSet<string>();

        /// <summary>
        /// 副图应占裁剪区域的比例
        /// </summary>
        public Dictionary<string, double> DicProportionRecord { get; set; } = new Dictionary<string, double>();

        /// <summary>
        /// 副图上次展开的副图指标key
        /// </summary>
        public string DeputyIndicatorExpandKey { get; set; } = string.Empty;

        /// <summary>
        /// 当前证券
        /// </summary>
        public Security CurrentSecurity { get; set; } = Security.BadSecurity;
    }

    /// <summary>
    /// ZoomIndex and FirstKLineInverseIndex start at -1, which is outside any list index, so an
    /// unset value can be told apart from a stored position.
    /// </summary>
    public class CandleChartConfigModel : ChartGroupConfigModel
    {
        /// <summary>
        /// 第一根K线的输出时间
        /// </summary>
        public DateTime FirstKLineDateTime { get; set; } = default;

        /// <summary>
        /// 当前缩放等级
        /// </summary>
        public int ZoomIndex { get; set; } = -1;

        /// <summary>
        /// 第一根k线在列表末尾第几根（例如是该列表第0根到第19999根中第10000根，则值为10000）
        /// </summary>
        public int FirstKLineInverseIndex { get; set; } = -1;

        /// <summary>
        /// K线周期
        /// </summary>
        public Period CurrentPeriod { get; set; } = Periods.day;

        /// <summary>
        /// 主图的指标可见状态
        /// </summary>
        public Dictionary<string, string> CandleMainIndicatorVisibleDic { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// Declares no members of its own, so it carries only the shared base state.
    /// </summary>
    public class TrendChartConfigModel : ChartGroupConfigModel
    {

    }
}
