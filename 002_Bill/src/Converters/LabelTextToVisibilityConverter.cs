namespace Bill.Converters
{
    /// <summary>A label is visible only when its text is not blank.</summary>
    public class LabelTextToVisibilityConverter : ValueToBoolConverter
    {
    }
}
