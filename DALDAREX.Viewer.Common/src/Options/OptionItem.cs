/*
 * Label-value pair for option lists with an untyped Metadata slot; the non-generic OptionItem is
 * the int-valued form and passes its constructor arguments to the base.
 */
namespace DALDAREX.Viewer.Common.Features.Options;

public class OptionItem<TValue>
{
    public OptionItem()
    {
    }

    public OptionItem(string label, TValue value)
    {
        Label = label;
        Value = value;
    }

    public TValue Value { get; set; }
    public string Label { get; set; }

    public object Metadata { get; set; }
}

public class OptionItem : OptionItem<int>
{
    public OptionItem()
    {
    }

    public OptionItem(string label, int value) : base(label, value)
    {
    }
}
