namespace Bill.Models.Settings
{
    /// <summary>
    /// One setting: its key and its value as text.
    /// </summary>
    public class Param
    {
        public Param()
        {
        }

        public Param(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}
