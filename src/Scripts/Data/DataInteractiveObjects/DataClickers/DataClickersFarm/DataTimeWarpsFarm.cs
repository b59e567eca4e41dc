/*
 * Collection of time warps for the TimeWarps reference type. It creates DataTimeWarpFarm items
 * from saved dictionaries or from references. Loading and saving defer to the base collection.
 */
using System.Collections.Generic;

namespace CyreLor.FARM
{
    public class DataTimeWarpsFarm : DataCollection
    {
        protected override ReferenceType ReferenceType
        {
            get { return CyreLor.ReferenceType.TimeWarps; }
        }

        public ReferenceTimeWarps Reference
        {
            get { return (ReferenceTimeWarps)base.Reference; }
        }

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataTimeWarpFarm(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            // New ids are the current item count, so they follow creation order.
            return new DataTimeWarpFarm(Items.Count.ToString(), reference);
        }

        protected override void Extract(Dictionary<string, object> fullData)
        {
            base.Extract(fullData);
        }

        public override Dictionary<string, object> Serialize()
        {
            return base.Serialize();
        }
    }
}
