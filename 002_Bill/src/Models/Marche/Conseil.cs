/*
 * Advice item; it takes its shape from Banner and adds no members.
 */
using Bill.Models.Home;
using Newtonsoft.Json;

namespace Bill.Models.Marche
{
    public class Conseil : Banner
    {
        public Conseil()
        {
        }
    }
}
