/*
 * Holds a named row for list views. Index, IsSelected and RedPointIsVisible raise change
 * notifications through the base OnPropertyChanged helper. Name and AttachedText are plain
 * properties, so changing them after binding sends no notification.
 */
using Ths.Sdk;

namespace Product.FuturePro.Option;

/// <summary>
/// 姓名被选择的数据模型
/// </summary>
public class NameSelectedModel : NotifyPropertyChanged
{
    public string Name { get; set; }
    
    /// <summary>
    /// 附带文本，与name字段独立显示，不同模块有不同用处
    /// </summary>
    public string AttachedText { get; set; }

    private int _index;
    /// <summary>
    /// 序列
    /// </summary>
    public int Index
    {
        // The market sort control rewrites this to the row's position after each move.
        get => _index;
        set => OnPropertyChanged(value, ref _index);
    }

    private bool _isSeleceted;
    /// <summary>
    /// 是否被选择
    /// </summary>
    public bool IsSelected
    {
        get => _isSeleceted;
        set => OnPropertyChanged(value, ref _isSeleceted);
    }

    private bool _redPointIsVisible;
    /// <summary>
    /// 右侧小红点的显示
    /// </summary>
    public bool RedPointIsVisible
    {
        get => _redPointIsVisible;
        set => OnPropertyChanged(value, ref _redPointIsVisible);
    }
}
