namespace Product.FuturePro.BaseControl
{
    /// <summary>
    /// An input that fits itself into the frame of an <see cref="IconInput"/> (drops its own border
    /// and background) when the frame takes it in.
    /// </summary>
    public interface Integrate
    {
        void IntegrateInto();
    }
}
