using System.Collections.Generic;

namespace Bill.Models.Settings
{
    /// <summary>
    /// The account's settings as GET_SETTINGS answers them: key/value pairs (notification choices,
    /// accepted game rule versions) and the AlloTormelia page's address.
    /// </summary>
    public class Settings
    {
        public List<Param> MSettings { get; set; }

        public string AlloTormeliaURL { get; set; }
    }
}
