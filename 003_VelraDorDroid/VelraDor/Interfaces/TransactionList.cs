using System.Collections.Generic;
using VelraDor.Model;

namespace VelraDor.Interfaces
{
    public class TransactionList
    {
        /// <summary>Null when the wallet has paid nothing yet.</summary>
        public List<Transaction> Trs { get; set; }
    }
}
