using mapPoiExport.map.search.bean;
using System.Collections.Generic;

namespace mapPoiExport.map
{
    /// <summary>
    /// Receives one page of listings; true asks for the next page.
    /// </summary>
    public interface SearchCallBack
    {
        bool Run(List<POIResult> list);
    }
}
