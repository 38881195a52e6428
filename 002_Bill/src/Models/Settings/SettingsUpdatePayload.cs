using System.Collections.Generic;
using Bill.Services.Http;

namespace Bill.Models.Settings
{
    /// <summary>
    /// Payload of SET_SETTINGS: the settings to write, adding MSettings to the fields inherited from
    /// GenericPayload.
    /// </summary>
    public class SettingsUpdatePayload : GenericPayload
    {
        public List<Param> MSettings { get; set; } = new List<Param>();
    }
}
