/*
 * Base for farm windows; Farm fetches the DataFarm data once and caches it.
 */
using CyreLor.FARM;

namespace CyreLor.UI
{
    public class WindowFarm : Window
    {
        private DataFarm farm;
        protected DataFarm Farm => farm != null ? farm : farm = ReferenceType.Farm.GetDatas<DataFarm>();
    }
}
