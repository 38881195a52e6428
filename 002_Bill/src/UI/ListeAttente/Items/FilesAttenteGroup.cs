/*
 * A list of queue containers carrying a Name, for grouping entries.
 */
using System.Collections.Generic;

namespace Bill.UI.ListeAttente.Items
{
    public class FilesAttenteGroup : List<IFileAttenteContainer>
    {
        public string Name { get; set; }
    }
}
