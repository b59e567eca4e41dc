/*
 * Typed wrapper for a farm permanent bonus. It adds a Reference getter cast to ReferenceBonusFarm
 * and otherwise passes construction, deserialization and serialization straight to
 * DataPermanentBonus.
 */
using CyreLor;
using System.Collections.Generic;

namespace CyreLor.FARM
{
    public class DataBonusFarm : DataPermanentBonus
    {
        public ReferenceBonusFarm Reference
        {
            // Throws InvalidCastException if the base reference is not a ReferenceBonusFarm.
            get { return (ReferenceBonusFarm)base.Reference; }
        }

        public DataBonusFarm(string id, IReference reference) : base(id, reference)
        {
        }

        public DataBonusFarm(Dictionary<string, object> data) : base(data)
        {
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
        }

        public override Dictionary<string, object> Serialize()
        {
            return base.Serialize();
        }
    }
}
