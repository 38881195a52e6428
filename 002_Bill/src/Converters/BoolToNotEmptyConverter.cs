namespace Bill.Converters
{
    /// <summary>True when the bound text (a subtitle, an icon name) is not empty.</summary>
    public class BoolToNotEmptyConverter : ValueToBoolConverter
    {
    }
}
