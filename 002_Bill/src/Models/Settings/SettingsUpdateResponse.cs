using System.Collections.Generic;

namespace Bill.Models.Settings
{
    /// <summary>
    /// Answer of SET_SETTINGS: every setting of the account after the update.
    /// </summary>
    public class SettingsUpdateResponse
    {
        public List<Param> MSettings { get; set; }
    }
}
