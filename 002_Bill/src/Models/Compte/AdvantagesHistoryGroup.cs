/*
 * A list of history movements for one period, with a section title built from the period's dates.
 * It inherits List so it can serve directly as a grouped collection. The constructor makes sure
 * the group is never empty. When no movements are given, it adds one default movement whose null
 * Amount makes HasValue false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bill.Data;
using Bill.Extensions;

namespace Bill.Models.Compte
{
    public class AdvantagesHistoryGroup : List<AdvantagesHistoryOperationMove>
    {
        public DateTime StartDate { get; }
        public DateTime EndDate { get; }

        public string FormattedDateRange
        {
            get
            {
                // Compares only the month: 3 Jan to 28 Jan shows just "3" before the formatted end
                // date. Across months, the full start date is shown.
                var periodFormatted = StartDate.Month == EndDate.Month
                    ? StartDate.Day.ToString()
                    : StartDate.ToFormattedDate();
                return string.Format(TextResources.Avantages_Historique_TitreSection, periodFormatted, EndDate.ToFormattedDate());
            }
        }

        public AdvantagesHistoryGroup(DateTime startDate, DateTime endDate, List<AdvantagesHistoryOperationMove> movements)
        {
            StartDate = startDate;
            EndDate = endDate;

            // Null and empty inputs both produce the single placeholder movement.
            if (movements == null || !movements.Any())
            {
                Add(new AdvantagesHistoryOperationMove());
            }
            else
            {
                AddRange(movements);
            }
        }
    }
}
