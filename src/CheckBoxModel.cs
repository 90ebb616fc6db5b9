/*
 * Holds one labelled, keyed check-box entry; the constructor sets all three values, and selection
 * is true unless the caller passes false.
 */
namespace Product.FuturePro;

public class CheckBoxModel
{
    public string Name { get; set; } = string.Empty;
    public string Key { get; set; } = string.Empty;
    public bool IsSelected { get; set; } = true;

    public CheckBoxModel(string? name = null, string? key = null, bool isSelected = true)
    {
        Name = name;
        Key = key;
        IsSelected = isSelected;
    }
}
