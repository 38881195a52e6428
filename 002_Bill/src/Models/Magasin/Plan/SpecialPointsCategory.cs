/*
 * Holds special points; the list can be set only from within the assembly.
 */
namespace Bill.Models.Magasin.Plan
{
    using System.Collections.Generic;

    public class SpecialPointsCategory
    {
        public List<PlanSpecialPoint> Items { get; internal set; }
    }
}
